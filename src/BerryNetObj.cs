using System;
using UnityEngine;

/// <summary>
/// Runs the game's HTTP requests as coroutines on one object kept across scenes.
/// </summary>
public class BerryNetObj : MonoBehaviour
{
    private static BerryNetObj instance;
    private BerryNet.BerryNet net = new BerryNet.BerryNet();

    public static BerryNetObj Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("BerryNetObj");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<BerryNetObj>();
            }
            return instance;
        }
    }

    /// <summary>
    /// Posts the packed body and hands the reply bytes, or the error, on.
    /// </summary>
    public void HttpPostBytes(string url, Action<byte[]> onResponse, Action<string> onError, Func<MessageData> getParams)
    {
        StartCoroutine(net.OnPostBytes(url, www => onResponse(www.bytes), onError, () => getParams().ToDataBytes()));
    }

    public void HttpPostBytes(string url, Action<byte[]> onResponse, Action<string> onError, Func<string> getParams)
    {
        HttpPostBytes(url, onResponse, onError, () =>
        {
            MessageData data = new MessageData();
            data.AddString(getParams());
            return data;
        });
    }

    public void HttpPostBytes(string url, Action<byte[]> onResponse, Action<string> onError, Func<int> getParams)
    {
        HttpPostBytes(url, onResponse, onError, () =>
        {
            MessageData data = new MessageData();
            data.AddInt(getParams());
            return data;
        });
    }
}
