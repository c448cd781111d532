/*
 * Lists the player's mail and lets them open a message, collect its gold, or delete it. OnDisplay
 * fetches the mail list, and each item reports clicks to OnEmailClick. OnEmailClick stores the
 * item in currentEmailItem and fills the content pane. The receive and delete buttons act on that
 * stored item. They post to the same receiveGlod endpoint with the mail id and an action number: 0
 * on open, 1 on receive, 2 on delete.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPanelEmail : UIPanel
{
    public UIListView uilistEmial;
    public GameObject emailContent;
    public GameObject rewardContent;
    public Button buttonDeleteEmail;
    public Button buttonBack;
    public Button buttonReceive;
    public GameObject dontMail;
    /// <summary>
    /// The mail opened last; null until a mail is clicked, and set back to null after a successful
    /// receive.
    /// </summary>
    UIEmailItem currentEmailItem;

    protected override void OnCreate()
    {
        base.OnCreate();
        uilistEmial.Init();

        buttonBack.onClick.AddListener(OnBackClick);
        buttonDeleteEmail.onClick.AddListener(OnDeleteClick);
        buttonReceive.onClick.AddListener(OnReceiveClick);
    }

    protected override void OnDisplay()
    {
        base.OnDisplay();
        uilistEmial.ClearItems();
        // The empty-mailbox placeholder stays visible unless the reply has a body.
        dontMail.SetActive(true);
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("pageMail"), (b) =>
        {

            if (b.Length <= 0)
            {
                return;
            }
            dontMail.SetActive(false);
            List<MailMsg> list = new List<MailMsg>();
            MessageData.CreateMessage(b).Pakcet2Object(list);
            for (int i = 0; i < list.Count; i++)
            {
                UIEmailItem uiemailItem = uilistEmial.AddItem().GetComponent<UIEmailItem>();
                uiemailItem.SetMailInfo(list[i]);
                uiemailItem.SetAction(OnEmailClick);
            }
        }, (reason)=> {
        }, delegate () {
            var msg = new MessageData();
            msg.AddInt(PlayerData.userinfo.uid);
            msg.AddInt(1);
            return msg;
        });

    }

    public void OnEmailClick(UIEmailItem item)
    {
        emailContent.SetActive(true);
        currentEmailItem = item;
        // The reply and failure of this open call are ignored; the pane is filled from
        // item.mailInfo right away.
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("receiveGlod"), (b) => {

        }, (reason) => {
        }, delegate () {
            var msg = new MessageData();
            msg.AddInt(item.mailInfo.id);
            msg.AddInt(0);
            return msg;
        });
        // With a gold amount the pane offers only the receive button; without one it offers back
        // and delete.
        if (item.mailInfo.isIncludeGlod > 0)
        {
            rewardContent.SetActive(true);
            buttonReceive.gameObject.SetActive(true);
            buttonBack.gameObject.SetActive(false);
            buttonDeleteEmail.gameObject.SetActive(false);
            rewardContent.transform.Find("RewardItem").Find("Text_count").GetComponent<Text>().text = "+" + item.mailInfo.isIncludeGlod;
        }

        else
        {
            rewardContent.SetActive(false);
            buttonReceive.gameObject.SetActive(false);
            buttonBack.gameObject.SetActive(true);
            buttonDeleteEmail.gameObject.SetActive(true);
        }
        emailContent.transform.Find("Text_MailContent").GetComponent<Text>().text = item.mailInfo.mailText;
        emailContent.transform.Find("Text_Title").GetComponent<Text>().text = item.mailInfo.mailHead;
    }

    void OnReceiveClick()
    {
        if (currentEmailItem == null) {
            return;
        }
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("receiveGlod"), (b) => {

            // An empty reply leaves the pane open and the item in the list.
            if (b.Length > 0)
            {
                emailContent.SetActive(false);
                uilistEmial.RemoveItem(currentEmailItem.gameObject);
                UIWindowTips.Instance.ShowTips("领取金币成功！金币+" + currentEmailItem.mailInfo.isIncludeGlod);
                // Cleared so a later receive click stops at the null check above.
                currentEmailItem = null;
            }
        }, (reason) => {
        }, delegate () {
            var msg = new MessageData();
            msg.AddInt(currentEmailItem.mailInfo.id);
            msg.AddInt(1);
            return msg;
        });
    }

    void OnBackClick()
    {
        emailContent.SetActive(false);
    }

    void OnDeleteClick()
    {
        if (currentEmailItem == null) {
            return;
        }
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("receiveGlod"), (b) => {
            // Closes the pane and removes the item on any reply that arrives, even an empty one.
            emailContent.SetActive(false);
            uilistEmial.RemoveItem(currentEmailItem.gameObject);
        }, (reason) => {
        }, delegate () {
            var msg = new MessageData();
            msg.AddInt(currentEmailItem.mailInfo.id);
            msg.AddInt(2);
            return msg;
        });
    }

    public override void OnShut()
    {
        base.OnShut();
    }

}
