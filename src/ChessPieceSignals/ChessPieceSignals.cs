using SimpleSignals;

namespace ChessPieceSignals
{
    /* Selected piece, previously selected piece */
    public class ChessPieceSelectedSignal : Signal<ChessPiece, ChessPiece> { }
    /* Piece, its cell before the move, index of the move and number of moves */
    public class ChessPieceMovedSignal : Signal<ChessPiece, GridPosition, int, int> { }
    public class ChessPieceMoveUndoneSignal : Signal<ChessPiece> { }
    /* Captured piece, the piece that took it */
    public class ChessPieceCapturedSignal : Signal<ChessPiece, ChessPiece> { }
}
