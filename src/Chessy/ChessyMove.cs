/*
 * Pairs a piece with the grid position it held before moving.
 */
namespace Chessy
{
    public struct ChessyMove
    {
        public ChessPiece Piece;
        public GridPosition PreviousPosition;
    }
}
