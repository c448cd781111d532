/*
 * Loads a text table, takes the first row as field names, and fills one new bean per non-empty row
 * by reflection, converting each cell to its field's type.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Reads a tab-separated table asset whose first row names the fields into a list of beans.
/// </summary>
public class TableFileReader
{
    private static TableFileReader instance;

    public static TableFileReader Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new TableFileReader();
            }
            return instance;
        }
    }

    public List<T> LoadToBean<T>(string tableName) where T : new()
    {
        List<T> beans = new List<T>();
        // Dropping carriage returns lets files with CRLF line ends split cleanly on newline.
        string[] rows = AssetManager.Instance.LoadText(tableName).Replace("\r", string.Empty).Split('\n');
        string[] titles = rows[0].Split('\t');
        for (int i = 1; i < rows.Length; i++)
        {
            // Skips blank lines, such as the one after a final newline.
            if (rows[i].Length == 0)
            {
                continue;
            }
            string[] cells = rows[i].Split('\t');
            T bean = new T();
            // A row shorter than the header leaves the remaining fields at their defaults; extra
            // cells are ignored.
            for (int j = 0; j < titles.Length && j < cells.Length; j++)
            {
                FieldInfo field = typeof(T).GetField(titles[j]);
                if (field != null)
                {
                    field.SetValue(bean, Convert.ChangeType(cells[j], field.FieldType));
                }
            }
            beans.Add(bean);
        }
        return beans;
    }
}
