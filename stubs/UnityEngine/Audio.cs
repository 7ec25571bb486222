// Stand-in for UnityEngine's audio API (Unity engine): AudioSource and AudioClip. Written for this project.
// No sound is made: a source keeps what it plays and since when; it is playing until the clip's length has
// passed in Time.time, or for as long as it loops.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }
        AudioClip() { }
        /// <summary>Stand-in only: a silent clip of the given length in seconds, for the host's prefabs.</summary>
        public static AudioClip CreateBlank(string name, float length) { return new AudioClip { name = name, length = length }; }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        [NonSerialized] bool playing;
        [NonSerialized] float start;

        public bool isPlaying { get { return playing && clip != null && isActiveAndEnabled && (loop || Time.time < start + clip.length); } }

        public void Play() { PlayDelayed(0f); }
        public void PlayDelayed(float delay)
        {
            if (!isActiveAndEnabled) { Debug.Log("Can not play a disabled audio source"); return; }
            playing = clip != null;
            start = Time.time + delay;
        }
        public void Stop() { playing = false; }
    }
}
