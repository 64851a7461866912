using UnityEngine;

/// <summary>
/// Base of the timed games: the round clock, counted down in Update and shown on timerView, the
/// input gate, and what starts again when the app comes back from the background.
/// </summary>
public class TimedGameController : MonoBehaviour
{
    public GameTimerView timerView;

    // Seconds left in the round.
    protected float timeNow;
    protected float roundTime;

    // Set on leaving the app: whether the clock and input were running and start again on return.
    protected bool timeResumeOnForeground;
    protected bool inputResumeOnForeground;

    private bool timerActive;
    private bool inputActive;

    void Update()
    {
        if (timerActive)
        {
            timeNow = Mathf.Max(timeNow - Time.deltaTime, 0f);
            timerView.setTimer(timeNow, roundTime, true);
            if (timeNow <= 0f)
            {
                timerPause();
                timeout();
            }
        }
    }

    void OnApplicationPause(bool paused)
    {
        if (paused)
            appPaused();
        else
            appResumed();
    }

    protected void setRoundTime(float time)
    {
        roundTime = time;
    }

    protected void timerReset()
    {
        timeNow = roundTime;
        timerView.setTimer(timeNow, roundTime);
    }

    protected void timerStart()
    {
        timerActive = true;
    }

    protected void timerPause()
    {
        timerActive = false;
    }

    /// <summary>
    /// Pauses the clock when it runs; a clock that is stopped stays as it is.
    /// </summary>
    protected void conditionalTimerPause()
    {
        if (timerActive)
            timerPause();
    }

    protected void inputPause(bool paused)
    {
        inputActive = !paused;
    }

    protected void inputStart()
    {
        inputActive = true;
    }

    public bool isInputActive()
    {
        return inputActive;
    }

    /// <summary>
    /// Called once when the clock reaches 0.
    /// </summary>
    protected virtual void timeout()
    {
    }

    protected virtual void appPaused()
    {
        timeResumeOnForeground = timerActive;
        inputResumeOnForeground = inputActive;
        timerPause();
        inputPause(true);
    }

    protected virtual void appResumed()
    {
        if (timeResumeOnForeground)
            timerStart();
        if (inputResumeOnForeground)
            inputStart();
    }
}
