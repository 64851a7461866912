/// <summary>
/// Receives the call to begin a pipe-game round.
/// </summary>
public interface IPipeRoundIntroDelegate
{
    void beginRound();
}
