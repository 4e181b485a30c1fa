/*
 * Loads a table of T rows from CSV text and serves them by key or in order. Load splits the text
 * with ParseCsv and matches header cells to T's settable properties. It then creates one T per
 * later record, converts each non-empty cell with ParseCell and stores the row under its key
 * property's value. Bad cells, unknown columns and duplicate keys are logged, not thrown.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace CommonFramework
{
    /// <summary>
    /// A table of rows of class T read from CSV text: a header naming T's properties, then one row a
    /// line. Rows are keyed by the [CSVTableKeyProperty] property and kept in table order.
    /// </summary>
    public abstract class BaseTbl<T> : ITableLoader where T : class
    {
        #region Variables
        /// <summary>
        /// Insertion order is the CSV row order that GetDataList returns; rows from a further Load
        /// are added to what is already here instead of replacing it.
        /// </summary>
        protected OrderedDictionary<object, T> m_dataDict = new OrderedDictionary<object, T>();
        #endregion

        #region Functions
        /// <summary>
        /// The row with this key, or null.
        /// </summary>
        public T GetData(object key)
        {
            T data;
            return m_dataDict.TryGetValue(key, out data) ? data : null;
        }

        /// <summary>
        /// A new list of all rows, in table order.
        /// </summary>
        public List<T> GetDataList()
        {
            // Returns a copy, so changing the list does not change the table.
            return new List<T>(m_dataDict.Values);
        }

        /// <summary>
        /// Runs once after every row is loaded; tables build their own lookups here.
        /// </summary>
        protected virtual void PostProcessLoad()
        {
        }

        void ITableLoader.Load(string tblName, string csvText)
        {
            List<List<string>> records = ParseCsv(csvText);
            // Empty or all-blank text yields no records; the table is then left as it was, and
            // PostProcessLoad does not run.
            if (records.Count == 0)
            {
                Debugger.Error("[{0}] empty table", tblName);
                return;
            }

            List<string> header = records[0];
            PropertyInfo[] columns = new PropertyInfo[header.Count];
            PropertyInfo keyProperty = null;
            for (int i = 0; i < header.Count; i++)
            {
                columns[i] = typeof(T).GetProperty(header[i].Trim(), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                // A get-only property has no set method even with nonPublic true, so its column is
                // nulled and its cells are skipped like those of an unknown column.
                if (columns[i] == null || columns[i].GetSetMethod(true) == null)
                {
                    Debugger.Warning("[{0}] column {1} has no settable property in {2}", tblName, header[i], typeof(T).Name);
                    columns[i] = null;
                }
            }
            foreach (PropertyInfo property in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
            {
                if (property.IsDefined(typeof(CSVTableKeyPropertyAttribute), true))
                {
                    keyProperty = property;
                    break;
                }
            }
            if (keyProperty == null)
            {
                Debugger.Error("[{0}] {1} has no [CSVTableKeyProperty] property", tblName, typeof(T).Name);
                return;
            }

            // Row numbers in messages count records after the header, not text lines, because
            // blank lines are dropped and a quoted cell can span lines.
            for (int row = 1; row < records.Count; row++)
            {
                List<string> cells = records[row];
                T data = (T)Activator.CreateInstance(typeof(T), true);
                for (int i = 0; i < columns.Length && i < cells.Count; i++)
                {
                    // An empty cell leaves the property at its default, which for a string
                    // property is null.
                    if (columns[i] == null || cells[i].Length == 0)
                    {
                        continue;
                    }

                    // A conversion error is logged per cell; the row is still kept, with that
                    // property at its default.
                    try
                    {
                        columns[i].GetSetMethod(true).Invoke(data, new object[] { ParseCell(cells[i], columns[i].PropertyType) });
                    }
                    catch (Exception e)
                    {
                        Debugger.Error("[{0}] row {1} column {2}: cannot read \"{3}\" as {4} ({5})", tblName, row, header[i], cells[i], columns[i].PropertyType.Name, e.GetBaseException().Message);
                    }
                }

                // The key is read after every cell is set, so it is whatever the key column gave,
                // or the default if that cell was empty or failed.
                object key = keyProperty.GetValue(data);
                // On a duplicate key the first row stays and the later one is dropped.
                if (m_dataDict.TryAdd(key, data) == false)
                {
                    Debugger.Error("[{0}] row {1}: duplicate key {2}", tblName, row, key);
                }
            }

            PostProcessLoad();
        }

        private static object ParseCell(string cell, Type type)
        {
            if (type == typeof(string))
            {
                // Strings are returned untrimmed, array elements of type string included.
                return cell;
            }
            if (type.IsArray)
            {
                // Splitting comes before trimming: " 1| 2 " for int[] gives parts " 1" and " 2 ",
                // each trimmed in its own call, giving {1, 2}; an empty part, as in "1||2", fails
                // and the whole cell is logged.
                string[] parts = cell.Split('|');
                Array array = Array.CreateInstance(type.GetElementType(), parts.Length);
                for (int i = 0; i < parts.Length; i++)
                {
                    array.SetValue(ParseCell(parts[i], type.GetElementType()), i);
                }
                return array;
            }

            cell = cell.Trim();
            if (type.IsEnum)
            {
                // Names match in any case, and Enum.Parse also accepts a numeric string.
                return Enum.Parse(type, cell, true);
            }
            if (type == typeof(bool))
            {
                return bool.Parse(cell);
            }
            // The invariant culture makes "1.5" read the same on every device; an out-of-range
            // number throws and is logged by the caller.
            return Convert.ChangeType(cell, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Records of cells: ',' separates cells, a quoted cell may hold ',', '"' (doubled) and line
        /// breaks; blank lines are skipped.
        /// </summary>
        private static List<List<string>> ParseCsv(string text)
        {
            List<List<string>> records = new List<List<string>>();
            List<string> record = new List<string>();
            StringBuilder cell = new StringBuilder();
            bool isQuoted = false;
            bool hasContent = false;

            for (int i = 0; i <= text.Length; i++)
            {
                char c = i < text.Length ? text[i] : '\n';
                if (isQuoted)
                {
                    if (c == '"' && i + 1 < text.Length && text[i + 1] == '"')
                    {
                        cell.Append('"');
                        i++;
                    }
                    else if (c == '"')
                    {
                        isQuoted = false;
                    }
                    else if (i < text.Length)
                    {
                        cell.Append(c);
                    }
                    continue;
                }

                // A quote starts quoting anywhere in a cell: ab"c,d"e reads as the single cell
                // abc,de.
                if (c == '"')
                {
                    isQuoted = true;
                    hasContent = true;
                }
                else if (c == ',')
                {
                    record.Add(cell.ToString());
                    cell.Clear();
                    // A comma marks the record as non-empty, so a line of just "," gives two empty
                    // cells and is kept.
                    hasContent = true;
                }
                else if (c == '\n')
                {
                    // A line with nothing at all is skipped; a line holding only spaces keeps a
                    // one-cell record.
                    if (hasContent || cell.Length > 0)
                    {
                        record.Add(cell.ToString());
                        records.Add(record);
                    }
                    record = new List<string>();
                    cell.Clear();
                    hasContent = false;
                }
                else if (c != '\r')
                {
                    cell.Append(c);
                }
            }
            return records;
        }
        #endregion
    }
}
