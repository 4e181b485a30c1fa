// Plain stand-in for the SQLite4Unity3d plug-in (not the real library): only the two column
// attributes that AlbumUserData carries; nothing is stored through SQLite.
using System;

namespace SQLite4Unity3d
{
    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class AutoIncrementAttribute : Attribute
    {
    }
}
