/*
 * Static bridge between Unity and the current Android activity for video ads. InitAppParams looks
 * up that activity through UnityPlayer, ensures the YZADObject message receiver exists, and passes
 * the app and video IDs to Java. Showing ads and toasts call Java methods on the cached activity,
 * so InitAppParams must run first or _jo is null. Java results come back through YZADObject into
 * the static On* methods here, which fire whichever event delegates callers registered.
 */
using System;
using UnityEngine;

public class YZADHandler
{

    private static AndroidJavaClass _jc;
    /// <summary>
    /// Current Android activity; assigned only by Init.
    /// </summary>
    private static AndroidJavaObject _jo;

    /// <summary>
    /// 注册视频播放错误回调
    /// </summary>
    public static Action<string> onVideoErrorEnvet;
    /// <summary>
    /// 注册视频播放完成回调
    /// </summary>
    public static Action onVideoCompletionEnvet;

    /// <summary>
    /// 注册视频播放关闭回调
    /// </summary>
    public static Action<string> onVideoCloseEvent;

    /// <summary>
    /// 注册网络请求错误
    /// </summary>
    public static Action<string> onNetRequestErrorEvent;

    static YZADHandler()
    {


    }

    private static void Init()
    {
        _jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        // Creates the persistent YZADSDK GameObject that receives callback messages.
        _jo = _jc.GetStatic<AndroidJavaObject>("currentActivity");
        YZADObject.Instance();
    }


    private static void InitAppParamsPlatform(string appID, string videoID)
    {
        _jo.Call("initParams", appID, videoID);
    }

    private static void ShowVideoADPlatform()
    {
        _jo.Call("showVideoAD");
    }


    private static void TosatPlatform(string msg)
    {
        _jo.Call("MakeToast", msg);
    }

    /// <summary>
    /// 初始化视频广告参数
    /// </summary>
    /// <param name="appID">应用ID</param>
    /// <param name="videoID">视频ID</param>
    public static void InitAppParams(string appID, string videoID)
    {
        Init();
        InitAppParamsPlatform(appID, videoID);
    }

    /// <summary>
    /// 显示视频广告
    /// </summary>
    public static void ShowVideoAD()
    {
        ShowVideoADPlatform();
    }


    /// <summary>
    /// 视频播放错误后在Android端回调此接口
    /// </summary>
    /// <param name="msg"></param>
    public static void OnVideoError(string msg)
    {
        // The null check means unsubscribed events are simply skipped.
        if (onVideoErrorEnvet != null)
        {
            onVideoErrorEnvet(msg);
        }

    }

    /// <summary>
    /// 视频播放完成后在Android端回调此接口
    /// </summary>
    /// <param name="msg"></param>
    public static void OnVideoCompletion(string msg)
    {
        // The msg argument is dropped; completion subscribers get no payload.
        if (onVideoCompletionEnvet != null)
        {
            onVideoCompletionEnvet();
        }

    }

    /// <summary>
    /// 视频播放关闭后在Android端回调此接口
    /// </summary>
    /// <param name="currentPosition"></param>
    public static void OnVideoClose(string currentPosition)
    {
        if (onVideoCloseEvent != null)
        {
            onVideoCloseEvent(currentPosition);
        }
    }

    /// <summary>
    /// 当获取url或者后去广告配置文件出错时Android端回调此接口
    /// </summary>
    /// <param name="error"></param>
    public static void OnNetRequestError(string error)
    {
        if (onNetRequestErrorEvent != null)
        {
            onNetRequestErrorEvent(error);
        }
    }

    /// <summary>
    /// 在Android平台进行Toast提示
    /// </summary>
    /// <param name="msg"></param>
    public static void Toast(string msg)
    {
        TosatPlatform(msg);
    }
}
