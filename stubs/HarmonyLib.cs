// Stand-in for HarmonyX's surface (the patcher the loader ships), which no registry serves: it
// hands each patch on to Lib.Harmony, which does the patching.
extern alias LibHarmony;
using System;
using System.IO;
using System.Reflection;
using Lib = LibHarmony::HarmonyLib;

namespace HarmonyLib
{
    [AttributeUsage(AttributeTargets.Class)]
    public class HarmonyPatch : Attribute
    {
        public Type DeclaringType { get; }
        public string MethodName { get; }

        public HarmonyPatch(Type declaringType, string methodName)
        {
            DeclaringType = declaringType;
            MethodName = methodName;
        }
    }

    public static class Harmony
    {
        /// <summary>
        /// Patches the method named by each [HarmonyPatch] class of the assembly with that class's
        /// static Prefix and Postfix, whatever their access.
        /// </summary>
        public static void CreateAndPatchAll(Assembly assembly)
        {
            var harmony = new Lib.Harmony(assembly.GetName().Name);
            foreach (var type in assembly.GetTypes())
            {
                var patch = type.GetCustomAttribute<HarmonyPatch>();
                if (patch != null)
                {
                    harmony.Patch(Lib.AccessTools.Method(patch.DeclaringType, patch.MethodName), Hook(type, "Prefix"), Hook(type, "Postfix"));
                }
            }
        }

        private static Lib.HarmonyMethod? Hook(Type type, string name)
        {
            var method = type.GetMethod(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            return method == null ? null : new Lib.HarmonyMethod(method);
        }
    }
}

namespace HarmonyLib.Tools
{
    public static class HarmonyFileLog
    {
        /// <summary>
        /// Turns Lib.Harmony's file log on; it goes where HARMONY_LOG_FILE points, else beside the
        /// program.
        /// </summary>
        public static bool Enabled
        {
            get => Lib.Harmony.DEBUG;
            set
            {
                if (Environment.GetEnvironmentVariable("HARMONY_LOG_FILE") == null)
                {
                    Environment.SetEnvironmentVariable("HARMONY_LOG_FILE", Path.Combine(AppContext.BaseDirectory, "harmony.log.txt"));
                }
                Lib.Harmony.DEBUG = value;
            }
        }
    }
}
