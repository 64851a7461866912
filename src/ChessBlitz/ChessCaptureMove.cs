namespace ChessBlitz
{
    /// <summary>
    /// A move that takes OtherPiece, worth Value.
    /// </summary>
    public struct ChessCaptureMove
    {
        public ChessMove ChessMove;
        public ChessPiece OtherPiece;
        public int Value;

        public ChessPiece MovePiece
        {
            get { return ChessMove.Piece; }
        }
    }
}
