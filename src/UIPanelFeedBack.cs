/*
 * Shows and posts feedback messages. OnCreate adjusts the layout for tall screens and wires the
 * submit button, which checks the text, adds it to the list and then posts it. OnDisplay reloads
 * the comments from the server and appends a fixed system message. Every row is built by
 * AddComment.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPanelFeedBack : UIPanel {
    public RectTransform top;
    public RectTransform center;
    public UIListView listview;
    public Button submit;
    public InputField input;

    protected override void OnCreate() {
        base.OnCreate();
        // Tall screens, where height / width > 2 (2340 / 1080 ≈ 2.17 qualifies), move top and
        // center and give top a height of 281.
        if ((float)Screen.height / Screen.width > 2f) {
            top.anchoredPosition = new Vector2(0, -250f);
            top.sizeDelta = new Vector2(top.sizeDelta.x, 281);
            center.anchoredPosition = new Vector2(0, -1600f);
        }

        listview.Init();
        listview.SetAutoAlign(false);
        submit.onClick.AddListener(() => {
            // Accepts 3 to 450 characters inclusive; a 2-character text is rejected before any
            // request.
            if (input.text.Length < 3 || input.text.Length > 450) {
                UIDialog.Instance.ShowDialog("内容长度必须为3~450个字符");
                return;
            }
            if (!GameUtils.StrCheck(input.text)) {
                UIDialog.Instance.ShowDialog("内容不合法！");
                return;
            }
            // The comment appears locally with the device's current time before the post, and
            // stays even if the request fails.
            AddComment(PlayerData.userinfo.nikename, System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), input.text);
            BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("commenting"), (b) => {
                // The input is cleared only after a successful post.
                input.text = string.Empty;
            }, (reason) => {
            }, () => {
                var msg = new MessageData();
                msg.AddString(SystemInfo.deviceUniqueIdentifier);
                msg.AddString(input.text);
                return msg;
            });

        });
    }

    protected override void OnDisplay() {
        base.OnDisplay();
        listview.ClearItems();
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("commentpage"), (b) => {
            List<UserComment2> list = new List<UserComment2>();
            MessageData.CreateMessage(b).Pakcet2Object(list);
            for (int i = 0; i < list.Count; i++) {
                AddComment(list[i].name, list[i].time, list[i].commentext);
            }
            // Added after the server's comments, so it is the last row added.
            AddComment("系统提示", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), "(本条消息为系统自动提示)\n数独大作战官方qq群：123456789\n数独的规则是数字“1~9”在各行、各列之间不能有重复。");

        }, (reason) => {
        }, () => {
            return SystemInfo.deviceUniqueIdentifier;
        });
    }

    /// <summary>
    /// 留言
    /// </summary>
    public void AddComment(string name, string date, string content) {
        GameObject feedbackitem = listview.AddItem(-1, false);
        feedbackitem.transform.Find("Text_username").GetComponent<Text>().text = name;
        feedbackitem.transform.Find("Text_date").GetComponent<Text>().text = date;
        feedbackitem.transform.Find("Text_Content").GetComponent<Text>().text = content;
        // The callback aligns the list by the new item's height, stops scroll momentum, moves to
        // the top and makes the item the last sibling.
        StartCoroutine(HTimer.FrameNext(() => {
            listview.AlignVertical(feedbackitem.GetComponent<RectTransform>().sizeDelta.y);
            listview.scrollRect.velocity = Vector2.zero;
            listview.MoveTop();
            feedbackitem.transform.SetSiblingIndex(10000);
        }));
    }

    public override void OnShut() {
        base.OnShut();
        windowParent.Shut();
    }
}
