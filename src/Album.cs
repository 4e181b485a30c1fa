/*
 * Describes one album entry loaded from a CSV table. Its sprites are fetched through
 * ResourceManager on each access, and its unlock check reads a per-album counter kept in
 * AlbumUserData.
 */
using UnityEngine;
using CommonFramework;

public class Album
{
    [CSVTableKeyProperty]
    public int Id { get; private set; }
    public int LocalId { get; private set; }
    public string Name { get; private set; }

    public string ResourcePath { get; private set; }
    public string ResourceName { get; private set; }
    public string ThumbnailResourceName { get; private set; }

    public E_ALBUM_CONDITION_TYPE ConditionType { get; private set; }
    public int ConditionValue { get; private set; }


    /// <summary>
    /// Returns the same value as ConditionType; IsOpened and AlbumUserData.IncreaseAlbumData read
    /// it under this name.
    /// </summary>
    public E_ALBUM_CONDITION_TYPE Condition {
        get { return ConditionType; }
    }

    public Sprite ThumbnailSprite
    {
        get
        {
            return GameObjectSingleton<ResourceManager>.Instance.GetResource<Sprite>(ResourcePath, ThumbnailResourceName);
        }
    }

    public Sprite AlbumSprite
    {
        get
        {
            return GameObjectSingleton<ResourceManager>.Instance.GetResource<Sprite>(ResourcePath, ResourceName);
        }
    }

    /// <summary>
    /// Always opened when the condition is NONE. Otherwise the counter stored under the key
    /// type_value must reach ConditionValue: GAME_OVER with value 3 reads key GAME_OVER_3 and opens
    /// once that counter is 3 or more.
    /// </summary>
    public bool IsOpened
    {
        get
        {
            if(Condition == E_ALBUM_CONDITION_TYPE.NONE) {
                return true;
            }

            AlbumUserData l_userData = AlbumUserData.GetByType(Condition, ConditionValue);
            int l_iValue = 0;
            if (l_userData != null) {
                l_iValue = l_userData.Value;
            }

            return l_iValue >= ConditionValue;
        }
    }

    public override string ToString()
    {
        return string.Format("[Album: Id={0}, Name={1}, ResourcePath={2}, ResourceName={3}]", Id, Name, ResourcePath, ResourceName);
    }
}
