/*
 * Makes a unit charge its AI target. When the game updates that unit's target, the ability
 * executes at once if it is off cooldown, or remembers to execute as soon as the cooldown ends. A
 * charge multiplies the unit's movement speeds and its turn speeds (the latter by half the
 * multiplier), starts an attack on the target, and seven seconds later divides the speeds back.
 * Subscription to the target-update event follows IsEnabled through PropertyChanged, and Dispose
 * detaches both handlers.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using UnityEngine;

namespace StarBoss.Ability
{
    public class ChargeAbility : BaseAbility
    {
        /// <summary>
        /// Set when a target update arrives during cooldown, so that one charge fires when
        /// IsOnCooldown turns false; it is cleared before that execution.
        /// </summary>
        private bool _executeAfterCooldown;

        public ChargeAbility(Character unit, bool enabled = true, bool startsOnCooldown = false)
            : base(unit, enabled, startsOnCooldown)
        {
            PropertyChanged += OnPropertyChanged;
            // Subscribes only when created enabled; later changes to IsEnabled are handled in
            // OnPropertyChanged.
            if (enabled)
            {
                Patchers.UnitUpdateTargetPatch.UpdateTarget += OnUpdateTarget;
            }
        }

        private async void OnUpdateTarget(object sender, EventArgs e)
        {
            // The patch event is static and raised for every unit, so each handler filters to its
            // own unit.
            if (sender is Character unit && _unit == unit)
            {
                if (!IsOnCooldown)
                {
                    Logger.Log($"Charge ready, execute now");
                    await Execute();
                }
                else
                {
                    _executeAfterCooldown = true;
                }
            }
        }

        private async void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == nameof(IsOnCooldown) && !IsOnCooldown && _executeAfterCooldown)
            {
                Logger.Log($"Charge cooldown is up, execute now");
                _executeAfterCooldown = false;
                await Execute();
            }
            else if(e.PropertyName == nameof(IsEnabled))
            {
                if (IsEnabled)
                {
                    Logger.Log($"Charge enabled");
                    // Removing before adding leaves exactly one subscription even if the ability
                    // is enabled while already subscribed, because removing an absent handler does
                    // nothing.
                    Patchers.UnitUpdateTargetPatch.UpdateTarget -= OnUpdateTarget;
                    Patchers.UnitUpdateTargetPatch.UpdateTarget += OnUpdateTarget;
                }
                else
                {
                    Logger.Log($"Charge disabled");
                    Patchers.UnitUpdateTargetPatch.UpdateTarget -= OnUpdateTarget;
                }
            }
        }

        public override async Task<bool> Execute()
        {
            Logger.Log($"Charge attempt");
            var result = CanExecute();
            if (result)
            {
                // The target comes from the unit's MonsterAI; without that component the target is
                // null and Charge returns false.
                result = await Charge(_unit.GetComponent<MonsterAI>()?.GetTargetCreature());
            }

            if (result)
            {
                Logger.Log($"Charge successful");
                return await base.Execute();
            }

            Logger.Log($"Charge unsuccessful");
            return false;
        }

        private Task<bool> Charge(Character target, float speedMultiplier = 2)
        {
            if(target == null)
            {
                Logger.Log($"{_unit.name} won't charge, target is null");
                return Task.FromResult(false);
            }

            Logger.Log($"{_unit.name} charging, movement speed increase");
            _unit.m_speed *= speedMultiplier;
            _unit.m_runSpeed *= speedMultiplier;
            _unit.m_walkSpeed *= speedMultiplier;
            // With the default multiplier of 2, turn speeds are scaled by 1 while movement
            // doubles; a multiplier of 4 would quadruple movement and double turning.
            _unit.m_turnSpeed *= speedMultiplier / 2;
            _unit.m_runTurnSpeed *= speedMultiplier / 2;
           
            _unit.StartAttack(target, true);
            Logger.Log($"{_unit.name} charging targeting {target.name}");
            
            // Restores the speeds after 7000 ms on the captured synchronization context. The
            // returned task is already true and does not wait for the charge to end.
            _ = Task.Delay(7000).ContinueWith(
            e =>
            {
                _unit.m_speed /= speedMultiplier;
                _unit.m_runSpeed /= speedMultiplier;
                _unit.m_walkSpeed /= speedMultiplier;
                _unit.m_turnSpeed /= speedMultiplier / 2;
                _unit.m_runTurnSpeed /= speedMultiplier / 2;
                Logger.Log($"{_unit.name} done charging");
            },
            TaskScheduler.FromCurrentSynchronizationContext());

            return Task.FromResult(true);
        }

        public override void Dispose()
        {
            IsEnabled = false;
            Patchers.UnitUpdateTargetPatch.UpdateTarget -= OnUpdateTarget;
            PropertyChanged -= OnPropertyChanged;
            base.Dispose();
        }
    }
}
