/*
 * Builds a scrollable help page at runtime: AddText clones the TextObj template and AddImage
 * creates a new Image, each parented under content and recorded in listCache so ClearContent can
 * destroy them later. After adding an item, each method enlarges it slightly and then scrolls the
 * view to the top, through two chained coroutines from HTimer.FrameNext. Titles and texts can be
 * given directly or by numeric ID looked up through ChartManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class UIPanelHelp : UIPanel
{
    public RectTransform top;
    public RectTransform center;

    public ScrollRect sr;
    public GameObject TextObj;
    public Transform content;


    public Text text_title;

    /// <summary>
    /// Holds every object AddText or AddImage creates; ClearContent destroys these and empties the
    /// list.
    /// </summary>
    List<GameObject> listCache = new List<GameObject>();

    protected override void OnCreate()
    {
        base.OnCreate();
        // The float cast stops integer division: 2340x1080 gives 2.17 and takes this tall-screen
        // layout, while 1920x1080 gives 1.78 and keeps the default.
        if ((float)Screen.height / Screen.width > 2)
        {
            top.anchoredPosition = new Vector2(0, -140);
            top.sizeDelta = new Vector2(top.sizeDelta.x, 281);

            center.sizeDelta = new Vector2(1080, -300);
            center.anchoredPosition = new Vector2(0, -150);
        }

    }

    protected override void OnDisplay()
    {
        base.OnDisplay();

    }

    public override void OnShut()
    {
        base.OnShut();

    }


    /// <summary>
    /// 增加一行文本到页面中
    /// </summary>
    public void AddText(int id, int fontSize = 45, FontStyle fontStyle = FontStyle.Normal)
    {
        // The numeric ID becomes a string key, so 101 is looked up as "101".
        AddText(ChartManager.Instance.GetTextByID("" + id), fontSize, fontStyle);
    }


    /// <summary>
    /// 增加一行文本到页面中
    /// </summary>
    public void AddText(string text, int fontSize = 45, FontStyle fontStyle = FontStyle.Normal)
    {
        GameObject obj = GameObject.Instantiate<GameObject>(TextObj);
        obj.GetComponent<Text>().text = text;
        obj.GetComponent<Text>().fontSize = fontSize;
        obj.GetComponent<Text>().fontStyle = fontStyle;
        obj.transform.SetParent(content);
        // SetParent keeps world position by default, so scale and local z are reset to keep the
        // item at template size and flat inside content.
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, 0);
        listCache.Add(obj);

        StartCoroutine(HTimer.FrameNext(() =>
        {
            // Grows the text rectangle by 1%, so 1000x60 becomes 1010x60.6.
            obj.GetComponent<RectTransform>().sizeDelta = obj.GetComponent<RectTransform>().sizeDelta + obj.GetComponent<RectTransform>().sizeDelta * 0.01f;
            StartCoroutine(HTimer.FrameNext(()=> {
                // A value of 1 puts the scroll view at its top.
                sr.verticalNormalizedPosition = 1;
            }));
        }));



    }
	/// <summary>
    /// 增加一张图片到页面中
    /// </summary>
    public void AddImage(Sprite sprite, float scale)
    {
        GameObject obj = new GameObject("image");
        obj.AddComponent<Image>().sprite = sprite;
        obj.GetComponent<Image>().SetNativeSize();
        obj.transform.SetParent(content);
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, 0);
        listCache.Add(obj);
        StartCoroutine(HTimer.FrameNext(() =>
        {
            // Scales the native sprite size and adds 1% of it: a 200x100 sprite at scale 2 becomes
            // 402x201.
            obj.GetComponent<RectTransform>().sizeDelta = obj.GetComponent<RectTransform>().sizeDelta * scale + obj.GetComponent<RectTransform>().sizeDelta * 0.01f;
            StartCoroutine(HTimer.FrameNext(() => {
                sr.verticalNormalizedPosition = 1;
            }));
        }));



    }

    /// <summary>
    /// 修改当前页面的标题
    /// </summary>
    public void SetTitle(string title)
    {
        this.text_title.text = title;
    }

    /// <summary>
    /// 清空所有的内容缓存
    /// </summary>
    public void ClearContent()
    {
        for (int i = 0; i < listCache.Count; i++)
        {
            GameObject.Destroy(listCache[i]);
        }
        listCache.Clear();
    }

    /// <summary>
    /// 修改当前页面的标题
    /// </summary>
    public void SetTitle(int id)
    {
        SetTitle(ChartManager.Instance.GetTextByID("" + id));
    }
}
