using UnityEngine;

/// <summary>
/// A piece on the board: its type, team and cell; the glow marks it while it is selected or moves.
/// </summary>
public class ChessPiece : MonoBehaviour
{
    public ChessPieceEnum Type;
    public ChessTeamEnum Team;
    public GridPosition gridPosition;

    public Transform mTransform;
    public CanvasGroup canvasGroup;
    public GameObject glow;

    public void SetGlow(bool on)
    {
        glow.SetActive(on);
    }
}
