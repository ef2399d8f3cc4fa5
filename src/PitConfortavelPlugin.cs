/*
 * BepInEx entry point. Awake publishes the logger for the patch classes, binds the config entries,
 * and then applies every Harmony patch in this assembly. OnDestroy removes those patches.
 */
using BepInEx;
using BepInEx.Logging;
using HarmonyLib;
using PitConfortavel.Configuration;

namespace PitConfortavel
{
    [BepInPlugin(ModGUID, ModName, ModVersion)]
    public class PitConfortavelPlugin : BaseUnityPlugin
    {
        public const string ModGUID = "com.kaldor.pitconfortavel";
        public const string ModName = "PitConfortavel";
        public const string ModVersion = "1.0.0";

        /// <summary>
        /// Static so the patch classes can log. It is null until Awake assigns it.
        /// </summary>
        internal static ManualLogSource Log;
        private Harmony _harmony;

        private void Awake()
        {
            Log = Logger;
            // Must come before `PatchAll`, because the patches read ModConfig properties as soon
            // as they run.
            ModConfig.Initialize(Config);

            _harmony = new Harmony(ModGUID);
            _harmony.PatchAll();

            Log.LogInfo("=============================================================");
            Log.LogInfo($" PitConfortavel v{ModVersion} carregado com sucesso!");
            Log.LogInfo($" Raio de conforto configurado: {ModConfig.ComfortRadius.Value}m (Original: 10m)");
            Log.LogInfo("=============================================================");
        }

        private void OnDestroy()
        {
            // The null-conditional skips unpatching when Awake never created the Harmony instance.
            _harmony?.UnpatchSelf();
        }
    }
}
