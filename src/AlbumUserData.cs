/*
 * Keeps album progress counters in PlayerPrefs, one integer per key built from a condition type
 * and, optionally, a condition value. Game code calls IncreaseAlbumData with a condition type; it
 * finds the albums with that condition in AlbumTbl and bumps each album's own counter.
 * Album.IsOpened reads the same keys back through GetByType.
 */
using SQLite4Unity3d;
using System.Collections.Generic;
using CommonFramework;
using UnityEngine;

/// <summary>
/// 유저 정보를 저장한다.
/// </summary>
public class AlbumUserData 
{
    [PrimaryKey, AutoIncrement]
    public int Id
    {
        get;
        set;
    }

    public string Name
    {
        get;
        set;
    }

    public int Value
    {
        get;
        set;
    }

    public override string ToString()
    {
        return string.Format("[UserData: Id={0}, Name={1}]", Id, Name);
    }

    /// <summary>
    /// 유저 데이터 저장
    /// </summary>
    /// <returns>저장 성공 여부</returns>

    public bool Store()
    {
        // Only Value is written, with Name as the PlayerPrefs key; Id is not saved.
        PlayerPrefs.SetInt(Name, Value);
        return true;
    }

    public static bool IncreaseValue(E_ALBUM_CONDITION_TYPE albumType, int conditionValue = -1)
    {
        // A key that was never written yields a record with Value 0, so the first increase for
        // that key stores 1.
        AlbumUserData l_userData = GetByType(albumType, conditionValue);
        if (l_userData == null) {
            string l_name = albumType.ToString();
            if(conditionValue != -1) {
                l_name = string.Format("{0}_{1}", albumType.ToString(), conditionValue);
            }
            l_userData = new AlbumUserData();
            l_userData.Name = albumType.ToString();
        }

        l_userData.Value += 1;
        bool isSaveSuccess = l_userData.Store();

        if (isSaveSuccess == false) {
            Debugger.Error("[AlbumUserData] Can't InsertOrUpdate[{0}]", l_userData.Name);
        }
        return isSaveSuccess;
    }
    
    public static void IncreaseAlbumData(string albumType)
    {
        // Enum.Parse is case-sensitive and throws ArgumentException when the text names no
        // E_ALBUM_CONDITION_TYPE member.
        IncreaseAlbumData((E_ALBUM_CONDITION_TYPE)System.Enum.Parse(typeof(E_ALBUM_CONDITION_TYPE), albumType));
    }

    public static void IncreaseAlbumData(E_ALBUM_CONDITION_TYPE albumType)
    {
        List<Album> l_albumList = AlbumTbl.Instance.GetByConditionType(albumType);
        // Each album of this type has its own key. Two CLEAR_ALL_STAGE albums with values 1 and 3
        // advance CLEAR_ALL_STAGE_1 and CLEAR_ALL_STAGE_3 together; with no such albums nothing is
        // stored.
        for(int i=0; i<l_albumList.Count; ++i) {
            Album eachAlbum = l_albumList[i];
            AlbumUserData.IncreaseValue(eachAlbum.Condition, eachAlbum.ConditionValue);
        }
    }

    /// <summary>
    /// 유저 정보를 조회
    /// </summary>
    /// <returns>유저 정보</returns>
    public static AlbumUserData GetByType(E_ALBUM_CONDITION_TYPE albumType, int conditionValue = -1)
    {
        if(conditionValue == -1) {
            return GetByName(albumType.ToString());
        }
        return GetByName(string.Format("{0}_{1}", albumType.ToString(), conditionValue));
    }

    public static AlbumUserData GetByName(string name)
    {
        // A key that was never written reads as 0.
        int l_iValue = PlayerPrefs.GetInt(name, 0);
        AlbumUserData l_userData = new AlbumUserData();
        l_userData.Name = name;
        l_userData.Value = l_iValue;
        return l_userData;
    }
}
