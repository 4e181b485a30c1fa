/*
 * Table of Bullet rows with an extra name index built after loading, so a bullet can be looked up
 * by Id or by Name.
 */
using System.Collections.Generic;
using System.Linq;
using CommonFramework;


public sealed class BulletTbl : BaseTbl<Bullet>
{
    private Dictionary<string, Bullet> m_nameDict = new Dictionary<string, Bullet>();

    public static BulletTbl Instance
    {
        get {
            return ClassSingleton<TableManager>.Instance.GetTbl<BulletTbl>();
        }
    }

    protected override void PostProcessLoad()
    {
        // ToDictionary throws ArgumentException if two rows share a Name, and it throws on a null
        // Name used as a key.
        m_nameDict = m_dataDict.Values.ToDictionary(e => e.Name, e => e);
    }

    public List<Bullet> GetAll()
    {
        return m_dataDict.Values.ToList<Bullet>();
    }

    public Bullet GetByName(string name)
    {
        // An unknown name returns null.
        if (m_nameDict.ContainsKey(name)) {
            return m_nameDict[name];
        }
        return null;
    }

    public Bullet Get(int id)
    {
        return GetData(id);
    }
}
