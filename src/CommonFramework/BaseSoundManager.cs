using UnityEngine;

namespace CommonFramework
{
    /// <summary>
    /// Music on one looping AudioSource and effects as one-shots on another. A channel switched off
    /// stays silent (music stopped, effects not played) until it is switched on again.
    /// </summary>
    public abstract class BaseSoundManager<T> : DontDestroyGameObjectSingleton<T> where T : BaseSoundManager<T>
    {
        #region Variables
        private AudioSource m_bgmSource;
        private AudioSource m_soundSource;
        private bool m_isBGMEnable = true;
        private bool m_isSoundEnable = true;
        #endregion

        #region Functions
        /// <summary>
        /// Adds the two sources; later calls do nothing.
        /// </summary>
        public override void Init()
        {
            if (m_bgmSource != null)
            {
                return;
            }

            m_bgmSource = gameObject.AddComponent<AudioSource>();
            m_bgmSource.playOnAwake = false;
            m_bgmSource.loop = true;

            m_soundSource = gameObject.AddComponent<AudioSource>();
            m_soundSource.playOnAwake = false;
            m_soundSource.loop = false;
        }

        /// <summary>
        /// Makes clip the music; it plays (looping) while music is on. The clip already playing
        /// goes on without a restart.
        /// </summary>
        public void PlayBGM(AudioClip clip)
        {
            Init();
            if (m_bgmSource.clip == clip && m_bgmSource.isPlaying)
            {
                return;
            }

            m_bgmSource.Stop();
            m_bgmSource.clip = clip;
            if (m_isBGMEnable && clip != null)
            {
                m_bgmSource.Play();
            }
        }

        public void PlaySound(AudioClip clip)
        {
            Init();
            if (m_isSoundEnable && clip != null)
            {
                m_soundSource.PlayOneShot(clip);
            }
        }

        /// <summary>
        /// Off stops and mutes the music; on lets the next PlayBGM be heard.
        /// </summary>
        public void SetBGMEnable(bool isEnable)
        {
            Init();
            m_isBGMEnable = isEnable;
            m_bgmSource.mute = !isEnable;
            if (isEnable == false)
            {
                m_bgmSource.Stop();
            }
        }

        public void SetSoundEnable(bool isEnable)
        {
            Init();
            m_isSoundEnable = isEnable;
            m_soundSource.mute = !isEnable;
            if (isEnable == false)
            {
                m_soundSource.Stop();
            }
        }
        #endregion
    }
}
