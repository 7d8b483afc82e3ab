/*
 * Harmony prefix on ZNet.Save that raises WorldSaved before saving runs, passing the world's
 * unique id as sender.
 */
using System;
using HarmonyLib;

namespace StarBoss.Patchers
{
    [HarmonyPatch(typeof(ZNet), "Save")]
    public class WorldSavedPatch
    {
        public static event EventHandler WorldSaved;

        private static void Prefix(ZNet __instance, bool sync)
        {
            WorldSaved?.Invoke(__instance.GetWorldUID(), null);
        }
    }
}
