/*
 * Tests the plug-in's abilities directly against the World host. Each test first builds a fresh
 * world with a Hatchling that owns the abilities. Posted work only runs during a wait command, so
 * the tests let cooldowns pass and then count the clones.
 */
using System.Threading;
using System.Threading.Tasks;
using Example;
using StarBoss.Ability;
using StarBoss.Ability.Base;
using Xunit;

namespace StarBoss.Tests
{
    public class AbilityTests
    {
        /// <summary>
        /// "world 10" clears every object first, so the Hatchling is the only instance, which the
        /// Assert.Single check below relies on.
        /// </summary>
        private static Character Unit()
        {
            World.Run("world 10");
            World.Run("spawn Hatchling 0 0");
            return World.Last;
        }

        [Fact]
        public void SpawnAbilitySpawnsEachTimeItsCooldownEnds()
        {
            var ability = new SpawnAbility(Unit()) { PrefabName = "Skeleton", Count = 2, Cooldown = 500 };
            // Sleeping runs no frame, so no skeleton appears until "wait" runs the posted work;
            // then each ended cooldown adds Count = 2.
            Thread.Sleep(750);
            Assert.Equal(0, World.Count("Skeleton(Clone)"));
            World.Run("wait 50");
            Assert.Equal(2, World.Count("Skeleton(Clone)"));
            World.Run("wait 750");
            Assert.Equal(4, World.Count("Skeleton(Clone)"));
            ability.Dispose();
            Assert.All(ZNetScene.instance.m_instances.FindAll((view) => view.name == "Skeleton(Clone)"), (view) => Assert.Equal(0, view.transform.position.magnitude));
        }

        [Fact]
        public async Task CooldownRules()
        {
            var unit = Unit();
            // The test expects this form to report no cooldown and to fail Execute.
            var disabled = new BaseAbility(unit, false, true);
            Assert.False(disabled.IsOnCooldown);
            Assert.False(await disabled.Execute());

            // With Cooldown = 100, the first Execute is expected to fail; after 300 ms it succeeds
            // once, and a second call right away fails.
            var ability = new BaseAbility(unit, true, true) { Cooldown = 100 };
            Assert.False(await ability.Execute());
            World.Run("wait 300");
            Assert.True(await ability.Execute());
            Assert.False(await ability.Execute());
            World.Run("wait 300");
            Assert.True(await ability.Execute());

            Assert.False(await new TargetUnitAbility(unit, true, false).Execute());
        }

        [Theory]
        [InlineData("Skeleton", 0)]
        [InlineData("NoSuchPrefab", 2)]
        public async Task SpawnAbilitySpawnsNothingWithAnUnknownPrefabOrNoCount(string prefab, int count)
        {
            // A known prefab with Count 0 and an unknown prefab with Count 2 must both fail, add
            // no object and start no cooldown.
            var ability = new SpawnAbility(Unit(), true, false) { PrefabName = prefab, Count = count };
            Assert.False(await ability.Execute());
            Assert.Single(ZNetScene.instance.m_instances);
            Assert.False(ability.IsOnCooldown);
            ability.Dispose();
        }
    }
}
