/*
 * Unity UI component that initializes the Android video-ad bridge on start, then logs each button
 * press to a text field and requests an ad.
 */
using UnityEngine;
using UnityEngine.UI;

public class ADTest : MonoBehaviour
{
    public Text text;
    // Use this for initialization
    void Start()
    {
        YZADHandler.InitAppParams("YOUR_APP_ID", "YOUR_VIDEO_ID");
        AddText("初始化广告参数");
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ShowAD()
    {
        AddText("点击广告按钮");
        YZADHandler.ShowVideoAD();

    }

    public void ShowAD2()
    {
        AddText("点击广告按钮2");
    }

    public void AddText(string msg)
    {
        // Messages are appended with no separator, so they run together.
        text.text += msg;
    }
}
