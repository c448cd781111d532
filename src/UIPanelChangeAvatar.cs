/*
 * Lets the player choose an avatar. Toggle indexes start at 0 and sprite names at 1, so toggle i
 * previews sprite i+1. The button posts the chosen number; on success it is stored in the user
 * info and shown on the main panel's avatar image.
 */
using ObriDor;
using UnityEngine;
using UnityEngine.UI;

public class UIPanelChangeAvatar : UIPanel
{
    public UIToggleRoot toggleRoot;

    public Image avatarPreview;

    public Button btnChange;

    /// <summary>
    /// 1-based sprite number sent with the request; stays 1 until a toggle reports a choice.
    /// </summary>
    int currentSelectIndex = 1;
    protected override void OnDisplay()
    {
        base.OnDisplay();
        avatarPreview.sprite = Resources.Load<Sprite>("Texture/Avatar/" + PlayerData.userinfo.avatar);
		// Sprite name n matches toggle n-1. No avatar yet selects the default 6, as other panels
		// show.
		toggleRoot.SelectToggle(int.Parse(PlayerData.userinfo.avatar == null ? "6" : PlayerData.userinfo.avatar)-1);
    }

    private void Awake()
    {
        toggleRoot.SetToggleSelect(OnToggleSelect);
    }


    protected override void OnCreate()
    {
        base.OnCreate();
        btnChange.onClick.AddListener(() =>
        {
            SendChangeAvatarRequest();
        });
    }


    private void OnToggleSelect(int index)
    {
        // Toggle 0 maps to sprite 1, toggle 5 to sprite 6.
        currentSelectIndex = index + 1;
        avatarPreview.sprite = Resources.Load<Sprite>("Texture/Avatar/" + currentSelectIndex);
    }


    /// <summary>
    /// 发送改变头像请求
    /// </summary>
    private void SendChangeAvatarRequest()
    {
        // The last callback builds the body when called: the device id, then the chosen number as
        // a string. A first reply int of -1 shows the failure text, and any other value counts as
        // success. A transport error shows TipsWarning.
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("changePic"), (b) =>
        {
            int result = MessageData.CreateMessage(b).GetInt();
            if (result == -1)
            {
                UIDialog.Instance.ShowDialog(ChartManager.Instance.GetTextByID("10079"));
            }
            else
            {
                UIDialog.Instance.ShowDialog(ChartManager.Instance.GetTextByID("10081"));
                PlayerData.userinfo.avatar = "" + currentSelectIndex;
                (windowParent.GetChildPanel("Panel_Main") as UIPanelMainUI).imgUserAvatar.sprite = Resources.Load<Sprite>("Texture/Avatar/" + currentSelectIndex);
            }

        }, (s) =>
        {
            UIDialog.Instance.TipsWarning();
        }, () =>
        {
            MessageData messageData = new MessageData();
            messageData.AddString(SystemInfo.deviceUniqueIdentifier);
            messageData.AddString("" + currentSelectIndex);
            return messageData;
        });
    }
}
