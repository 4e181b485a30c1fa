/*
 * One sound row from a CSV table. AudioClip loads through ResourceManager on each access, and
 * SoundName maps the Name column to E_SOUND_NAME.
 */
using UnityEngine;
using System;
using CommonFramework;

public class Sound
{
    [CSVTableKeyProperty]
    public int Id { get; private set; }
    public string Name { get; private set; }
    public string PathName { get; private set; }
    public string ResourceName { get; private set; }

    public AudioClip AudioClip {
        get { return GameObjectSingleton<ResourceManager>.Instance.GetResource<AudioClip>(PathName, ResourceName); }
    }

    public E_SOUND_NAME SoundName {
        // Enum.Parse is case-sensitive and throws if Name matches no E_SOUND_NAME member.
        get { return ((E_SOUND_NAME)Enum.Parse(typeof(E_SOUND_NAME), Name)); }
    }

    public override string ToString() {
        return string.Format("[Sound: Id={0}, Name={1}]", Id, Name);
    }
}
