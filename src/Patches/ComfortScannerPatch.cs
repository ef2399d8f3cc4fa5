/*
 * Builds a text report of every comfort piece the game defines, once the prefab list is available
 * after ZNetScene.Awake. It walks the prefabs and keeps those whose Piece has positive comfort,
 * resolving a display name for each. It then removes duplicate prefab names, sorts the entries and
 * writes them grouped under headers to a file in the BepInEx config folder. The static
 * `_alreadyScanned` flag is set only after a successful export, so later scene loads skip the
 * work. Any exception is logged instead of propagating into the game's scene setup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using BepInEx;
using HarmonyLib;
using UnityEngine;
using PitConfortavel.Configuration;

namespace PitConfortavel.Patches
{
    // Patch para escanear todos os itens do jogo no carregamento e exportar os itens de conforto
    [HarmonyPatch(typeof(ZNetScene), "Awake")]
    public static class ComfortScannerPatch
    {
        /// <summary>
        /// Stays false while export is disabled or after a failed attempt, so the next
        /// ZNetScene.Awake tries again.
        /// </summary>
        private static bool _alreadyScanned = false;

        /// <summary>
        /// Snapshot of the fields the report needs, so sorting and grouping do not touch the live
        /// Piece components.
        /// </summary>
        private class ComfortItemInfo
        {
            public string PrefabName;
            public string DisplayName;
            public int ComfortValue;
            public Piece.ComfortGroup Group;
            public bool RequiresFire;
        }

        [HarmonyPostfix]
        public static void Postfix(ZNetScene __instance)
        {
            if (_alreadyScanned || !ModConfig.ExportComfortItemsList.Value)
            {
                return;
            }

            if (__instance == null || __instance.m_prefabs == null)
            {
                return;
            }

            // If scanning or writing throws, the flag is not set and the error goes to the plugin
            // log.
            try
            {
                ScanAndExportComfortItems(__instance.m_prefabs);
                _alreadyScanned = true;
            }
            catch (Exception ex)
            {
                PitConfortavelPlugin.Log.LogError($"Erro ao escanear e exportar itens de conforto: {ex}");
            }
        }

        private static void ScanAndExportComfortItems(List<GameObject> prefabs)
        {
            List<ComfortItemInfo> comfortItems = new List<ComfortItemInfo>();

            foreach (GameObject prefab in prefabs)
            {
                if (prefab == null) continue;

                Piece piece = prefab.GetComponent<Piece>();
                // Prefabs without a Piece component, or with comfort of zero or less, are left out
                // of the report.
                if (piece != null && piece.m_comfort > 0)
                {
                    // Starts from the raw `m_name` token and replaces it with the localized text
                    // when Localization exists. If `Localize` throws, the prefab name is used
                    // instead.
                    string displayName = piece.m_name;
                    try
                    {
                        if (Localization.instance != null && !string.IsNullOrEmpty(piece.m_name))
                        {
                            displayName = Localization.instance.Localize(piece.m_name);
                        }
                    }
                    catch
                    {
                        displayName = prefab.name;
                    }

                    // An empty display name falls back to the prefab name, so every row has a
                    // readable label.
                    comfortItems.Add(new ComfortItemInfo
                    {
                        PrefabName = prefab.name,
                        DisplayName = string.IsNullOrEmpty(displayName) ? prefab.name : displayName,
                        ComfortValue = piece.m_comfort,
                        Group = piece.m_comfortGroup,
                        RequiresFire = piece.m_comfortObject != null
                    });
                }
            }

            // Grouping by prefab name and taking the first entry lists a duplicated prefab only
            // once. Sorting is by the group's name as a string, not its enum value, then by
            // comfort from highest to lowest, then by display name. Example: two Chair items with
            // comfort 3 and 1 print in that order.
            comfortItems = comfortItems
                .GroupBy(i => i.PrefabName)
                .Select(g => g.First())
                .OrderBy(i => i.Group.ToString())
                .ThenByDescending(i => i.ComfortValue)
                .ThenBy(i => i.DisplayName)
                .ToList();

            PitConfortavelPlugin.Log.LogInfo($"[PitConfortavel] Foram identificados {comfortItems.Count} itens de conforto no Valheim!");

            // The file is overwritten on each export, not appended to.
            string configPath = Path.Combine(Paths.ConfigPath, "PitConfortavel_Itens.txt");
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("========================================================================");
            sb.AppendLine("                     PIT CONFORTÁVEL - ITENS DE CONFORTO               ");
            sb.AppendLine("========================================================================");
            sb.AppendLine($"Total de itens de conforto encontrados: {comfortItems.Count}");
            // Prints the configured value as is. The substitution of 10 for zero or negative
            // values happens only in the range patch.
            sb.AppendLine($"Alcance de conforto configurado no mod: {ModConfig.ComfortRadius.Value} metros");
            sb.AppendLine();
            sb.AppendLine("DICA SOBRE O CONFORTO NO VALHEIM:");
            sb.AppendLine("- Itens do MESMO grupo não acumulam conforto entre si (apenas o maior valor conta).");
            sb.AppendLine("- Itens 'Sem Grupo' acumulam livremente com qualquer outro item.");
            sb.AppendLine("- Peças com aviso de fogo requerem estar acesas para fornecer conforto.");
            sb.AppendLine("========================================================================");
            sb.AppendLine();

            // LINQ GroupBy keeps groups in the order their first item appears and keeps items in
            // source order. Headers and rows therefore follow the sort above.
            var grouped = comfortItems.GroupBy(i => i.Group);
            foreach (var group in grouped)
            {
                sb.AppendLine($"--- GRUPO: {group.Key} ---");
                foreach (var item in group)
                {
                    string fireWarning = item.RequiresFire ? " [Requer Fogo Aceso]" : "";
                    // `{DisplayName,-25}` left-aligns the name in 25 characters so the columns
                    // line up. Longer names are not cut and push the rest of the row right.
                    sb.AppendLine($"  • {item.DisplayName,-25} | Conforto: +{item.ComfortValue} | Prefab: {item.PrefabName}{fireWarning}");
                }
                sb.AppendLine();
            }

            // Writing as UTF-8 preserves the accented Portuguese text and the bullet characters.
            File.WriteAllText(configPath, sb.ToString(), Encoding.UTF8);
            PitConfortavelPlugin.Log.LogInfo($"[PitConfortavel] Lista detalhada exportada com sucesso para: {configPath}");
        }
    }
}
