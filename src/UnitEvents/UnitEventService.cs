/*
 * Keeps the static list of stage events, builds new ones without duplicates, and persists
 * completed ones per world. On save only completed events go to an XML file beside the plugin
 * assembly, on load that file replaces the list, and on a death the dead character's events are
 * dropped.
 */
using StarBoss.Patchers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

namespace StarBoss.UnitEvents
{
    public static class UnitEventService
    {
        public static int Count => _unitEvents.Count;

        /// <summary>
        /// The save file path is this text followed by the world sender's string form.
        /// </summary>
        private static readonly string _filePath = Assembly.GetExecutingAssembly().Location;
		private static List<UnitEvent> _unitEvents = new List<UnitEvent>();

        static UnitEventService()
        {
			Logger.Log($"UnitEventService initialized");
			WorldSavedPatch.WorldSaved += OnWorldSaved;
			WorldLoadedPatch.WorldLoaded += OnWorldLoaded;
			UnitDiedPatch.UnitDied += OnUnitDied;
		}

		private static void OnUnitDied(object sender, EventArgs e)
		{
			if(sender is not Character character) { return; }
			// ToList copies the matches first, since the query is lazy over _unitEvents and
			// removing while it is enumerated would throw.
			foreach (var item in GetCharacterEvents(character).ToList())
			{
				_unitEvents.Remove(item);
				Logger.Log($"Removed event with id:{item.Id} for dead unit {character.name}");
			}
		}

        /// <summary>
        /// Get events for a giving character
        /// </summary>
        /// <param name="character"></param>
        /// <returns>Empty if none are found</returns>
        public static IEnumerable<UnitEvent> GetCharacterEvents(Character character)
		{
            // Lazy query: it reflects the list at enumeration time.
            return _unitEvents.Where((e) => e.Id.StartsWith($"{character.GetZDOID()},"));
		}

		/// <summary>
		/// Build a UnitEvent and return it, if an event exists returns null instead
		/// </summary>
		/// <param name="character"></param>
		/// <param name="id"></param>
		/// <param name="conditions"></param>
		/// <param name="actions"></param>
		/// <param name="reExecutable"></param>
		/// <returns></returns>
		public static UnitEvent? BuildEvent(Character character, string id, IEnumerable<Func<bool>> conditions, IEnumerable<Action<Character>> actions, EventTriggers triggers, bool reExecutable = false)
		{
			// Ids are compared in full, network id included, so after a world load the completed
			// stages read back are skipped here while unfinished ones are built again.
			if (!IsNewEvent(character, id))
			{
				Logger.LogWarning($"Event with id:{id} already exists or is completed for {character.name}, skipping it");
				return null;
			}

			var unitEvent = new UnitEvent(character, id, conditions, actions, triggers, reExecutable);
			_unitEvents.Add(unitEvent);
			Logger.Log($"Added event with id:{unitEvent.Id} for {character.name}");
			return unitEvent;
		}

		public static UnitEvent? GetUnitEvent(string id)
		{
			return _unitEvents.FirstOrDefault((x) => x.Id == id);
		}

		private static bool IsNewEvent(Character character, string id)
		{
			return !_unitEvents.Any((e) => e.Id == $"{character.GetZDOID()},{id}");
		}

		private static void OnWorldSaved(object sender, EventArgs e)
		{
			// Unfinished stages are left out; boss Setup rebuilds them on the next awake.
			var events = _unitEvents.Where((ev) => ev.Completed);
			if (events.Count() == 0) 
			{
                Logger.Log($"No events to save");
                // With nothing completed, an old file for this world is deleted so stale stages
                // are not loaded.
                if (File.Exists($"{_filePath}{sender}"))
                {
                    File.Delete($"{_filePath}{sender}");
                    Logger.Log($"Deleted old file {_filePath}{sender}");
                    return;
                }
            }
			else
			{
				// Built for List<UnitEvent> to match the list written below; XmlSerializer writes
				// public read/write members, here Id and Completed.
				var writer = new XmlSerializer(_unitEvents.GetType());
				using (var file = new StreamWriter($"{_filePath}{sender}"))
				{
					writer.Serialize(file, events.ToList());
				}
				Logger.Log($"Saved completed events to {_filePath}{sender}");
			}
		}

		private static void OnWorldLoaded(object sender, EventArgs e)
		{
			// Clearing first keeps events from a previously loaded world out of this one, even
			// when no file exists.
			_unitEvents.Clear();
			if (File.Exists($"{_filePath}{sender}"))
			{
				var reader = new XmlSerializer(_unitEvents.GetType());
				using (var file = new StreamReader($"{_filePath}{sender}"))
				using (var xmlReader = XmlReader.Create(file, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
				{
					// DTD processing is prohibited and no resolver is set, so external references
					// in the file are not fetched.
					_unitEvents = (List<UnitEvent>)reader.Deserialize(xmlReader);
				}
				Logger.Log($"Loaded saved events from {_filePath}{sender}");
			}
			else
			{
				Logger.Log($"No saved events for world {sender}");
			}
		}
	}
}
