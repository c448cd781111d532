/*
 * Runs the online head-to-head match flow, from finding an opponent to the in-game updates.
 * Enabling the window connects the match service and sends replies from both the match and room
 * services to this window's handlers. SearchPlayer asks the match server for an opponent and shows
 * a per-second counter. A SearchPlayer or Timeout reply stores the room id and reconnects the room
 * service to the address it returns. The room's enter-room reply then sends the join request, and
 * OnReceiveHandler applies room messages to the main game window. roomID, isMachine and the
 * progress and time counters hold the state between these steps.
 */
using ExitGames.Client.Photon;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIOnlineServiceWindow : HWindowBase
{

    public RectTransform top;

    /// <summary>
    /// Set to Gaming by PrepareGame and back to Lobby by a win or surrender message, a confirmed
    /// Surrender, or OnGamefinish.
    /// </summary>
    public OnlineStatus onlineStatus = OnlineStatus.Lobby;
    public BerryNet.OnLineGameService matchService;
    public OnLineRoomService roomService;

    public Button btnSearchPlayer;

    public UIPanelDuizhanFinish panel_finish;

    /// <summary>
    /// Filled from parameter 1 of a SearchPlayer or Timeout reply and later packed as the first
    /// field of the room join request.
    /// </summary>
    private string roomID;
    private bool isMachine = false;
    private UIMainGameWindow gameWindow;
    /// <summary>
    /// One instance reused for every StartGame message: Pakcet2Object fills it, then its numid,
    /// level and player list are read.
    /// </summary>
    private Bnuser2 bu2 = new Bnuser2();
    int selfCount = 0;//自己完成数量
    int outherCount = 0;//对方完成数量
    int time = 0;

    /// <summary>
    /// Holds the search counter started by SearchPlayer; match replies, debug events, enable and
    /// disable stop it through StopAllCoroutines.
    /// </summary>
    private Coroutine macthCoroutine;


    protected override void OnCreate()
    {
        base.OnCreate();

        // The float cast matters: on a 1080x2340 screen integer division would give 2 and fail the
        // check, while 2340f/1080 is about 2.17 and moves the top bar. A 1080x1920 screen (about
        // 1.78) keeps the layout position.
        if (((float)Screen.height / Screen.width) > 2.0f)//2.165517
        {
            top.anchoredPosition = new Vector2(96.85645f, -190);
        }

        // Each tap starts a new search; SearchPlayer then makes the button non-interactable.
        btnSearchPlayer.onClick.AddListener(() =>
        {
            SearchPlayer();
        });

    }


    /// <summary>
    /// Room server replies. The enter-room reply means the room connection is ready, and only then is
    /// the join request sent with the room id and the player's uid.
    /// </summary>
    public void HandleRoomOperationResponse(OperationResponse operationResponse)
    {
        Debug.Log("收到消息：" + operationResponse.OperationCode);

        switch (operationResponse.OperationCode)
        {
            case (byte)MatchOperationCode.ONLINE_OPERATION_ENTROOM:
                Debug.Log("连接房间服务器成功"+ roomID);
                // Closes the dialog still showing from the connect step once the room link is up.
                UIDialog.Instance.Shut();

                // Key 0 carries the packed bytes, room id first and uid second, in that order.
                Dictionary<Byte, object> eventParams = new Dictionary<Byte, object>();
                MessageData messageData = new MessageData();
                messageData.AddString(roomID);
                messageData.AddInt(PlayerData.userinfo.uid);
                eventParams.Add(0, messageData.ToDataBytes());
                // isMachine is set by the bot reply from the match server, so the bot join code
                // 204 is used only when the pairing came back as Timeout; any other pairing uses
                // Join.
                if (isMachine)//机器人
                {
                    roomService.peer.OpCustom(204, eventParams, false);
                }
                else//正常匹配
                {
                    roomService.peer.OpCustom((byte)MatchOperationCode.Join, eventParams, false);
                }

                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Every debug event from the match service is handled as a failure, whatever its level or
    /// message: it stops all coroutines, closes this window and shows a network-error dialog whose
    /// confirm callback is empty.
    /// </summary>
    public void HandleMatchhDebug(DebugLevel level, string message)
    {
        StopAllCoroutines();
        Shut();
        UIDialog.Instance.ShowDialog("提示", "网络出现了异常，请重新尝试！", () =>
        {

        }, null);
    }

    /// <summary>
    /// Open only logs, and reply codes other than the three handled cases are ignored.
    /// </summary>
    public void HandleOperationResponse(OperationResponse operationResponse)
    {
        Debug.Log("收到消息：" + operationResponse.OperationCode);
        switch (operationResponse.OperationCode)
        {
            case (byte)MatchOperationCode.Open:
                Debug.Log("连接匹配服务器成功");
                break;
            // Parameter 2 holds "address,application" separated by a comma. The reply must have
            // both parts, or address[1] throws.
            case (byte)MatchOperationCode.SearchPlayer:
                Debug.Log("匹配成功->房间号：" + operationResponse.Parameters[1] + " 服务器地址：" + operationResponse[2]);
                // Stored before reconnecting, so the enter-room handler can put it into the join
                // request.
                roomID = (string)operationResponse.Parameters[1];
                string[] address = ((string)operationResponse[2]).Split(',');

                // Drops any earlier room connection first. For a value "host:port,App", address[0]
                // "host:port" goes through IPUtils.FinalAddr and address[1] "App" is the
                // application name.
                roomService.Disconnect();
                roomService.Connect(IPUtils.FinalAddr(address[0]), address[1]);
                // Stops the per-second search counter, along with any other coroutine on this
                // window.
                StopAllCoroutines();
                break;

            // Same reconnect steps as SearchPlayer, but the opponent is marked as a bot.
            case (byte)MatchOperationCode.Timeout://机器人
                StopAllCoroutines();
                Debug.Log("匹配到机器人->房间号：" + operationResponse.Parameters[1] + " 服务器地址：" + operationResponse[2]);
                roomID = (string)operationResponse.Parameters[1];
                string[] botAddress = ((string)operationResponse[2]).Split(',');
                roomService.Disconnect();
                roomService.Connect(IPUtils.FinalAddr(botAddress[0]), botAddress[1]);
                // This flag is set after Connect is called, so it has to be in place before the
                // room peer's enter-room reply comes back; SearchPlayer clears it again for each new
                // search.
                isMachine = true;
                break;
        }
    }
    /// <summary>
    /// Clears isMachine first, so an earlier bot match can't make this search join with the bot
    /// code. The request carries only the uid. The counter's timer is captured by the lambda and
    /// incremented before it is shown, so the tips read 1, 2, 3 and so on.
    /// </summary>
    public void SearchPlayer()
    {
        Debug.Log("匹配中");
        isMachine = false;
        (GetChildPanel("Panel_RankPass") as UIPanelDuizhanRank).RunEffect();
        btnSearchPlayer.interactable = false;
        GetChildPanel("Panel_RankPass").transform.Find("Button_Match").GetComponentInChildren<Text>().text = "匹配中";
		// Looked up once, so every tick writes to the same Text.
		Text textTips = (GetChildPanel("Panel_RankPass") as UIPanelDuizhanRank).text_tips;

        MessageData messageData = new MessageData();
        messageData.AddInt(PlayerData.userinfo.uid);
        matchService.SendMessageData(MatchOperationCode.SearchPlayer, messageData);
        int timer = 0;
        macthCoroutine = StartCoroutine(HTimer.IntervalTiming(1, () =>
        {
            // The template is fetched on each tick and its placeholder replaced with the elapsed
            // count.
            string text = ChartManager.Instance.GetTextByID("15011");
            timer++;
            textTips.text = GameUtils.StrReplace(text,string.Empty+ timer);
        }));
    }

    /// <summary>
    /// Handlers are assigned with = rather than +=, so enabling the window again replaces them
    /// instead of stacking them. Counters reset to 0 for the new session.
    /// </summary>
    protected override void OnWindowEnable()
    {
        base.OnWindowEnable();
        // Stops coroutines left from an earlier visit, such as a running search counter.
        StopAllCoroutines();
        // The match server address goes through IPUtils.FinalAddr, as the room addresses do.
        string ip = IPUtils.FinalAddr("203.0.113.10:5015");
        matchService.Connect(ip, "SDMatchServer");
        matchService.HandleOperationResponseEvent = HandleOperationResponse;
        matchService.HandleDebugEvent = HandleMatchhDebug;

        roomService .HandleOperationResponseEvent = HandleRoomOperationResponse;


        gameWindow = HWindowManager.Instance.GetWindow("Canvas_Main_Game") as UIMainGameWindow;
        // Removing with -= does nothing if OnGamefinish was never subscribed; input and operation
        // callbacks are cleared outright.
        GameController.Instance.onGameComplete -= OnGamefinish;
        GameController.Instance.OnValueInput = null;
        GameController.Instance.OnOperateion = null;
        selfCount = 0;
        outherCount = 0;
        time = 0;
        OpenPanel("Panel_RankPass");

    }

    protected override void OnWindowDisable()
    {
        base.OnWindowDisable();
        // Only the match connection is closed here; the room service is left as it is.
        matchService.Disconnect();

        StopAllCoroutines();
    }

    void Update()
    {
        
    }

    /// <summary>
    /// Handles room messages by operation code.
    /// </summary>
    public void OnReceiveHandler(ObriDor.MessageData messageData)
    {
        switch (messageData.GetOperationCode())
        {
            case OperationCode.LoginServer://登入
                UIDialog.Instance.Shut();

                ObriDor.MessageData data = new ObriDor.MessageData();
                data.SetOperationCode(OperationCode.LoginServer);
                data.AddString(SystemInfo.deviceUniqueIdentifier);
                break;
            // Closes the Players panel, unpacks the start data into bu2, switches to net mode,
            // creates a random map from numid and level, starts it and shows the main game window.
            case OperationCode.StartGame:
                Debug.Log("开始游戏");
                GetChildPanel("Players").Shut();
                messageData.Pakcet2Object(bu2);
                GameMain.Instance.SetGameMode("net");
                string paperid = GameCore.Instance.CreateRandomMap(bu2.numid, bu2.level);
                GameMain.Instance.StartGame(0, false, paperid, -1);
                HWindowManager.Instance.GetWindow("Canvas_Main_Game").Display();
                // Matches on UID: the entry equal to the local uid fills the self widgets and any
                // other entry fills the opponent widgets, so with more than two entries the last
                // non-self one is shown.
                for (int i = 0; i < bu2.list.Count; i++)
                {
                    if (bu2.list[i].UID == PlayerData.userinfo.uid)
                    {
                        Debug.Log(bu2.list[i].name + "自己 " + bu2.list[i].UID);
                        gameWindow.slider_net.text_selfName.text = bu2.list[i].name;
                        gameWindow.slider_net.text_selfScore.text = "" + bu2.list[i].score;
                        gameWindow.slider_self.value = 0;
                    }
                    else
                    {
                        Debug.Log(bu2.list[i].name + "别人 " + bu2.list[i].UID);
                        gameWindow.slider_net.text_outherName.text = bu2.list[i].name;
                        gameWindow.slider_net.text_outherScore.text = "" + bu2.list[i].score;
                        gameWindow.slider_ouhter.value = 0;
                    }
                }
                // Read after StartGame has started the map. With 45 blanks both labels read
                // "0/45".
                gameWindow.slider_net.text_selfprogress.text = "0/" + GameController.Instance.GetBlankCount();
                gameWindow.slider_net.text_outherProgress.text = "0/" + GameController.Instance.GetBlankCount();


                //倒计时开始
                GameController.Instance.isLockInput = true;
                gameWindow.slider_net.InitStatus();
                gameWindow.slider_net.back_timer.GetComponentInChildren<Text>().text = "3";
                // Input stays locked while the 3-step countdown runs; each tick shows t truncated
                // to int, and the final callback unlocks input and calls PlayStatus.
                StartCoroutine(HTimer.IntervalTiming(3, 1, (t) =>
                {
                    gameWindow.slider_net.back_timer.GetComponentInChildren<Text>().text = (int)t + "";
                }, () =>
                {
                    GameController.Instance.isLockInput = false;
                    gameWindow.slider_net.PlayStatus();
                }));
                break;
            case OperationCode.StartTime:
                // The int from the message is kept in time and shown through
                // GameUtils.IntToTiemrStr.
                time = messageData.GetInt();
                gameWindow.slider_net.text_time.text = GameUtils.IntToTiemrStr(time);
                break;
            case OperationCode.aysnProgress:
                // The opponent's progress arrives as a fraction of the blanks. For example, 0.5
                // with 45 blanks gives 22.5, which truncates to 22 and shows "22/45", while the
                // slider gets the raw 0.5.
                float outherProgress = messageData.GetFloat();
                outherCount = (int)(outherProgress * GameController.Instance.GetBlankCount());
                gameWindow.slider_net.text_outherProgress.text = outherCount + "/" + GameController.Instance.GetBlankCount();
                gameWindow.slider_ouhter.value = outherProgress;
                Debug.Log("收到同步操作");
                break;
            // Win and surrender messages only return the status to Lobby; no result panel is
            // opened here.
            case OperationCode.PlayerWin://玩家win
                onlineStatus = OnlineStatus.Lobby;
                break;
            case OperationCode.PlayerSurrender://投降
                onlineStatus = OnlineStatus.Lobby;
                break;
            // Unpacks into a fresh Bnuser2, not bu2, then shows the Players panel with the local
            // uid on the left and the other player on the right.
            case OperationCode.PrepareGame:
                UIDialog.Instance.Shut();
                onlineStatus = OnlineStatus.Gaming;
                Bnuser2 prepareInfo = new Bnuser2();
                messageData.Pakcet2Object(prepareInfo);

                UIPanel player = GetChildPanel("Players");
                player.Display();

                Transform left = player.transform.Find("Image_left");
                Transform right = player.transform.Find("Image_right");
                for (int i = 0; i < prepareInfo.list.Count; i++)
                {
                    if (prepareInfo.list[i].UID == PlayerData.userinfo.uid)
                    {
                        left.Find("Text_name").GetComponent<Text>().text = prepareInfo.list[i].name;
                        left.Find("Text_score").GetComponent<Text>().text = prepareInfo.list[i].score+"";
                    }
                    else
                    {
                        right.Find("Text_name").GetComponent<Text>().text = prepareInfo.list[i].name;
                        right.Find("Text_score").GetComponent<Text>().text = prepareInfo.list[i].score + "";
                    }
                }
                break;
            case OperationCode.CLOCKOVER://计时结束

                break;
            case OperationCode.MachineMode://机器人过来的同步数据
                float progress = messageData.GetFloat();

                // The progress is snapped to a whole count so the slider matches the label. For
                // example, 0.37 with 45 blanks gives 16.65, which becomes 16, so the label shows
                // "16/45" and the slider 16/45, about 0.356. The float cast before dividing avoids
                // integer division.
                float snappedProgress = (float)(int)(progress * GameController.Instance.GetBlankCount()) / GameController.Instance.GetBlankCount();
                gameWindow.slider_net.text_outherProgress.text = (int)(progress * GameController.Instance.GetBlankCount()) + "/" + GameController.Instance.GetBlankCount();
                Debug.Log("机器人的进度：" + snappedProgress + "--" + progress +"---"+ (progress * GameController.Instance.GetBlankCount()) + "--" + GameController.Instance.GetBlankCount());
                gameWindow.slider_ouhter.value = snappedProgress;
                outherCount = (int)(progress * GameController.Instance.GetBlankCount());
                break;
        }
    }


    /// <summary>
    /// Only the confirm callback sends PlayerSurrender through the room service and returns to
    /// Lobby; cancel does nothing.
    /// </summary>
    public void Surrender()
    {
        UIDialog.Instance.ShowDialog("提示", "你你确定要放弃本场比赛吗？", () =>
        {
            roomService.SendMessageData(MatchOperationCode.PlayerSurrender);
            onlineStatus = OnlineStatus.Lobby;
        }, () =>
        {

        });
    }

    public void OnGamefinish()
    {
        ObriDor.MessageData messageData = new ObriDor.MessageData();
        messageData.SetOperationCode(OperationCode.PlayerWin);
        onlineStatus = OnlineStatus.Lobby;
    }

    public void OnSyncResponse(ObriDor.BerryClient client)
    {

    }
}

/// <summary>
/// Byte codes compared with GetOperationCode() in OnReceiveHandler, separate from the
/// MatchOperationCode values used for match and room replies; the values must equal the codes the
/// room sends.
/// </summary>
public class OperationCode
{
    public const byte None = 0;
    public const byte LoginServer = 1;
    public const byte SearchPalyer = 2;
    public const byte StartGame = 3;
    public const byte StartTime = 4;
    public const byte aysnProgress = 5;
    public const byte OutherOffLine = 6;

    public const byte PlayerWin = 7;
    public const byte PlayerSurrender = 8;

    public const byte PrepareGame = 9;
    public const byte CLOCKOVER = 10;
    public const byte MachineMode = 11;  //机器人过来的同步数据
}
