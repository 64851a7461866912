/*
 * Unit tests on the arithmetic of ChessBlitzGameSession and on its ActiveGame accessor. Each test
 * builds a fresh session with an object initializer.
 */
using ChessBlitz;
using Xunit;

public class SessionTests
{
    /// <summary>
    /// A session with 40 total moves is at tier 0, one with 47 at tier 2 and one with 61 at tier 5.
    /// </summary>
    [Theory]
    [InlineData(40, 0)]
    [InlineData(47, 2)]
    [InlineData(61, 5)]
    public void MoveTierCountsTheLimitsPassed(int totalMoves, int tier)
    {
        var session = new ChessBlitzGameSession { totalMoves = totalMoves };
        Assert.Equal(tier, session.getMoveTier());
    }

    [Fact]
    public void TimeBonusAddsFifteenASecondEachTimeItIsScored()
    {
        var session = new ChessBlitzGameSession { score = 100 };
        // 12.5 s at 15 per second gives 187.5, which is added to timeBonus and to score (100 +
        // 187.5 = 287.5). A second call adds another 187.5 to the score.
        session.ScoreTimeBonus(12.5f);
        Assert.Equal(187.5f, session.timeBonus);
        Assert.Equal(287.5f, session.score);
        session.ScoreTimeBonus(12.5f);
        Assert.Equal(475f, session.score);
    }

    [Fact]
    public void ResetScoreClearsScoreBonusesAndMoveCounts()
    {
        var session = new ChessBlitzGameSession { score = 5, timeBonus = 6, movesBonus = 7, totalMoves = 8, movesSinceLastKingMove = 9 };
        session.resetScore();
        // A single sum checks all five counters after the reset.
        Assert.Equal(0f, session.score + session.timeBonus + session.movesBonus + session.totalMoves + session.movesSinceLastKingMove);
    }

    [Fact]
    public void ActiveGameIsNullForAnotherGamesSession()
    {
        var session = new ChessBlitzGameSession();
        ChessBlitzGameSession.ActiveGame = session;
        // ChessBlitzGameSession.ActiveGame and GameSession.ActiveGame share one value. Storing a
        // plain GameSession makes the ChessBlitz accessor return null.
        Assert.Same(session, GameSession.ActiveGame);

        GameSession.ActiveGame = new GameSession();
        Assert.Null(ChessBlitzGameSession.ActiveGame);
    }
}
