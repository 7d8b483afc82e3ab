/*
 * Shared keys, stage markers, a radius and game prefab names used across the mod, grouped into
 * general values, boss names and unit names.
 */
namespace StarBoss
{
    public static class Constants
    {
        public const string EventCompletedPrefix = "EventCompleted>";
        public const string Stage = "Stage";
        public const int NoStage = 0;
        public const int FinalStage = -1;
        public const float DifficultyRadius = 200;
        /// <summary>
        /// Unity appends this suffix to the names of instantiated objects, so it can be stripped
        /// from an object's name to get the prefab name.
        /// </summary>
        public const string ClonedPrefab = "(Clone)";
        public const string EventEikthyrArmy = "army_theelder";

        public static class Bosses
        {
            public const string Dragon = "Dragon";
            public const string Eikthyr = "Eikthyr";
            public const string TheElder = "gd_king";
            public const string Yagluth = "GoblinKing";
        }
        public static class Units
        {
            public const string GreydwarfNest = "Spawner_GreydwarfNest";
            public const string Drake = "Hatchling";
            public const string SkeletonArcher = "Skeleton";
            public const string SkeletonWarrior = "Skeleton_NoArcher";
            public const string SkeletonPoison = "Skeleton_Poison";
        }
    }
}
