/*
 * After each MonsterAI target update, raises UpdateTarget with the Character component on the same
 * object as sender and no event arguments.
 */
using HarmonyLib;
using System;

namespace StarBoss.Patchers
{
    [HarmonyPatch(typeof(MonsterAI), "UpdateTarget")]
    class UnitUpdateTargetPatch
    {
        public static event EventHandler? UpdateTarget;
        static void Postfix(MonsterAI __instance)
        {
            if (__instance != null)
            {
                UpdateTarget?.Invoke(__instance.GetComponent<Character>(), null);
            }
        }
    }
}
