/*
 * Spawns a number of copies of a named prefab at the target point, and re-executes itself every
 * time its cooldown ends, so spawning repeats for as long as the ability cycles. Because
 * startsOnCooldown defaults to true, the first spawn waits for a cooldown to finish.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using UnityEngine;

namespace StarBoss.Ability
{
    public class SpawnAbility : TargetPointAbility
    {
        public string PrefabName { get; set; }

        public int Count { get; set; }

        public SpawnAbility(Character unit, bool enabled = true, bool startsOnCooldown = true)
            : base(unit, enabled, startsOnCooldown)
        {
            PropertyChanged += OnPropertyChanged;
        }

        public override async Task<bool> Execute()
        {
            // Short-circuits: nothing spawns unless CanExecute passes, and the base execution runs
            // only after a successful spawn.
            return CanExecute()
                && Spawn(PrefabName, Count, TargetPoint)
                && await base.Execute();
        }

        private async void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IsOnCooldown) && !IsOnCooldown)
            {
                await Execute();
            }
        }

        private bool Spawn(string prefabName, int count, Vector3 position)
        {
            // Returns false without spawning when the count is below one or the prefab name is
            // blank.
            if (Count < 1 || string.IsNullOrWhiteSpace(prefabName)) return false;
            Logger.Log($"-look for prefab: {prefabName}");
            // A prefab name that is not found also yields false, so the base execution is skipped.
            var spawnPrefab = ZNetScene.instance.GetPrefab(prefabName);
            if (spawnPrefab != null)
            {
                Logger.Log($"-found {prefabName}");
                for (var i = 0; i < count; i++)
                {
                    UnityEngine.Object.Instantiate(spawnPrefab, position, Quaternion.identity);
                    Logger.Log($"-spawned {count} {prefabName}, location x = {position.x}, y = {position.y}, z = {position.z}");
                }

                return true;
            }

            return false;
        }
    }
}
