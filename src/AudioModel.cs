using UnityEngine;

/// <summary>
/// Plays a game's sounds: one-shot effects, a looping effect and the music, each on its own
/// AudioSource.
/// </summary>
public class AudioModel : MonoBehaviour
{
    public enum Impact
    {
        Light
    }

    protected AudioSource effects;
    protected AudioSource loops;
    protected AudioSource music;

    void Awake()
    {
        effects = gameObject.AddComponent<AudioSource>();
        loops = gameObject.AddComponent<AudioSource>();
        music = gameObject.AddComponent<AudioSource>();
    }

    public void Play(AudioClip clip)
    {
        effects.PlayOneShot(clip);
    }

    /// <summary>
    /// Starts clip looping; a loop of the same clip already playing goes on.
    /// </summary>
    public void PlayLoop(AudioClip clip)
    {
        if (loops.isPlaying && loops.clip == clip)
            return;

        loops.clip = clip;
        loops.loop = true;
        loops.Play();
    }

    public void StopLoop(AudioClip clip)
    {
        if (loops.clip == clip)
            loops.Stop();
    }

    public void PauseMusic(bool stopLoops = false)
    {
        music.Pause();
        if (stopLoops)
            loops.Stop();
    }

    public void ResumeMusic()
    {
        music.UnPause();
    }

    public void StopMusic(bool stopLoops)
    {
        music.Stop();
        if (stopLoops)
            loops.Stop();
    }

    /// <summary>
    /// Haptic feedback of the device.
    /// </summary>
    public static void TriggerImpact(Impact impact)
    {
        Handheld.Vibrate();
    }
}
