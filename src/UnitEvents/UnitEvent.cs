/*
 * Represents one boss stage: conditions and actions bound to a character. On damage to its own
 * character it runs Execute, which checks the conditions and runs the actions; a one-shot stage
 * first marks itself completed, broadcasts a completion message and stops listening for damage.
 */
using StarBoss.Patchers;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace StarBoss.UnitEvents
{
	public class UnitEvent : IDisposable
	{
		private Character _unit;

		private readonly IEnumerable<Func<bool>> _conditions;
		private readonly IEnumerable<Action<Character>> _actions;
		private readonly bool _reExecutable;

		public string Id { get; set; }
		public bool Completed { get; set; }

		/// <summary>
		/// Used when reading saved events: only the public settable Id and Completed are restored,
		/// so such an event has no conditions, actions or listeners and gets its character from
		/// UpdateCharacter.
		/// </summary>
		public UnitEvent() { }

		public UnitEvent(Character character, string id, IEnumerable<Func<bool>> conditions, IEnumerable<Action<Character>> actions, EventTriggers triggers, bool reExecutable = false)
		{
			_unit = character;
			// Prefixing the network id ties the event to one character; UnitEventService matches
			// on this form.
			Id = $"{character.GetZDOID()},{id}";
			_conditions = conditions;
			_actions = actions;
			_reExecutable = reExecutable;

			if (triggers.HasFlag(EventTriggers.OnDamaged))
			{
				Logger.Log($"Event {id} listening to OnDamaged for {_unit.name}");
				UnitTakesDamagePatch.UnitDamaged += OnUnitDamaged;
			}

			//just to be safe, let's remove for every event possible
			UnitDiedPatch.UnitDied += OnUnitDied;
		}

		public override string ToString()
		{
			return $"{_unit?.name}:{Id}";
		}

		public void UpdateCharacter(Character character)
		{
			_unit = character;
		}

		private void OnUnitDied(object sender, System.EventArgs e)
		{
			if (sender is not Character character ||_unit != character) { return; }

			UnitTakesDamagePatch.UnitDamaged -= OnUnitDamaged;
			// A stage not yet completed gets one last run with no attacker if its conditions still
			// hold.
			Execute(null, true);
			UnitDiedPatch.UnitDied -= OnUnitDied;
		}

		private void OnUnitDamaged(object sender, UnitDamagedEventArgs e)
		{
			if (sender is not Character character || _unit != character) { return; }

			Execute(e.Attacker);
		}

		private bool Execute(Character character, bool checkConditions = true)
		{
			Logger.Log($"Attempt to execute Stage{Id} for {_unit.name}");
			if (Completed)
			{
				return false;
			}

			if (checkConditions)
			{
				// Any stops at the first false condition; an empty condition list lets the stage
				// run.
				if (_conditions.Select((x) => x()).Any((x) => !x))
				{
					return false;
				}
			}

			if (!_reExecutable)
			{
				// Completed is set before the actions run, so a hit raised during them returns
				// early.
				Completed = true;
				MessageHud.instance.MessageAll(MessageHud.MessageType.Center, $"{Constants.EventCompletedPrefix}{Id}");
				Dispose();
			}

			foreach (var action in _actions)
			{
				action.Invoke(character);
			}

			Logger.Log($"Executed Stage{Id} for {_unit.name}");
			return true;
		}

		public void Dispose()
		{
			UnitTakesDamagePatch.UnitDamaged -= OnUnitDamaged;
		}
	}
}
