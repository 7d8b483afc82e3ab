/*
 * Drives the started plug-in through World's commands, checking which game methods it patches,
 * which bosses it registers and what each boss does as its health falls. Each test loads its own
 * world uid, which clears objects and players, so every test starts from an empty scene. Effects
 * are read from speeds, clone counts, the log text that Engine.Log returns, the HUD part of the
 * status line and world files written on save.
 */
extern alias LibHarmony;
using System;
using System.IO;
using System.Linq;
using Example;
using StarBoss.UnitEvents;
using Xunit;

namespace StarBoss.Tests
{
    /// <summary>
    /// The plug-in as the loader starts it, driven by the example's commands.
    /// </summary>
    public class BossTests
    {
        /// <summary>
        /// Instantiate names every copy with "(Clone)", so Count("Hatchling") counts
        /// "Hatchling(Clone)".
        /// </summary>
        private static int Count(string prefab) => World.Count(prefab + "(Clone)");

        private static string WorldFile(string uid)
        {
            // The file is deleted first, so a save left by an earlier run cannot satisfy the file
            // checks.
            var path = typeof(UnitBase).Assembly.Location + uid;
            File.Delete(path);
            return path;
        }

        [Fact]
        public void StartPatchesTheGameAndCreatesTheFourBosses()
        {
            World.Start();

            var patched = LibHarmony::HarmonyLib.Harmony.GetAllPatchedMethods()
                .Where((method) => LibHarmony::HarmonyLib.Harmony.GetPatchInfo(method).Owners.Contains("StarBoss"))
                .Select((method) => $"{method.DeclaringType.Name}.{method.Name}");
            // Ordinal sorting keeps the expected order fixed; it also puts "GoblinKing" before
            // "gd_king", since capitals sort first.
            Assert.Equal(new[] { "Character.Awake", "Character.OnDeath", "MessageHud.ShowMessage", "MonsterAI.OnDamaged", "MonsterAI.UpdateTarget", "ZNet.LoadWorld", "ZNet.Save" }, patched.OrderBy((name) => name, StringComparer.Ordinal));
            Assert.Equal(new[] { "Dragon", "Eikthyr", "GoblinKing", "gd_king" }, UnitBase.AllUnitNames.OrderBy((name) => name, StringComparer.Ordinal));
        }

        [Fact]
        public void ARegisteredBossGetsItsStagesWhenItAwakes()
        {
            World.Run("world 2");
            World.Run("spawn Hatchling 0 0");
            // A Hatchling has no stages and a Dragon has three.
            Assert.Empty(UnitEventService.GetCharacterEvents(World.Last));

            World.Run("spawn Dragon 0 0");
            Assert.Equal(3, UnitEventService.GetCharacterEvents(World.Last).Count());
        }

        [Fact]
        public void EikthyrBelowSeventyPercentChargesItsTarget()
        {
            World.Run("world 3");
            World.Run("spawn Eikthyr 0 0");
            // 35 damage leaves 65%, below 70, but with no player yet the target command leaves
            // speed at 10.
            World.Run("hit 35");
            World.Run("target");
            Assert.Equal(10, World.Last.m_speed);

            World.Run("player 10 0");
            World.Run("target");
            // With a player in the world, walk and run speed double, turn speed stays the same,
            // and the player becomes the attack target.
            Assert.Equal(20, World.Last.m_speed);
            Assert.Equal(40, World.Last.m_runSpeed);
            Assert.Equal(300, World.Last.m_turnSpeed);
            Assert.Equal("Player(Clone)", World.Last.GetAttackTarget().name);

            World.Run("target");
            World.Run("wait 7500");
            // By 7.5 s the speeds are back to base, and by 20.5 s the charge is expected again.
            Assert.Equal(10, World.Last.m_speed);
            Assert.Equal(20, World.Last.m_runSpeed);
            World.Run("wait 13000");
            Assert.Equal(20, World.Last.m_speed);
        }

        [Fact]
        public void EikthyrsStageRunsOnEveryHitBelowSeventyPercent()
        {
            World.Run("world 31");
            World.Run("player 10 0");
            World.Run("spawn Eikthyr 0 0");
            // The first stage's id is the ZDOID followed by ",1", as in the saved <Id> entries.
            var stage = $"Executed Stage{World.Last.GetZDOID()},1";
            var log = Engine.Log(() =>
            {
                // 29 damage leaves 71%, above 70, so the stage must not run.
                World.Run("hit 29");
                World.Run("target");
            });
            Assert.DoesNotContain(stage, log);
            Assert.Equal(10, World.Last.m_speed);

            log = Engine.Log(() =>
            {
                World.Run("hit 2");
                World.Run("hit 2");
            });
            // Hits to 69% and then 67% should each log the stage, so splitting on it gives three
            // parts.
            Assert.Equal(2, log.Split(stage).Length - 1);
            World.Run("target");
            Assert.Equal(20, World.Last.m_speed);
        }

        [Fact]
        public void TheElderPlacesANestPerPlayerAtSeventyAndThirtyPercent()
        {
            World.Run("world 4");
            World.Run("player 0 0");
            World.Run("player 100 0");
            World.Run("player 300 0");
            World.Run("spawn gd_king 10 10");
            // The boss is raised to y = 40, yet nests are expected on the ground at y = 32, within
            // 30 of (10, 10) across the ground.
            World.Last.transform.position = new UnityEngine.Vector3(10, 40, 10);

            // Expected counts: 71% none; 69% two, since the players at 0 and 100 count but the one
            // at 300 does not; 31% still two; 29% four; 24% no repeat.
            foreach (var (damage, nests) in new[] { (29, 0), (2, 2), (38, 2), (2, 4), (5, 4) })
            {
                World.Run($"hit {damage}");
                Assert.Equal(nests, Count("Spawner_GreydwarfNest"));
            }

            foreach (var nest in ZNetScene.instance.m_instances.Where((view) => view.name == "Spawner_GreydwarfNest(Clone)"))
            {
                var position = nest.transform.position;
                Assert.Equal(32, position.y);
                Assert.InRange(MathF.Sqrt((position.x - 10) * (position.x - 10) + (position.z - 10) * (position.z - 10)), 0, 30);
            }
        }

        [Fact]
        public void TheDragonSummonsOneTwoThenThreeHatchlingsPerPlayer()
        {
            World.Run("world 5");
            World.Run("player 0 0");
            World.Run("player 10 10");
            World.Run("spawn Dragon 20 20");

            // Expected counts with two players: 81% none; 79% two; 51% still two; 49% six; 21%
            // still six; 19% twelve; 14% no repeat.
            foreach (var (damage, hatchlings) in new[] { (19, 0), (2, 2), (28, 2), (2, 6), (28, 6), (2, 12), (5, 12) })
            {
                World.Run($"hit {damage}");
                Assert.Equal(hatchlings, Count("Hatchling"));
            }
        }

        [Fact]
        public void WithNoPlayerInRangeOneIsCounted()
        {
            World.Run("world 51");
            World.Run("player 500 0");
            World.Run("spawn Dragon 0 0");
            // The only player is at 500, out of range, yet 75% still brings one hatchling, so the
            // count of players is taken as one.
            World.Run("hit 25");
            Assert.Equal(1, Count("Hatchling"));
        }

        [Fact]
        public void GoblinKingSummonsTwoPerPlayerOfOneTwoThenThreeSkeletonKinds()
        {
            World.Run("world 6");
            World.Run("player 0 0");
            World.Run("spawn GoblinKing 0 0");

            // Expected counts with one player: 79% adds two Skeleton_NoArcher; 49% adds two more
            // and two Skeleton; 19% adds two of each of the three kinds.
            World.Run("hit 21");
            Assert.Equal((2, 0, 0), (Count("Skeleton_NoArcher"), Count("Skeleton"), Count("Skeleton_Poison")));
            World.Run("hit 30");
            Assert.Equal((4, 2, 0), (Count("Skeleton_NoArcher"), Count("Skeleton"), Count("Skeleton_Poison")));
            World.Run("hit 30");
            Assert.Equal((6, 4, 2), (Count("Skeleton_NoArcher"), Count("Skeleton"), Count("Skeleton_Poison")));
        }

        [Fact]
        public void CompletionsAreSentToPeersAndNotShown()
        {
            var file = WorldFile("7");
            World.Run("world 7");
            World.Run("player 0 0");
            World.Run("spawn Dragon 0 0");
            var id = World.Last.GetZDOID();

            // The completion notice is not shown on the HUD, and stage 1 is then skipped at 75%
            // and saved as completed.
            Assert.EndsWith("hud: ", World.Run($"message EventCompleted>{id},1"));
            World.Run("hit 25");
            Assert.Equal(0, Count("Hatchling"));
            World.Run("save");
            Assert.Contains($"<Id>{id},1</Id>", File.ReadAllText(file));

            var status = "";
            // 45% runs stage 2, which logs its completion notice, while the HUD stays empty.
            var log = Engine.Log(() => status = World.Run("hit 30"));
            Assert.Equal(2, Count("Hatchling"));
            Assert.Contains($"Received completed event notice: Dragon(Clone):{id},2", log);
            Assert.EndsWith("hud: ", status);

            // A notice for an id that no boss here has is expected to reach the HUD.
            Assert.EndsWith("hud: EventCompleted>0:0,1", World.Run("message EventCompleted>0:0,1"));
        }

        [Fact]
        public void ASavedWorldDoesNotRepeatCompletedStages()
        {
            var file = WorldFile("8");
            World.Run("world 8");
            World.Run("player 0 0");
            // The fixed id 8:1 lets the reloaded world recreate the same boss, so it finds its
            // saved stage 1 and skips it, while stage 2 still runs at 45%.
            World.Run("spawn Dragon 0 0 8:1");
            World.Run("hit 25");
            World.Run("save");
            Assert.Contains("<Id>8:1,1</Id>", File.ReadAllText(file));

            World.Run("world 8");
            World.Run("player 0 0");
            World.Run("spawn Dragon 0 0 8:1");
            World.Run("hit 25");
            Assert.Equal(0, Count("Hatchling"));
            World.Run("hit 30");
            Assert.Equal(2, Count("Hatchling"));
        }

        [Fact]
        public void ABossDeathFiresPendingStagesAndEndsItsAbilities()
        {
            var file = WorldFile("9");
            World.Run("world 9");
            World.Run("player 0 0");
            World.Run("spawn gd_king 0 0");
            var elder = World.Last;
            World.Run("hit 35");
            World.Run("save");
            Assert.True(File.Exists(file));

            // Health set to 0 kills the boss without a hit: the 30% stage still pending adds the
            // second nest, the boss's stages are dropped, and the next save removes the file.
            elder.SetHealth(0);
            Assert.Equal(0, Count("gd_king"));
            Assert.Equal(2, Count("Spawner_GreydwarfNest"));
            Assert.Empty(UnitEventService.GetCharacterEvents(elder));
            World.Run("save");
            Assert.False(File.Exists(file));

            // A new Elder gets its two stages afresh, so 65% adds a third nest.
            World.Run("spawn gd_king 0 0");
            Assert.Equal(2, UnitEventService.GetCharacterEvents(World.Last).Count());
            World.Run("hit 35");
            Assert.Equal(3, Count("Spawner_GreydwarfNest"));

            World.Run("spawn Eikthyr 50 0");
            World.Run("hit 35");
            // Last still holds the dead Eikthyr, so the target command is expected to leave its
            // speed at 10, while a new Eikthyr charges as usual.
            World.Last.SetHealth(0);
            World.Run("target");
            Assert.Equal(10, World.Last.m_speed);
            World.Run("spawn Eikthyr 50 0");
            World.Run("hit 35");
            World.Run("target");
            Assert.Equal(20, World.Last.m_speed);
        }
    }
}
