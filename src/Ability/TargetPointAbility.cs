/*
 * Base for abilities aimed at a world position; subclasses set TargetPoint, and Execute defers to
 * the base only when CanExecute passes, otherwise resolving false.
 */
using System.Threading.Tasks;
using UnityEngine;

namespace StarBoss.Ability
{
    public class TargetPointAbility : BaseAbility
    {
        public Vector3 TargetPoint { get; protected set; }
        public TargetPointAbility(Character unit, bool enabled, bool startsOnCooldown)
            : base(unit, enabled, startsOnCooldown)
        {
        }

        public override Task<bool> Execute()
        {
            return CanExecute()
                ? base.Execute()
                : Task.FromResult(false);
        }
    }
}
