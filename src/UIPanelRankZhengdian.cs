/*
 * Drives a ranking panel with three modes chosen by toggleRootRank: index 0 loads the pass
 * ranking, 1 the time ranking, and any other index the versus ranking. Each mode fetches its data
 * with BerryNetObj.Instance.HttpPostBytes and draws it as UIRankPassItem rows in listview. Every
 * list loader follows one pattern: build a MessageData request in the last lambda, decode the
 * reply bytes with Pakcet2Object, add one row per entry, mark the player's own row by uid, then
 * move the bottom footer after the rows and scroll. The fields page and currentSelectMode are
 * shared state: first-page and own-position loaders reset or derive page, and the scroll callbacks
 * read both to choose between reloading page one and loading the next page. A footer button jumps
 * to the player's own position, a name panel posts a new nickname, and every request failure opens
 * a dialog that shuts the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Registers itself with listview as its OnScrollChangeListener in OnCreate, so the OnScroll*
/// methods below receive the drag and scroll events that drive pull-to-reload and load-more.
/// </summary>
public class UIPanelRankZhengdian : UIPanel , OnScrollChangeListener
{
    public RectTransform top;
    public RectTransform center;
    public UIListView listview;
    public RectTransform topimg;
    public RectTransform bottom;

    public Text text_refreshTips;
    public Text text_lastUpdateTime;
    public UIToggleRoot toggleRoot;
    public UIToggleRoot toggleRootRank;
    /// <summary>
    /// Sent as an extra int in the RefreshMineInfo and MineRank requests.
    /// </summary>
    public int currentSelectIndex;
    /// <summary>
    /// Ranking mode: 0 is the pass ranking, 1 the time ranking, and anything else versus. It is
    /// written at the end of OnToggleSelectRankMode. The footer button, NextListRank and
    /// OnScrollDragEnd read it to route to the matching loader.
    /// </summary>
    public int currentSelectMode;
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
    /// Resting y of topimg, taken in OnCreate after the tall-screen layout is applied;
    /// OnScrollChange offsets topimg from it.
    /// </summary>
    float topDefault;
    /// <summary>
    /// Page number of the last list request. First-page loaders set it to 1, and the own-position
    /// loaders derive it from the first returned rank. The next-page loaders pre-increment it
    /// inside their request builder, so each load-more asks for the page after the last one
    /// counted.
    /// </summary>
    int page = 1;

    protected override void OnCreate()
    {
        base.OnCreate();

        // The float cast matters: with integer division a 2400 by 1080 screen gives 2 and fails
        // the test, while 2400f/1080 is about 2.22 and takes the tall layout. Screens at 2:1 or
        // less keep the prefab layout.
        if ((float)Screen.height / Screen.width > 2)
        {
           top.anchoredPosition=new Vector2(0,-260);
           top.sizeDelta = new Vector2(top.sizeDelta.x, 531.5f);

           topimg.anchoredPosition = new Vector2(0, -390);
           topimg.sizeDelta = new Vector2(top.sizeDelta.x, 176f);

           center.sizeDelta= new Vector2(1080, -616);
           center.anchoredPosition=new Vector2(0,-195);
        }

        listview.Init();
        listview.SetAutoAlign(false);
        listview.SetOnScrollChangeListener(this);

        // Must stay after the tall-screen block. Reading topimg's y earlier would record the
        // prefab position, and OnScrollChange would then pull topimg back to that position on the
        // first scroll, since it places topimg at topDefault minus the drag distance.
        topDefault = topimg.anchoredPosition.y;
        toggleRoot.SetToggleSelect(OnToggleSelect);
        // Selecting a rank toggle is the main entry into loading: OnToggleSelectRankMode starts
        // the first-page load and the bottom-bar load for the chosen mode.
        toggleRootRank.SetToggleSelect(OnToggleSelectRankMode);

        // Only opens the name panel. The input already holds the nickname written by the last
        // bottom-bar load that seeds it (RefreshListGuoGuan, RefreshDuizhanRank or
        // RefreshMineInfo); RefreshMineInfoRand does not seed it.
        btn_bottom_setNickName.onClick.AddListener(()=>
        {
           panel_ChangeName.SetActive(true);
        });

        // Jumps to the page holding the player's own entry for the current mode. Each Mine* loader
        // replaces the list and resets page from the returned ranks, so a later load-more
        // continues from that position.
        btn_bottom_mineRank.onClick.AddListener(() =>
        {
            if (currentSelectMode == 0)
            {
                MineRankGuoGuan();
            }
            else if (currentSelectMode == 1)
            {
                MineRankZhangdian();
            }
            else
            {
                MineDuizhanRank();
            }
        });

        btn_changeName_submit.onClick.AddListener(()=>
        {
            // Length counts UTF-16 chars, so two CJK characters pass and thirteen ASCII letters
            // fail. On failure the dialog is shown and no request is sent.
            if (input_changeName_name.text.Length < 2 || input_changeName_name.text.Length > 12)
            {
                UIDialog.Instance.ShowDialog("昵称长度必须在2~12个字符内");
                return;
            }

            // Captured before posting, so the success handler writes the name that was actually
            // sent even if the input changes while the request is pending.
            string newName = input_changeName_name.text;
            BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("sexname"), (b) =>
            {

                // The reply is read as a single int. Only -1 is treated as a rejection, and any
                // other value counts as success.
                int result = MessageData.CreateMessage(b).GetInt();
 
                if (result == -1)
                {
                    UIDialog.Instance.ShowDialog("修改失败！5分钟内只能修改一次。");
                    return;
                }
                 
                // The panel closes and the bottom name is updated to the name sent, only after a
                // non-rejected reply. The list rows keep the old name until the next reload.
                panel_ChangeName.SetActive(false);
                text_bottom_name.text = newName;
            },(s)=>
            {
                TipsWarning();
            },()=>
            {
                // Request body: the device identifier, then the new name, in that order.
                MessageData msg = new MessageData();
                msg.AddString(SystemInfo.deviceUniqueIdentifier);
                msg.AddString(newName);
                return msg;
            });
        });
    }

    /// <summary>
    /// Fills the bottom bar for the time ranking from a single Leveltime keyed by the device
    /// identifier. Unlike the other bottom-bar loaders, it clears the progress text and leaves the
    /// name input alone. The avatar comes from the local PlayerData.userinfo, not from the reply.
    /// </summary>
    void RefreshMineInfoRand()
    {
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("MyRank"),(b) =>
        {
            Leveltime mineinfo=new Leveltime();
            MessageData.CreateMessage(b).Pakcet2Object(mineinfo);

            text_bottom_name.text = mineinfo.name;
            // Both label texts are looked up in ChartManager by ID and given their value through
            // the ref overload of GameUtils.StrReplace; the local string after that call is what
            // gets assigned.
            string rankText = ChartManager.Instance.GetTextByID("10058");
            Debug.Log(rankText);
            GameUtils.StrReplace(ref rankText, mineinfo.index + "");
            text_bottom_rank.text = rankText;

            string scoreText = ChartManager.Instance.GetTextByID("10059");
            GameUtils.StrReplace(ref scoreText, "" + mineinfo.score);
            text_bottom_totalScore.text = scoreText;
            text_bottom_progress.text = "";
            imgAvatar.sprite = Resources.Load<Sprite>("Texture/Avatar/" + PlayerData.userinfo.avatar);
        }, (s) =>
           {
               TipsWarning();
        }, () =>
        {
            MessageData msg = new MessageData();
            msg.AddString(SystemInfo.deviceUniqueIdentifier);
            return msg;
        });
    }
    /// <summary>
    /// Bottom-bar loader for WholeRank data. It sends the device identifier and currentSelectIndex,
    /// and builds the progress text by passing gu[0].num and then gu[1].num through StrReplace in
    /// that order, so the reply must carry at least two gu entries. It also seeds the name input
    /// with the returned nickname.
    /// </summary>
    void RefreshMineInfo()
    {
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("whloemessage"), (b) =>
            {
                WholeRank mineinfo = new WholeRank();
                MessageData.CreateMessage(b).Pakcet2Object(mineinfo);

                text_bottom_name.text = mineinfo.nickname;
                string rankText = ChartManager.Instance.GetTextByID("10058");
                Debug.Log(rankText);
                GameUtils.StrReplace(ref rankText, mineinfo.index + "");
                text_bottom_rank.text = rankText;

                string scoreText = ChartManager.Instance.GetTextByID("10059");
                GameUtils.StrReplace(ref scoreText, "" + mineinfo.score);
                text_bottom_totalScore.text = scoreText;

                string progressText = ChartManager.Instance.GetTextByID("10064");
                GameUtils.StrReplace(ref progressText, mineinfo.gu[0].num + "");
                GameUtils.StrReplace(ref progressText, mineinfo.gu[1].num + "");
                text_bottom_progress.text = progressText;

                imgAvatar.sprite = Resources.Load<Sprite>("Texture/Avatar/" + PlayerData.userinfo.avatar);
                input_changeName_name.text= mineinfo.nickname;
        },(s)=>
           {
            TipsWarning();
        }, ()   =>
        {
            MessageData msg = new MessageData();
            msg.AddString(SystemInfo.deviceUniqueIdentifier);
            msg.AddInt(currentSelectIndex);
            return msg;
        });
    }


    /// <summary>
    /// Own-position loader for the time ranking. The list is cleared before the request is sent, so
    /// on an empty reply it stays empty. page is derived from the first row's index: index 37 gives
    /// 37/10+1 = 4, and the next load-more in mode 1 then sends ++page, which is 5.
    /// </summary>
    void MineRankZhangdian()
    {
        page = 1;
        listview.ClearItems();
        UIDialog.Instance.ShowLoadingTips("加载中请稍后", true);
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("MyTimeRank"),(b) =>
            {
                UIDialog.Instance.ShowLoadingTips("加载中请稍后", false);
                if (b.Length <= 0)
                {
                    return;
                }
                List<Leveltime> rank=new List<Leveltime>();
                MessageData.CreateMessage(b).Pakcet2Object(rank);
                page = rank[0].index / 10 + 1;
                for (int i = 0; i < rank.Count; i++)
                {
                    var item=listview.AddItem().GetComponent<UIRankPassItem>();
                    item.txt_nickName.text = rank[i].name;
                    // Ranks 1 to 3 get fixed labels (the first literal, then texts 10062 and
                    // 10063). Any other rank uses text 10058 passed through StrReplace with the
                    // index.
                    item.txt_rank.text = rank[i].index == 1 ? "冠军" : rank[i].index == 2 ? ChartManager.Instance.GetTextByID("10062") : rank[i].index == 3 ? ChartManager.Instance.GetTextByID("10063") : GameUtils.StrReplace(ChartManager.Instance.GetTextByID("10058"), rank[i].index + "");
                    item.txt_totalScore.text = rank[i].score+"";
                    item.img_userHead.sprite=Resources.Load<Sprite>("Texture/Avatar/" + rank[i].pic);
                    item.txt_passinfo.text = "";

 
                    // SetIndex is told whether the row is the player's own, and the colour is then
                    // set separately from the same uid test.
                    item.SetIndex(rank[i].index, rank[i].uid == PlayerData.userinfo.uid);
                    if (rank[i].uid == PlayerData.userinfo.uid)
                    {
                        item.SetSelectColor();
                    }
                    else
                    {
                        item.SetDefaultColor();
                    }
                }

                // A sibling index past the child count puts bottom in the last slot among its
                // siblings, which keeps the footer after the rows just added.
                bottom.SetSiblingIndex(10000);  
                // The scroll is deferred through a coroutine from HTimer.FrameNext, so MoveEnd
                // runs after the call that added the rows rather than inside it.
                StartCoroutine(HTimer.FrameNext(() => { listview.MoveEnd(); }));
            },(s)=>
               {
                TipsWarning();
            },() =>
            {
                MessageData msg = new MessageData();
                msg.AddString(SystemInfo.deviceUniqueIdentifier);
                return msg;
            });
    }

    /// <summary>
    /// Own-position loader for WholeRank data. It posts the device identifier plus
    /// currentSelectIndex and derives page from the first index, as MineRankZhangdian does. It also
    /// builds the two-value gu progress line and passes each row to OnClick with its loop position.
    /// </summary>
    void MineRank()
    {
        page = 1;
        listview.ClearItems();
        UIDialog.Instance.ShowLoadingTips("加载中请稍后", true);
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("searchwholelevelrank"), (b) =>
        {
            UIDialog.Instance.ShowLoadingTips("加载中请稍后", false);
            if (b.Length <= 0)
            {
                return;
            }
            List<WholeRank> rank = new List<WholeRank>();
            MessageData.CreateMessage(b).Pakcet2Object(rank);
            page = rank[0].index / 10 + 1;
            for (int i = 0; i < rank.Count; i++)
            {
                var item = listview.AddItem().GetComponent<UIRankPassItem>();
                item.txt_nickName.text = rank[i].nickname;
                item.txt_rank.text = rank[i].index == 1 ? "冠军" : rank[i].index == 2 ? ChartManager.Instance.GetTextByID("10062") : rank[i].index == 3 ? ChartManager.Instance.GetTextByID("10063") : GameUtils.StrReplace(ChartManager.Instance.GetTextByID("10058"), rank[i].index + "");
                item.txt_totalScore.text = rank[i].score + "";
                string text = ChartManager.Instance.GetTextByID("10064");
                GameUtils.StrReplace(ref text, rank[i].gu[0].num + "");
                GameUtils.StrReplace(ref text, rank[i].gu[1].num + "");
                item.img_userHead.sprite = Resources.Load<Sprite>("Texture/Avatar/" + rank[i].avatar);
                item.txt_passinfo.text = text;
                item.SetIndex(rank[i].index, rank[i].uid == PlayerData.userinfo.uid); 
                OnClick(item.GetComponent<Button>(), rank[i],i);
                if (rank[i].uid == PlayerData.userinfo.uid)
                {
                    item.SetSelectColor();
                }
                else
                {
                    item.SetDefaultColor();
                }
            }
            bottom.SetSiblingIndex(10000);
            StartCoroutine(HTimer.FrameNext(() => { listview.MoveEnd(); }));
        }, (s) =>
           {
            TipsWarning();
        },() =>
        {
            MessageData msg = new MessageData();
            msg.AddString(SystemInfo.deviceUniqueIdentifier);
            msg.AddInt(currentSelectIndex);
            return msg;
        });
    }
    void OnToggleSelect(int index)
    {
         
    }
    /// <summary>
    /// Index 1 starts two requests: the bottom bar through RefreshMineInfoRand and page 1 of the
    /// list through RefreshRank. Indices 0 and 2 start their own pair inside RefreshListGuoGuan and
    /// RefreshDuizhanRank. currentSelectMode is assigned only after the loaders for the new index
    /// have been started.
    /// </summary>
    void OnToggleSelectRankMode(int index)
    {
         page = 1;
         // Only the versus replies hide the "more" footer; the other tabs show it.
         bottom.gameObject.SetActive(true);
        if (index == 0)
        {
            RefreshListGuoGuan();
        }
        else if (index == 1)
        {
            RefreshMineInfoRand(); 
            RefreshRank(1);
        }
        else
        {
            RefreshDuizhanRank();
        }
        currentSelectMode = index;
    }
    /// <summary>
    /// Each time the panel is shown, the first rank toggle is selected and page is set back to 1.
    /// </summary>
    protected override void OnDisplay()
    {
        base.OnDisplay();
        toggleRootRank.SelectToggle(0);
         page = 1;
    }

    /// <summary>
    /// Loads one page of the time ranking and replaces the list. The argument becomes page and is
    /// the only field of the request. Both callers pass 1, so the toggle and pull-to-reload both
    /// restart at the top.
    /// </summary>
    void RefreshRank(int index)
    {
        page = index;
        listview.ClearItems();
        UIDialog.Instance.ShowLoadingTips("加载中请稍后", true);
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("levelTimeRank"), (b) =>
        {
            UIDialog.Instance.ShowLoadingTips("加载中请稍后", false);
            if (b.Length <= 0)
            {
                return;
            }
            List<Leveltime> rank = new List<Leveltime>();
            MessageData.CreateMessage(b).Pakcet2Object(rank);
            for (int i = 0; i < rank.Count; i++)
            {
                var item = listview.AddItem().GetComponent<UIRankPassItem>();
                item.txt_nickName.text =rank[i].name;
                item.txt_rank.text = rank[i].index == 1 ? "冠军" : rank[i].index == 2 ? ChartManager.Instance.GetTextByID("10062") : rank[i].index == 3 ? ChartManager.Instance.GetTextByID("10063") : GameUtils.StrReplace(ChartManager.Instance.GetTextByID("10058"), rank[i].index + "");
                item.txt_totalScore.text = rank[i].score + "";
                item.txt_passinfo.text = "";
                item.img_userHead.sprite = Resources.Load<Sprite>("Texture/Avatar/" +  rank[i].pic);
                item.SetIndex(rank[i].index,rank[i].uid==PlayerData.userinfo.uid); 
                if (rank[i].uid == PlayerData.userinfo.uid)
                {
                    item.SetSelectColor();
                }
                else
                {
                    item.SetDefaultColor();
                }
                listview.AlignVertical();
            }

            bottom.SetSiblingIndex(10000);
            StartCoroutine(HTimer.FrameNext(() => { listview.MoveEnd(); }));
        }, (s) =>
           {
            TipsWarning();
        }, () =>
        {
            MessageData msg = new MessageData();
            msg.AddInt(page);
            return msg;
        });
    }
    /// <summary>
    /// Page-one loader for WholeRank time data. The request sends page and then the argument as a
    /// second int, so the argument does not change page.
    /// </summary>
    void RefreshList(int index)
    {
        page = 1;
        listview.ClearItems();
        UIDialog.Instance.ShowLoadingTips("加载中请稍后", true);
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("whloeTimeRank"), (b) =>
        {
            UIDialog.Instance.ShowLoadingTips("加载中请稍后", false);
            if (b.Length <= 0)
            {
                return;
            }
            List<WholeRank> rank = new List<WholeRank>();
            MessageData.CreateMessage(b).Pakcet2Object(rank);
            for (int i = 0; i < rank.Count; i++)
            {
                var item = listview.AddItem().GetComponent<UIRankPassItem>();
                item.txt_nickName.text = rank[i].nickname;
                item.txt_rank.text = rank[i].index == 1 ? "冠军" : rank[i].index == 2 ? ChartManager.Instance.GetTextByID("10062") : rank[i].index == 3 ? ChartManager.Instance.GetTextByID("10063") : GameUtils.StrReplace(ChartManager.Instance.GetTextByID("10058"), rank[i].index + "");
                item.txt_totalScore.text = rank[i].score + "";
                string text = ChartManager.Instance.GetTextByID("10064");
                GameUtils.StrReplace(ref text, rank[i].gu[0].num + "");
                GameUtils.StrReplace(ref text, rank[i].gu[1].num + "");
                item.txt_passinfo.text = text;
                item.img_userHead.sprite = Resources.Load<Sprite>("Texture/Avatar/" + rank[i].avatar);
                item.SetIndex(rank[i].index, rank[i].uid == PlayerData.userinfo.uid);
                OnClick(item.GetComponent<Button>(), rank[i],i);
                if (rank[i].uid == PlayerData.userinfo.uid)
                {
                    item.SetSelectColor();
                }
                else
                {
                    item.SetDefaultColor();
                }
                listview.AlignVertical();
            }

            bottom.SetSiblingIndex(10000);
            StartCoroutine(HTimer.FrameNext(() => { listview.MoveEnd(); }));
        }, (s) =>
           {
            TipsWarning();
        }, () =>
        {
            MessageData msg = new MessageData();
            msg.AddInt(page);
            msg.AddInt(index);
            return msg;
        });
    }
    /// <summary>
    /// Load-more dispatcher keyed on currentSelectMode. Mode 1 is handled inline and appends rows
    /// without clearing. The builder's ++page both advances the shared counter and sends the new
    /// value, so with page at 1 after a reload this request asks for page 2.
    /// </summary>
    void NextListRank()
    {
        if (currentSelectMode == 0)
        {
            NextListGuoGuan();
        }
        else if (currentSelectMode == 1)
        {
            BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("levelTimeRank"), (b) =>
                    {
                        UIDialog.Instance.ShowLoadingTips("加载中请稍后", false);
                        if (b.Length <= 0)
                        {
                            return;
                        }
                        List<Leveltime> rank = new List<Leveltime>();
                        MessageData.CreateMessage(b).Pakcet2Object(rank);
                        for (int i = 0; i < rank.Count; i++)
                        {
                            var item = listview.AddItem().GetComponent<UIRankPassItem>();
                            item.txt_nickName.text = rank[i].name;
                            item.txt_rank.text = rank[i].index == 1 ? "冠军" : rank[i].index == 2 ? ChartManager.Instance.GetTextByID("10062") : rank[i].index == 3 ? ChartManager.Instance.GetTextByID("10063") : GameUtils.StrReplace(ChartManager.Instance.GetTextByID("10058"), rank[i].index + "");
                            item.txt_totalScore.text = rank[i].score + "";
                            item.txt_passinfo.text = "";
                            item.img_userHead.sprite = Resources.Load<Sprite>("Texture/Avatar/" + rank[i].pic);
                            item.SetIndex(rank[i].index, rank[i].uid == PlayerData.userinfo.uid);
                            if (rank[i].uid == PlayerData.userinfo.uid)
                            {
                                item.SetSelectColor();
                            }
                            else
                            {
                                item.SetDefaultColor();
                            }
                            listview.AlignVertical();
                        }

                        bottom.SetSiblingIndex(10000);
                        StartCoroutine(HTimer.FrameNext(() => { listview.MoveEnd(); }));
                    }, (s) =>
                    {
                        TipsWarning();
                    }, () =>
                    {
                        MessageData msg = new MessageData();
                        msg.AddInt(++page);
                        return msg;
                    });
        }
        else
        {
            NextDuizhanRank();
        }
    }
    /// <summary>
    /// Appends WholeRank rows without clearing the list. It sends page as it stands rather than
    /// incrementing it.
    /// </summary>
    void NextList()
    {
        UIDialog.Instance.ShowLoadingTips("加载中请稍后", true);
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("whloeTimeRank"), (b) =>
        {
            UIDialog.Instance.ShowLoadingTips("加载中请稍后", false);
            if (b.Length <= 0)
            {
                return;
            }
            List<WholeRank> rank = new List<WholeRank>();
            MessageData.CreateMessage(b).Pakcet2Object(rank);
            for (int i = 0; i < rank.Count; i++)
            {
                var item = listview.AddItem().GetComponent<UIRankPassItem>();
                item.txt_nickName.text = rank[i].nickname;
                item.txt_rank.text = rank[i].index == 1 ? "冠军" : rank[i].index == 2 ? ChartManager.Instance.GetTextByID("10062") : rank[i].index == 3 ? ChartManager.Instance.GetTextByID("10063") : GameUtils.StrReplace(ChartManager.Instance.GetTextByID("10058"), rank[i].index + "");
                item.txt_totalScore.text = rank[i].score + "";
                string text = ChartManager.Instance.GetTextByID("10064");
                GameUtils.StrReplace(ref text, rank[i].gu[0].num + "");
                GameUtils.StrReplace(ref text, rank[i].gu[1].num + "");
                item.txt_passinfo.text = text;
                item.img_userHead.sprite = Resources.Load<Sprite>("Texture/Avatar/" + rank[i].avatar);
                item.SetIndex(rank[i].index, rank[i].uid == PlayerData.userinfo.uid); 
                OnClick(item.GetComponent<Button>(), rank[i], i);
                if (rank[i].uid == PlayerData.userinfo.uid)
                {
                    item.SetSelectColor();
                }
                else
                {
                    item.SetDefaultColor();
                }
                listview.AlignVertical();
            }

            bottom.SetSiblingIndex(10000);
            StartCoroutine(HTimer.FrameNext(() => { listview.MoveEnd(); }));
        }, (s) =>
           {
            TipsWarning();
        }, () =>
        {
            MessageData msg = new MessageData();
            msg.AddInt(page);
            return msg;
        });
    }

    public void OnScrollChange(float x, float y)
    {
        // dtY is how far the content has moved down since the drag began: a content y of 500 at
        // drag start and 150 now gives 350.
        float dtY = defaultContentY -listview.contentRect.anchoredPosition.y;
        
        // 300 is the same threshold that OnScrollDragEnd acts on, so the prompt shown matches what
        // a release will do, provided the velocity test there also passes.
        if (dtY > 300)
        {
            text_refreshTips.text = "松开刷新";
        }
        else
        {
            text_refreshTips.text = "下拉刷新";
        }

        if (dtY < -300)
        {
            // Passing true lets GetComponentInChildren find an inactive Text, so the label is
            // still updated while the footer is hidden by a versus reply.
            bottom.GetComponentInChildren<Text>(true).text = "松开载入更多";
        }
        else
        {
            bottom.GetComponentInChildren<Text>(true).text = "查看更多";
        }
        
        // topimg follows the drag: with topDefault at -390 and dtY at 350 it sits at -740, and it
        // returns to topDefault when dtY is back to 0.
        topimg.anchoredPosition = new Vector2(topimg.anchoredPosition.x, topDefault - dtY  );
    }
    /// <summary>
    /// Content y recorded at drag start; OnScrollChange and OnScrollDragEnd both measure dtY from
    /// it. A scroll change that comes before the first drag measures from 0.
    /// </summary>
    float defaultContentY;

    public void OnScrollDragBegin(float x, float y)
    {
        defaultContentY = listview.contentRect.anchoredPosition.y;
    }

    public void OnScrollDrag(float x, float y)
    {
        
    }

    /// <summary>
    /// A release more than 300 below the start with y above 1 reloads page one of the current mode.
    /// A release more than 300 above the start with y below 0 loads the next page. Example: start
    /// 500 and end 820 give dtY -320, so with a negative y NextListRank runs. Anything between -300
    /// and 300 loads nothing.
    /// </summary>
    public void OnScrollDragEnd(float x, float y)
    {
        float  dtY = defaultContentY - listview.contentRect.anchoredPosition.y;
        Debug.Log(dtY+"=="+y);
        if (dtY > 300 && y>1)
        {
            Debug.LogError("上拉刷新");
            if (currentSelectMode == 0)
            {
                RefreshListGuoGuan();
            }
            else if (currentSelectMode == 1)
            {
                RefreshRank(1);
            }
            else
            {
                RefreshDuizhanRank();
            }
        }

        if (dtY < -300 &&y<0)
        {
            Debug.LogError("下拉加载" );
            NextListRank();
        }

    }

    public void OnClick(Button btn,WholeRank rul,int i)
    {
        
    }



    /// <summary>
    /// Own-position loader for versus data. The list is cleared only when the reply arrives, so the
    /// old rows stay visible while it loads. The reply is a Versus3 whose list holds the rows. page
    /// comes from the first rankNum (rankNum 23 gives 3), or is 1 when the list is empty.
    /// </summary>
    void MineDuizhanRank()
    {
        
        UIDialog.Instance.ShowLoadingTips("加载中请稍后", true);
        page = 1;
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("myRank"),(b) =>
        {
            listview.ClearItems();
            UIDialog.Instance.ShowLoadingTips("加载中请稍后", false);
            if (b.Length <= 0)
            {
                return;
            }
            List<Versus2> rank = new List<Versus2>();
            Versus3 versus3=new Versus3();
            MessageData.CreateMessage(b).Pakcet2Object(versus3);
            rank = versus3.list;

            page = rank.Count == 0 ? 1 : rank[0].rankNum / 10 + 1;
            // The footer stays visible only when the reply's page field is 0.
            bottom.gameObject.SetActive(versus3.page==0);
            for (int i = 0; i < rank.Count; i++)
            {
                var item = listview.AddItem().GetComponent<UIRankPassItem>();
                item.txt_nickName.text = rank[i].name;
                // Versus rows use inline labels for ranks 1 to 3 and a literal pattern for the
                // rest, not the ChartManager texts that the other modes use.
                item.txt_rank.text = rank[i].rankNum == 1 ? "冠军" : rank[i].rankNum==2  ? "亚军":rank[i].rankNum==3?"季军":"第"+rank[i].rankNum+"名";
                item.txt_totalScore.text =rank[i].score+"";
                item.SetIndex(rank[i].rankNum, rank[i].uid == PlayerData.userinfo.uid);
                item.img_userHead.sprite=Resources.Load<Sprite>("Texture/Avatar/" + rank[i].avatar);
                item.txt_passinfo.text = "胜场" + rank[i].num;
                if (rank[i].uid == PlayerData.userinfo.uid)
                {
                    item.SetSelectColor();
                }
                else
                {
                    item.SetDefaultColor();
                }
 
                // Started inside the loop, so one deferred MoveEnd is queued per row, and none is
                // queued when the list is empty.
                StartCoroutine(HTimer.FrameNext(() => { listview.MoveEnd(); }));
            }

            bottom.SetSiblingIndex(10000);
        }, (s) =>
        {
            TipsWarning();
        }, () =>
        {
            MessageData msg = new MessageData();
            msg.AddString(SystemInfo.deviceUniqueIdentifier);
            return msg;
        });

       
    }



    /// <summary>
    /// Starts two requests. The first loads page 1 of the versus list, sending the device
    /// identifier and then page. The second loads the player's own entry for the bottom bar. Each
    /// writes separate widgets, so neither reply depends on the other.
    /// </summary>
    void RefreshDuizhanRank()
    {
        listview.ClearItems();
        page = 1;
        UIDialog.Instance.ShowLoadingTips("加载中请稍后", true);
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("versusRank"),(b) =>
        {
            UIDialog.Instance.ShowLoadingTips("加载中请稍后", false);
            if (b.Length <= 0)
            {
                return;
            }
            List<Versus2> rank=new List<Versus2>();
            Versus3 versus3=new Versus3();
             MessageData.CreateMessage(b).Pakcet2Object(versus3);
            rank = versus3.list;
            // Hides the footer for any reply whose page field is not 0, whatever the earlier
            // toggle handler set.
            bottom.gameObject.SetActive(versus3.page==0);
            for (int i = 0; i < rank.Count; i++)
            {
                var item = listview.AddItem().GetComponent<UIRankPassItem>();
                item.txt_nickName.text = rank[i].name;
                item.txt_rank.text = rank[i].rankNum == 1 ? "冠军" : rank[i].rankNum==2  ? "亚军":rank[i].rankNum==3?"季军":"第"+rank[i].rankNum+"名";
                item.txt_totalScore.text =rank[i].score+"";
                item.SetIndex(rank[i].rankNum, rank[i].uid == PlayerData.userinfo.uid);
                item.img_userHead.sprite=Resources.Load<Sprite>("Texture/Avatar/" + rank[i].avatar);
                item.txt_passinfo.text = "胜场" + rank[i].num;
                if (rank[i].uid == PlayerData.userinfo.uid)
                {
                    item.SetSelectColor();
                }
                else
                {
                    item.SetDefaultColor();
                }
 
                StartCoroutine(HTimer.FrameNext(() => { listview.MoveEnd(); }));
            }

            bottom.SetSiblingIndex(10000);
        }, (s) =>
        {
            TipsWarning();
        },() =>
        {
            MessageData msg = new MessageData();
            msg.AddString(SystemInfo.deviceUniqueIdentifier);
            msg.AddInt(page);
            return msg;
        });

        // Bottom-bar request: a single Versus2 for this device. Its name also seeds the name input
        // used by the change-name panel.
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("fixRank"), (b) =>
        {

            Versus2 rank = new Versus2();
            MessageData.CreateMessage(b).Pakcet2Object(rank);
            text_bottom_name.text = rank.name;
            text_bottom_rank.text = "第" + rank.rankNum+"名";
            text_bottom_totalScore.text ="总积分："+ rank.score;
          text_bottom_progress.text = "胜场：" + rank.num;
            imgAvatar.sprite = Resources.Load<Sprite>("Texture/Avatar/" + rank.avatar);

            input_changeName_name.text = rank.name;
        }, (s) =>
        {
            TipsWarning();
        },() =>
        {
            MessageData msg = new MessageData();
            msg.AddString(SystemInfo.deviceUniqueIdentifier);
            return msg;
        });
    }

    /// <summary>
    /// Appends the next versus page without clearing. page is incremented inside the builder after
    /// the device identifier is added, so after RefreshDuizhanRank the first load-more asks for
    /// page 2. Footer visibility is reapplied from each reply's page field.
    /// </summary>
    void NextDuizhanRank()
    {
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("versusRank"),(b) =>
        {
            List<Versus2> rank=new List<Versus2>();
            Versus3 versus3=new Versus3();
            if (b.Length <= 0)
            {
                return;
            }
            MessageData.CreateMessage(b).Pakcet2Object(versus3);
            rank = versus3.list;
            bottom.gameObject.SetActive(versus3.page==0);
            for (int i = 0; i < rank.Count; i++)
            {
                var item = listview.AddItem().GetComponent<UIRankPassItem>();
                item.txt_nickName.text = rank[i].name;
                item.txt_rank.text = rank[i].rankNum==1 ? "冠军":rank[i].rankNum==2  ? "亚军":rank[i].rankNum==3?"季军":"第"+rank[i].rankNum+"名";
                item.txt_totalScore.text =rank[i].score+"";
                item.SetIndex(rank[i].rankNum, rank[i].uid == PlayerData.userinfo.uid);
                item.img_userHead.sprite=Resources.Load<Sprite>("Texture/Avatar/" + rank[i].avatar);
                item.txt_passinfo.text = "胜场" + rank[i].num;
                if (rank[i].uid == PlayerData.userinfo.uid)
                {
                    item.SetSelectColor();
                }
                else
                {
                    item.SetDefaultColor();
                }
            }
            // Velocity is zeroed first so that leftover scroll inertia from the release does not
            // move the view after MoveTop.
            listview.scrollRect.velocity = Vector2.zero;
            bottom.SetSiblingIndex(10000);
            StartCoroutine(HTimer.FrameNext(() => { listview.MoveTop(); }));
        }, (s) =>
        {
            TipsWarning();
        }, () =>
        {
        MessageData msg = new MessageData();
        msg.AddString(SystemInfo.deviceUniqueIdentifier);
        msg.AddInt(++page);
        return msg;
        });
    }


    /// <summary>
    /// Own-position loader for the pass ranking. It clears the list when the reply arrives and
    /// derives page from the first index, as MineRankZhangdian does. It passes the one-based
    /// position i+1 to OnClickGuoGuan.
    /// </summary>
    void MineRankGuoGuan()
    {
       
        UIDialog.Instance.ShowLoadingTips("加载中请稍后", true);
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("userpassrank"),(b) =>
        {
            listview.ClearItems();
            UIDialog.Instance.ShowLoadingTips("加载中请稍后", false);
            if (b.Length <= 0)
            {
                return;
            }
            List<RankUserLevel> rank = new List<RankUserLevel>();
            MessageData.CreateMessage(b).Pakcet2Object(rank);

            page = rank[0].index / 10 + 1;
            for (int i = 0; i < rank.Count; i++)
            {
                var item = listview.AddItem().GetComponent<UIRankPassItem>();
                item.txt_nickName.text = rank[i].nikename;
                item.txt_rank.text = rank[i].index == 1 ? "冠军" : rank[i].index==2 ? "亚军":rank[i].index==3?"季军":"第"+rank[i].index+"名";
                item.txt_totalScore.text =rank[i].score+"";
                item.SetIndex(rank[i].index, rank[i].uid == PlayerData.userinfo.uid);
                item.img_userHead.sprite=Resources.Load<Sprite>("Texture/Avatar/" + rank[i].avatar);
                // The progress label uses the first field above zero in this fixed order, guoshou
                // down to liugong, and falls back to sigong. Example: guoshou 0, yinshi 0 and
                // daoshi 7 give the third label with 7, whatever the lower fields hold. With every
                // field at 0 it shows the sigong label with 0.
                item.txt_passinfo.text = 
                    rank[i].guoshou > 0 ? "宗师 第" + rank[i].guoshou + "关" :
                    rank[i].yinshi > 0 ? "高手 第" + rank[i].yinshi + "关" :
                    rank[i].daoshi > 0 ? "大师 第" + rank[i].daoshi + "关" :
                    rank[i].dashi > 0 ? "高级 第" + rank[i].dashi + "关" :
                    rank[i].zhuanjia > 0 ? "中级 第" + rank[i].zhuanjia + "关" :
                    rank[i].putong > 0 ? "初级 第" + rank[i].putong + "关" :
                    rank[i].liugong > 0 ? "六宫 第" + rank[i].liugong + "关" :
                    "四宫 第" + rank[i].sigong + "关"
                    ;
                OnClickGuoGuan(item.GetComponent<Button>(), rank[i],i+1);
                if (rank[i].uid == PlayerData.userinfo.uid)
                {
                    item.SetSelectColor();
                }
                else
                {
                    item.SetDefaultColor();
                }
            }
            bottom.SetSiblingIndex(10000);
            StartCoroutine(HTimer.FrameNext(() => { listview.MoveEnd(); }));
        }, (s) =>
        {
            TipsWarning();
        },() =>
        {
            MessageData msg = new MessageData();
            msg.AddString(SystemInfo.deviceUniqueIdentifier);
            return msg;
        });
 
    }
    /// <summary>
    /// Page one of the pass ranking, plus a separate usermessage request for the bottom bar. The
    /// list request carries only page, with no device identifier.
    /// </summary>
    void RefreshListGuoGuan()
    {
        listview.ClearItems();
        UIDialog.Instance.ShowLoadingTips("加载中请稍后", true);
        page = 1;
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("rankpass"),(b) =>
        {
            UIDialog.Instance.ShowLoadingTips("加载中请稍后", false);
            List<RankUserLevel> rank=new List<RankUserLevel>();
            if (b.Length <= 0)
            {
                return;
            }
            MessageData.CreateMessage(b).Pakcet2Object(rank);
            for (int i = 0; i < rank.Count; i++)
            {
                var item = listview.AddItem().GetComponent<UIRankPassItem>();
                item.txt_nickName.text = rank[i].nikename;
                item.txt_rank.text = rank[i].index==1 ? "冠军" : rank[i].index==2  ? "亚军":rank[i].index==3?"季军":"第"+rank[i].index+"名";
                item.txt_totalScore.text =rank[i].score+"";
                item.SetIndex(rank[i].index, rank[i].uid == PlayerData.userinfo.uid);
                item.img_userHead.sprite=Resources.Load<Sprite>("Texture/Avatar/" + rank[i].avatar);
                item.txt_passinfo.text = 
                    rank[i].guoshou > 0 ? "宗师 第" + rank[i].guoshou + "关" :
                    rank[i].yinshi > 0 ? "高手 第" + rank[i].yinshi + "关" :
                    rank[i].daoshi > 0 ? "大师 第" + rank[i].daoshi + "关" :
                    rank[i].dashi > 0 ? "高级 第" + rank[i].dashi + "关" :
                    rank[i].zhuanjia > 0 ? "中级 第" + rank[i].zhuanjia + "关" :
                    rank[i].putong > 0 ? "初级 第" + rank[i].putong + "关" :
                    rank[i].liugong > 0 ? "六宫 第" + rank[i].liugong + "关" :
                    "四宫 第" + rank[i].sigong + "关"
                    ;
                   if(rank[i].uid==PlayerData.userinfo.uid)
                   {
                        item.SetSelectColor();
                   }
                   else
                   {
                       item.SetDefaultColor();
                   }
            }
            Debug.LogError("sjfsjijsiisjis"+listview.scrollRect.verticalNormalizedPosition);
            bottom.SetSiblingIndex(10000);

            // Here the scroll to the end waits on HTimer.Timing with 0.02 instead of FrameNext.
            StartCoroutine(HTimer.Timing(.02f, () =>
            {
                listview.MoveEnd();
            }));
        }, (s) =>
        {
            TipsWarning();
        }, () =>
        {
            MessageData msg = new MessageData();
            msg.AddInt(page);
            return msg;
        });

        // Bottom-bar request for the pass ranking; the reply is a single RankUserLevel for this
        // device.
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("usermessage"), (b) =>
        {
            RankUserLevel rank = new RankUserLevel();
            MessageData.CreateMessage(b).Pakcet2Object(rank);
            imgAvatar.sprite = Resources.Load<Sprite>("Texture/Avatar/" + rank.avatar);
            text_bottom_name.text = rank.nikename;
            text_bottom_rank.text = "第" + rank.index+"名";
            text_bottom_totalScore.text = "总积分：" + rank.score;
            text_bottom_progress.text = "xx";
             // Overwrites the placeholder set just above, using the same first-nonzero chain as
             // the rows.
             text_bottom_progress.text =
                    rank.guoshou > 0 ? "宗师 第" + rank.guoshou + "关" :
                    rank.yinshi > 0 ? "高手 第" + rank.yinshi + "关" :
                    rank.daoshi > 0 ? "大师 第" + rank.daoshi + "关" :
                    rank.dashi > 0 ? "高级 第" + rank.dashi + "关" :
                    rank.zhuanjia > 0 ? "中级 第" + rank.zhuanjia + "关" :
                    rank.putong > 0 ? "初级 第" + rank.putong + "关" :
                    rank.liugong > 0 ? "六宫 第" + rank.liugong + "关" :
                    "四宫 第" + rank.sigong + "关"
                    ;

            input_changeName_name.text = rank.nikename;

        }, (s) =>
        {
            TipsWarning();
        },() =>
        {
            MessageData msg = new MessageData();
            msg.AddString(SystemInfo.deviceUniqueIdentifier);
            return msg;
        });
    }
    /// <summary>
    /// Appends the next pass-ranking page. The builder sends ++page as the only field, rows are
    /// added without clearing, and afterwards the view is stopped and moved to the top.
    /// </summary>
    void NextListGuoGuan()
    {
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("rankpass"),(b) =>
        {
            List<RankUserLevel> rank=new List<RankUserLevel>();
            if (b.Length <= 0)
            {
                return;
            }
            MessageData.CreateMessage(b).Pakcet2Object(rank);
            for (int i = 0; i < rank.Count; i++)
            {
                var item = listview.AddItem().GetComponent<UIRankPassItem>();
                item.txt_nickName.text = rank[i].nikename;
                item.txt_rank.text = rank[i].index==1 ? "冠军" : rank[i].index==2  ? "亚军":rank[i].index==3?"季军":"第"+rank[i].index+"名";
                item.txt_totalScore.text =rank[i].score+"";
                item.SetIndex(rank[i].index, rank[i].uid == PlayerData.userinfo.uid);
                item.img_userHead.sprite=Resources.Load<Sprite>("Texture/Avatar/" + rank[i].avatar);
                item.txt_passinfo.text = 
                    rank[i].guoshou > 0 ? "宗师 第" + rank[i].guoshou + "关" :
                    rank[i].yinshi > 0 ? "高手 第" + rank[i].yinshi + "关" :
                    rank[i].daoshi > 0 ? "大师 第" + rank[i].daoshi + "关" :
                    rank[i].dashi > 0 ? "高级 第" + rank[i].dashi + "关" :
                    rank[i].zhuanjia > 0 ? "中级 第" + rank[i].zhuanjia + "关" :
                    rank[i].putong > 0 ? "初级 第" + rank[i].putong + "关" :
                    rank[i].liugong > 0 ? "六宫 第" + rank[i].liugong + "关" :
                    "四宫 第" + rank[i].sigong + "关"
                    ;

                OnClickGuoGuan(item.GetComponent<Button>(), rank[i],i);

                if (rank[i].uid == PlayerData.userinfo.uid)
                {
                    item.SetSelectColor();
                }
                else
                {
                    item.SetDefaultColor();
                }
            }
            listview.scrollRect.velocity = Vector2.zero;
            bottom.SetSiblingIndex(10000);
            StartCoroutine(HTimer.FrameNext(() => { listview.MoveTop(); }));
        }, (s) =>
        {
            TipsWarning();
        }, () =>
        {
        MessageData msg = new MessageData();
        msg.AddInt(++page);
        return msg;
        });
    }

    public void OnClickGuoGuan(Button btn,RankUserLevel rul,int i)
    {
        
    }

    /// <summary>
    /// Shared failure handler for every request in this panel. It shows a titled dialog whose first
    /// callback calls Shut on this panel, so a network error closes the ranking view through that
    /// dialog; the second callback is null.
    /// </summary>
    void TipsWarning()
    {
        UIDialog.Instance.ShowDialog("提示", "本功能需要在联网时进行，请保证当前网络环境正常", () =>
        {
            this.Shut();
        }, null);
    }
}
