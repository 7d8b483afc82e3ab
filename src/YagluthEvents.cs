/*
 * Makes Yagluth summon skeletons around itself at three health thresholds, 0.8, 0.5 and 0.2, each
 * stage adding one more kind. Setup stores the character, reattaches saved events for it and
 * registers the three damage-triggered stages; the actions spawn counts scaled by the players near
 * the boss.
 */
using StarBoss.Helpers;
using StarBoss.UnitEvents;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StarBoss
{
	public class YagluthEvents : UnitBase
	{
		public YagluthEvents() : base(Constants.Bosses.Yagluth)
		{
		}

		protected override void Setup(Character character)
		{
			base.Setup(character);
			Logger.Log($"Setup stages for {Name}");
			//to load saved events, if any
			foreach (var item in UnitEventService.GetCharacterEvents(character))
			{
				item.UpdateCharacter(character);
			}

			// Each stage listens on its own, so one hit from 0.6 to 0.15 fires stages 2 and 3
			// together.
			UnitEventService.BuildEvent(character, "1", new List<Func<bool>> { Event1Condition }, new List<Action<Character>> { Event1Action }, EventTriggers.OnDamaged);
			UnitEventService.BuildEvent(character, "2", new List<Func<bool>> { Event2Condition }, new List<Action<Character>> { Event2Action }, EventTriggers.OnDamaged);
			UnitEventService.BuildEvent(character, "3", new List<Func<bool>> { Event3Condition }, new List<Action<Character>> { Event3Action }, EventTriggers.OnDamaged);
		}

		/// <summary>
		/// Conditions read _unit at the moment of the hit, as set by Setup from the awakened
		/// character.
		/// </summary>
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
			// Stage 1 spawns only SkeletonWarrior, twice the players counted: 2 players give 4.
			var skeletonNoArcher = ZNetScene.instance.GetPrefab(Constants.Units.SkeletonWarrior);
			// With no players in range one is still counted, so two spawn.
			var playersInRange = PlayersHelper.GetPlayersInRange(_unit.transform.position, Constants.DifficultyRadius) * 2;

			if (skeletonNoArcher != null)
			{
				for (int i = 0; i < playersInRange; i++)
				{
					// Every spawn takes its own random point within 30 units of the boss's current
					// position.
					var raidPoint = LocationHelper.GetRandomLocationAroundPointWithinRadius(_unit.transform.position, 30f);
					UnityEngine.Object.Instantiate(skeletonNoArcher, raidPoint, Quaternion.identity);
				}
			}
		}

		private void Event2Action(Character attacker)
		{
			// The count is computed once and shared by both groups: 2 players give 4
			// SkeletonWarrior and 4 SkeletonArcher, 8 in all.
			var playersInRange = PlayersHelper.GetPlayersInRange(_unit.transform.position, Constants.DifficultyRadius) * 2;
			var skeletonNoArcher = ZNetScene.instance.GetPrefab(Constants.Units.SkeletonWarrior);
			if (skeletonNoArcher != null)
			{
				for (int i = 0; i < playersInRange; i++)
				{
					var raidPoint = LocationHelper.GetRandomLocationAroundPointWithinRadius(_unit.transform.position, 30f);
					UnityEngine.Object.Instantiate(skeletonNoArcher, raidPoint, Quaternion.identity);
				}
			}

			// Each prefab is checked on its own, so a missing archer prefab skips only the archer
			// group.
			var skeleton = ZNetScene.instance.GetPrefab(Constants.Units.SkeletonArcher);
			if (skeleton != null)
			{
				for (int i = 0; i < playersInRange; i++)
				{
					var raidPoint = LocationHelper.GetRandomLocationAroundPointWithinRadius(_unit.transform.position, 30f);
					UnityEngine.Object.Instantiate(skeleton, raidPoint, Quaternion.identity);
				}
			}
		}

		private void Event3Action(Character attacker)
		{
			// Stage 3 adds a SkeletonPoison group of the same size: 2 players give 12 skeletons
			// here, and all three stages together 24.
			var playersInRange = PlayersHelper.GetPlayersInRange(_unit.transform.position, Constants.DifficultyRadius) * 2;
			var skeletonNoArcher = ZNetScene.instance.GetPrefab(Constants.Units.SkeletonWarrior);
			if (skeletonNoArcher != null)
			{
				for (int i = 0; i < playersInRange; i++)
				{
					var raidPoint = LocationHelper.GetRandomLocationAroundPointWithinRadius(_unit.transform.position, 30f);
					UnityEngine.Object.Instantiate(skeletonNoArcher, raidPoint, Quaternion.identity);
				}
			}

			var skeleton = ZNetScene.instance.GetPrefab(Constants.Units.SkeletonArcher);
			if (skeleton != null)
			{
				for (int i = 0; i < playersInRange; i++)
				{
					var raidPoint = LocationHelper.GetRandomLocationAroundPointWithinRadius(_unit.transform.position, 30f);
					UnityEngine.Object.Instantiate(skeleton, raidPoint, Quaternion.identity);
				}
			}

			// As above, SkeletonPoison spawns only if its prefab is found.
			var skeletonPoison = ZNetScene.instance.GetPrefab(Constants.Units.SkeletonPoison);
			if (skeletonPoison != null)
			{
				for (int i = 0; i < playersInRange; i++)
				{
					var raidPoint = LocationHelper.GetRandomLocationAroundPointWithinRadius(_unit.transform.position, 30f);
					UnityEngine.Object.Instantiate(skeletonPoison, raidPoint, Quaternion.identity);
				}
			}
		}
	}
}
