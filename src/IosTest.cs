/*
 * Unity test component that captures the screen into a texture and hands it to a native share
 * call. It registers empty success and cancel share handlers at start. Its button methods register
 * an SDK init callback or send sample analytics events.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IosTest : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        CocoSdkObj.Instance();
        PELDEFENNativeShare.Instance.onShareSuccess = OnShareSuccess;
        PELDEFENNativeShare.Instance.onShareCancel = OnShareCancel;
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnShareSuccess(string platform)
    {
    }

    private void OnShareCancel(string platform)
    {
    }

    public void ShareWithNative()
    {
        StartCoroutine(TakeScreenshot());
    }

    IEnumerator TakeScreenshot()
    {
        // Reading the screen buffer is only valid after rendering finishes, so the coroutine waits
        // for the end of the frame first.
        yield return new WaitForEndOfFrame();

        var width = Screen.width;
        var height = Screen.height;
        var tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        // Read screen contents into the texture   
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        // Apply commits the read pixels to the texture before it is passed to the share call.
        tex.Apply();
        PELDEFENNativeShare.Instance.NativeShare("nihaoa", tex);

        // Each capture allocates a new full-screen texture, so it is destroyed here to free it.
        Destroy(tex);
    }


    public void InitCocoSdk()
    {
        // Only registers the success callback; nothing here starts initialization.
        CocoSdk.onInitSuccess = () =>
        {
            UIDialog.Instance.ShowDialog("sdk初始化完成！");
        };
    }

    public void CocoOneEvent()
    {
        CocoSdk.Instance.OnEvent("test1", false, null);
    }

    public void CocoOnEventBegin()
    {
        CocoSdk.Instance.OnEventBegin("test2", false, null);
    }

    public void CocoOnEventEnd()
    {
        CocoSdk.Instance.OnEventEnd("test2");
    }

    public void CocoOnEventDuration()
    {
        CocoSdk.Instance.OnEventDuration("test3", false, null, 0d);
    }
}
