/*
 * Tests that drive a loaded chess scene through the Play helper: Load, Started, Wait and Step
 * advance time, and Tap and Place act on squares named in algebraic form. Each test then reads the
 * board, the clock, the turn indicator or the log of StartTurnSignal. Play.Started(n) takes an
 * argument that the pip test ties to the number of action points a side has per turn.
 */
using System.Collections.Generic;
using ChessBlitz;
using SimpleSignals;
using UnityEngine;
using Xunit;

/// <summary>
/// The round through the example's scene: start, moves, the computer's turn, captures and the
/// turn indicator.
/// </summary>
public class RoundTests
{
    /// <summary>
    /// Records every team passed with StartTurnSignal, in order, so a test can check the whole
    /// sequence of turns.
    /// </summary>
    class TurnLog
    {
        public List<ChessTeamEnum> turns = new List<ChessTeamEnum>();

        [ListenTo(typeof(StartTurnSignal))]
        public void OnStartTurnSignal(ChessTeamEnum team)
        {
            turns.Add(team);
        }
    }

    [Fact]
    public void RoundStartShowsFullClockAndGoesLiveAfterOneSecond()
    {
        var scene = Play.Load();
        // One Step frame runs the round start, so the clock, score and indicator are filled before
        // they are read.
        Engine.RunFrame(Play.Step);

        Assert.Equal("3:00", scene.timerView.timer.text);
        Assert.Equal("0", scene.timerView.score.text);
        Assert.Equal("PLAYER", scene.turnIndicator.TurnValueLabel.text);
        Assert.Equal(32, scene.grid.GetChessPieces(ChessTeamEnum.Player).Count + scene.grid.GetChessPieces(ChessTeamEnum.Computer).Count);
        Assert.False(scene.controller.isInputActive());

        // Input stays off for about a second. It is still off at 0.9 s and on by 1.1 s, and the
        // clock reads 2:59 once 1.6 s have passed.
        Play.Wait(0.9f);
        Assert.False(scene.controller.isInputActive());
        Play.Wait(0.2f);
        Assert.True(scene.controller.isInputActive());
        Play.Wait(0.5f);
        Assert.Equal("2:59", scene.timerView.timer.text);
    }

    [Fact]
    public void PlayerMovePassesTheTurnAndTheComputerHandsItBack()
    {
        // Bound as the scene's objects are, before the round starts.
        var scene = Play.Load();
        var log = new TurnLog();
        // Binding before the wait is what catches the opening Player turn as the first entry in
        // the log.
        GlobalContext.BindSignals(log);
        // 1.1 s clears the start delay, so the taps below are accepted.
        Play.Wait(1.1f);
        var pawn = scene.At("e2");

        // The first tap selects the piece on e2 and the second moves it to e4.
        scene.Tap("e2", "e4");

        Assert.Contains("[sound] stackSelect", Play.Output.ToString());
        Assert.Same(pawn, scene.At("e4"));
        Assert.Null(scene.At("e2"));
        // The turn goes to Player at the round start, to Computer after the move, and back to
        // Player when the computer hands it back.
        Assert.Equal(new[] { ChessTeamEnum.Player, ChessTeamEnum.Computer, ChessTeamEnum.Player }, log.turns.ToArray());
        Assert.Equal("PLAYER", scene.turnIndicator.TurnValueLabel.text);
    }

    [Fact]
    public void TapsThatMoveNothing()
    {
        var scene = Play.Load();
        // Nothing has waited past the start delay, so input is still off and the pawn stays on e2.
        scene.Tap("e2", "e4");
        Assert.NotNull(scene.At("e2"));

        scene = Play.Started();
        // This run mixes an empty square, an enemy piece and squares the selection cannot reach.
        // The asserts require every square involved to keep its state.
        scene.Tap("e4", "e2", "e7", "e5", "e1");
        Assert.Null(scene.At("e5"));
        Assert.NotNull(scene.At("e2"));
        Assert.NotNull(scene.At("e7"));
        Assert.NotNull(scene.At("e1"));

        // While the game is paused, a legal move is ignored.
        scene.controller.requestPauseGame();
        scene.Tap("e2", "e4");
        Assert.Null(scene.At("e4"));

        // During the computer's turn.
        scene.controller.requestUnpauseGame();
        // After these three player moves the turn belongs to the computer, so the following b1 to
        // c3 move must be ignored.
        scene.Tap("e2", "e4", "d1", "g4", "g4", "g6");
        Assert.Equal("COMPUTER", scene.turnIndicator.TurnValueLabel.text);
        scene.Tap("b1", "c3");
        Assert.Null(scene.At("c3"));
    }

    [Fact]
    public void ComputerTakesWithGlowPreviewThenTurnComesBack()
    {
        var scene = Play.Started();
        scene.Tap("e2", "e4", "d1", "g4", "g4", "g6");
        var pawn = scene.At("f7");

        Assert.Equal("COMPUTER", scene.turnIndicator.TurnValueLabel.text);
        // The glow previews which piece the computer will use, before the capture plays out during
        // the one-second wait.
        Assert.True(pawn.glow.activeSelf);
        Play.Wait(1f);

        // Both h7 and f7 could take the queen: the lower column wins.
        Assert.Same(pawn, scene.At("g6"));
        Assert.Null(scene.At("f7"));
        Assert.False(pawn.glow.activeSelf);
        Assert.Equal("PLAYER", scene.turnIndicator.TurnValueLabel.text);
    }

    [Fact]
    public void ComputerTakesTheHighestValuedPiece()
    {
        var scene = Play.Started();
        // Place sets up the position directly: the queen goes to d6 and the knight to e4. Moving
        // the knight to f6 leaves both pieces open to capture, and the pawn on c7 takes the queen.
        scene.Place("d1", "d6");
        scene.Place("b1", "e4");
        var pawn = scene.At("c7");

        scene.Tap("e4", "f6");
        Play.Wait(1f);

        Assert.Same(pawn, scene.At("d6"));
        Assert.Equal(ChessTeamEnum.Player, scene.At("f6").Team);
    }

    [Fact]
    public void CapturedPieceRisesFadesAndIsDeactivated()
    {
        var scene = Play.Started();
        scene.Tap("e2", "e4", "d1", "g4", "g4", "g6");
        var queen = scene.At("g6");
        // The starting position is kept so the rise of the captured piece can be measured.
        var start = queen.transform.position;

        Play.Wait(1f);
        // One second in, the capture is partway through: the queen has left the player's pieces,
        // has moved up and is partly faded.
        Assert.DoesNotContain(queen, scene.grid.GetChessPieces(ChessTeamEnum.Player));
        Assert.True(queen.transform.position.y > start.y);
        Assert.True(queen.canvasGroup.alpha < 1f);

        Play.Wait(0.5f);
        Assert.Equal(0f, queen.canvasGroup.alpha);
        // At 1.5 s the animation has ended: the piece is fully transparent, exactly 50 units
        // higher to three decimals, and deactivated.
        Assert.Equal(start.y + 50f, queen.transform.position.y, 3);
        Assert.False(queen.gameObject.activeSelf);
    }

    [Fact]
    public void ComputerKeepsCapturingWhileItHasActionPoints()
    {
        // With two action points the two pawn moves spend the player's turn. Both placed pieces
        // stand where the computer can take them, and it captures twice before handing the turn
        // back.
        var scene = Play.Started(2);
        scene.Place("d1", "d6");
        scene.Place("b1", "f6");
        scene.Tap("e2", "e3", "e3", "e4");
        Assert.Equal("COMPUTER", scene.turnIndicator.TurnValueLabel.text);

        Play.Wait(3f);
        Assert.Equal(ChessTeamEnum.Computer, scene.At("d6").Team);
        Assert.Equal(ChessTeamEnum.Computer, scene.At("f6").Team);
        Assert.Equal("PLAYER", scene.turnIndicator.TurnValueLabel.text);
    }

    [Fact]
    public void TurnIndicatorShowsTeamColourAndOnePipPerActionPoint()
    {
        var scene = Play.Started(2);
        var indicator = scene.turnIndicator;
        Assert.Equal("**", Pips(indicator));
        Assert.Equal(indicator.PlayerColor, indicator.TurnValueLabel.color);

        scene.Tap("e2", "e3");
        // One move spends one point, so the second pip turns transparent.
        Assert.Equal("*-", Pips(indicator));

        scene.Place("d1", "d6");
        scene.Tap("e3", "e4");
        Assert.Equal("COMPUTER", indicator.TurnValueLabel.text);
        Assert.Equal(indicator.ComputerColor, indicator.TurnValueLabel.color);
        // The computer's turn refills the pips and tints them with ComputerColor.
        Assert.Equal("**", Pips(indicator));
        Assert.Equal(indicator.ComputerColor, indicator.ActionPointPips[0].color);

        var single = Play.Started(1).turnIndicator;
        // With a single action point, the lone pip is fully transparent.
        Assert.Equal(0f, single.ActionPointPips[0].color.a);
    }

    /// <summary>
    /// Gives one character per active pip: "*" when it is visible and "-" when it is transparent.
    /// Inactive pips are skipped, so the string length is the number of active pips.
    /// </summary>
    static string Pips(TurnIndicator indicator)
    {
        var pips = "";
        foreach (var pip in indicator.ActionPointPips)
            pips += pip.gameObject.activeSelf ? (pip.color.a > 0f ? "*" : "-") : "";
        return pips;
    }
}
