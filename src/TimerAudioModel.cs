using UnityEngine;

/// <summary>
/// Sounds of the game clock and the score counter.
/// </summary>
public class TimerAudioModel : AudioModel
{
    public AudioClip timeWarnMinutes;
    public AudioClip timeWarnMinute1;
    public AudioClip timeWarn30s;
    public AudioClip timeWarn10s;
    public AudioClip scoreCountingLoop;
}
