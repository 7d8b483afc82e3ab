/*
 * Gives the Eikthyr boss a charge ability that switches on once its health drops below 0.7. Setup
 * stores the character, reattaches saved events, registers a re-executable damage stage and
 * creates the ability, which goes into Abilities so it is disposed when the boss dies.
 */
using StarBoss.Ability;
using StarBoss.UnitEvents;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StarBoss
{
    public class EikthyrEvents : UnitBase
    {
        private ChargeAbility _chargeAbility;
        public EikthyrEvents() : base(Constants.Bosses.Eikthyr)
        {
        }

        protected override void Setup(Character character)
        {
            base.Setup(character);
            Logger.Log($"Setup stages for {Name}");
            //to load saves events, if any
            foreach (var item in UnitEventService.GetCharacterEvents(character))
            {
                item.UpdateCharacter(character);
            }

            // Re-executable: Execute never marks this stage completed, so it is never saved and
            // its action runs on every hit below 0.7; the IsEnabled check makes repeats harmless.
            UnitEventService.BuildEvent(character, "1", new List<Func<bool>> { Event1Condition }, new List<Action<Character>> { Event1Action }, EventTriggers.OnDamaged, true);

            _chargeAbility = new ChargeAbility(_unit, false, false);
            Abilities.Add(_chargeAbility);
        }

        private bool Event1Condition()
        {
            if (_unit.GetHealthPercentage() < 0.7)
            {
                return true;
            }
            return false;
        }

        private void Event1Action(Character attacker)
        {
            if (!_chargeAbility.IsEnabled)
            {
                _chargeAbility.IsEnabled = true;
            }
        }
    }
}
