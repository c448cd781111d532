/*
 * Lazily created singleton that loads the "Text_zh_CN" table into TextInfo rows when it is
 * constructed. GetTextByID returns the content of the first row whose id matches, or an empty
 * string when no row matches.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChartManager
{
    private static ChartManager instance;

    private List<TextInfo> textInfos = new List<TextInfo>();

    public ChartManager()
    {
        InitTables();
    }

    public static ChartManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ChartManager();
            }
            return instance;
        }
    }

    public void InitTables()
    {
        textInfos = TableFileReader.Instance.LoadToBean<TextInfo>("Text_zh_CN");
    }

    public string GetTextByID(string id)
    {
        string text = string.Empty;

        TextInfo info = textInfos.Find((v1) => v1.id == id);
        if (info != null)
        {
            text = info.content;
        }

        return text;
    }
}

public class TextInfo
{
    public string id;
    public string content;
}
