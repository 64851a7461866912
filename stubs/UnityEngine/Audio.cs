// Stand-in of the Unity engine (not Unity's code): AudioClip and AudioSource, printing the sounds instead of playing them, enough for the game's scripts to run under .NET.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        private bool paused;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            if (clip == null)
            {
                return;
            }
            isPlaying = true;
            paused = false;
            Console.WriteLine("[sound] " + clip.name + (loop ? " (loop)" : ""));
        }

        public void Stop()
        {
            isPlaying = false;
            paused = false;
        }

        public void Pause()
        {
            if (isPlaying)
            {
                isPlaying = false;
                paused = true;
            }
        }

        public void UnPause()
        {
            if (paused)
            {
                isPlaying = true;
                paused = false;
            }
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null)
            {
                return;
            }
            Console.WriteLine("[sound] " + clip.name);
        }
    }
}
