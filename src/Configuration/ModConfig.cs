/*
 * Declares the plugin's settings as BepInEx config entries in three sections: general, build HUD
 * and export. They are exposed as static properties so the patches can read `.Value` directly.
 * `Initialize` binds each entry to the plugin's config file with its default and description.
 * Until it runs, every property is null, so it must run before any patch reads a setting.
 */
using BepInEx.Configuration;

namespace PitConfortavel.Configuration
{
    public static class ModConfig
    {
        /// <summary>
        /// Radius in meters used by the comfort range patch, which replaces zero or negative values
        /// with 10. The same raw value is also shown in the build HUD and written to the export
        /// file.
        /// </summary>
        public static ConfigEntry<float> ComfortRadius { get; private set; }
        public static ConfigEntry<bool> ShowComfortInBuildHud { get; private set; }
        public static ConfigEntry<bool> ShowNonComfortItems { get; private set; }
        public static ConfigEntry<bool> ShowComfortGroup { get; private set; }
        public static ConfigEntry<bool> ShowConfiguredRadiusInHud { get; private set; }
        public static ConfigEntry<bool> ExportComfortItemsList { get; private set; }

        /// <summary>
        /// Called once from the plugin's Awake before `PatchAll`. If a patch ran first, its
        /// `.Value` read would hit a null property and throw a NullReferenceException.
        /// </summary>
        public static void Initialize(ConfigFile config)
        {
            // The default of 100 is ten times the 10 m that the range patch falls back to.
            ComfortRadius = config.Bind(
                "Geral", 
                "ComfortRadius", 
                100f, 
                "Raio de alcance em metros para detectar itens de conforto ao redor do jogador (Padrão original do jogo: 10 metros)."
            );

            // Master switch for the build HUD patch: when false, neither the comfort line nor the
            // "no comfort" line is added.
            ShowComfortInBuildHud = config.Bind(
                "Interface (HUD de Construção)", 
                "ShowComfortInBuildHud", 
                true, 
                "Exibe no canto inferior direito se a peça selecionada no modo build concede conforto ou não."
            );

            ShowNonComfortItems = config.Bind(
                "Interface (HUD de Construção)", 
                "ShowNonComfortItems", 
                true, 
                "Exibe uma indicação ('Sem bônus de conforto') quando a peça selecionada não concede conforto."
            );

            ShowComfortGroup = config.Bind(
                "Interface (HUD de Construção)", 
                "ShowComfortGroup", 
                true, 
                "Exibe o grupo do item (ex: Cadeira, Mesa, Cama, Fogueira). Lembre-se: itens do mesmo grupo não acumulam conforto entre si no Valheim."
            );

            ShowConfiguredRadiusInHud = config.Bind(
                "Interface (HUD de Construção)", 
                "ShowConfiguredRadiusInHud", 
                true, 
                "Exibe o alcance configurado de conforto diretamente no HUD da peça (ex: [Alcance: 100m])."
            );

            // Read only in the ZNetScene.Awake postfix. While it is false, the scan and export are
            // skipped on every scene load.
            ExportComfortItemsList = config.Bind(
                "Exportação", 
                "ExportComfortItemsList", 
                true, 
                "Exporta automaticamente um arquivo de texto formatado (PitConfortavel_Itens.txt) na pasta BepInEx/config listando todos os itens de conforto existentes no jogo."
            );
        }
    }
}
