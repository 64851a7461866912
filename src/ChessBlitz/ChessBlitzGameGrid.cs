using System;
using System.Collections;
using System.Collections.Generic;
using ChessPieceSignals;
using UnityEngine;
using UnityEngine.UI;

namespace ChessBlitz
{
    /// <summary>
    /// The 8 x 8 board, pieces[col, row] with columns a-h and rows 1-8: lays out the pieces, knows
    /// their legal moves, takes the player's taps and moves pieces.
    /// </summary>
    public class ChessBlitzGameGrid : MonoBehaviour
    {
        public const int Size = 8;

        public ChessPiece[,] pieces = new ChessPiece[Size, Size];

        public TimedGameController gameController;
        public GameObject piecePrefab;
        public GameObject glowPrefab;
        public Color playerGlowColor;
        public Color computerGlowColor;
        public float cellSize = 100f;
        public float moveTime = 0.25f;

        private static readonly ChessPieceEnum[] backRank =
        {
            ChessPieceEnum.Rook, ChessPieceEnum.Knight, ChessPieceEnum.Bishop, ChessPieceEnum.Queen,
            ChessPieceEnum.King, ChessPieceEnum.Bishop, ChessPieceEnum.Knight, ChessPieceEnum.Rook
        };

        // Steps as column, row pairs.
        private static readonly int[] straight = { 1, 0, -1, 0, 0, 1, 0, -1 };
        private static readonly int[] diagonal = { 1, 1, 1, -1, -1, 1, -1, -1 };
        private static readonly int[] knight = { 1, 2, 2, 1, 2, -1, 1, -2, -1, -2, -2, -1, -2, 1, -1, 2 };

        private ChessBlitzGameSession session;
        private ChessPiece selected;
        private bool moving;
        private PrefabPool glowPool;
        private readonly List<GameObject> glows = new List<GameObject>();
        private readonly List<ChessPiece> allPieces = new List<ChessPiece>();

        void Awake()
        {
            glowPool = new PrefabPool(transform);
        }

        /// <summary>
        /// Clears the selection and the glows.
        /// </summary>
        public void Reset()
        {
            selected = null;
            moving = false;
            ResetGlows();
        }

        /// <summary>
        /// Lays out a new board, unless reuseBoard keeps the pieces where they stand. The player has
        /// the white set on rows 1-2, the computer the black set on rows 7-8 with the Goal where its
        /// King would stand.
        /// </summary>
        public void SetupGrid(ChessBlitzGameSession session, bool reuseBoard)
        {
            this.session = session;
            if (reuseBoard)
                return;

            foreach (var piece in allPieces)
                Destroy(piece.gameObject);
            allPieces.Clear();
            pieces = new ChessPiece[Size, Size];

            for (int col = 0; col < Size; col++)
            {
                AddPiece(backRank[col], ChessTeamEnum.Player, col, 0);
                AddPiece(ChessPieceEnum.Pawn, ChessTeamEnum.Player, col, 1);
                AddPiece(ChessPieceEnum.Pawn, ChessTeamEnum.Computer, col, 6);
                AddPiece(backRank[col] == ChessPieceEnum.King ? ChessPieceEnum.Goal : backRank[col], ChessTeamEnum.Computer, col, 7);
            }
        }

        private void AddPiece(ChessPieceEnum type, ChessTeamEnum team, int col, int row)
        {
            var piece = Instantiate(piecePrefab, transform).GetComponent<ChessPiece>();
            piece.gameObject.name = team + " " + type;
            piece.Type = type;
            piece.Team = team;
            piece.gridPosition = new GridPosition(col, row);
            piece.mTransform.localPosition = CellPosition(piece.gridPosition);
            piece.gameObject.SetActive(true);
            pieces[col, row] = piece;
            allPieces.Add(piece);
        }

        public Vector3 CellPosition(GridPosition pos)
        {
            return new Vector3((pos.col - 3.5f) * cellSize, (pos.row - 3.5f) * cellSize);
        }

        public List<ChessPiece> GetChessPieces(ChessTeamEnum team)
        {
            var found = new List<ChessPiece>();
            foreach (var piece in pieces)
            {
                if (piece != null && piece.Team == team)
                    found.Add(piece);
            }
            return found;
        }

        public List<ChessPiece> GetChessPieces(ChessPieceEnum type, ChessTeamEnum team)
        {
            return GetChessPieces(team).FindAll(piece => piece.Type == type);
        }

        /// <summary>
        /// Plain chess moves, without castling, en passant, promotion or check. Pawns step forward
        /// onto an empty cell (two steps from their first row) and take one step diagonally;
        /// sliding pieces stop at the first piece. capturesOnly keeps the moves that take a piece.
        /// </summary>
        public List<ChessMove> GetValidMoves(ChessPiece piece, bool capturesOnly)
        {
            var moves = new List<ChessMove>();
            int col = piece.gridPosition.col;
            int row = piece.gridPosition.row;

            switch (piece.Type)
            {
                case ChessPieceEnum.Pawn:
                    int forward = piece.Team == ChessTeamEnum.Player ? 1 : -1;
                    int firstRow = piece.Team == ChessTeamEnum.Player ? 1 : Size - 2;
                    if (!capturesOnly && IsEmpty(col, row + forward))
                    {
                        AddMove(moves, piece, col, row + forward, false);
                        if (row == firstRow && IsEmpty(col, row + 2 * forward))
                            AddMove(moves, piece, col, row + 2 * forward, false);
                    }
                    foreach (int side in new[] { -1, 1 })
                    {
                        if (InBounds(col + side, row + forward) && !IsEmpty(col + side, row + forward))
                            AddMove(moves, piece, col + side, row + forward, true);
                    }
                    break;
                case ChessPieceEnum.Knight:
                    AddMoves(moves, piece, knight, false, capturesOnly);
                    break;
                case ChessPieceEnum.King:
                    AddMoves(moves, piece, straight, false, capturesOnly);
                    AddMoves(moves, piece, diagonal, false, capturesOnly);
                    break;
                case ChessPieceEnum.Rook:
                    AddMoves(moves, piece, straight, true, capturesOnly);
                    break;
                case ChessPieceEnum.Bishop:
                    AddMoves(moves, piece, diagonal, true, capturesOnly);
                    break;
                case ChessPieceEnum.Queen:
                    AddMoves(moves, piece, straight, true, capturesOnly);
                    AddMoves(moves, piece, diagonal, true, capturesOnly);
                    break;
            }
            return moves;
        }

        private void AddMoves(List<ChessMove> moves, ChessPiece piece, int[] steps, bool slide, bool capturesOnly)
        {
            for (int i = 0; i < steps.Length; i += 2)
            {
                int col = piece.gridPosition.col + steps[i];
                int row = piece.gridPosition.row + steps[i + 1];
                while (AddMove(moves, piece, col, row, capturesOnly) && slide)
                {
                    col += steps[i];
                    row += steps[i + 1];
                }
            }
        }

        /// <summary>
        /// Adds the move onto the cell where the rules let the piece go; true when the cell is empty,
        /// so that a slide goes on past it.
        /// </summary>
        private bool AddMove(List<ChessMove> moves, ChessPiece piece, int col, int row, bool capturesOnly)
        {
            if (!InBounds(col, row))
                return false;

            var other = pieces[col, row];
            if (other == null && capturesOnly)
                return true;

            // Only the player's King may enter the Goal's cell.
            bool allowed = other == null
                || (other.Type == ChessPieceEnum.Goal
                    ? piece.Team == ChessTeamEnum.Player && piece.Type == ChessPieceEnum.King
                    : other.Team != piece.Team);
            if (allowed)
                moves.Add(new ChessMove { Piece = piece, FromPosition = piece.gridPosition, ToPosition = new GridPosition(col, row) });
            return other == null;
        }

        private static bool InBounds(int col, int row)
        {
            return col >= 0 && col < Size && row >= 0 && row < Size;
        }

        private bool IsEmpty(int col, int row)
        {
            return InBounds(col, row) && pieces[col, row] == null;
        }

        /// <summary>
        /// The player's tap on a cell: one of the player's pieces is selected, a legal cell for the
        /// selected piece moves it there. Nothing moves while input is paused, while a piece moves or
        /// during the computer's turn.
        /// </summary>
        public void TapCell(GridPosition pos)
        {
            if (!gameController.isInputActive() || moving || session.currentTurnTeam != ChessTeamEnum.Player)
                return;

            var tapped = pieces[pos.col, pos.row];
            if (tapped != null && tapped.Team == ChessTeamEnum.Player)
            {
                var wasSelected = selected;
                if (wasSelected != null)
                    wasSelected.SetGlow(false);
                selected = tapped;
                selected.SetGlow(true);
                GlobalContext.Invoke<ChessPieceSelectedSignal>(selected, wasSelected);
                return;
            }

            if (selected == null)
                return;

            foreach (var move in GetValidMoves(selected, false))
            {
                if (move.ToPosition.Equals(pos))
                {
                    var piece = selected;
                    selected = null;
                    piece.SetGlow(false);
                    StartCoroutine(MoveToGridPos(piece, pos, moveTime, delegate
                    {
                        GlobalContext.Invoke<ChessPieceMovedSignal>(piece, move.FromPosition, 0, 1);
                    }));
                    return;
                }
            }
        }

        /// <summary>
        /// Moves the piece to pos over time. The board takes the move at once; on landing a piece
        /// that stood on pos is captured, then onDone is called with pos.
        /// </summary>
        public IEnumerator MoveToGridPos(ChessPiece piece, GridPosition pos, float time, Action<GridPosition> onDone)
        {
            moving = true;
            var captured = pieces[pos.col, pos.row];
            pieces[piece.gridPosition.col, piece.gridPosition.row] = null;
            pieces[pos.col, pos.row] = piece;
            piece.gridPosition = pos;

            if (time > 0f)
                yield return StartCoroutine(Anims.localMove(piece.mTransform, piece.mTransform.localPosition, CellPosition(pos), time, 0f, Anims.Modes.EaseInOut));
            piece.mTransform.localPosition = CellPosition(pos);
            moving = false;

            if (captured != null)
                GlobalContext.Invoke<ChessPieceCapturedSignal>(captured, piece);
            if (onDone != null)
                onDone(pos);
        }

        /// <summary>
        /// Lights the cell, in the colour of the piece's team when a piece is given.
        /// </summary>
        public void ShowGlowAt(GridPosition pos, ChessPiece piece = null)
        {
            var glow = glowPool.getInstance(glowPrefab);
            glow.transform.localPosition = CellPosition(pos);
            if (piece != null)
                glow.GetComponent<Image>().color = piece.Team == ChessTeamEnum.Computer ? computerGlowColor : playerGlowColor;
            glows.Add(glow);
        }

        public void ResetGlows()
        {
            foreach (var glow in glows)
                glow.Deactivate();
            glows.Clear();
        }
    }
}
