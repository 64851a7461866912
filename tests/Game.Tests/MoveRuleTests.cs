/*
 * Checks which cells each piece may reach, reading GetValidMoves as cell names on a started board
 * after Place has moved pieces for a case.
 */
using System.Linq;
using Xunit;

/// <summary>
/// The board's move rules, on the laid-out board with pieces put where a case needs them.
/// </summary>
public class MoveRuleTests
{
    /// <summary>
    /// Names each target with column 0 as a and row 0 as 1, so col 4 row 2 is e3; names are sorted,
    /// joined by spaces, and empty when there are none.
    /// </summary>
    static string Targets(ChessBlitzScene scene, string cell, bool capturesOnly = false)
    {
        var moves = scene.grid.GetValidMoves(scene.At(cell), capturesOnly);
        return string.Join(" ", moves.Select(m => "" + (char)('a' + m.ToPosition.col) + (m.ToPosition.row + 1)).OrderBy(c => c));
    }

    [Fact]
    public void NewBoardLetOnlyPawnsAndKnightsMove()
    {
        var scene = Play.Started();
        Assert.Equal(ChessPieceEnum.King, scene.At("e1").Type);
        Assert.Equal(ChessPieceEnum.Goal, scene.At("e8").Type);
        Assert.Equal(ChessTeamEnum.Computer, scene.At("e8").Team);

        // Blocked back-rank pieces and the goal have no moves; the knight has two, and each pawn
        // on its start row may step one or two, the Computer's downward.
        foreach (var cell in new[] { "a1", "c1", "d1", "e1", "a8", "d8", "e8" })
            Assert.Equal("", Targets(scene, cell));
        Assert.Equal("a3 c3", Targets(scene, "b1"));
        Assert.Equal("e3 e4", Targets(scene, "e2"));
        Assert.Equal("e5 e6", Targets(scene, "e7"));
    }

    [Fact]
    public void SlidesStopAtTheFirstPieceAndTakeOnlyAnOpponent()
    {
        var scene = Play.Started();
        scene.Place("a2", "h3");
        scene.Place("e2", "e4");

        // With a2 and e2 cleared, the rook runs up to the Computer's pawn on a7, its only capture;
        // bishop and queen slide through e2, and the pawn on e4 steps just one.
        Assert.Equal("a2 a3 a4 a5 a6 a7", Targets(scene, "a1"));
        Assert.Equal("a7", Targets(scene, "a1", true));
        Assert.Equal("a6 b5 c4 d3 e2", Targets(scene, "f1"));
        Assert.Equal("e2 f3 g4 h5", Targets(scene, "d1"));
        Assert.Equal("e5", Targets(scene, "e4"));
    }

    [Fact]
    public void PawnsStepOntoEmptyCellsAndTakeOnlyDiagonally()
    {
        var scene = Play.Started();
        // A Computer pawn on e3 blocks e2 straight ahead and itself captures only on d2 and f2;
        // one on d3 is e2's sole target.
        scene.Place("e7", "e3");
        Assert.Equal("", Targets(scene, "e2"));
        Assert.Equal("d2 f2", Targets(scene, "e3", true));

        scene.Place("d7", "d3");
        Assert.Equal("d3", Targets(scene, "e2"));
    }

    [Fact]
    public void OnlyThePlayersKingMayEnterTheGoalsCell()
    {
        var scene = Play.Started();
        scene.Place("e1", "f7");
        scene.Place("d1", "d7");

        // The king on f7 may enter e8; a queen on d7, the Computer's piece on d8 and the goal
        // itself may not.
        Assert.Contains("e8", Targets(scene, "f7"));
        Assert.DoesNotContain("e8", Targets(scene, "d7"));
        Assert.DoesNotContain("e8", Targets(scene, "d8"));
        Assert.Equal("", Targets(scene, "e8"));
    }
}
