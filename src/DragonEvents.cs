/*
 * Adds three damage-triggered stages to the Dragon boss that spawn Drake units around it as its
 * health falls. When a matching boss awakes, Setup stores the character, reattaches saved events
 * for it, then registers one stage per health threshold (0.8, 0.5, 0.2) with UnitEventService;
 * each stage's condition reads the stored unit's health and each action spawns more Drakes than
 * the last.
 */
using StarBoss.Helpers;
using StarBoss.UnitEvents;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StarBoss
{
	public class DragonEvents : UnitBase
	{
		public DragonEvents() : base(Constants.Bosses.Dragon)
		{
		}

		/// <summary>
		/// Runs on every awake of a Dragon; BuildEvent skips any stage whose id already exists for
		/// this character, so registered stages, or stages loaded as completed, are not built
		/// again.
		/// </summary>
		protected override void Setup(Character character)
		{
			base.Setup(character);
			Logger.Log($"Setup stages for {Name}");
			//to load saved events, if any
			foreach (var item in UnitEventService.GetCharacterEvents(character))
			{
				item.UpdateCharacter(character);
			}

			// Each stage listens to damage on its own, so one hit that drops health from 0.9 to
			// 0.45 fires stages 1 and 2 together, but not 3.
			UnitEventService.BuildEvent(character, "1", new List<Func<bool>> { Event1Condition }, new List<Action<Character>> { Event1Action }, EventTriggers.OnDamaged);
			UnitEventService.BuildEvent(character, "2", new List<Func<bool>> { Event2Condition }, new List<Action<Character>> { Event2Action }, EventTriggers.OnDamaged);
			UnitEventService.BuildEvent(character, "3", new List<Func<bool>> { Event3Condition }, new List<Action<Character>> { Event3Action }, EventTriggers.OnDamaged);
		}

		private bool Event1Condition()
		{
			if (_unit.GetHealthPercentage() < 0.8)
			{
				return true;
			}
			return false;
		}

		private bool Event2Condition()
		{
			if (_unit.GetHealthPercentage() < 0.5)
			{
				return true;
			}
			return false;
		}

		private bool Event3Condition()
		{
			if (_unit.GetHealthPercentage() < 0.2)
			{
				return true;
			}
			return false;
		}

		private void Event1Action(Character attacker)
		{
			// If the prefab is not found nothing spawns. Stage 1 spawns one Drake per player
			// counted; stages 2 and 3 use twice and three times that, so 2 players give 2, 4 and
			// 6.
			var prefab = ZNetScene.instance.GetPrefab(Constants.Units.Drake);
			var playersInRange = PlayersHelper.GetPlayersInRange(_unit.transform.position, Constants.DifficultyRadius);

			if (prefab != null)
			{
				for (int i = 0; i < playersInRange; i++)
				{
					// Each spawn picks its own random point within 30 units of the boss.
					var raidPoint = LocationHelper.GetRandomLocationAroundPointWithinRadius(_unit.transform.position, 30f);
					UnityEngine.Object.Instantiate(prefab, raidPoint, Quaternion.identity);
				}
			}
		}

		private void Event2Action(Character attacker)
		{
			var hatchling = ZNetScene.instance.GetPrefab(Constants.Units.Drake);
			var playersInRange = PlayersHelper.GetPlayersInRange(_unit.transform.position, Constants.DifficultyRadius) * 2;

			if (hatchling != null)
			{
				for (int i = 0; i < playersInRange; i++)
				{
					var raidPoint = LocationHelper.GetRandomLocationAroundPointWithinRadius(_unit.transform.position, 30f);
					UnityEngine.Object.Instantiate(hatchling, raidPoint, Quaternion.identity);
				}
			}
		}

		private void Event3Action(Character attacker)
		{
			var hatchling = ZNetScene.instance.GetPrefab(Constants.Units.Drake);
			var playersInRange = PlayersHelper.GetPlayersInRange(_unit.transform.position, Constants.DifficultyRadius) * 3;

			if (hatchling != null)
			{
				for (int i = 0; i < playersInRange; i++)
				{
					var raidPoint = LocationHelper.GetRandomLocationAroundPointWithinRadius(_unit.transform.position, 30f);
					UnityEngine.Object.Instantiate(hatchling, raidPoint, Quaternion.identity);
				}
			}
		}
	}
}
