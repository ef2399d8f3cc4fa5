using HarmonyLib;
using System.Collections.Generic;
using UnityEngine;
using PitConfortavel.Configuration;

namespace PitConfortavel.Patches
{
    // Patch para interceptar e alterar o alcance de detecção de conforto do sistema nativo (SE_Rested)
    [HarmonyPatch(typeof(SE_Rested), "GetNearbyComfortPieces")]
    public static class ComfortRangePatch
    {
        /// <summary>
        /// One shared list is reused and returned as the result, so callers receive the same
        /// instance each time; its contents are replaced on the next call.
        /// </summary>
        private static readonly List<Piece> CustomComfortPieces = new List<Piece>();

        [HarmonyPrefix]
        public static bool Prefix(Vector3 point, ref List<Piece> __result)
        {
            // Clearing first keeps pieces from an earlier query out of this result.
            CustomComfortPieces.Clear();

            // Busca o valor configurado. Se for 0 ou negativo, usa o padrão original de 10m por segurança.
            float radius = ModConfig.ComfortRadius.Value;
            // Any zero or negative entry falls back to 10 metres, e.g. -5 becomes 10.
            if (radius <= 0f)
            {
                radius = 10f;
            }

            // Busca todas as peças de conforto dentro do raio configurado
            Piece.GetAllComfortPiecesInRadius(point, radius, CustomComfortPieces);

            // Substitui o resultado nativo pelo resultado customizado
            __result = CustomComfortPieces;

            // Cancela a execução do método original (bloqueia o cálculo nativo de 10m)
            return false;
        }
    }
}
