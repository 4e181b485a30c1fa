/*
 * Adds lookup by E_SOUND_NAME to the id-keyed sound table; unknown names return null.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public sealed class SoundTbl : CommonFramework.BaseTbl<Sound>
{
  public static SoundTbl Instance { get { return CommonFramework.ClassSingleton<CommonFramework.TableManager>.Instance.GetTbl<SoundTbl>(); } }

  private Dictionary<E_SOUND_NAME, Sound> m_nameDict = new Dictionary<E_SOUND_NAME, Sound>();

  protected override void PostProcessLoad()
  {
    // Rebuilt from every loaded row after each load; two rows with the same SoundName make
    // ToDictionary throw.
    m_nameDict = m_dataDict.Values.ToDictionary(e => e.SoundName, e=>e);
  }

  public AudioClip GetAudioClipByName( E_SOUND_NAME soundName )
  {
    if( m_nameDict.ContainsKey(soundName) )
      return m_nameDict[soundName].AudioClip;
    return null;
  }
  public Sound Get( E_SOUND_NAME soundName )
  {
    if( m_nameDict.ContainsKey(soundName) )
      return m_nameDict[soundName];
    return null;
  }
}
