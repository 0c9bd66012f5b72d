// Stand-in for UnityEngine's ParticleSystem, AudioSource and AudioClip: plain play/stop state, no
// particles and no sound.
using System;

namespace UnityEngine
{
    // Plays from creation (Unity's default play-on-awake) until Stop; one that does not loop stops
    // by itself when its duration (seconds of the simulated clock) has passed since it started.
    public class ParticleSystem : Component
    {
        bool m_Playing = true;
        float m_Started = Time.time;

        public bool loop = true;
        public float duration = 5f;

        public bool isStopped { get { return !IsAlive(); } }
        public bool IsAlive()
        {
            if (m_Playing && !loop && Time.time - m_Started >= duration) m_Playing = false;
            return m_Playing;
        }
        public void Play(bool withChildren = true) { Set(true, withChildren); }
        public void Stop(bool withChildren = true) { Set(false, withChildren); }

        void Set(bool playing, bool withChildren)
        {
            m_Playing = playing;
            m_Started = Time.time;
            if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) { p.m_Playing = playing; p.m_Started = m_Started; }
        }
    }

    public class AudioClip : Object
    {
        // Seconds; a placeholder clip lasts 1 s unless the host sets it.
        public float length { get; set; } = 1f;
    }

    // Playing from Play until, unless looping, the clip's length has passed (real time).
    public class AudioSource : Behaviour
    {
        bool m_Playing;
        float m_Started;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }

        public bool isPlaying
        {
            get
            {
                if (m_Playing && (clip == null || (!loop && Time.realtimeSinceStartup - m_Started >= clip.length))) m_Playing = false;
                return m_Playing;
            }
        }

        public void Play() { m_Playing = clip != null; m_Started = Time.realtimeSinceStartup; }
    }
}
