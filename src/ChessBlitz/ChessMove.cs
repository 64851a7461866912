/*
 * Records one move: the piece, its start square and its destination.
 */
namespace ChessBlitz
{
    public struct ChessMove
    {
        public ChessPiece Piece;
        public GridPosition FromPosition;
        public GridPosition ToPosition;
    }
}
