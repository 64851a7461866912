/// <summary>
/// Score of one game, and the game being played or just finished.
/// </summary>
public class GameSession
{
    public enum EndGameReason
    {
        Timeout,
        NoMoves,
        Manual,
        Complete,
        Unknown
    }

    public static GameSession ActiveGame;

    public float score;

    public virtual void resetScore()
    {
        score = 0;
    }
}
