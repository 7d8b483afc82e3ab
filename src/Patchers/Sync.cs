/*
 * Intercepts the game's on-screen messages: text starting with the completion prefix, as broadcast
 * by UnitEvent.Execute, marks the named event completed and stops its damage listening.
 */
using HarmonyLib;
using StarBoss.UnitEvents;
using System;
using System.Linq;

namespace StarBoss.Patchers
{
    [HarmonyPatch(typeof(MessageHud), "ShowMessage")]
    public class Sync
    {
		private static bool Prefix(MessageHud.MessageType type, string text)
		{
			// Returning false skips the game's ShowMessage, so a notice whose event is found is
			// never shown; the id is the text after the last '>', or the whole text if there is
			// none.
			if(text.StartsWith(Constants.EventCompletedPrefix))
			{
				var id = text.Split(new char[] { '>' }).Last();
				var ev = UnitEventService.GetUnitEvent(id);
				if(ev is null)
				{
					Logger.Log($"could not find event for {text}");
					return true;
				}
				ev.Completed = true;
				ev.Dispose();
				Logger.Log($"Received completed event notice: {ev}");
				return false;
			}
			return true;
		}
	}
}
