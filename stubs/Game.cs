// Stand-in for the game's own assembly: the types that the plug-in patches and reads, doing just
// enough of the game's work for the host to drive them. The game itself is not rebuilt.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

public class Piece : MonoBehaviour
{
    public enum ComfortGroup
    {
        None,
        Fire,
        Bed,
        Banner,
        Chair,
        Table,
        Carpet,
        Statue,
        Decorations,
        Garland,
        Lantern,
        Misc
    }

    // Every piece placed in the world; process-wide, as the world is.
    private static readonly List<Piece> s_placedPieces = new List<Piece>();

    public string m_name = "";
    public int m_comfort;
    public ComfortGroup m_comfortGroup;
    public GameObject m_comfortObject;

    private Vector3 m_position;

    /// <summary>
    /// Places this piece in the world at the position, as building it would.
    /// </summary>
    public void Place(Vector3 position)
    {
        m_position = position;
        s_placedPieces.Add(this);
    }

    /// <summary>
    /// Adds every placed piece with comfort above 0 that stands within the radius of the point.
    /// </summary>
    public static void GetAllComfortPiecesInRadius(Vector3 point, float radius, List<Piece> pieces)
    {
        foreach (Piece piece in s_placedPieces)
        {
            if (piece.m_comfort > 0 && Vector3.Distance(point, piece.m_position) <= radius)
            {
                pieces.Add(piece);
            }
        }
    }
}

public class SE_Rested
{
    /// <summary>
    /// The game's own lookup: the comfort pieces within 10 metres of the point.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<Piece> GetNearbyComfortPieces(Vector3 point)
    {
        List<Piece> pieces = new List<Piece>();
        Piece.GetAllComfortPiecesInRadius(point, 10f, pieces);
        return pieces;
    }
}

public class Hud : MonoBehaviour
{
    public Text m_pieceDescription = new Text();

    /// <summary>
    /// Writes the selected piece's own description, its name, or nothing for no piece.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetupPieceInfo(Piece piece)
    {
        m_pieceDescription.text = piece != null ? piece.m_name : "";
    }
}

public class ZNetScene : MonoBehaviour
{
    public List<GameObject> m_prefabs = new List<GameObject>();

    /// <summary>
    /// Called when a world loads; the game registers its prefabs here, which the stand-in
    /// does not need.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
    }
}

public class Localization
{
    public static Localization instance;

    /// <summary>
    /// With no language loaded, the text comes back as it is.
    /// </summary>
    public string Localize(string text) => text;
}
