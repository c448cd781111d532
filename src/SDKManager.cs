using UnityEngine;



public class SDKManager : MonoBehaviour
{





    public SDKManager() { }


    // Use this for initialization
    void Awake()
    {

        InitSDK();
    }

    void Start()
    {
        CocoSdk.Instance.OnEvent("event_onGameStart");
    }

    // Update is called once per frame
    void Update()
    {


    }

    void InitSDK()
    {

        //初始化Coco
#if UNITY_ANDROID || UNITY_IOS
        YZADHandler.InitAppParams("YOUR_YZAD_APP_ID", "YOUR_YZAD_CHANNEL_ID");

        //initSDK
        CocoSdk.Instance.InitSdk("YOUR_COCO_APP_ID", "YOUR_COCO_CHANNEL_ID");
#endif



    }




    void OnApplicationQuit()
    {
        CocoSdk.Instance.OnEvent("event_onGameQuit");

    }

    void OnApplicationFocus(bool hasFocus)
    {
        if (!hasFocus)
        CocoSdk.Instance.OnEvent("event_onGamePause");
    }



}
