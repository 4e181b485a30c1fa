using System;
using System.Collections.Generic;
using UnityEngine;

namespace CommonFramework
{
    /// <summary>
    /// Holds the loaded tables, one per table class.
    /// </summary>
    public sealed class TableManager : ClassSingleton<TableManager>
    {
        #region Variables
        private Dictionary<Type, ITableLoader> m_tblDict = new Dictionary<Type, ITableLoader>();
        #endregion

        private TableManager()
        {
        }

        #region Functions
        /// <summary>
        /// Loads the table class tblType (a BaseTbl) from the CSV text asset at path/name. A table
        /// already loaded is kept unless isReload.
        /// </summary>
        public void LoadTbl(Type tblType, string path, string name, bool isReload)
        {
            if (isReload == false && m_tblDict.ContainsKey(tblType))
            {
                return;
            }

            TextAsset textAsset = Resources.Load<TextAsset>(path + "/" + name);
            if (textAsset == null)
            {
                Debugger.Error("[TableManager] table not found: {0}/{1}", path, name);
                return;
            }

            ITableLoader tbl = Activator.CreateInstance(tblType, true) as ITableLoader;
            if (tbl == null)
            {
                Debugger.Error("[TableManager] {0} is not a table class", tblType.Name);
                return;
            }

            tbl.Load(name, textAsset.text);
            m_tblDict[tblType] = tbl;
        }

        /// <summary>
        /// The loaded table of class T, or null when it was not loaded.
        /// </summary>
        public T GetTbl<T>() where T : class
        {
            ITableLoader tbl;
            if (m_tblDict.TryGetValue(typeof(T), out tbl))
            {
                return tbl as T;
            }

            Debugger.Error("[TableManager] table not loaded: {0}", typeof(T).Name);
            return null;
        }
        #endregion
    }

    internal interface ITableLoader
    {
        void Load(string tblName, string csvText);
    }

    /// <summary>
    /// Marks the row property whose value keys the row in its table.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class CSVTableKeyPropertyAttribute : Attribute
    {
    }
}
