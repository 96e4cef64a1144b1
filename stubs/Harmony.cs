// Stands in for HarmonyX's PatchAll(Type), which Lib.Harmony lacks; it hands on to Lib.Harmony's own class processor.
using System;

namespace HarmonyLib
{
    public static class HarmonyExtensions
    {
        public static void PatchAll(this Harmony harmony, Type type)
        {
            harmony.CreateClassProcessor(type).Patch();
        }
    }
}
