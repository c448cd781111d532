/*
 * Shows the versus ranking as a scrollable list of Versus2 entries fetched by page, plus a bottom
 * bar with the player's own rank from a separate fixRank request. Each request posts the device
 * identifier through BerryNetObj, adding the page number for paged lists. Each reply is decoded
 * with MessageData into a Versus2 or Versus3. Pull gestures drive reloading: OnScrollDragBegin
 * records the content position, OnScrollChange updates the hint texts during the drag, and
 * OnScrollDragEnd reloads from the start or appends the next page. The page field is shared by the
 * loaders and the request builders that send it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Passes itself to listview.SetOnScrollChangeListener in OnCreate to receive the OnScroll*
/// callbacks below.
/// </summary>
public class UIPanelDuizhanRank : UIPanel, OnScrollChangeListener {
    public UIListView listview;
    public GameObject uiLevelDetail;
    public RectTransform top;
    public RectTransform bottom;

    public Text text_refreshTips;
    public Text text_lastUpdateTime;
    public Text text_tips;
    public Button btn_bottom_mineRank;
    public Button btn_bottom_setNickName;
    public Text text_bottom_rank;
    public Text text_bottom_name;
    public Text text_bottom_totalScore;
    public Text text_bottom_progress;
    public Image imgAvatar;

    public GameObject panel_ChangeName;
    public Button btn_changeName_cancle;
    public Button btn_changeName_submit;
    public InputField input_changeName_name;
    /// <summary>
    /// Animators switched by RunEffect and StopEffect; both index element 0, so the array must not
    /// be empty.
    /// </summary>
    public Animator[] iamges;

    /// <summary>
    /// Last page requested from versusRank; reset to 1 by RefreshList and MineRank, and raised by
    /// NextList.
    /// </summary>
    private int page = 1;
    private float topDefault;
    /// <summary>
    /// Content y recorded at drag start; OnScrollChange and OnScrollDragEnd measure the pull
    /// against it.
    /// </summary>
    private float defaultContentY;
    /// <summary>
    /// Picks which loader a pull-to-refresh repeats: MineRank when true, RefreshList otherwise;
    /// OnDisplay resets it to false.
    /// </summary>
    private bool isMine;

    protected override void OnCreate() {
        base.OnCreate();
        listview.Init();
        listview.SetOnScrollChangeListener(this);
        // Animators start disabled, so the effect stays still until RunEffect.
        for (int i = 0; i < iamges.Length; i++) {
            iamges[i].enabled = false;
        }
    }

    public void RunEffect() {

        // Only the first animator's GameObject is shown or hidden; the others just have their
        // Animator component switched.
        iamges[0].gameObject.SetActive(true);
        for (int i = 0; i < iamges.Length; i++) {
            iamges[i].enabled = true;
        }
    }
    public void StopEffect() {
        iamges[0].gameObject.SetActive(false);
        for (int i = 0; i < iamges.Length; i++) {
            iamges[i].enabled = false;
        }
    }


    /// <summary>
    /// Each display resets the match button to clickable with its start label, stops the effect and
    /// asks fixRank for the player's rank, score and avatar for the bottom bar.
    /// </summary>
    protected override void OnDisplay() {
        base.OnDisplay();
        isMine = false;
        text_tips.text = string.Empty;
        transform.Find("Button_Match").GetComponent<Button>().interactable = true;
        transform.Find("Button_Match").GetComponentInChildren<Text>().text = "开始匹配";
        StopEffect();
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("fixRank"), (b) => {
            Versus2 versus = new Versus2();
            MessageData.CreateMessage(b).Pakcet2Object(versus);
            text_bottom_rank.text = "第" + versus.rankNum + "名";
            text_bottom_totalScore.text = "总积分：" + versus.score;
            imgAvatar.sprite = Resources.Load<Sprite>("Texture/Avatar/" + versus.avatar);
        }, (reason) => {
            TipsWarning();
        }, () => {
            MessageData msg = new MessageData();
            msg.AddString(SystemInfo.deviceUniqueIdentifier);
            return msg;
        });
    }
    private void TipsWarning() {

        UIDialog.Instance.ShowDialog("提示", "本功能需要在联网时进行，请保证当前网络环境正常", () => {
            windowParent.Shut();
        });

    }

    public override void OnShut() {
        base.OnShut();
        // Closing this panel also shuts the parent window.
        windowParent.Shut();
    }

    /// <summary>
    /// Loads the list section around the player's own rank; the Versus3 reply's list replaces the
    /// current items.
    /// </summary>
    private void MineRank() {
        UIDialog.Instance.ShowLoadingTips("加载中请稍后", true);
        page = 1;
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("myRank"), (b) => {
            // Items are cleared and the loading tip is hidden before the empty-body check, so an
            // empty reply leaves an empty list.
            listview.ClearItems();
            UIDialog.Instance.ShowLoadingTips("加载中请稍后", false);
            if (b.Length <= 0) {
                return;
            }
            List<Versus2> list = new List<Versus2>();
            Versus3 va3 = new Versus3();
            MessageData.CreateMessage(b).Pakcet2Object(va3);
            list = va3.list;
            // Sets page from the first entry's rank, assuming 10 entries per page: rank 37 gives
            // page 4, so a later NextList asks for page 5. An empty list keeps page 1.
            page = list.Count == 0 ? 1 : list[0].rankNum / 10 + 1;
            // The footer is shown only when the reply's page field is 0.
            bottom.gameObject.SetActive(va3.page == 0 ? true : false);
            for (int i = 0; i < list.Count; i++) {
                UIRankPassItem passItem = listview.AddItem(-1, false).GetComponent<UIRankPassItem>();
                passItem.txt_nickName.text = list[i].name;
                // Ranks 1 to 3 get their own title strings; every other rank uses the numbered
                // form, so rank 12 shows as 第12名.
                passItem.txt_rank.text = list[i].rankNum == 1 ? "冠军" : list[i].rankNum == 2 ? "亚军" : list[i].rankNum == 3 ? "季军" : "第" + list[i].rankNum + "名";
                passItem.txt_totalScore.text = list[i].score + string.Empty;
                // Passes whether the row's uid matches the logged-in user; the same test picks the
                // highlight colour below.
                passItem.SetIndex(list[i].rankNum, list[i].uid == PlayerData.userinfo.uid);
                passItem.img_userHead.sprite = Resources.Load<Sprite>("Texture/Avatar/" + list[i].avatar);
                passItem.txt_passinfo.text = "胜场" + list[i].num;
                if (list[i].uid == PlayerData.userinfo.uid) {
                    passItem.SetSelectColor();
                }
                else {
                    passItem.SetDefaultColor();
                }
            }
            // A sibling index past the end puts bottom last, after the rows just added.
            bottom.SetSiblingIndex(10000);
        }, (reason) => {
            UIDialog.Instance.ShowDialog(reason);
        }, () => {
            MessageData msg = new MessageData();
            msg.AddString(SystemInfo.deviceUniqueIdentifier);
            return msg;
        });
    }


    /// <summary>
    /// Reloads from page 1. It clears the list at once and requests the first versusRank page. It
    /// also re-requests fixRank to refill the bottom bar and prefill the rename input with the
    /// current name.
    /// </summary>
    private void RefreshList() {
        listview.ClearItems();
        page = 1;
        UIDialog.Instance.ShowLoadingTips("加载中请稍后", true);
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("versusRank"), (b) => {
            UIDialog.Instance.ShowLoadingTips("加载中请稍后", false);
            // An empty body only hides the loading tip; the list was already cleared before the
            // request.
            if (b.Length <= 0) {
                return;
            }
            List<Versus2> list = new List<Versus2>();
            Versus3 va3 = new Versus3();
            MessageData.CreateMessage(b).Pakcet2Object(va3);
            list = va3.list;
            bottom.gameObject.SetActive(va3.page == 0 ? true : false);
            for (int i = 0; i < list.Count; i++) {
                UIRankPassItem passItem = listview.AddItem(-1, false).GetComponent<UIRankPassItem>();
                passItem.txt_nickName.text = list[i].name;
                passItem.txt_rank.text = list[i].rankNum == 1 ? "冠军" : list[i].rankNum == 2 ? "亚军" : list[i].rankNum == 3 ? "季军" : "第" + list[i].rankNum + "名";
                passItem.txt_totalScore.text = list[i].score + string.Empty;
                passItem.SetIndex(list[i].rankNum, list[i].uid == PlayerData.userinfo.uid);
                passItem.img_userHead.sprite = Resources.Load<Sprite>("Texture/Avatar/" + list[i].avatar);
                passItem.txt_passinfo.text = "胜场" + list[i].num;
                if (list[i].uid == PlayerData.userinfo.uid) {
                    passItem.SetSelectColor();
                }
                else {
                    passItem.SetDefaultColor();
                }
            }
            bottom.SetSiblingIndex(10000);
        }, (reason) => {
            UIDialog.Instance.ShowDialog(reason);
        }, () => {
            MessageData msg = new MessageData();
            msg.AddString(SystemInfo.deviceUniqueIdentifier);
            msg.AddInt(page);
            return msg;
        });
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("fixRank"), (b) => {
            Versus2 versus = new Versus2();
            MessageData.CreateMessage(b).Pakcet2Object(versus);
            text_bottom_name.text = versus.name;
            text_bottom_rank.text = "第" + versus.rankNum + "名";
            text_bottom_totalScore.text = "总积分：" + versus.score;
            text_bottom_progress.text = "胜场：" + versus.num;
            imgAvatar.sprite = Resources.Load<Sprite>("Texture/Avatar/" + versus.avatar);
            input_changeName_name.text = versus.name;
        }, (reason) => {
            UIDialog.Instance.ShowDialog(reason);
        }, () => {
            MessageData msg = new MessageData();
            msg.AddString(SystemInfo.deviceUniqueIdentifier);
            return msg;
        });
    }
    /// <summary>
    /// Appends the next page without clearing; the page counter rises even if the request returns
    /// nothing, and goes back if it fails.
    /// </summary>
    private void NextList() {
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("versusRank"), (b) => {
            List<Versus2> list;
            Versus3 va3 = new Versus3();
            if (b.Length <= 0) {
                return;
            }
            MessageData.CreateMessage(b).Pakcet2Object(va3);
            list = va3.list;
            bottom.gameObject.SetActive(va3.page == 0 ? true : false);
            for (int i = 0; i < list.Count; i++) {
                UIRankPassItem passItem = listview.AddItem(-1, false).GetComponent<UIRankPassItem>();
                passItem.txt_nickName.text = list[i].name;
                passItem.txt_rank.text = list[i].rankNum == 1 ? "冠军" : list[i].rankNum == 2 ? "亚军" : list[i].rankNum == 3 ? "季军" : "第" + list[i].rankNum + "名";
                passItem.txt_totalScore.text = list[i].score + string.Empty;
                passItem.SetIndex(list[i].rankNum, list[i].uid == PlayerData.userinfo.uid);
                passItem.img_userHead.sprite = Resources.Load<Sprite>("Texture/Avatar/" + list[i].avatar);
                passItem.txt_passinfo.text = "胜场" + list[i].num;
                if (list[i].uid == PlayerData.userinfo.uid) {
                    passItem.SetSelectColor();
                }
                else {
                    passItem.SetDefaultColor();
                }
            }
            // Stops leftover momentum from the release before MoveTop runs in the FrameNext
            // coroutine.
            listview.scrollRect.velocity = Vector2.zero;
            bottom.SetSiblingIndex(10000);
            StartCoroutine(HTimer.FrameNext(() => {

                listview.MoveTop();
            }));
        }, (reason) => {
            // Undoes the increment made by the request builder, so the next NextList asks for the
            // same page again.
            page--;
            UIDialog.Instance.ShowDialog(reason);
        }, () => {
            MessageData msg = new MessageData();
            msg.AddString(SystemInfo.deviceUniqueIdentifier);
            // Pre-increment: after RefreshList has set page to 1, the first NextList sends 2.
            msg.AddInt(++page);
            return msg;
        });
    }

    /// <summary>
    /// Binds the detail popup to a row's button; old listeners are removed first, so a reused
    /// button opens the popup once per click.
    /// </summary>
    public void OnClick(Button btn, RankUserLevel rul, int i) {
        btn.onClick.RemoveAllListeners();

        btn.onClick.AddListener(() => {
            Vector3 screenPos = Camera.main.WorldToScreenPoint(btn.GetComponent<RectTransform>().position);
            Debug.Log(screenPos);

            // Maps the button's screen position to the popup position: a button at screen (540,
            // 960) gives x = 540 / 1080 * 1920 / 3.5 ≈ 274.3 and y = 960 / 1920 * 3413 = 1706.5.
            uiLevelDetail.transform.Find("Child").GetComponent<RectTransform>().anchoredPosition = new Vector2(screenPos.x / 1080 * 1920 / 3.5f, screenPos.y / 1920 * 3413);
            // Above screen y 460 the background is upright and content sits at (47, 3); at or
            // below it the background is flipped about the x axis and content moves to y 387.55.
            if (screenPos.y > 460) {
                uiLevelDetail.transform.Find("Child").transform.Find("Image_back").rotation = Quaternion.Euler(0f, 0f, 0f);
                uiLevelDetail.transform.Find("Child").transform.Find("content").GetComponent<RectTransform>().anchoredPosition = new Vector2(47, 3);
            }
            else {
                uiLevelDetail.transform.Find("Child").transform.Find("Image_back").rotation = Quaternion.Euler(180f, 0f, 0f);
                uiLevelDetail.transform.Find("Child").transform.Find("content").GetComponent<RectTransform>().anchoredPosition = new Vector2(47, 387.55f);
            }
            uiLevelDetail.SetActive(true);

            Transform content = uiLevelDetail.transform.Find("Child").transform.Find("content");
            // The rank label uses the index i passed in, not a field of rul.
            content.Find("Text_rank").GetComponent<Text>().text = "第" + i + "名";
            content.Find("Text_4").GetComponent<Text>().text = "四宫 " + rul.sigong;
            content.Find("Text_6").GetComponent<Text>().text = "六宫 " + rul.liugong;
            content.Find("Text_9_1").GetComponent<Text>().text = "普通 " + rul.putong;
            content.Find("Text_9_2").GetComponent<Text>().text = "专家 " + rul.zhuanjia;
            content.Find("Text_9_3").GetComponent<Text>().text = "大师 " + rul.dashi;
            content.Find("Text_9_4").GetComponent<Text>().text = "导师 " + rul.daoshi;
            content.Find("Text_9_5").GetComponent<Text>().text = "隐士 " + rul.yinshi;
            content.Find("Text_9_6").GetComponent<Text>().text = "国手 " + rul.guoshou;
            content.Find("Text_name").GetComponent<Text>().text = rul.nikename;
        });
    }

    #region 监听滑动
    /// <summary>
    /// pullDistance &gt; 0 means the content was pulled down past its drag start; 300 px either way
    /// is the threshold for the release hints.
    /// </summary>
    public void OnScrollChange(float x, float y) {
        // Example: the drag began at content y 100 and the content is now at y -250, so
        // pullDistance is 350 and the top hint shows the release-to-refresh text.
        float pullDistance = defaultContentY - listview.contentRect.anchoredPosition.y;
        if (pullDistance > 300) {
            text_refreshTips.text = "松开刷新";
        }
        else {
            text_refreshTips.text = "下拉刷新";
        }
        if (pullDistance < -300) {
            bottom.GetComponentInChildren<Text>(true).text = "松开载入更多";
        }
        else {
            bottom.GetComponentInChildren<Text>(true).text = "查看更多";
        }
        // The top header shifts from topDefault by the pulled distance, in the opposite direction.
        top.anchoredPosition = new Vector2(top.anchoredPosition.x, topDefault - pullDistance);
    }
    public void OnScrollDragBegin(float x, float y) {
        // Must run before OnScrollChange and OnScrollDragEnd, which both measure from this value.
        defaultContentY = listview.contentRect.anchoredPosition.y;
    }
    public void OnScrollDrag(float x, float y) {

    }
    public void OnScrollDragEnd(float x, float y) {
        float pullDistance = defaultContentY - listview.contentRect.anchoredPosition.y;
        Debug.Log(pullDistance + "==" + y);
        // Refresh needs a pull of more than 300 plus a positive y from the listener; the check
        // below needs the opposite signs, so one release triggers at most one of them.
        if (pullDistance > 300 && y > 1f) {
            Debug.LogError("上拉刷新");
            if (isMine) {
                MineRank();
            }
            else {
                RefreshList();
            }
        }
        if (pullDistance < -300 && y < 0) {
            Debug.LogError("下拉加载");
            NextList();
        }

    }
    #endregion
}
