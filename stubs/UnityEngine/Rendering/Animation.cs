// Stand-in for UnityEngine's legacy Animation, AnimationState, AnimationClip, WrapMode and the
// Animator type: clips by name with a length (a placeholder clip lasts 1 s); playing follows the
// simulated clock (Time.time). Nothing is animated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
    }

    public class AnimationState
    {
        readonly Animation m_Owner;
        float m_BaseTime, m_Stamp, m_Speed = 1f;
        bool m_On;

        internal AnimationState(Animation owner, AnimationClip clip, string name)
        {
            m_Owner = owner;
            this.clip = clip;
            this.name = name;
            wrapMode = clip.wrapMode != WrapMode.Default ? clip.wrapMode : owner.wrapMode;
        }

        internal string name { get; private set; }
        internal AnimationClip clip { get; private set; }
        public WrapMode wrapMode { get; set; }
        public float length { get { return clip.length; } }

        public float speed
        {
            get { return m_Speed; }
            set { float t = RawTime; m_Speed = value; m_BaseTime = t; m_Stamp = Time.time; }
        }

        internal float time
        {
            get { Refresh(); return RawTime; }
            set { m_BaseTime = value; m_Stamp = Time.time; }
        }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }

        internal bool enabled { get { Refresh(); return m_On; } }

        float RawTime { get { return m_On ? m_BaseTime + (Time.time - m_Stamp) * m_Speed : m_BaseTime; } }

        // A Once/Clamp state stops and rewinds when its time passes either end.
        void Refresh()
        {
            if (!m_On) return;
            WrapMode w = wrapMode != WrapMode.Default ? wrapMode : m_Owner.wrapMode;
            if (w != WrapMode.Once && w != WrapMode.Default) return;
            float t = RawTime;
            if ((m_Speed >= 0f && t >= length) || (m_Speed < 0f && t <= 0f)) { m_On = false; m_BaseTime = 0f; }
        }

        internal void Start(bool rewind, float at)
        {
            if (rewind || !enabled) m_BaseTime = 0f;
            m_Stamp = at;
            m_On = true;
        }

        internal void Stop() { m_On = false; m_BaseTime = 0f; }
    }

    public class Animation : Behaviour
    {
        readonly List<AnimationState> m_States = new List<AnimationState>();
        AnimationClip m_Clip;
        WrapMode m_WrapMode;
        bool m_AutoPending;
        float m_EnabledAt;

        public bool playAutomatically { get; set; } = true;

        public WrapMode wrapMode
        {
            get { return m_WrapMode; }
            set { m_WrapMode = value; foreach (AnimationState s in m_States) s.wrapMode = value; }
        }

        // The default clip; a 1 s placeholder named "default" when the component has no clip at all.
        public AnimationClip clip
        {
            get
            {
                if (m_Clip == null && m_States.Count > 0) m_Clip = m_States[0].clip;
                if (m_Clip == null) { m_Clip = new AnimationClip { name = "default" }; AddClip(m_Clip, m_Clip.name); }
                return m_Clip;
            }
            set
            {
                m_Clip = value;
                if (value != null && !m_States.Exists(s => ReferenceEquals(s.clip, value))) AddClip(value, value.name);
            }
        }

        // Unknown names get a 1 s placeholder clip, so every named clip exists.
        public AnimationState this[string name] { get { return State(name); } }

        public void AddClip(AnimationClip clip, string newName)
        {
            AnimationState old = Find(newName);
            if (old != null) m_States.Remove(old);
            m_States.Add(new AnimationState(this, clip, newName));
        }

        public AnimationClip GetClip(string name) { return State(name).clip; }

        public bool isPlaying
        {
            get
            {
                AutoPlay();
                foreach (AnimationState s in m_States) if (s.enabled) return true;
                return false;
            }
        }

        public bool IsPlaying(string name) { AutoPlay(); AnimationState s = Find(name); return s != null && s.enabled; }

        public bool Play() { return Play(DefaultState().name); }

        /// <summary>
        /// An unknown name gets a placeholder clip and the call still returns true, where Unity's
        /// Play returns false when it has no animation of that name.
        /// </summary>
        public bool Play(string animation)
        {
            m_AutoPending = false;
            AnimationState target = State(animation);
            foreach (AnimationState s in m_States) if (s != target) s.Stop();
            target.Start(false, Time.time);
            return true;
        }

        /// <summary>
        /// fadeLength is ignored: the clip starts at once and all others stop without a blend,
        /// unlike Unity, which fades over fadeLength seconds.
        /// </summary>
        public void CrossFade(string animation, float fadeLength = 0.3f) { Play(animation); }

        public void Stop()
        {
            m_AutoPending = false;
            foreach (AnimationState s in m_States) s.Stop();
        }

        // playAutomatically: the default clip starts when the component is enabled. Clips may be
        // added right after that, so the start is applied when first looked at (unless Play or Stop
        // came first), dated from the enable.
        void OnEnable()
        {
            m_AutoPending = playAutomatically;
            m_EnabledAt = Time.time;
        }

        void AutoPlay()
        {
            if (!m_AutoPending) return;
            m_AutoPending = false;
            if (playAutomatically && m_States.Count > 0) DefaultState().Start(true, m_EnabledAt);
        }

        AnimationState DefaultState()
        {
            AnimationClip c = clip;
            foreach (AnimationState s in m_States) if (ReferenceEquals(s.clip, c)) return s;
            return State(c.name);
        }

        AnimationState Find(string name)
        {
            foreach (AnimationState s in m_States) if (s.name == name) return s;
            return null;
        }

        AnimationState State(string name)
        {
            AnimationState s = Find(name);
            if (s == null) { AddClip(new AnimationClip { name = name }, name); s = Find(name); }
            return s;
        }
    }

    /// <summary>
    /// Has no members in this stub, while Unity's Animator exposes parameters, states and playback
    /// calls.
    /// </summary>
    public class Animator : Behaviour
    {
    }
}
