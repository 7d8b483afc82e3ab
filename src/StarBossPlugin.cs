/*
 * Starts the plugin: applies every Harmony patch in this assembly, initializes the event store,
 * then creates one handler per boss, each registering its boss name and subscribing to awake and
 * death events.
 */
using BepInEx;
using HarmonyLib;
using HarmonyLib.Tools;
using StarBoss.Patchers;
using StarBoss.UnitEvents;
using System.Reflection;

namespace StarBoss
{
    [BepInPlugin("org.bepinex.plugins.StarBossPlugin", "Star Boss", "1.0.0.0")]
    public class StarBossPlugin : BaseUnityPlugin
    {
        private void Awake()
        {
            HarmonyFileLog.Enabled = true;
            Logger.Log("StarBossPlugin starting...");
            Harmony.CreateAndPatchAll(Assembly.GetExecutingAssembly());

            // This is the first use of UnitEventService here, so its static constructor runs now
            // and hooks world save, load and death events.
            Logger.Log($"Start UnitEventService; {UnitEventService.Count}");

            //starting bosses
            new EikthyrEvents();
            // Handlers are not stored; static event subscriptions keep them reachable.
            new TheElderEvents();
            new DragonEvents();
            new YagluthEvents();
        }
    }
}
