/*
 * Calls GameTimerView's HUD methods directly on a started scene and checks labels, colours and
 * timing as game time advances. Floating labels are counted by exact text among the TMP_Text
 * objects FindObjectsOfType returns, so a count of 0 means no such label is found any more.
 * Animated values are read after waits long enough for them to settle.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The HUD calls of GameTimerView, on the example's scene.
/// </summary>
public class HudTests
{
    static int ActiveLabels(string text)
    {
        int count = 0;
        foreach (var label in Object.FindObjectsOfType<TMPro.TMP_Text>())
            count += label.text == text ? 1 : 0;
        return count;
    }

    /// <summary>
    /// Returns the first label with exactly this text, or null when none matches.
    /// </summary>
    static TMPro.TMP_Text Label(string text)
    {
        return System.Array.Find(Object.FindObjectsOfType<TMPro.TMP_Text>(), label => label.text == text);
    }

    /// <summary>
    /// Every delta style, starting at the origin or at (300, 300): setScore returns the gain of
    /// 1000 and spawns one +1,000 label.
    /// </summary>
    [Theory]
    [InlineData(GameTimerView.ScoreDeltaStyle.Default, 0f)]
    [InlineData(GameTimerView.ScoreDeltaStyle.Default, 300f)]
    [InlineData(GameTimerView.ScoreDeltaStyle.Static, 300f)]
    [InlineData(GameTimerView.ScoreDeltaStyle.FloatUp, 300f)]
    [InlineData(GameTimerView.ScoreDeltaStyle.FloatThenFly, 300f)]
    [InlineData(GameTimerView.ScoreDeltaStyle.FlyToMid, 0f)]
    [InlineData(GameTimerView.ScoreDeltaStyle.FlyToMid, 300f)]
    [InlineData(GameTimerView.ScoreDeltaStyle.FlyToScore3D, 300f)]
    [InlineData(GameTimerView.ScoreDeltaStyle.FlyToScoreDelayed, 300f)]
    [InlineData(GameTimerView.ScoreDeltaStyle.StaticSpring, 300f)]
    [InlineData(GameTimerView.ScoreDeltaStyle.FloatDown, 300f)]
    public void AnimatedScoreCountsUpWhileItsDeltaFloatsBackToThePool(GameTimerView.ScoreDeltaStyle style, float from)
    {
        var view = Play.Started().timerView;
        Assert.Equal(1000f, view.setScore(1000f, true, new Vector3(from, from), style));
        Assert.Equal(1, ActiveLabels("+1,000"));

        // Mid-count the score shows a partial value in green; three seconds on it rests at 1,000
        // in the primary colour and the label is gone.
        Play.Wait(0.5f);
        int shown = int.Parse(view.score.text.Replace(",", ""));
        Assert.InRange(shown, 1, 999);
        Assert.Equal(Colors.green(), view.score.color);

        Play.Wait(3f);
        Assert.Equal("1,000", view.score.text);
        Assert.Equal(ColorController.textPrimary(), view.score.color);
        Assert.Equal(0, ActiveLabels("+1,000"));
    }

    [Fact]
    public void ScoreWithBonusAndCollectedDeltasCountToTheirTargets()
    {
        var view = Play.Started().timerView;
        view.setScoreWithBonus(500f, 9);
        Assert.Equal(1, ActiveLabels("+500"));
        Play.Wait(5f);
        Assert.Equal("500", view.score.text);

        // Setting the shown score again returns 0 gain; with false the text changes at once,
        // without counting.
        Assert.Equal(0f, view.setScore(500f, true));
        view.setScore(300f, false);
        Assert.Equal("300", view.score.text);
        // A collected -100 delta turns the score light red and lowers it from 300 to 200.
        view.collectScoreDelta(Vector3.zero, -100f);
        Assert.Equal(1, ActiveLabels("-100"));
        Play.Wait(0.1f);
        Assert.Equal(Colors.redLt(), view.score.color);
        Play.Wait(3f);
        Assert.Equal("200", view.score.text);
    }

    [Fact]
    public void BannersShowAndLeave()
    {
        var view = Play.Started().timerView;
        view.spawnInfoEffect("Bonus Round");
        view.stagesMax = 5;
        view.showStages = true;
        // With five stages shown, setStage(2) puts 2 in the stage label but spawns a Streak 3
        // banner; setRound(4) resets the label to 1 and brings Round 4 and Final Round banners.
        view.setStage(2, true, Vector3.zero);
        Assert.Equal("2", view.stageLabel.text);
        Assert.Equal(1, ActiveLabels("Streak 3"));
        view.setRound(4, true);
        Assert.Equal("1", view.stageLabel.text);
        var sprite = new GameObject("Sprite");
        sprite.transform.SetParent(view.transform, false);
        view.spawnSpriteEffect(sprite, 1f, null);

        Assert.Equal(1, ActiveLabels("Bonus Round"));
        Assert.Equal(1, ActiveLabels("Round 4"));
        Assert.Equal(1, ActiveLabels("Final Round"));

        // Each banner starts minInfoEffectTime after the one before it is due, not after its call.
        var round = Label("Round 4");
        // Steps frames until Round 4 is fully opaque, at most 300; by then Final Round has not
        // begun to appear.
        for (int frame = 0; round.color.a < 1f && frame < 300; frame++)
            Engine.RunFrame(Play.Step);
        Assert.Equal(0f, Label("Final Round").color.a);

        // Ten seconds clear every banner and hide the sprite effect.
        Play.Wait(10f);
        Assert.Equal(0, ActiveLabels("Bonus Round") + ActiveLabels("Round 4") + ActiveLabels("Final Round") + ActiveLabels("Streak 3"));
        Assert.False(sprite.activeSelf);

        // End banners are added in call order, so GAME COMPLETE is the last child of fxParent.
        view.spawnTimesUp();
        view.spawnOutOfMoves();
        view.spawnGameComplete();
        Assert.Equal(3, ActiveLabels("TIME'S UP") + ActiveLabels("OUT OF MOVES") + ActiveLabels("GAME COMPLETE"));
        Assert.Equal("GAME COMPLETE", view.fxParent.GetChild(view.fxParent.childCount - 1).GetComponent<TMPro.TMP_Text>().text);
    }

    [Fact]
    public void ColoursAndHiddenOrClearedTimer()
    {
        var view = Play.Started().timerView;
        // setColors sets the timer text and the score background; setTimerColor here sets the
        // timer background.
        view.setColors(Color.black, Color.white);
        Assert.Equal(Color.black, view.timer.color);
        Assert.Equal(Color.white, view.scoreBG.color);
        view.setTimerColor(Color.clear, true);
        Assert.Equal(Color.clear, view.timeBG.color);

        // While hidden, setTimer shows a dash; once shown again, 90 of 180 seconds reads 1:30, and
        // clearTimer brings the dash back.
        view.hideTimeDisplay();
        view.setTimer(180f, 180f);
        Assert.Equal("-", view.timer.text);
        view.unhideTimeDisplay();
        view.setTimer(90f, 180f);
        Assert.Equal("1:30", view.timer.text);
        view.clearTimer();
        Assert.Equal("-", view.timer.text);
    }
}
