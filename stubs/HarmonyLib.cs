// Stand-in for the mod loader's additions to HarmonyLib: the real Lib.Harmony package serves
// everything else, but not UnpatchSelf.
namespace HarmonyLib
{
    public static class HarmonyLoaderExtensions
    {
        /// <summary>
        /// Removes every patch made under this instance's id, and nobody else's.
        /// </summary>
        public static void UnpatchSelf(this Harmony harmony)
        {
            harmony.UnpatchAll(harmony.Id);
        }
    }
}
