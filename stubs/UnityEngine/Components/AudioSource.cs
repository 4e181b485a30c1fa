// Plain stand-in for UnityEngine.AudioSource (not the real engine): there is no sound device; it
// only tells what plays. A clip started with Play stays playing until Stop (or until the source is
// disabled); PlayOneShot only records the clip (host-side lastOneShot, oneShotCount).
using System;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;

        [NonSerialized] private bool m_isPlaying;
        [NonSerialized] private AudioClip m_lastOneShot;
        [NonSerialized] private int m_oneShotCount;

        public bool isPlaying { get { return m_isPlaying; } }

        /// <summary>Host-side: the last clip given to PlayOneShot.</summary>
        public AudioClip lastOneShot { get { return m_lastOneShot; } }

        /// <summary>Host-side: how many PlayOneShot calls there were.</summary>
        public int oneShotCount { get { return m_oneShotCount; } }

        public void Play()
        {
            m_isPlaying = clip != null && isActiveAndEnabled;
        }

        public void Stop()
        {
            m_isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !isActiveAndEnabled)
                return;
            m_lastOneShot = clip;
            m_oneShotCount++;
        }

        #region Engine hooks
        internal override void EngineOnEnable()
        {
            if (playOnAwake && clip != null)
                m_isPlaying = true;
        }

        internal override void EngineOnDisable()
        {
            m_isPlaying = false;
        }
        #endregion
    }
}
