/*
 * Builds a one-peer game world for the plug-in and drives it with text commands. Start sets the
 * main-thread context on every call, but only the first call creates the game's singletons,
 * registers inactive prefabs with ZNetScene and adds StarBossPlugin to an active GameObject so
 * that it awakes. Run splits a command, acts through Spawn, Number and Wait, and answers with
 * Status. Last carries the spawned creature from one command to the next, so hit and target need
 * an earlier spawn.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using StarBoss;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The host's part: the game's world with every prefab the plug-in names, and the loader that
    /// adds the plug-in. The plug-in starts once per process.
    /// </summary>
    public static class World
    {
        /// <summary>
        /// Posted work queues here and runs only when Wait calls Exec, so anything posted to the
        /// main thread waits for a wait command.
        /// </summary>
        public static readonly UnitySynchronizationContext MainThread = new();
        private static bool _started;

        /// <summary>
        /// The creature of the last spawn command, which hit and target act on.
        /// </summary>
        public static Character Last { get; private set; }

        public static void Start()
        {
            // The context is per thread, so it is set before the guard; any thread that calls
            // Start or Run then posts to MainThread.
            SynchronizationContext.SetSynchronizationContext(MainThread);
            if (_started)
            {
                return;
            }
            _started = true;

            // The singletons must exist before Prefab adds to ZNetScene.instance.m_prefabs and
            // before the plug-in awakes.
            ZNet.instance = new ZNet();
            // GetSolidHeight returns this value, so every spawn lands at y = 32.
            ZoneSystem.instance = new ZoneSystem { m_groundHeight = 32f };
            MessageHud.instance = new MessageHud();
            ZNetScene.instance = new ZNetScene();
            // The prefab is inactive, so Character and MonsterAI do not awake here; they awake on
            // each clone that Instantiate makes.
            foreach (var name in new[] { Constants.Bosses.Eikthyr, Constants.Bosses.TheElder, Constants.Bosses.Dragon, Constants.Bosses.Yagluth,
                Constants.Units.Drake, Constants.Units.SkeletonArcher, Constants.Units.SkeletonWarrior, Constants.Units.SkeletonPoison })
            {
                var prefab = Prefab(name);
                prefab.AddComponent<Character>();
                prefab.AddComponent<MonsterAI>();
            }
            Prefab(Constants.Units.GreydwarfNest);
            Prefab("Player").AddComponent<Player>();

            // The loader's part.
            new GameObject("BepInEx_Manager").AddComponent<StarBossPlugin>();
        }

        /// <summary>
        /// SetActive(false) comes before AddComponent, so ZNetView.Awake does not run on the
        /// prefab, which would list it in m_instances and use up an id.
        /// </summary>
        private static GameObject Prefab(string name)
        {
            var prefab = new GameObject(name);
            prefab.SetActive(false);
            prefab.AddComponent<ZNetView>();
            ZNetScene.instance.m_prefabs.Add(prefab);
            return prefab;
        }

        /// <summary>
        /// Runs one command and returns the status line.
        /// </summary>
        public static string Run(string command)
        {
            Start();
            var args = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (args[0])
            {
                case "world":
                    // LoadWorld clears the objects and players, so Last is reset because its
                    // creature has left the world.
                    ZNet.instance.LoadWorld(long.Parse(args[1]));
                    Last = null;
                    break;
                case "player":
                    Spawn("Player", args[1], args[2]);
                    break;
                case "spawn":
                    // A fifth word such as "8:1" sets m_initZDOID, which the clone's ZNetView
                    // takes in Awake, so the creature gets that id instead of a new one.
                    if (args.Length > 4)
                    {
                        var id = args[4].Split(':');
                        ZNetView.m_initZDOID = new ZDOID(long.Parse(id[0]), uint.Parse(id[1]));
                    }
                    Last = Spawn(args[1], args[2], args[3]).GetComponent<Character>();
                    break;
                case "hit":
                    Last.Damage(Number(args[1]), Player.m_localPlayer);
                    break;
                case "target":
                    Last.GetComponent<MonsterAI>().UpdateTarget();
                    break;
                case "wait":
                    Wait(int.Parse(args[1]));
                    break;
                case "save":
                    ZNet.instance.Save(true);
                    break;
                case "message":
                    // All text after "message " is passed on, spaces included.
                    MessageHud.instance.ShowMessage(MessageHud.MessageType.Center, command.Substring("message ".Length));
                    break;
                default:
                    // No status is built here, so the HUD's shown list is not drained.
                    return $"unknown command: {command}";
            }
            return Status();
        }

        private static GameObject Spawn(string prefab, string x, string z)
        {
            // For "spawn Dragon 20 20" this gives (20, 32, 20).
            var position = new Vector3(Number(x), 0, Number(z));
            position.y = ZoneSystem.instance.GetSolidHeight(position);
            return UnityEngine.Object.Instantiate(ZNetScene.instance.GetPrefab(prefab), position, Quaternion.identity);
        }

        private static float Number(string text)
        {
            // Invariant culture makes "2.5" parse the same on every machine.
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Runs frames for the time given: each runs what was posted to the main thread.
        /// </summary>
        private static void Wait(int milliseconds)
        {
            // The loop runs at least once, so "wait 0" still runs one frame; "wait 50" runs about
            // five frames of 10 ms.
            var end = DateTime.UtcNow.AddMilliseconds(milliseconds);
            do
            {
                Thread.Sleep(10);
                MainThread.Exec();
            }
            while (DateTime.UtcNow < end);
        }

        public static int Count(string name)
        {
            // Names are matched exactly, so spawned copies need their "(Clone)" suffix.
            return ZNetScene.instance.m_instances.Count((view) => view.name == name);
        }

        private static string Status()
        {
            // Health is shown as a percentage: after "hit 35" a creature with 100 health shows
            // 65%.
            var last = Last == null ? "-" : $"{Last.name} {Last.GetHealthPercentage() * 100:0}% speed {Last.m_speed} target {Last.GetAttackTarget()?.name ?? "-"}";
            var objects = ZNetScene.instance.m_instances.GroupBy((view) => view.name).Select((group) => $"{group.Key} {group.Count()}");
            var shown = string.Join(" / ", MessageHud.instance.m_shown);
            // Clearing makes each status show only the messages since the previous command.
            MessageHud.instance.m_shown.Clear();
            return $">> {last} | {string.Join(", ", objects)} | hud: {shown}";
        }
    }
}
