// Stand-in for the engine's legacy Animation component (UnityEngine): named clips with a length,
// states with speed, wrap mode and layer, Play, CrossFade and CrossFadeQueued. Nothing is drawn;
// a clip that does not loop stops playing at its end (length / |speed|). A clip may move one child
// (path) in a straight line from one local position to another over its length, as a swing moves
// a weapon.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 5 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public class AnimationClip : Object
    {
        public float length;
        public string path;
        public Vector3 from, to;
        public AnimationClip(float length) { this.length = length; }
        public AnimationClip(float length, string path, Vector3 from, Vector3 to) : this(length)
        {
            this.path = path; this.from = from; this.to = to;
        }
    }

    [Serializable]
    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float length;
        public float speed = 1;
        public WrapMode wrapMode;
        public int layer;
        public float time;
        public bool enabled;
    }

    public class Animation : Behaviour, IEnumerable
    {
        public List<AnimationState> states = new List<AnimationState>();
        public WrapMode wrapMode;
        public AnimationClip clip;
        public string clipName;
        public string queued;

        public void AddClip(AnimationClip clip, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState { name = newName, clip = clip, length = clip.length });
            if (this.clip == null) { this.clip = clip; clipName = newName; }
        }

        public AnimationState this[string name] => states.Find(s => s.name == name);
        public IEnumerator GetEnumerator() => states.GetEnumerator();

        public bool isPlaying => states.Exists(s => s.enabled);
        public bool IsPlaying(string name) => this[name]?.enabled == true;

        public bool Play() => clipName != null && Play(clipName);
        public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);
        public bool Play(string animation, PlayMode mode)
        {
            AnimationState state = this[animation];
            if (state == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (AnimationState s in states)
                if (s != state && (mode == PlayMode.StopAll || s.layer == state.layer)) { s.enabled = false; s.time = 0; }
            state.enabled = true;
            Pose(state, state.time);
            return true;
        }

        public void CrossFade(string animation) => Play(animation);
        public void CrossFade(string animation, float fadeLength) => Play(animation);
        public void CrossFade(string animation, float fadeLength, PlayMode mode) => Play(animation, mode);

        public AnimationState CrossFadeQueued(string animation) => CrossFadeQueued(animation, 0.3f, QueueMode.CompleteOthers);
        public AnimationState CrossFadeQueued(string animation, float fadeLength) => CrossFadeQueued(animation, fadeLength, QueueMode.CompleteOthers);
        public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue)
        {
            if (queue == QueueMode.PlayNow || !isPlaying) { Play(animation); queued = null; }
            else queued = animation;
            return this[animation];
        }

        public void Rewind(string animation) { AnimationState s = this[animation]; if (s != null) { s.time = 0; if (s.enabled) Pose(s, 0); } }
        public void Stop() { foreach (AnimationState s in states) { s.enabled = false; s.time = 0; } queued = null; }
        public void Stop(string animation) { AnimationState s = this[animation]; if (s != null) { s.enabled = false; s.time = 0; } }

        void Pose(AnimationState state, float time)
        {
            Transform moved = state.clip?.path == null ? null : transform.Find(state.clip.path);
            if (moved != null) moved.localPosition = Vector3.Lerp(state.clip.from, state.clip.to, time / Math.Max(state.length, 1e-4f));
        }

        internal void Advance(float dt)
        {
            if (!enabled) return;
            foreach (AnimationState s in states)
            {
                if (!s.enabled) continue;
                s.time += dt * Math.Abs(s.speed);
                WrapMode mode = s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode;
                if (s.time < s.length) { Pose(s, s.time); continue; }
                if (mode == WrapMode.Loop || mode == WrapMode.PingPong) { s.time %= Math.Max(s.length, 1e-4f); Pose(s, s.time); }
                else { Pose(s, s.length); s.enabled = false; s.time = 0; }
            }
            if (queued != null && !isPlaying) { string next = queued; queued = null; Play(next); }
        }
    }
}
