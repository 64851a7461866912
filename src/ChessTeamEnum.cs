/// <summary>
/// Names the two sides of a game: the human player and the computer.
/// </summary>
public enum ChessTeamEnum { Player, Computer };
