// Stand-in for the engine's legacy Animation component (UnityEngine): named clips with a length,
// states with speed, wrap mode and layer, Play, CrossFade and CrossFadeQueued. Nothing is drawn;
// a clip that does not loop stops playing at its end (length / |speed|; a negative speed plays it
// backwards to its start). A clip may move one child (path) in a straight line from one local
// position to another over its length, as a swing moves a weapon. A CrossFade fades the other
// clips of the layer out: they keep running, without moving their child, for the fade's length.
// A clip's events send their function to the animated object when the clip passes their time,
// after the frame's Update.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Loop = 2, ClampForever = 8 }
    public enum QueueMode { CompleteOthers = 0 }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public class AnimationClip : Object
    {
        public float length;
        public string path;
        public Vector3 from, to;
        public readonly List<AnimationEvent> events = new List<AnimationEvent>();
        public AnimationClip(float length) { this.length = length; }
        public AnimationClip(float length, string path, Vector3 from, Vector3 to) : this(length)
        {
            this.path = path; this.from = from; this.to = to;
        }
        public void AddEvent(AnimationEvent evt) => events.Add(evt);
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
        internal float fadeOut;
    }

    public class Animation : Behaviour
    {
        public List<AnimationState> states = new List<AnimationState>();
        public WrapMode wrapMode;
        public string clipName;
        public string queued;

        public void AddClip(AnimationClip clip, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState { name = newName, clip = clip, length = clip.length });
            if (clipName == null) clipName = newName;
        }

        public AnimationState this[string name] => states.Find(s => s.name == name);

        public bool isPlaying => states.Exists(s => s.enabled);

        public bool Play() => clipName != null && Play(clipName);
        public bool Play(string animation) => Play(animation, 0);
        public void CrossFade(string animation) => Play(animation, 0.3f);

        bool Play(string animation, float fadeLength)
        {
            AnimationState state = this[animation];
            if (state == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (AnimationState s in states)
            {
                if (s == state || s.layer != state.layer) continue;
                if (s.enabled && fadeLength > 0) { if (s.fadeOut <= 0) s.fadeOut = fadeLength; }
                else Stop(s);
            }
            state.enabled = true;
            state.fadeOut = 0;
            Pose(state, state.time);
            return true;
        }

        public AnimationState CrossFadeQueued(string animation) => CrossFadeQueued(animation, 0.3f, QueueMode.CompleteOthers);
        public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue)
        {
            if (!isPlaying) { Play(animation); queued = null; }
            else queued = animation;
            return this[animation];
        }

        public void Rewind(string animation) { AnimationState s = this[animation]; if (s != null) { s.time = 0; if (s.enabled) Pose(s, 0); } }

        static void Stop(AnimationState s) { s.enabled = false; s.time = 0; s.fadeOut = 0; }

        void Pose(AnimationState state, float time)
        {
            Transform moved = state.clip?.path == null ? null : transform.Find(state.clip.path);
            if (moved != null) moved.localPosition = Vector3.Lerp(state.clip.from, state.clip.to, time / Math.Max(state.length, 1e-4f));
        }

        internal void Advance(float dt)
        {
            if (!enabled) return;
            var fired = new List<string>();
            foreach (AnimationState s in states)
            {
                if (!s.enabled) continue;
                float before = s.time;
                s.time += dt * s.speed;
                foreach (AnimationEvent e in s.clip.events)
                    if (s.speed >= 0 ? before < e.time && e.time <= s.time : s.time <= e.time && e.time < before)
                        fired.Add(e.functionName);
                bool fading = s.fadeOut > 0;
                if (fading && (s.fadeOut -= dt) <= 0) { Stop(s); continue; }
                WrapMode mode = s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode;
                float length = Math.Max(s.length, 1e-4f);
                if (s.time >= length || s.time < 0 || (s.time == 0 && s.speed < 0))
                {
                    if (mode == WrapMode.Loop) s.time = (s.time % length + length) % length;
                    else { if (!fading) Pose(s, s.speed < 0 ? 0 : s.length); Stop(s); continue; }
                }
                if (!fading) Pose(s, s.time);
            }
            if (queued != null && !isPlaying) { string next = queued; queued = null; Play(next); }
            foreach (string function in fired) gameObject.SendMessage(function);
        }
    }
}
