/*
 * Main menu panel: on creation it adapts the layout to tall screens and wires the rename form, and
 * on every display or refresh it calls updateinfo to pull mail, gold and score data from the
 * server and decide whether the continue buttons appear. The ad flow starts in ShowAD, which asks
 * the server which ad source to use; the YZAD path registers ADreward as the video completion
 * callback, and ADreward posts the claim and adds the granted gold to the label. Server calls go
 * through BerryNetObj.HttpPostBytes with a success callback, an error callback and a payload
 * builder.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPanelMainUI : UIPanel
{
    public RectTransform Top;
    public RectTransform Center;
    public Button btnContinue;
    public Button btnContinue2;
    public GameObject title;
  

    public GameObject changeNamePanel;
    public Text textUsername;
    public Text textGoldCount;
    public Image imgUserAvatar;
	public InputField inputChangeName;
	public Button btnChangeNameSubmit;


    public GameObject mailFlag;


    protected override void OnCreate()
    {
        base.OnCreate();

        // A height-to-width ratio above 2, such as 2340x1080 giving 2.17, moves Top down and
        // shrinks Center.
        if ((float)Screen.height / Screen.width > 2)
        {
            Debug.Log("height:" + Screen.height + "-- width:" + Screen.width);
            Top.anchoredPosition = new Vector2(0,-260);
            Top.sizeDelta = new Vector2(Top.sizeDelta.x, 531.5f);

            Center.sizeDelta = new Vector2(1080, -490);
            Center.anchoredPosition = new Vector2(0, -245);
        }


		btnChangeNameSubmit.onClick.AddListener(()=>{
			
			// The nickname must be 2 to 12 characters and pass the content check; each failure
			// shows a dialog and sends nothing.
			if(inputChangeName.text.Length<2||inputChangeName.text.Length>12){
				UIDialog.Instance.ShowDialog("昵称长度必须在2~12个字符内");
				return;
			}

			if(!GameUtils.StrCheck(inputChangeName.text)){
				UIDialog.Instance.ShowDialog("昵称不合法！");
				return;
			}

			// Server replies with one int; -1 means the rename was refused, and local name updates
			// only on success, to the name that was sent.
			string newName = inputChangeName.text;
			BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("sexname"),(byte[] b)=>{
				int result = MessageData.CreateMessage(b).GetInt();
				if(result==-1){
					UIDialog.Instance.ShowDialog("修改失败！5分钟内只能修改一次。");
				}else{
					changeNamePanel.SetActive(false);
					PlayerData.userinfo.nikename =  newName ;
					textUsername.text = newName;
				}

			},(string e)=>{
				UIDialog.Instance.TipsWarning();
			},()=>{
				// The request body is the device identifier followed by the new name.
				MessageData m = new MessageData();
				m.AddString(SystemInfo.deviceUniqueIdentifier);
				m.AddString(newName);
				return m;
			});

		});


		
		InitAD();

    }
	
	/// <summary>
	/// 初始化广告
	/// </summary>
	private void InitAD(){

    }

    /// <summary>
    /// 展示广告
    /// </summary>
    public void ShowAD()
    {
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("lookAdNum"), (byte[] b) =>
        {
            int status = MessageData.CreateMessage(b).GetInt();
            // The server reply picks the ad source: -1 shows text 15001, 1 goes to ShowYOMOB, 2 to
            // ShowYZAD, and any other value does nothing.
            if (status == -1)
            {
                UIDialog.Instance.ShowDialog(ChartManager.Instance.GetTextByID("15001"));
            }
            else if (status == 1)
            {
                ShowYOMOB();
            }
            else if (status == 2)
            {
                ShowYZAD();
            }
        }, (string e) => {
            UIDialog.Instance.ShowDialog(e);
        },
        () =>
        {
            return SystemInfo.deviceUniqueIdentifier;
        });
    }

    public void ShowYOMOB()
    {

    }
    
    public void ShowYZAD()
    {
        // Assignment replaces any earlier handler, and it is set before ShowVideoAD so that
        // completion calls ADreward.
        YZADHandler.onVideoCompletionEnvet = () =>
        {
            ADreward();
        };

        YZADHandler.ShowVideoAD();
    }

    public void ADreward()
    {

        Dictionary<string, string> eventDict = new Dictionary<string, string>();
        eventDict.Add("type", "1");
        // Reports an analytics event of type "1" before the reward request is sent.
        CocoSdk.Instance.OnEvent("event_AD", false, eventDict);


        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("adManager"), (byte[] b) =>
        {
            int gold = MessageData.CreateMessage(b).GetInt();
            
            if(gold!=-1)
            {
                string content = ChartManager.Instance.GetTextByID("10075");
                // The placeholder in text 10075 is replaced by the gold amount.
                GameUtils.StrReplace(ref content,gold+"");
                UIWindowTips.Instance.ShowTips(content);
                // Adds to the number shown in the label: "120" plus 30 gold becomes "150".
                textGoldCount.text = int.Parse(textGoldCount.text) + gold + "";
            }
            else
            {
                UIDialog.Instance.ShowDialog(ChartManager.Instance.GetTextByID("15001"));
            }
        }, (string e) => {
            UIDialog.Instance.ShowDialog(e);
        },
        () =>
        {
            MessageData m = new MessageData();
            m.AddInt(PlayerData.userinfo.uid);
            m.AddString(SystemInfo.deviceUniqueIdentifier);
            return m;
        });
    }
    public void ShowChangeNamePanel(){
        changeNamePanel.SetActive(true);

    }

    protected override void OnDisplay()
    {
        base.OnDisplay();
        updateinfo();
    }

    public override void Escape()
    {
        // Asks for confirmation; only the confirm action quits, and the cancel action does
        // nothing.
        UIDialog.Instance.ShowDialog("提示","确认要退出游戏吗",()=> {
            Application.Quit();
        },()=> { });
    }

    public override void OnRefersh()
    {
        base.OnRefersh();
        Debug.Log("处理刷新");
        updateinfo();
    }

    private void updateinfo()
    {
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("mailsGlodNotice"), (byte[] b) =>
        {
            MessageData m = MessageData.CreateMessage(b);
            // Values must be read in the order the server writes them: mail count, gold, then the
            // values stored as Scoreguoguan and ScoreZhengdian.
            int mailcount = m.GetInt();
            int glodcount = m.GetInt();
            int guoguanCount = m.GetInt();
            int zhengdianCount = m.GetInt();
            PlayerData.userinfo.glod = glodcount;
            PlayerData.Scoreguoguan = guoguanCount;
            PlayerData.ScoreZhengdian = zhengdianCount;

            textGoldCount.text = "" + glodcount;

            if (mailcount > 0)
            {
                mailFlag.SetActive(true);
            }else
            {
                mailFlag.SetActive(false);
            }

        }, (string e) => {

        }, () => {
            return SystemInfo.deviceUniqueIdentifier;
        });

        string isContinueText = PlayerData.GetUserMate("isContinue");
        // A missing isContinue entry counts as false; otherwise it is parsed as a bool, so "True"
        // shows the continue buttons.
        bool iscontinue = isContinueText == string.Empty ? false : bool.Parse(isContinueText);

        if (iscontinue)
        {
            
            string lastlevel = PlayerData.GetUserMate("lastLevel");
            if (lastlevel != string.Empty)
            {
                Debug.LogError(lastlevel);
                // lastLevel holds a mode and a level joined by '~'; for "3~7" the mode "3" and
                // level 7 build a random map, while a mode longer than one character starts with
                // an empty map string.
                string[] lastLevelinfo = lastlevel.Split('~');
                btnContinue.gameObject.SetActive(true);
                btnContinue2.gameObject.SetActive(true);
                // Removing listeners first keeps one handler on the button across repeated
                // refreshes.
                btnContinue.onClick.RemoveAllListeners();
                btnContinue.onClick.AddListener(() =>
                {
                    windowParent.StartUpWindow("Canvas_Main_Game");
                    GameMain.Instance.SetGameMode(lastLevelinfo[0]);
                    int level = int.Parse(lastLevelinfo[1]);
                    if (lastLevelinfo[0].Length > 1)
                    {
                        GameMain.Instance.StartGame(0, false, string.Empty, level);
                    }
                    else
                    {
                        string map = GameCore.Instance.CreateRandomMap(level, int.Parse(lastLevelinfo[0]));
                        GameMain.Instance.StartGame(0, false, map, level);
                    }



                });

            }
            else
            {
                // Without a lastLevel, the newest entry in dontCompletes is resumed; if the list
                // is empty the buttons keep their current state.
                if (PlayerData.gameConfig.dontCompletes.Count > 0)
                {
                    DontComplete dc = PlayerData.gameConfig.dontCompletes[PlayerData.gameConfig.dontCompletes.Count - 1];
                    btnContinue.gameObject.SetActive(true);
                    btnContinue2.gameObject.SetActive(true);

                    btnContinue.onClick.RemoveAllListeners();
                    btnContinue.onClick.AddListener(() =>
                    {
                        GameMain.Instance.ContinueGame(dc);
                        windowParent.StartUpWindow("Canvas_Main_Game");
                    });
                }
            }
        }
        else
        {
            btnContinue.gameObject.SetActive(false);
            btnContinue2.gameObject.SetActive(false);
        }
        


    }

}
