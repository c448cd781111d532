/*
 * Runs the client side of a two-player online match over a Photon peer. On connect it sends the
 * local uid to enter a room, and server events then drive the flow. The join event fills
 * joinPlayerInfo and the player panel. The start event opens the game window, runs a three-tick
 * input lock and wires board input to outgoing sync messages. Sync events move the progress
 * sliders, and finish, offline or abnormal events fill the result panel and disconnect. OnStart
 * and the join event must come before the start event, because later handlers read gameWindow and
 * joinPlayerInfo.
 */
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine.UI;
using UnityEngine;

public class OnLineRoomService : NetServiceBase, IUIKeyBoardEventListner
{
    /// <summary>
    /// Filled by the join event and read by later handlers: the start event for map and names, prop
    /// events to find the opponent, and the result panels.
    /// </summary>
    private JoinRoomResponse joinPlayerInfo = new JoinRoomResponse();
    /// <summary>
    /// Single subscriber slot for operation responses; when it is null, HandleOperationResponse
    /// drops them.
    /// </summary>
    public Action<OperationResponse> HandleOperationResponseEvent;
    /// <summary>
    /// Looked up again in each result handler before use, so it holds the last result panel shown.
    /// </summary>
    private UIPanelDuizhanFinish panel_finish;
    /// <summary>
    /// Assigned in OnStart; HandleDebugReturn and the start and sync handlers dereference it.
    /// </summary>
    private UIMainGameWindow gameWindow;
    /// <summary>
    /// Holds the match clock coroutine from HandleGameTime; OnDisconnect stops it along with every
    /// other coroutine.
    /// </summary>
    private Coroutine timeCoroutine;


    public OnLineRoomService()
    {
    }

    /// <summary>
    /// Every debug return from the peer shows the network-error dialog; its OK closes the game
    /// window and disconnects, so gameWindow must already be set by OnStart.
    /// </summary>
    protected override void HandleDebugReturn(DebugLevel level, string message)
    {
        Debug.Log("Roomervice->Debug->" + message);
        UIDialog.Instance.ShowDialog("提示", "网络出现了异常，请重新尝试！", () =>
        {
            gameWindow.Shut();
            Disconnect();
        });
    }

    /// <summary>
    /// The if/else chain below routes match lifecycle events, and the switch after it is then
    /// checked for every event to handle prop results; a code matched by neither is ignored.
    /// </summary>
    protected override void HandleEvent(EventData eventData)
    {
        if (eventData.Code == (byte)MatchOperationCode.ONLINE_OPERATION_JOIN)
        {
            // Parameter 1 holds the serialized join packet; it is unpacked into the existing
            // joinPlayerInfo object, which later handlers read.
            MessageData.CreateMessage((byte[])eventData.Parameters[1]).Pakcet2Object(joinPlayerInfo);
            GameMain.Instance.SetGameMode("net");

            var panelPlayers = HWindowManager.Instance.GetWindow("Canvas_Online").GetChildPanel("Players");
            panelPlayers.Display();
            var left = panelPlayers.transform.Find("Image_left");
            var right = panelPlayers.transform.Find("Image_right");
            Debug.Log("对局人数" + joinPlayerInfo.playerInfo.Count + " ");

            for (int i = 0; i < joinPlayerInfo.playerInfo.Count; i++)
            {
                Debug.Log(joinPlayerInfo.playerInfo[i].playerID + "-" + joinPlayerInfo.playerInfo[i].playerScore + "-" + joinPlayerInfo.playerInfo[i].playerName);

                // The local player, matched by uid, goes to the left panel and any other player to
                // the right; if there is more than one other entry, the last one ends up on the
                // right side.
                if (joinPlayerInfo.playerInfo[i].playerID == PlayerData.userinfo.uid)
                {
                    left.Find("Text_name").GetComponent<Text>().text = joinPlayerInfo.playerInfo[i].playerName;
                    left.Find("Text_score").GetComponent<Text>().text = "" + joinPlayerInfo.playerInfo[i].playerScore;
                    left.Find("Image_Avatar").GetComponent<Image>().sprite = Resources.Load<Sprite>("Texture/Avatar/" + joinPlayerInfo.playerInfo[i].playerAvatar);
                }
                else
                {
                    right.Find("Text_name").GetComponent<Text>().text = joinPlayerInfo.playerInfo[i].playerName;
                    right.Find("Text_score").GetComponent<Text>().text = "" + joinPlayerInfo.playerInfo[i].playerScore;
                    right.Find("Image_Avatar").GetComponent<Image>().sprite = Resources.Load<Sprite>("Texture/Avatar/" + joinPlayerInfo.playerInfo[i].playerAvatar);
                }
            }
        }
        else if (eventData.Code == (byte)MatchOperationCode.CODE_MATCH_TIEM_ONLINE_START)
        {
            Debug.Log("收到254");
            HWindowManager.Instance.GetWindow("Canvas_Main_Game").Display();
            // Uses the map received in the join event, so that event must arrive first.
            GameMain.Instance.StartGame(0, false, joinPlayerInfo.map,-1);


            for (int i = 0; i < joinPlayerInfo.playerInfo.Count; i++)
            {
                if (joinPlayerInfo.playerInfo[i].playerID == PlayerData.userinfo.uid)
                {
                    gameWindow.slider_net.text_selfName.text = joinPlayerInfo.playerInfo[i].playerName;
                    gameWindow.slider_net.text_selfScore.text = "" + joinPlayerInfo.playerInfo[i].playerScore;
                    gameWindow.slider_self.value = 0;
                    gameWindow.slider_self.transform.Find("Image_Head").GetComponent<Image>().sprite = Resources.Load<Sprite>("Texture/Avatar/" + joinPlayerInfo.playerInfo[i].playerAvatar);
                }
                else
                {
                    Debug.Log(joinPlayerInfo.playerInfo[i].playerName + "别人 " + joinPlayerInfo.playerInfo[i].playerID);
                    gameWindow.slider_net.text_outherName.text = joinPlayerInfo.playerInfo[i].playerName;
                    gameWindow.slider_net.text_outherScore.text = "" + joinPlayerInfo.playerInfo[i].playerScore;
                    gameWindow.slider_ouhter.transform.Find("Image_Head").GetComponent<Image>().sprite = Resources.Load<Sprite>("Texture/Avatar/" + joinPlayerInfo.playerInfo[i].playerAvatar);
                    gameWindow.slider_ouhter.value = 0;
                }
            }

            // Both players start at 0 out of the board's blank count, e.g. 0/51 for a board with
            // 51 blanks.
            gameWindow.slider_net.text_selfprogress.text = "0/" + GameController.Instance.GetBlankCount();
            gameWindow.slider_net.text_outherProgress.text = "0/" + GameController.Instance.GetBlankCount();
            // Input stays locked through the countdown. IntervalTiming(3, 1, ...) writes the
            // truncated remaining value to the label each tick, and its finish callback unlocks
            // input and switches the top panel to play status.
            GameController.Instance.isLockInput = true;
            gameWindow.slider_net.InitStatus();
            gameWindow.slider_net.back_timer.GetComponentInChildren<Text>().text = "3";
            StartCoroutine(HTimer.IntervalTiming(3, 1, t =>
            {
                gameWindow.slider_net.back_timer.GetComponentInChildren<Text>().text = (int)t + "";
            }, () =>
            {
                GameController.Instance.isLockInput = false;
                gameWindow.slider_net.PlayStatus();
            }));

            // From here on, board value entries are sent to the server through AysnProgress, which
            // parses the value as an int.
            GameController.Instance.OnValueInput = (index, value) =>
            {
                AysnProgress(index, value);
            };

            // Operations go through SynOperation, which sends an empty value as 0.
            GameController.Instance.OnOperateion = SynOperation;

            // Parameter 1 of the start event carries the match clock length passed to
            // HandleGameTime.
            HandleGameTime(eventData);

        }
        else if (eventData.Code == (byte)MatchOperationCode.ONLINE_OPERATION_SYNGROUP)
        {
            HandleAsynEvent(eventData);
        }
        else if (eventData.Code == (byte)MatchOperationCode.CODE_MATCH_TIEM_ONLINE_FINISH)
        {
            HandleWinEvent(eventData);
        }
        else if(eventData.Code == (byte)MatchOperationCode.CODE_MATCH_TIME_ONLINE_OFF)
        {
            HandleOfflineEvent(eventData);
        }
        else if (eventData.Code == (byte)MatchOperationCode.ONLINE_PROP_ABNORMAL_NUM)
        {
            // Handles settlement as HandleOfflineEvent does, but disconnects the peer before
            // filling the panel and then shows a dialog whose OK closes the game window.
            panel_finish = HWindowManager.Instance.GetWindow("Canvas_Online").GetChildPanel("Panel_finish") as UIPanelDuizhanFinish;
            List<Settlement> settlementLists = new List<Settlement>();

            MessageData.CreateMessage((byte[])eventData.Parameters[1]).Pakcet2Object(settlementLists);
            Disconnect();
            // When entry 0's id matches the local uid, Win4 and a victory dialog saying the
            // opponent gave up are shown. Otherwise entry 1 is local, and Win3 with a forfeit
            // dialog is shown.
            if (settlementLists[0].id == PlayerData.userinfo.uid)
            {
                panel_finish.Win4(settlementLists[0].score, GameUtils.IntToTiemrStr(1800 - settlementLists[0].time), settlementLists[1].name,
                    settlementLists[1].score, settlementLists[0].points, joinPlayerInfo);
                UIDialog.Instance.ShowDialog("恭喜获胜", "你的对手放弃了比赛，你获得了本场比赛的胜利！", () =>
                    {
                        HWindowManager.Instance.GetWindow("Canvas_Main_Game").Shut();
                    });
            }
            else
            {
                panel_finish.Win3(settlementLists[1].score, GameUtils.IntToTiemrStr(1800 - settlementLists[1].time), settlementLists[0].name, settlementLists[0].score, settlementLists[1].points, joinPlayerInfo);
                UIDialog.Instance.ShowDialog("失败！", "你放弃了本场比赛！", () =>
                    {
                        HWindowManager.Instance.GetWindow("Canvas_Main_Game").Shut();
                    });
            }

        }


        switch (eventData.Code)
        {
            case (byte)MatchOperationCode.ONLINE_PROP_OWN_NUM:
                // Result of using item 1: -2 means already used, -1 means not enough coins, and
                // any other value is success.
                int status = (int)eventData.Parameters[1];

                if (status == -2)
                {
                    UIWindowTips.Instance.ShowTips("已经使用过不能再次使用");
                }
                else if (status == -1)
                {
                    UIWindowTips.Instance.ShowTips("金币不足，不能使用");
                }
                else
                {
                    // Find picks the first player whose id differs from the local uid, to name the
                    // opponent in the tip.
                    UIWindowTips.Instance.ShowTips("使用成功！，" + joinPlayerInfo.playerInfo.Find(v1 => v1.playerID != PlayerData.userinfo.uid).playerName + "被涂抹了");
                    Dictionary<string, string> dt = new Dictionary<string, string>();
                    dt.Add("gameMode", "2");
                    dt.Add("itemType", "1");
                    CocoSdk.Instance.OnEvent("event_UseItem", false, dt);

                }
                break;
            case (byte)MatchOperationCode.ONLINE_PROP_MALIPULATION:
                UIWindowTips.Instance.ShowTips("你被对手被涂抹了");
                // Parameter 1 is the cell index encoded as x * 9 + y; e.g. 23 decodes to x = 2, y
                // = 5, matching the encoding sent by OnItemParentClick.
                int index = (int)eventData.Parameters[1];
                int x = index / 9;
                int y = index % 9;

                var cell = GameController.Instance.allItem.Find(v1 => v1.index.x == x && v1.index.y == y);
                // A single shared mask object is moved under the hit cell and centered on it, so a
                // later hit moves it to the new cell; the cell is then marked Mask.
                GameMain.Instance.ch9x9.mask.SetActive(true);
                GameMain.Instance.ch9x9.mask.transform.SetParent(cell.transform);
                GameMain.Instance.ch9x9.mask.transform.localPosition = Vector3.zero;
                cell.selectType = SelectType.Mask;
                break;
            case (byte)MatchOperationCode.ONLINE_PROP_ERROR_MODIFY_NUM:
                // The reply is a string: -2 and -1 mean the same failures as for item 1, and any
                // other value is a 1-based key number, e.g. 5 highlights keys[4].
                string keyButton = (string)eventData.Parameters[1];

                if (keyButton == "-2")
                {
                    UIWindowTips.Instance.ShowTips("已经使用过不能再次使用");
                }
                else if (keyButton == "-1")
                {
                    UIWindowTips.Instance.ShowTips("金币不足，不能使用");
                }
                else
                {
                    Dictionary<string, string> dt = new Dictionary<string, string>();
                    dt.Add("gameMode", "2");
                    dt.Add("itemType", "2");
                    CocoSdk.Instance.OnEvent("event_UseItem", false, dt);
                    GameController.Instance.gm.uikeyboard.keys[int.Parse(keyButton) - 1].GetComponent<UIKey>().TipsColor();
                }
                break;
            default:
                break;

        }
    }
    /// <summary>
    /// Forwards every operation response unchanged to the one registered handler.
    /// </summary>
    protected override void HandleOperationResponse(OperationResponse operationResponse)
    {
        if (HandleOperationResponseEvent != null)
        {
            HandleOperationResponseEvent(operationResponse);
        }
    }

    protected override void HandleStatusChanged(StatusCode statusCode)
    {
        switch (statusCode)
        {
            case StatusCode.Connect:
                // Once the connection is up, the local uid is sent as parameter 1 with the
                // enter-room operation.
                Dictionary<byte, object> parameters = new Dictionary<byte, object>();
                parameters.Add(1, PlayerData.userinfo.uid);
                this.peer.OpCustom((byte)MatchOperationCode.ONLINE_OPERATION_ENTROOM, parameters, false);
                break;
            case StatusCode.Disconnect:
                break;

            default:
                break;
        }
    }

    protected override void OnStart()
    {
        // Resolves the game window before any event needs it, and registers this service (an
        // IUIKeyBoardEventListner) as the keyboard's network listener.
        gameWindow = HWindowManager.Instance.GetWindow("Canvas_Main_Game") as UIMainGameWindow;
        GameController.Instance.gm.uikeyboard.SetUIkeyNetEvent(this);
    }

    /// <summary>
    /// Handles a normal match end: parameter 1 unpacks into two Settlement entries. If entry 0 is
    /// the local player, Win1 gets its score, a time string built from 1800 minus its time, its
    /// points and the opponent in entry 1. Otherwise Win2 gets the same values with the roles
    /// swapped. The peer is then disconnected.
    /// </summary>
    private void HandleWinEvent(EventData eventData)
    {
        panel_finish = HWindowManager.Instance.GetWindow("Canvas_Online").GetChildPanel("Panel_finish") as UIPanelDuizhanFinish;
        List<Settlement> settlementLists = new List<Settlement>();

        MessageData.CreateMessage((byte[])eventData.Parameters[1]).Pakcet2Object(settlementLists);
        if (settlementLists[0].id == PlayerData.userinfo.uid)
        {
            panel_finish.Win1(settlementLists[0].score, GameUtils.IntToTiemrStr(1800 - settlementLists[0].time), settlementLists[1].name, settlementLists[1].score, settlementLists[0].points, joinPlayerInfo);
        }
        else
        {
            panel_finish.Win2(settlementLists[1].score, GameUtils.IntToTiemrStr(1800 - settlementLists[1].time), settlementLists[0].name, settlementLists[0].score, settlementLists[1].points, joinPlayerInfo);
        }
        Disconnect();
    }

    /// <summary>
    /// Handles an opponent-offline end: same settlement layout as HandleWinEvent, with Win4 when
    /// entry 0 is local and Win3 otherwise, then disconnect.
    /// </summary>
    public void HandleOfflineEvent(EventData eventData)
    {
        panel_finish = HWindowManager.Instance.GetWindow("Canvas_Online").GetChildPanel("Panel_finish") as UIPanelDuizhanFinish;
        List<Settlement> settlementLists = new List<Settlement>();

        MessageData.CreateMessage((byte[])eventData.Parameters[1]).Pakcet2Object(settlementLists);
        if (settlementLists[0].id == PlayerData.userinfo.uid)
        {
            panel_finish.Win4(settlementLists[0].score, GameUtils.IntToTiemrStr(1800 - settlementLists[0].time), settlementLists[1].name,
                settlementLists[1].score, settlementLists[0].points, joinPlayerInfo);
        }
        else
        {
            panel_finish.Win3(settlementLists[1].score, GameUtils.IntToTiemrStr(1800 - settlementLists[1].time), settlementLists[0].name, settlementLists[0].score, settlementLists[1].points, joinPlayerInfo);
        }
        Disconnect();
    }

    /// <summary>
    /// Parameter 1 is the sender's filled count and parameter 4 its player id; e.g. 20 filled of 50
    /// blanks sets the slider to 0.4 and the label to 20/50. A blank count of zero makes the float
    /// division give Infinity or NaN instead of throwing.
    /// </summary>
    private void HandleAsynEvent(EventData eventData)
    {
        int blankCount = GameController.Instance.GetBlankCount();
        int filledCount = (int)eventData.Parameters[1];
        int playerID = (int)eventData.Parameters[4];
        if (playerID == PlayerData.userinfo.uid)
        {
            gameWindow.slider_self.value = (float)filledCount / blankCount;
            gameWindow.slider_net.text_selfprogress.text = "" + filledCount + "/" + blankCount;
        }
        else
        {
            gameWindow.slider_ouhter.value = (float)filledCount / blankCount;
            gameWindow.slider_net.text_outherProgress.text = "" + filledCount + "/" + blankCount;
        }


    }

    /// <summary>
    /// Runs IntervalTiming from the given seconds in steps of 1, showing the truncated value
    /// through IntToTiemrStr; its finish callback does nothing.
    /// </summary>
    private void HandleGameTime(EventData eventData)
    {
        int seconds = (int)eventData.Parameters[1];

        timeCoroutine = StartCoroutine(HTimer.IntervalTiming(seconds, 1, t =>
        {
            gameWindow.slider_net.text_time.text = GameUtils.IntToTiemrStr((int)t);
        }, () =>
        {

        }));
    }

    /// <summary>
    /// Sends the cell index and the value parsed as an int on the sync channel; an empty or
    /// non-numeric value makes int.Parse throw before anything is sent.
    /// </summary>
    private void AysnProgress(int index, string value)
    {
        MessageData messageData = new MessageData();
        messageData.AddInt(index);
        messageData.AddInt(int.Parse(value));
        this.SendMessageData(MatchOperationCode.ONLINE_OPERATION_SYNGROUP, messageData);
        Debug.Log("发送同步操作" + index + " " + value);
    }

    /// <summary>
    /// Sends the same message as AysnProgress, but an empty value goes out as 0; the operation byte
    /// is only logged, not sent.
    /// </summary>
    private void SynOperation(byte operation, int index, string value)
    {
        MessageData messageData = new MessageData();
        messageData.AddInt(index);
        messageData.AddInt(value == string.Empty ? 0 : int.Parse(value));
        this.SendMessageData(MatchOperationCode.ONLINE_OPERATION_SYNGROUP, messageData);

        Debug.Log("发送同步操作" + index + " - " + value + " - " + operation);
    }
    protected override void OnDisconnect()
    {
        base.OnDisconnect();
        // Stops the countdown and the match clock, along with any other coroutine started by this
        // service.
        StopAllCoroutines();
    }
    
    public void OnItemParentClick(UIKey key)
    {
        Debug.Log("使用道具");
        // Item 1 is requested with no parameters.
        if (key.key == "item1")
        {
            this.SendMessageData(MatchOperationCode.ONLINE_PROP_OWN);
            Debug.Log("使用道具1");
        }
        if (key.key == "item2")
        {
            Dictionary<byte, object> parameters = new Dictionary<byte, object>();
            var pos = GameController.Instance.currentSelectItem.index;
            // Encodes the selected cell as x * 9 + y % 9, e.g. (2, 5) gives 23, the form decoded
            // when a mask event arrives. It reads currentSelectItem, so a cell must be selected.
            parameters.Add(1, pos.x * 9 + pos.y % 9);
            this.SendMessageData(MatchOperationCode.ONLINE_SINGLE_PROP_MALIPULATION, parameters);
        }
    }
}

/// <summary>
/// Per-player match result unpacked from finish, offline and abnormal events; the handlers compare
/// id with the local uid to tell the two entries apart.
/// </summary>
public class Settlement
{
    public int id;
    public int score;
    public int time;
    public string name;
    public int points;
    public Settlement()
    {
    }

    /// <summary>
    /// Leaves name at null and points at 0.
    /// </summary>
    public Settlement(int id, int score, int time)
    {
        this.id = id;
        this.score = score;
        this.time = time;
    }
}
