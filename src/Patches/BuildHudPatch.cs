/*
 * Adds comfort details to the piece description in build mode by appending text after the game's
 * Hud.SetupPieceInfo has filled it. Pieces with positive `m_comfort` get a line with the value,
 * plus the optional group, configured radius and fire warning. Other pieces get a grey "no
 * comfort" line only when that toggle is on. Because the text is appended with `+=`, the game's
 * own description stays above the added lines.
 */
using HarmonyLib;
using PitConfortavel.Configuration;

namespace PitConfortavel.Patches
{
    // Patch para adicionar a informação de conforto dos itens diretamente na descrição do modo build
    [HarmonyPatch(typeof(Hud), "SetupPieceInfo")]
    public static class BuildHudPatch
    {
        /// <summary>
        /// A postfix runs after the original method, so `m_pieceDescription` already holds the
        /// game's text for this piece.
        /// </summary>
        [HarmonyPostfix]
        public static void Postfix(Hud __instance, Piece piece)
        {
            if (!ModConfig.ShowComfortInBuildHud.Value)
            {
                return;
            }

            // Returns quietly when the HUD or its description text component is absent, rather
            // than throwing inside the game's UI update.
            if (__instance == null || __instance.m_pieceDescription == null)
            {
                return;
            }

            if (piece == null)
            {
                return;
            }

            // Only strictly positive comfort counts. A piece with comfort 0 (or below) falls
            // through to the optional non-comfort line.
            if (piece.m_comfort > 0)
            {
                string groupName = GetFriendlyGroupName(piece.m_comfortGroup);
                // The group suffix appears only when its toggle is on and the name is non-empty.
                string groupText = ModConfig.ShowComfortGroup.Value && !string.IsNullOrEmpty(groupName) ? $" <color=#CCCCCC>({groupName})</color>" : "";

                // The `0.#` format drops a trailing zero decimal: a radius of 100 prints as "100m"
                // and 12.5 prints as "12.5m".
                string radiusText = ModConfig.ShowConfiguredRadiusInHud.Value 
                    ? $" <color=#70C0FF>[Raio: {ModConfig.ComfortRadius.Value:0.#}m]</color>" 
                    : "";

                // Any piece with `m_comfortObject` set is flagged as needing to be lit.
                string fireText = piece.m_comfortObject != null ? "\n<color=#FFA24C>⚠ Requer fogo/aceso para conceder conforto</color>" : "";

                // Example: a chair with comfort 2 and radius 100 appends "★ Conforto: +2
                // (Cadeira/Trono) [Raio: 100m]" after a blank line.
                __instance.m_pieceDescription.text += $"\n\n<color=#FFD700>★ Conforto: +{piece.m_comfort}</color>{groupText}{radiusText}{fireText}";
            }
            else if (ModConfig.ShowNonComfortItems.Value)
            {
                __instance.m_pieceDescription.text += "\n\n<color=#888888>○ Não concede conforto</color>";
            }
        }

        /// <summary>
        /// Maps each known comfort group to a Portuguese label. Any enum value not listed falls
        /// back to its enum name, so a group added to the game still shows something.
        /// </summary>
        private static string GetFriendlyGroupName(Piece.ComfortGroup group)
        {
            switch (group)
            {
                case Piece.ComfortGroup.Bed: return "Cama";
                case Piece.ComfortGroup.Chair: return "Cadeira/Trono";
                case Piece.ComfortGroup.Table: return "Mesa";
                case Piece.ComfortGroup.Fire: return "Fogo/Fogueira";
                case Piece.ComfortGroup.Banner: return "Estandarte";
                case Piece.ComfortGroup.Carpet: return "Tapete";
                case Piece.ComfortGroup.Statue: return "Expositor";
                case Piece.ComfortGroup.Decorations: return "Decoração";
                case Piece.ComfortGroup.Garland: return "Guirlanda";
                case Piece.ComfortGroup.Lantern: return "Lanterna";
                case Piece.ComfortGroup.Misc: return "Lazer/Jacuzzi";
                case Piece.ComfortGroup.None: return "Sem Grupo (Acumula)";
                default: return group.ToString();
            }
        }
    }
}
