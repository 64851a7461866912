/*
 * Plays rounds on a fresh scene from Play.Started, advancing game time with Play.Wait, and checks
 * the HUD, the summary, stored bests and the reported score. A round begins at 3:00, so clock
 * readings follow from the seconds waited. Sounds, logs and reports are read as tagged lines in
 * Play.Output. Rounds end by timeout, by the king reaching the goal, or through confirmEndGame,
 * the pause-menu calls and GlobalContext signals.
 */
using System;
using ChessBlitz;
using SkillzSDK.Internal.API;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The clock, the end of a round, scoring, the summary's buttons, the pause menu and the app's
/// background, through the example's scene.
/// </summary>
public class EndTests
{
    /// <summary>
    /// Joins every TMP_Text's text, one per line, so Contains finds a banner wherever it sits.
    /// </summary>
    static string Labels()
    {
        var text = "";
        foreach (var label in UnityEngine.Object.FindObjectsOfType<TMPro.TMP_Text>())
            text += label.text + "\n";
        return text;
    }

    [Fact]
    public void ClockCountsDownWarnsAndEndsTheRoundOnTimeout()
    {
        var scene = Play.Started();
        var timer = scene.timerView.timer;

        // 60.5 s leave 119.5 of 180; the display drops the part second and shows 1:59, and the
        // two-minute warning has fired while the timer keeps its primary colour.
        Play.Wait(60.5f);
        Assert.Equal("1:59", timer.text);
        Assert.Contains("2 minutes left", Labels());
        Assert.Contains("[sound] timeWarnMinutes", Play.Output.ToString());
        Assert.Equal(ColorController.textPrimary(), timer.color);

        // 59.5 s left: one-minute sound and colorTimeMid; then 29.5 s: colorTimeMin and the
        // 30-second banner; then 9.5 s: the ten-second sound.
        Play.Wait(60f);
        Assert.Equal(scene.timerView.colorTimeMid, timer.color);
        Assert.Contains("[sound] timeWarnMinute1", Play.Output.ToString());
        Play.Wait(30f);
        Assert.Equal(scene.timerView.colorTimeMin, timer.color);
        Assert.Contains("30 seconds left", Labels());
        Assert.Contains("[sound] timeWarn30s", Play.Output.ToString());
        Play.Wait(20f);
        Assert.Contains("[sound] timeWarn10s", Play.Output.ToString());

        // Half a second past zero the clock rests at :00 with the TIME'S UP banner, and the
        // summary stays hidden until gameEndDelay has also passed.
        Play.Wait(10f);
        Assert.Equal(":00", timer.text);
        Assert.Contains("TIME'S UP", Labels());
        Assert.Contains("[sound] timesUp", Play.Output.ToString());
        Assert.False(scene.summary.gameObject.activeSelf);

        Play.Wait(scene.controller.gameEndDelay);
        Assert.Equal("Time's Up!", scene.summary.titleLabel.text);
        Assert.Contains("[sound] gameDoneTimeout", Play.Output.ToString());
    }

    /// <summary>
    /// Codes 0 to 3 have their own title and sound; code 7, outside them, gets the manual-end pair.
    /// Any end turns input off.
    /// </summary>
    [Theory]
    [InlineData(0, "Time's Up!", "gameDoneTimeout")]
    [InlineData(1, "Out of Moves", "gameDoneNoMoves")]
    [InlineData(2, "Game Over", "gameDoneManual")]
    [InlineData(3, "Path Complete!", "gameDoneComplete")]
    [InlineData(7, "Game Over", "gameDoneManual")]
    public void EachEndReasonHasItsTitleAndSound(int reasonCode, string title, string sound)
    {
        var scene = Play.Started();
        scene.controller.confirmEndGame(reasonCode);

        Assert.Equal(title, scene.summary.titleLabel.text);
        Assert.Contains("[sound] " + sound, Play.Output.ToString());
        Assert.False(scene.controller.isInputActive());

        // A round ends once.
        scene.controller.confirmEndGame(0);
        Assert.Equal(title, scene.summary.titleLabel.text);
    }

    [Fact]
    public void SummaryKeepsHighScoreAndTodaysBest()
    {
        var scene = Play.Started();
        // Today's best carries today's day number but last year's year, so the year check alone
        // makes it stale.
        PlayerPrefs.SetInt("HIGHSCORE_sweeper", 5000);
        PlayerPrefs.SetInt("Sweeper_TopScoreToday", 4000);
        PlayerPrefs.SetInt("Sweeper_TopScoreTodayDay", DateTime.Now.DayOfYear);
        PlayerPrefs.SetInt("Sweeper_TopScoreTodayYear", DateTime.Now.Year - 1);
        scene.controller.session.score = 300;

        scene.controller.confirmEndGame(2);
        Assert.Equal("300", scene.summary.scoreLabel.text);
        Assert.Equal("5,000", scene.summary.hiScoreLabel.text);
        // The stored best is from another year, so today starts again.
        Assert.Equal("300", scene.summary.topScoreTodayLabel.text);

        // A second round ending on 6000 beats both bests, so both labels and the stored
        // HIGHSCORE_sweeper take it.
        scene.summary.newGameButton.onClick.Invoke();
        Play.Wait(0.5f);
        scene.controller.session.score = 6000;
        scene.controller.confirmEndGame(2);
        Assert.Equal("6,000", scene.summary.hiScoreLabel.text);
        Assert.Equal("6,000", scene.summary.topScoreTodayLabel.text);
        Assert.Equal(6000, PlayerPrefs.GetInt("HIGHSCORE_sweeper"));
    }

    [Fact]
    public void KingEnteringTheGoalCompletesThePathWithBonuses()
    {
        var scene = Play.Started();
        // The king is put on f7 beside the goal on e8 and moved in; the summary opens about a
        // second later, not at once.
        scene.Place("e1", "f7");
        scene.Tap("f7", "e8");
        Assert.False(scene.summary.gameObject.activeSelf);

        Play.Wait(1f);
        var session = scene.controller.session;
        Assert.Equal("Path Complete!", scene.summary.titleLabel.text);
        // Fifteen points per second left, with 179 to 180 s remaining when the king moves straight
        // away; a one-move path earns the full 5000, and the 800 is the king move itself.
        Assert.InRange(session.timeBonus, 15f * 179f, 15f * 180f);
        Assert.Equal(5000f, session.movesBonus);
        Assert.Equal(800f + session.timeBonus + 5000f, session.score, 3);
        // The summary rounds the score and groups thousands; five seconds later the HUD counter
        // shows the same text.
        Assert.Equal(Formatter.commaSep(Mathf.RoundToInt(session.score)), scene.summary.scoreLabel.text);
        Play.Wait(5f);
        Assert.Equal(scene.summary.scoreLabel.text, scene.timerView.score.text);
    }

    /// <summary>
    /// A NoMoveBonus match pays no moves bonus even for one move, and a normal round pays none at
    /// 61 moves, past the last tier.
    /// </summary>
    [Theory]
    [InlineData("NoMoveBonus", 1)]
    [InlineData(null, 61)]
    public void NoMovesBonusPastTheLastTierOrInNoMoveBonusGames(string gameType, int totalMoves)
    {
        var scene = Play.Started(1, gameType);
        scene.Place("e1", "f7");
        // One below the wanted total, since the tap into the goal adds the last move.
        scene.controller.session.totalMoves = totalMoves - 1;
        scene.Tap("f7", "e8");
        Play.Wait(1f);

        Assert.Equal("Path Complete!", scene.summary.titleLabel.text);
        Assert.Equal("0", scene.summary.movesBonusLabel.text);
    }

    [Fact]
    public void KingMovesScoreByMovesSinceTheLastOne()
    {
        var scene = Play.Started();
        var session = scene.controller.session;

        // The first king move, after one pawn move, scores 500; an immediate second king move
        // scores 800, for 1300.
        scene.Tap("e2", "e4", "e1", "e2");
        Assert.Equal(2, session.totalMoves);
        Assert.Equal(500f, session.score);
        scene.Tap("e2", "e3");
        Assert.Equal(1300f, session.score);

        // After 20 moves since the last king move, a king step costs 100, taking 1300 to 1200.
        session.movesSinceLastKingMove = 20;
        scene.Tap("e3", "d3");
        Assert.Equal(1200f, session.score);
        Play.Wait(2f);
        Assert.Equal("1,200", scene.timerView.score.text);
    }

    [Fact]
    public void SummaryButtonsStartANewRoundOrLeaveForHome()
    {
        var scene = Play.Started();
        // The pawn move makes the reset visible: after New Game e2 is filled, e4 empty, the clock
        // at 3:00, and input back within 0.1 s.
        scene.Tap("e2", "e4");
        scene.controller.confirmEndGame(2);

        scene.summary.newGameButton.onClick.Invoke();
        Assert.False(scene.summary.gameObject.activeSelf);
        Assert.NotNull(scene.At("e2"));
        Assert.Null(scene.At("e4"));
        Assert.Equal("3:00", scene.timerView.timer.text);
        Play.Wait(0.1f);
        Assert.True(scene.controller.isInputActive());

        scene.controller.confirmEndGame(2);
        // Without match rules, Save goes home after half a second and reports nothing; Exit also
        // goes home.
        scene.summary.saveButton.onClick.Invoke();
        Play.Wait(0.5f);
        Assert.Equal(AppModel.HomeScene, SceneManager.GetActiveScene().name);
        Assert.Null(SkillzService.ReportedScore);

        scene = Play.Started();
        scene.controller.confirmEndGame(2);
        scene.summary.exitButton.onClick.Invoke();
        Play.Wait(0.5f);
        Assert.Equal(AppModel.HomeScene, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void MatchRulesSetTheGameTypeAndSaveReportsTheScore()
    {
        var scene = Play.Started(1, "NoMoveBonus");
        Assert.Equal(ChessBlitzGameController.GameTypeEnum.NoMoveBonus, scene.controller.GameType);

        scene.controller.session.score = 1234;
        scene.controller.confirmEndGame(2);
        scene.summary.saveButton.onClick.Invoke();
        // With match rules the report waits for the half-second delay, then logs 1234, and the
        // game scene stays active.
        Assert.Null(SkillzService.ReportedScore);
        Play.Wait(0.5f);
        Assert.Equal(1234, SkillzService.ReportedScore);
        Assert.Contains("[skillz] score reported: 1234", Play.Output.ToString());
        Assert.Equal(ChessBlitzScene.Name, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void PauseMenuAndItsSignals()
    {
        var scene = Play.Started();
        var controller = scene.controller;
        var timer = scene.timerView.timer;

        // Paused for 2 s the clock holds 3:00 with input off; after unpausing, 1.5 s give 2:58,
        // that is 178.5 s left.
        controller.requestPauseGame();
        Play.Wait(2f);
        Assert.False(controller.isInputActive());
        Assert.Equal("3:00", timer.text);
        controller.requestUnpauseGame();
        Play.Wait(1.5f);
        Assert.True(controller.isInputActive());
        Assert.Equal("2:58", timer.text);

        // requestEndGame and RequestEndGameSignal turn input off until cancelEndGame or
        // ResumeGameSignal; EndGameSignal ends the round as a manual end.
        controller.requestEndGame();
        Assert.False(controller.isInputActive());
        controller.cancelEndGame();
        Assert.True(controller.isInputActive());

        GlobalContext.Invoke<RequestEndGameSignal>();
        Assert.False(controller.isInputActive());
        GlobalContext.Invoke<ResumeGameSignal>();
        Assert.True(controller.isInputActive());

        GlobalContext.Invoke<EndGameSignal>();
        Assert.Equal("Game Over", scene.summary.titleLabel.text);
        Assert.Contains("[sound] gameDoneManual", Play.Output.ToString());
    }

    [Fact]
    public void AppInBackgroundStaysPausedOnReturnUntilResumed()
    {
        var scene = Play.Started();
        var timer = scene.timerView.timer;

        // Coming back from the background does not resume: clock and input stay paused until
        // requestUnpauseGame.
        Engine.ApplicationPause(true);
        Play.Wait(2f);
        Engine.ApplicationPause(false);
        Play.Wait(2f);
        Assert.False(scene.controller.isInputActive());
        Assert.Equal("3:00", timer.text);

        scene.controller.requestUnpauseGame();
        Play.Wait(1.5f);
        Assert.Equal("2:58", timer.text);
    }
}
