/*
 * Gives a lazily created GameObject named "CocoSdkObj" whose component ignores the text of an SDK
 * init-success message and forwards it to CocoSdk.OnInitSuccess.
 */
using UnityEngine;

public class CocoSdkObj : MonoBehaviour
{
    private static CocoSdkObj instance = null;

    public static CocoSdkObj Instance()
    {
        if(instance==null)
        {
            GameObject go = new GameObject("CocoSdkObj");
            instance = go.AddComponent<CocoSdkObj>();
        }
        return instance;
    }

    private void OnSdkInitSuccess(string msg)
    {
        CocoSdk.OnInitSuccess(); 
    }
}
