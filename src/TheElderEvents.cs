/*
 * Makes The Elder spawn greydwarf nests around itself at two health thresholds, 0.7 and 0.3. Setup
 * stores the character, reattaches saved events for it and registers both damage-triggered stages,
 * which share one action.
 */
using StarBoss.Helpers;
using StarBoss.UnitEvents;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StarBoss
{
	public class TheElderEvents : UnitBase
	{
		public TheElderEvents() : base(Constants.Bosses.TheElder)
		{
		}

		protected override void Setup(Character character)
		{
			base.Setup(character);
			Logger.Log($"Setup stages for {Name}");
			//to load saves events, if any
			foreach(var item in UnitEventService.GetCharacterEvents(character))
			{
				item.UpdateCharacter(character);
			}

			// A hit that drops health straight below 0.3 fires both stages, each calling
			// EventAction once.
			UnitEventService.BuildEvent(character, "1", new List<Func<bool>> { Event1Condition }, new List<Action<Character>> { EventAction }, EventTriggers.OnDamaged);
			UnitEventService.BuildEvent(character, "2", new List<Func<bool>> { Event2Condition }, new List<Action<Character>> { EventAction }, EventTriggers.OnDamaged);
		}

		private bool Event1Condition()
		{
			if (_unit.GetHealthPercentage() < 0.7)
			{
				return true;
			}
			return false;
		}

		private bool Event2Condition()
		{
			if (_unit.GetHealthPercentage() < 0.3)
			{
				return true;
			}
			return false;
		}

		private void EventAction(Character attacker)
		{
			var prefab = ZNetScene.instance.GetPrefab(Constants.Units.GreydwarfNest);
			// One nest per player counted, at each stage: 3 players give 3 nests at 0.7 and 3 more
			// at 0.3. A missing prefab spawns nothing.
			var playersInRange = PlayersHelper.GetPlayersInRange(_unit.transform.position, Constants.DifficultyRadius);

			if(prefab != null)
			{
				for(int i=0;i< playersInRange;i++)
				{
					var raidPoint = LocationHelper.GetRandomLocationAroundPointWithinRadius(_unit.transform.position, 30f);
					UnityEngine.Object.Instantiate(prefab, raidPoint, Quaternion.identity);
				}
			}
		}
	}
}
