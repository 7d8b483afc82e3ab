/*
 * Harmony postfix on MonsterAI.OnDamaged that republishes each hit as the static UnitDamaged
 * event, with the damaged Character as sender and the amount and attacker in the args. The event
 * fires only when the AI's object has a Character component.
 */
using System;
using HarmonyLib;

namespace StarBoss.Patchers
{
    [HarmonyPatch(typeof(MonsterAI), "OnDamaged")]
    public class UnitTakesDamagePatch
    {
        public static event EventHandler<UnitDamagedEventArgs> UnitDamaged;

        private static void Postfix(ref MonsterAI __instance, float damage, Character attacker)
        {
            // The attacker may be null, hence the null-conditional in the log.
            Logger.Log($"UnitDamaged {__instance.name} by {attacker?.name} for {damage}");

            var unit = __instance.GetComponent<Character>();
            if (unit != null)
            {
                UnitDamaged?.Invoke(unit, new UnitDamagedEventArgs(damage, attacker));
            }
        }
    }

    public class UnitDamagedEventArgs : EventArgs
    {
        public float DamageAmount { get; }
        public Character Attacker { get; }
        public UnitDamagedEventArgs(float damageAmount, Character attacker)
        {
            DamageAmount = damageAmount;
            Attacker = attacker;
        }
    }
}
