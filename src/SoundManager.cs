/*
 * Plays background music and sound effects by name, caching each AudioClip the first time it is
 * loaded. PreloadBGM is a coroutine that fills the cache asynchronously ahead of time. PlayBGM and
 * PlaySFX read the cache and fall back to a synchronous table load when a name is not cached yet.
 */
using System.Collections;
using System.Collections.Generic;
using CommonFramework;
using UnityEngine;

public class SoundManager : BaseSoundManager<SoundManager>
{
  private Dictionary<E_SOUND_NAME, AudioClip> m_preloadSound = new Dictionary<E_SOUND_NAME, AudioClip>();

  public IEnumerator PreloadBGM(E_SOUND_NAME soundName)
  {
    // Already-cached names skip loading entirely. The coroutine yields one frame per poll until
    // the async request reports IsDone.
    if (m_preloadSound.ContainsKey(soundName) == false)
    {
      Sound sound = SoundTbl.Instance.Get(soundName);
      if (sound != null)
      {
        ResRequest resRequest = ResourceManager.Instance.GetResourceAsync(Definition.BGM_PATH, sound.ResourceName, true);
        if (resRequest != null)
        {
          while (!resRequest.IsDone)
          {
            yield return null;
          }
          m_preloadSound[soundName] = resRequest.GetAsset<AudioClip>();
        }
      }
    }

    yield return null;
  }

  public void PlayBGM(E_SOUND_NAME soundName)
  {
    AudioClip audioClip = null;

    if (m_preloadSound.ContainsKey(soundName))
    {
      audioClip = m_preloadSound[soundName];
    }
    else
    {
      audioClip = SoundTbl.Instance.GetAudioClipByName(soundName);
      // The lookup result is cached even when it is null, so later calls go straight to the error
      // log without trying the load again.
      m_preloadSound.Add(soundName, audioClip);

      Debugger.Warning("[SoundManager] load audioClip[{0}] from file", soundName);
    }

    if (audioClip == null)
    {
      Debugger.Error("[SoundManager] Can't load audioClip[{0}]", soundName);
    }
    
    base.PlayBGM(audioClip);
  }

  public void PlaySFX(E_SOUND_NAME soundName)
  {
    AudioClip audioClip = null;

    if (m_preloadSound.ContainsKey(soundName))
    {
      audioClip = m_preloadSound[soundName];
    }
    else
    {
      audioClip = SoundTbl.Instance.GetAudioClipByName(soundName);
      // SFX share the cache with BGM, so a name preloaded with PreloadBGM is also served here.
      m_preloadSound.Add(soundName, audioClip);

      Debugger.Warning("[SoundManager] load audioClip[{0}] from file", soundName);
    }

    if (audioClip == null)
    {
      Debugger.Error("[SoundManager] Can't load audioClip[{0}]", soundName);
    }
    
    base.PlaySound(audioClip);
  }
}
