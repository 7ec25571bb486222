// Stand-in for UnityEngine's animation API (Unity engine): Animation with its AnimationStates, AnimationClip,
// Animator and AnimatorStateInfo. Written for this project. Nothing is drawn: the components keep which clip
// plays and since when, and "is playing" is measured with Time.time against the clip's length.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Loop = 2 }

    public sealed class AnimationClip : Object
    {
        public float length { get; private set; }
        public WrapMode wrapMode;
        AnimationClip() { }
        /// <summary>Stand-in only: a clip with no curves, for the host's prefabs.</summary>
        public static AnimationClip CreateBlank(string name, float length, WrapMode wrapMode = WrapMode.Once)
        {
            return new AnimationClip { name = name, length = length, wrapMode = wrapMode };
        }
    }

    public sealed class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public WrapMode wrapMode;
        float rate = 1f;
        [NonSerialized] internal bool playing;
        [NonSerialized] internal float from, stamp; // clip time `from` at Time.time `stamp`

        public float length { get { return clip.length; } }
        public float speed
        {
            get { return rate; }
            set { from = ClipTime; stamp = Time.time; rate = value; }
        }
        float ClipTime { get { return playing ? from + (Time.time - stamp) * rate : 0f; } }
        internal float EndTime { get { return wrapMode == WrapMode.Loop || rate <= 0f ? float.MaxValue : stamp + (length - from) / rate; } }
        internal bool Active { get { return playing && Time.time < EndTime; } }
        internal void Start(float at) { playing = true; from = 0f; stamp = at; }

        public static implicit operator bool(AnimationState s) { return s != null; }
    }

    public sealed class Animation : Behaviour
    {
        List<AnimationState> states = new List<AnimationState>();
        [NonSerialized] List<string> queue = new List<string>();

        public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }
        public bool isPlaying { get { Advance(); return states.Any(s => s.Active); } }
        public bool IsPlaying(string name) { Advance(); var s = this[name]; return s != null && s.Active; }

        /// <summary>Stand-in only as the host uses it (Unity has it too): adds a clip as a state.</summary>
        public void AddClip(AnimationClip clip, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState { name = newName, clip = clip, wrapMode = clip.wrapMode });
        }

        public bool Play(string name)
        {
            var state = this[name];
            if (state == null) { Debug.Log("The animation state " + name + " could not be played because it couldn't be found!"); return false; }
            queue.Clear();
            foreach (var s in states) if (s != state) s.playing = false;
            if (!state.Active) state.Start(Time.time);
            return true;
        }
        public void CrossFade(string name, float fadeLength) { Play(name); }
        public void PlayQueued(string name)
        {
            Advance();
            if (states.Any(s => s.Active)) queue.Add(name); else Play(name);
        }
        public void Stop() { queue.Clear(); foreach (var s in states) s.playing = false; }

        // Starts queued clips whose turn has come: each begins when everything before it has ended.
        void Advance()
        {
            while (queue.Count > 0)
            {
                var running = states.Where(s => s.playing).ToList();
                float end = running.Count > 0 ? running.Max(s => s.EndTime) : Time.time;
                if (end > Time.time) return;
                var next = this[queue[0]];
                queue.RemoveAt(0);
                foreach (var s in running) s.playing = false;
                next?.Start(end);
            }
        }
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        public float normalizedTime { get; internal set; }
        public bool IsName(string name) { return this.name != null && this.name == name; }
    }

    public class Animator : Behaviour
    {
        /// <summary>Stand-in only: the controller's states, one clip each (state name = clip name).</summary>
        public List<AnimationClip> stateClips = new List<AnimationClip>();
        [NonSerialized] Dictionary<string, float> floats = new Dictionary<string, float>();
        [NonSerialized] AnimationClip current;
        [NonSerialized] float started;

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }
        public bool IsInTransition(int layerIndex) { return false; }

        public void Play(string stateName)
        {
            var clip = stateClips.FirstOrDefault(c => c != null && c.name == stateName);
            if (clip == null) { Debug.Log("Animator.GotoState: State could not be found"); return; }
            current = clip;
            started = Time.time;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (current == null) return new AnimatorStateInfo();
            float t = Time.time - started;
            return new AnimatorStateInfo { name = current.name, normalizedTime = current.length > 0f ? t / current.length : 1f };
        }
    }
}
