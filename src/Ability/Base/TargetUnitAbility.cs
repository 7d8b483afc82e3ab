/*
 * Base for abilities aimed at a unit: execution proceeds to the base only when a target unit is
 * set and CanExecute allows it, otherwise it resolves false.
 */
using System.Threading.Tasks;
using UnityEngine;

namespace StarBoss.Ability.Base
{
    public class TargetUnitAbility : BaseAbility
    {
        public GameObject TargetUnit { get; protected set; }

        public TargetUnitAbility(Character unit, bool enabled, bool startsOnCooldown) 
            : base(unit, enabled, startsOnCooldown)
        {
        }

        public override Task<bool> Execute()
        {
            return TargetUnit != null && CanExecute()
                ? base.Execute()
                : Task.FromResult(false);
        }
    }
}
