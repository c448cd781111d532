/*
 * Wraps an Android analytics SDK for a Unity game. A lazily created singleton turns optional
 * string dictionaries into JSON with LitJson and passes each call to a Java method of the same
 * name on the current Unity activity, through AndroidJavaObject.Call. The constructor fetches that
 * activity, so Instance must be touched before any call reaches the private platform methods.
 * Success of initialization comes back later: CocoSdkObj receives the message and calls the static
 * OnInitSuccess, which runs whatever handler was assigned to onInitSuccess.
 */
using System.Collections.Generic;
using System;

using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class CocoSdk
{
    private static CocoSdk instance;

    /// <summary>
    /// Handler run by OnInitSuccess; it stays null until something assigns it, so assign it before
    /// InitSdk if the success report matters.
    /// </summary>
    public static Action onInitSuccess;

    public static CocoSdk Instance
    {
        get
        {
            // The first access creates the instance, and with it the constructor's Android
            // lookups.
            if (instance == null)
            {
                instance = new CocoSdk();
            }
            return instance;
        }
    }

    //初始化SDK
    public void InitSdk(string appid, string channel)
    {
        InitSdkPlatform(appid, channel);
    }

    //打开调试模式
    public void SetDebugMode(bool debug)
    {
        SetDebugModePlatform(debug);
    }

    //汇报事件（用于统计点击量类型的数据）
    //如果eventID和渠道后台中事件ID有重复，注意自己定义的事件id有没有和后台定义的id重复；
    //isHightLevel表明是否是高优先级事件，为true，将会被优先读取
    //param没有值请传空字符串，如果绑定String类型参数请传大于等于0的数字
    public void OnEvent(string eventID,bool isHightLevel = false,Dictionary<string,string> param = null)
    {
        // A null dictionary becomes an empty string, so the Java side always receives a string.
        // For example, a dictionary with level = "3" becomes {"level":"3"}.
        string paramStr = string.Empty;
        if (param != null)
        {
            paramStr = JsonMapper.ToJson(param);
        }

        OnEventPlatform(eventID, isHightLevel, paramStr);
    }

    //汇报某个开始事件，请与OnEventEnd配对使用（用于统计通关时间类型的数据）
    public void OnEventBegin(string eventID, bool isHightLevel = false, Dictionary<string,string> param = null)
    {
        string paramStr = string.Empty;
        if(param != null)
        {
            paramStr = JsonMapper.ToJson(param);
        }

        OnEventBeginPlatform(eventID, isHightLevel, paramStr);
    }

    public void OnEventEnd(string eventID)
    {
        OnEventEndPlatform(eventID);
    }

    //汇报事件持续时间
    //duration的单位是秒
    public void OnEventDuration(string eventID, bool isHightLevel, Dictionary<string, string> param = null, double duration = 0)
    {
        string paramStr = string.Empty;
        if (param != null)
        {
            paramStr = JsonMapper.ToJson(param);
        }

        OnEventDurationPlatform(eventID, isHightLevel, paramStr, duration);
    }

    public void CommentApp()
    {
        CommentAppPlatform();
    }

    public static void OnInitSuccess()
    {
        // The null check keeps a success report with no subscriber from throwing.
        if(onInitSuccess!=null)
        {
            onInitSuccess();
        }
    }


    #region private method

    private static AndroidJavaClass _jc;
    private static AndroidJavaObject _jo;

    /// <summary>
    /// Every construction overwrites the shared static handles. The activity object is read from
    /// UnityPlayer's static currentActivity field.
    /// </summary>
    public CocoSdk()
    {
        _jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        _jo = _jc.GetStatic<AndroidJavaObject>("currentActivity");
    }

    private void InitSdkPlatform(string appid, string chennel)
    {
        _jo.Call("initSdk", appid, chennel);
        Debug.Log("初始化cocosdk");
    }

    private void SetDebugModePlatform(bool debug)
    {
    }

    private void OnEventPlatform(string eventID, bool isHightLevel, string param)
    {
        // The Java argument order is id, JSON, then flag, which differs from the C# parameter
        // order.
        _jo.Call("onEvent", eventID, param, isHightLevel);
        Debug.Log("OnEventPlatform    " + eventID + " - " + param);
    }

    private void OnEventBeginPlatform(string eventID, bool isHightLevel, string param)
    {
        _jo.Call("onEventBegin", eventID, param, isHightLevel);
        Debug.Log("onEventBeginPlatform    " + eventID + " - " + param);
    }

    private void OnEventEndPlatform(string eventID)
    {
        _jo.Call("onEventEnd", eventID);
        Debug.Log("OnEventEndPlatform  " + eventID);
    }

    private void OnEventDurationPlatform(string eventID, bool isHightLevel, string param, double duration)
    {
        // The duration, in seconds, goes between the JSON and the flag.
        _jo.Call("onEventDuration", eventID, param, duration, isHightLevel);
    }

    private void CommentAppPlatform()
    {
        _jo.Call("commentApp");
    }
    #endregion 
}
