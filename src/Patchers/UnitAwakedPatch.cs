/*
 * Raises UnitAwaked after a Character's Awake, but only for characters whose name, with the clone
 * suffix removed, matches a registered boss name; UnitBase instances listen to it to set up their
 * stages.
 */
using HarmonyLib;
using System;
using System.Linq;

namespace StarBoss.Patchers
{
    [HarmonyPatch(typeof(Character), "Awake")]
    public class UnitAwakedPatch
    {
        public static event EventHandler<UnitAwakedEventArgs>? UnitAwaked;
        static void Postfix(Character __instance)
        {
            Logger.Log($"Awake {__instance.name}");
            if (__instance != null && UnitBase.AllUnitNames.Contains(__instance.name.RemoveCloned()))
            {
                UnitAwaked?.Invoke(__instance, new UnitAwakedEventArgs(__instance));
            }
        }
    }

    public class UnitAwakedEventArgs : EventArgs
    {
        public bool IsOwner { get; }
        public string Name { get; }

        public UnitAwakedEventArgs(Character character)
        {
            // IsOwner is set to true for every character, so the IsOwner check in
            // UnitBase.OnUnitAwaked always passes.
            IsOwner = true;
            Name = character.name.RemoveCloned();
            Logger.Log($"Player.m_localPlayer {Player.m_localPlayer?.name}");
            Logger.Log($"IsOwner {IsOwner}");
        }
    }
}
