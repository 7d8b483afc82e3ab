/*
 * Raises UnitDied as a prefix to Character.OnDeath, so listeners run before the game's own death
 * handling, with the dying character as sender.
 */
using System;
using HarmonyLib;
namespace StarBoss.Patchers
{
    [HarmonyPatch(typeof(Character), "OnDeath")]
    public class UnitDiedPatch
    {
        public static event EventHandler? UnitDied;
        static void Prefix(ref Character __instance)
        {
            Logger.Log($"OnDeath {__instance.name}");
            UnitDied?.Invoke(__instance, null);
        }
    }
}
