/*
 * Table of Album rows that, after loading, also groups albums by condition type, so AlbumUserData
 * can find every album affected by one game event.
 */
using System.Collections.Generic;
using System.Linq;
using CommonFramework;

public sealed class AlbumTbl : BaseTbl<Album> {

	/// <summary>
	/// Filled only by PostProcessLoad; until then every condition lookup comes back empty.
	/// </summary>
	private Dictionary<E_ALBUM_CONDITION_TYPE, List<Album>> m_conditionDict = new Dictionary<E_ALBUM_CONDITION_TYPE, List<Album>>();

    public static AlbumTbl Instance
    {
        get
        {
            return ClassSingleton<TableManager>.Instance.GetTbl<AlbumTbl>();
        }
    }

    protected override void PostProcessLoad()
    {
        foreach (Album eachAlbum in m_dataDict.Values) {
            E_ALBUM_CONDITION_TYPE l_conditionType = eachAlbum.ConditionType;
            if (m_conditionDict.ContainsKey(l_conditionType) == false) {
                m_conditionDict.Add(l_conditionType, new List<Album>());
            }
            m_conditionDict[l_conditionType].Add(eachAlbum);
        }
    }

    public List<Album> GetAll()
    {
        return m_dataDict.Values.ToList<Album>();
    }

    /// <summary>
    /// Returns the stored group list itself, so a caller's changes alter the table; an unknown type
    /// gets a fresh empty list rather than null.
    /// </summary>
    public List<Album> GetByConditionType(E_ALBUM_CONDITION_TYPE conditionType)
    {
        if (m_conditionDict.ContainsKey(conditionType)) {
            return m_conditionDict[conditionType];
        }
        return new List<Album>();
    }

    public Album Get(int id)
    {
        return GetData(id);
    }
}
