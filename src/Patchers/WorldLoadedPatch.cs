/*
 * Harmony postfix on ZNet.LoadWorld that raises WorldLoaded after loading, passing the world's
 * unique id as sender.
 */
using System;
using HarmonyLib;

namespace StarBoss.Patchers
{
    [HarmonyPatch(typeof(ZNet), "LoadWorld")]
    public class WorldLoadedPatch
    {
        public static event EventHandler WorldLoaded;

        private static void Postfix(ZNet __instance)
        {
            WorldLoaded?.Invoke(__instance.GetWorldUID(), null);
        }
    }
}
