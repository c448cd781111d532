// Stand-in for the JPush push-notification plugin (JPush.JPushBinding): a "push JSON" input line delivers a notification.
using UnityEngine;

namespace JPush
{
    public class JPushBinding
    {
        static string gameObjectName;

        /// <summary>Remembers the receiving object and registers the engine command `push JSON`, which sends
        /// OnReceiveMessage(JSON) to that object, as the phone does when a notification arrives.</summary>
        public static void Init(string gameObjectName)
        {
            JPushBinding.gameObjectName = gameObjectName;
            Engine.AddCommand("push", json => Engine.SendMessage(JPushBinding.gameObjectName, "OnReceiveMessage", json));
        }

        public static void SetDebug(bool enable)
        {
            Debug.Log("[phone] JPush debug " + (enable ? "on" : "off"));
        }

        /// <summary>A stable id for this device: "jpush-" + the first 16 characters of the device id.</summary>
        public static string GetRegistrationId()
        {
            string id = SystemInfo.deviceUniqueIdentifier ?? "";
            return "jpush-" + (id.Length > 16 ? id.Substring(0, 16) : id);
        }
    }
}
