/// <summary>
/// Lists the piece kinds, with a Goal entry after the six chess pieces.
/// </summary>
public enum ChessPieceEnum { Pawn, Rook, Bishop, Knight, Queen, King, Goal };
