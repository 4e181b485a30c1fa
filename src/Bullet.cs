/*
 * Holds one bullet row from a CSV table: its Id key, a Name that BulletTbl indexes, a resource
 * location, and Count and Damage values.
 */
using UnityEngine;
using CommonFramework;

public class Bullet
{
    [CSVTableKeyProperty]
    public int Id {
        get;
        private set;
    }

    public string Name {
        get;
        private set;
    }

    public string ResourcePath { get; private set; }
    public string ResourceName { get; private set; }


    public int Count {
        get;
        private set;
    }

    public int Damage
    {
        get;
        private set;
    }

    public override string ToString() {
        return string.Format("[Bullet: Id={0}, Name={1}, ResourcePath={2}, ResourceName={3}]", Id, Name, ResourcePath, ResourceName);
    }
}
