/*
 * Provides the base for boss handlers: each instance registers its boss name in a static list read
 * by the awake patch, calls Setup when a boss of that name awakes, and disposes its abilities when
 * that boss dies. Subclasses call base Setup first so _unit is set before they build stages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using StarBoss.Ability;
using StarBoss.Patchers;
using UnityEngine;

namespace StarBoss
{
    public static class Extensions
    {
        public static string AppendCloned(this string name)
        {
            return name + Constants.ClonedPrefab;
        }

        /// <summary>
        /// Removes every occurrence of the clone suffix, wherever it appears in the name.
        /// </summary>
        public static string RemoveCloned(this string name)
        {
            return name.Replace(Constants.ClonedPrefab, "");
        }
    }

    public class UnitBase : IDisposable
    {
        /// <summary>
        /// Shared by every handler; AllUnitNames hands out a copy, so callers cannot change it.
        /// </summary>
        protected static IList<string> _allUnitNames = new List<string>();
        protected Character _unit;
        public static IReadOnlyList<string> AllUnitNames => _allUnitNames.ToList();
        public string Name { get; }
        public List<BaseAbility> Abilities = new();

        public UnitBase(string name)
        {
            Name = name;
            _allUnitNames.Add(Name);

            UnitAwakedPatch.UnitAwaked += OnUnitAwaked;
            UnitDiedPatch.UnitDied += OnUnitDied;
        }

        public void Dispose()
        {
            _allUnitNames.Remove(Name);

            foreach(var ability in Abilities)
            {
                ability.Dispose();
            }
        }

        protected virtual void Setup(Character character)
        {
            _unit = character;
        }

        private void OnUnitAwaked(object sender, UnitAwakedEventArgs e)
        {
            // Every awake of a matching boss calls Setup, so _unit always holds the latest one
            // awakened.
            if (e.IsOwner && e.Name == Name)
            {
                if (sender is Character character)
                {
                    Setup(character);
                }
            }
        }

        private void OnUnitDied(object sender, System.EventArgs e)
        {
            // Only the dead boss's abilities end: the name stays registered, so a boss summoned
            // again gets its stages.
            if (sender is Character character && character == _unit)
            {
                Abilities.ForEach((ability) => ability.Dispose());
            }
        }
    }
}
