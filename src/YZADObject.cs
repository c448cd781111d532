/*
 * Hidden singleton GameObject named YZADSDK that persists across scenes. Its private methods take
 * string messages and forward each one to the matching YZADHandler static method.
 */
using UnityEngine;

public class YZADObject : MonoBehaviour
{

    private static YZADObject instance = null;
    public YZADObject()
    {

    }
    public static YZADObject Instance()
    {
        // Created lazily once; repeat calls return the cached component.
        if (instance == null)
        {
            GameObject obj = new GameObject("YZADSDK");
            // Kept hidden and unsaved, and DontDestroyOnLoad keeps it across scene loads so
            // callbacks still arrive.
            obj.hideFlags = HideFlags.HideAndDontSave;
            DontDestroyOnLoad(obj);
            instance = obj.AddComponent<YZADObject>();
        }
        return instance;
    }

    private void OnVideoError(string msg)
    {
        YZADHandler.OnVideoError(msg);
    }

    private void OnVideoCompletion(string msg)
    {
        YZADHandler.OnVideoCompletion(msg);
    }

    private void OnVideoClose(string msg)
    {
        YZADHandler.OnVideoClose(msg);
    }

    private void OnNetRequestError(string error)
    {
        YZADHandler.OnNetRequestError(error);
    }
}
