/*
 * Drives a single-board puzzle session. Awake parses the "numlevel" text asset into LevelInfo
 * records and splits them into per-mode lists. SetGameMode picks the active board, level list,
 * grid size and analytics event for a mode key. StartGame then either resumes an unfinished save
 * through ContinueGame, or fills the board and keyboard and starts a one-step timer. GameOver,
 * hooked to GameController's completion event, stops the timer, shows the result panel, stores
 * progress and posts the result, while SaveLevelProgress writes or removes the unfinished save on
 * leaving. SetGameMode must run before StartGame, since currentBoard, currentLevels and gridnum
 * come from it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

public class GameMain : MonoBehaviour
{

    /// <summary>
    /// Splash canvas; Start hides it once the 2.5 delay passed to HTimer.Timing has run.
    /// </summary>
    public Canvas canvas_splash;

    /// <summary>
    /// Mode key last given to SetGameMode, such as "9_2", "0" or "net". It is also the PlayerData
    /// key for finished counts and unfinished saves.
    /// </summary>
    public string currentMode = string.Empty;

    /// <summary>
    /// Board string of the current ZHENGDIAN game, kept so Restart and GetCurrentLevelProgress can
    /// rebuild it; SetGameMode clears it.
    /// </summary>
    public string zhengdianMap = string.Empty;

    /// <summary>
    /// TIAOZHAN for challenge keys, ZHENGDIAN for "0" to "4", Net for "net". Test is checked but
    /// never set by SetGameMode.
    /// </summary>
    public GameMode gameMode = GameMode.TIAOZHAN;

    /// <summary>
    /// Prepare, Gaming or GameOver; this decides whether SaveLevelProgress writes, removes or
    /// leaves the save.
    /// </summary>
    public GamingStatus currentGameStatus;

    /// <summary>
    /// Every level parsed from "numlevel", in file order. HasLevel searches it, and InitMapData
    /// splits it into the per-mode lists.
    /// </summary>
    private List<LevelInfo> levelinfos = new List<LevelInfo>();

    public ChessBoard4x4 ch4x4;

    /// <summary>
    /// The 6x6 and 9x9 boards use the same component type; SetGameMode enables one of the three and
    /// makes it currentBoard.
    /// </summary>
    public ChessBoard4x4 ch6x6;

    public ChessBoard4x4 ch9x9;

    /// <summary>
    /// Grid size handed to uikeyboard.InitKeyBorad; SetGameMode sets it to 4, 6 or 9.
    /// </summary>
    private int gridnum = 4;

    public UIKeyBoard uikeyboard;

    /// <summary>
    /// Zero-based index into currentLevels; save keys, server data and displayed progress use
    /// currentLevel + 1.
    /// </summary>
    public int currentLevel = 0;

    /// <summary>
    /// Set from StartGame's levelid only when a map is given.
    /// </summary>
    public int zhengdianID;

    /// <summary>
    /// Position of the challenge mode in modeInfo, from 0 for "4_1" to 7 for "9_6", sent to the
    /// server in GameOver. ZHENGDIAN and net keys leave it unchanged.
    /// </summary>
    public int curretModeInt = 0;

    /// <summary>
    /// Challenge mode keys in play order; each position matches the curretModeInt value SetGameMode
    /// assigns.
    /// </summary>
    public string[] modeInfo = new string[] { "4_1",
               "6_1",
               "9_1",
               "9_2",
               "9_3" ,
               "9_4" ,
               "9_5",
               "9_6" };

    private FileIO fio;

    /// <summary>
    /// Per-mode slices of levelinfos filled by InitMapData; level4 and level6 take every difficulty
    /// of their type.
    /// </summary>
    public List<LevelInfo> level6;
    public List<LevelInfo> level4;
    public List<LevelInfo> level9_1;
    public List<LevelInfo> level9_2;
    public List<LevelInfo> level9_3;
    public List<LevelInfo> level9_4;
    public List<LevelInfo> level9_5;
    public List<LevelInfo> level9_6;


    public delegate void OnGameStart(LevelInfo levelInfo);
    /// <summary>
    /// Raised by StartGame with the challenge level just loaded; not raised for ZHENGDIAN or net
    /// games.
    /// </summary>
    public OnGameStart onGameSrart;

    public delegate void OnGameOver(LevelInfo levelInfo);
    /// <summary>
    /// Raised at the end of a challenge GameOver with the finished level.
    /// </summary>
    public OnGameOver onGameOver;

    public static GameMain Instance;



    /// <summary>
    /// Sets Instance and parses all levels here, so both are ready before this object's Start runs.
    /// </summary>
    private void Awake()
    {

        Instance = this;
        fio = new FileIO(AssetPath.filepath);
        InitMapData();

    }



    private void Start()
    {

        StartCoroutine(HTimer.Timing(2.5f, () =>
        {
            canvas_splash.enabled = false;
        }));
        // GameOver runs whenever GameController reports completion; GameController.Instance must
        // already exist at this point.
        GameController.Instance.onGameComplete += GameOver;

    }

    /// <summary>
    /// Returns 1 when num is more than one past the stored finished count, and 0 when the level is
    /// reachable and exists. Otherwise it returns -1: empty num, no stored count, or no such level.
    /// mode must have the form type_difficulty. Example: stored "3" with num "5" gives 4 &lt; 5, so
    /// 1; num "4" with a [9_2_4] level for mode "9_2" gives 0.
    /// </summary>
    public int HasLevel(string mode, string num)
    {

        int result = -1;

        string[] md = mode.Split('_');
        string currentnum = PlayerData.GetUserMate(mode);
        Debug.Log(currentnum + "---" + num);
        if (num == string.Empty || currentnum == string.Empty)
        {
            return result;
        }

        if (int.Parse(currentnum) + 1 < int.Parse(num))
        {
            result = 1; //不显示
            return result;
        }

        LevelInfo level = levelinfos.Find(
            (v1) => v1.leveltype == md[0] && v1.difficulty == md[1] && v1.levelNum == num);

        if (level != null)
        {
            result = 0; //显示

        }

        return result;

    }

    /// <summary>
    /// Level list of the current challenge mode; ZHENGDIAN keys leave the previous list in place.
    /// </summary>
    public List<LevelInfo> currentLevels;

    /// <summary>
    /// Each line has the form "[type_difficulty_number]exam-result". For "[9_2_5]A-B", the id
    /// "[9_2_5]" yields type "9", difficulty "2" and number "5", and the rest splits on '-' into
    /// exam "A" and result "B".
    /// </summary>
    public void InitMapData()
    {

        string numlevel = AssetManager.Instance.LoadText("numlevel");
        if (numlevel != string.Empty)
        {

            string[] levels = numlevel.Split('\n');

            for (int i = 0; i < levels.Length; i++)
            {
                // Lines of two characters or fewer, such as blank lines, are skipped.
                if (levels[i].Length <= 2)
                {
                    continue;
                }

                LevelInfo info = new LevelInfo();
                //关卡ID-题目-结果
                string txtcontent = levels[i];

                //获取id:[]里面的
                string id = levels[i].Substring(0, levels[i].IndexOf(']') + 1);
                string[] ids = id.Replace("[", string.Empty).Replace("]", string.Empty).Split('_');
                info.leveltype = ids[0];
                info.difficulty = ids[1];
                info.levelNum = ids[2];

                //去掉id
                txtcontent = txtcontent.Remove(0, levels[i].IndexOf(']') + 1);

                // Only the first two '-'-separated parts are used; a line without '-' throws at
                // content[1].
                string[] content = txtcontent.Split('-');
                info.exam = content[0];
                info.result = content[1];
                levelinfos.Add(info);

            }
        }



        // These run even when the asset is empty, leaving every list empty.
        level4 = levelinfos.FindAll((v1) => v1.leveltype == "4");
        level6 = levelinfos.FindAll((v1) => v1.leveltype == "6");
        level9_1 = levelinfos.FindAll((v1) => v1.leveltype == "9" && v1.difficulty == "1");
        level9_2 = levelinfos.FindAll((v1) => v1.leveltype == "9" && v1.difficulty == "2");
        level9_3 = levelinfos.FindAll((v1) => v1.leveltype == "9" && v1.difficulty == "3");
        level9_4 = levelinfos.FindAll((v1) => v1.leveltype == "9" && v1.difficulty == "4");
        level9_5 = levelinfos.FindAll((v1) => v1.leveltype == "9" && v1.difficulty == "5");
        level9_6 = levelinfos.FindAll((v1) => v1.leveltype == "9" && v1.difficulty == "6");

    }

    /// <summary>
    /// Starts at the level after the stored finished count: stored "3" makes currentLevel 3, the
    /// fourth entry of the list. Keys "4_1" to "9_6" are challenge modes, each with its own list.
    /// Keys "0" to "4" are ZHENGDIAN modes that only pick a board, and "net" is the network mode.
    /// Any other key changes no board and keeps the previous gameMode.
    /// </summary>
    public void SetGameMode(string mode)
    {
        currentLevel = 0;
        zhengdianMap = string.Empty;
        currentMode = mode;


        string hasFinish = PlayerData.GetUserMate(mode);
        (HWindowManager.Instance.GetWindow("Canvas_Main_Game") as UIMainGameWindow).slider_net.gameObject.SetActive(false);
        (HWindowManager.Instance.GetWindow("Canvas_Main_Game") as UIMainGameWindow).top.SetActive(true);


        if (hasFinish != string.Empty)
        {
            currentLevel = int.Parse(hasFinish);
        }

        switch (mode)
        {
            case "4_1":

                ch4x4.gameObject.SetActive(true);
                ch6x6.gameObject.SetActive(false);
                ch9x9.gameObject.SetActive(false);


                currentBoard = ch4x4;
                currentLevels = level4;
                gridnum = 4;
                curretModeInt = 0;


                gameMode = GameMode.TIAOZHAN;
                break;
            case "6_1":
                ch4x4.gameObject.SetActive(false);
                ch6x6.gameObject.SetActive(true);
                ch9x9.gameObject.SetActive(false);
                currentBoard = ch6x6;
                currentLevels = level6;
                gridnum = 6;
                curretModeInt = 1;
                gameMode = GameMode.TIAOZHAN;
                break;
            case "9_1":
                ch4x4.gameObject.SetActive(false);
                ch6x6.gameObject.SetActive(false);
                ch9x9.gameObject.SetActive(true);
                currentBoard = ch9x9;
                currentLevels = level9_1;
                gridnum = 9;
                curretModeInt = 2;
                gameMode = GameMode.TIAOZHAN;
                break;
            case "9_2":
                ch4x4.gameObject.SetActive(false);
                ch6x6.gameObject.SetActive(false);
                ch9x9.gameObject.SetActive(true);
                currentBoard = ch9x9;
                currentLevels = level9_2;
                gridnum = 9;
                curretModeInt = 3;
                gameMode = GameMode.TIAOZHAN;
                break;
            case "9_3":
                ch4x4.gameObject.SetActive(false);
                ch6x6.gameObject.SetActive(false);
                ch9x9.gameObject.SetActive(true);
                currentBoard = ch9x9;
                currentLevels = level9_3;
                gridnum = 9;
                curretModeInt = 4;
                gameMode = GameMode.TIAOZHAN;
                break;
            case "9_4":
                ch4x4.gameObject.SetActive(false);
                ch6x6.gameObject.SetActive(false);
                ch9x9.gameObject.SetActive(true);
                currentBoard = ch9x9;
                currentLevels = level9_4;
                gridnum = 9;
                curretModeInt = 5;
                gameMode = GameMode.TIAOZHAN;
                break;
            case "9_5":
                ch4x4.gameObject.SetActive(false);
                ch6x6.gameObject.SetActive(false);
                ch9x9.gameObject.SetActive(true);
                currentBoard = ch9x9;
                currentLevels = level9_5;
                gridnum = 9;
                curretModeInt = 6;
                gameMode = GameMode.TIAOZHAN;
                break;
            case "9_6":
                ch4x4.gameObject.SetActive(false);
                ch6x6.gameObject.SetActive(false);
                ch9x9.gameObject.SetActive(true);
                currentBoard = ch9x9;
                currentLevels = level9_6;
                gridnum = 9;
                curretModeInt = 7;
                gameMode = GameMode.TIAOZHAN;
                break;


            case "0":
                gameMode = GameMode.ZHENGDIAN;
                ch4x4.gameObject.SetActive(true);
                ch6x6.gameObject.SetActive(false);
                ch9x9.gameObject.SetActive(false);
                currentBoard = ch4x4;
                gridnum = 4;
                break;
            case "1":
                gameMode = GameMode.ZHENGDIAN;
                ch4x4.gameObject.SetActive(false);
                ch6x6.gameObject.SetActive(true);
                ch9x9.gameObject.SetActive(false);
                currentBoard = ch6x6;
                gridnum = 6;
                break;
            case "2":
                gameMode = GameMode.ZHENGDIAN;
                ch4x4.gameObject.SetActive(false);
                ch6x6.gameObject.SetActive(false);
                ch9x9.gameObject.SetActive(true);
                currentBoard = ch9x9;
                gridnum = 9;
                break;
            case "3":
                gameMode = GameMode.ZHENGDIAN;
                ch4x4.gameObject.SetActive(false);
                ch6x6.gameObject.SetActive(false);
                ch9x9.gameObject.SetActive(true);
                currentBoard = ch9x9;
                gridnum = 9;
                break;
            case "4":
                gameMode = GameMode.ZHENGDIAN;
                ch4x4.gameObject.SetActive(false);
                ch6x6.gameObject.SetActive(false);
                ch9x9.gameObject.SetActive(true);
                currentBoard = ch9x9;
                gridnum = 9;
                break;

            case "net":

                gameMode = GameMode.Net;
                ch4x4.gameObject.SetActive(false);
                ch6x6.gameObject.SetActive(false);
                ch9x9.gameObject.SetActive(true);
                currentBoard = ch9x9;
                gridnum = 9;
                (HWindowManager.Instance.GetWindow("Canvas_Main_Game") as UIMainGameWindow).slider_net.gameObject.SetActive(true);
                (HWindowManager.Instance.GetWindow("Canvas_Main_Game") as UIMainGameWindow).top.SetActive(false);
                break;

        }

        // When every level is finished, the stored count equals the list size, so the index is
        // pulled back once to the last level: a count of 20 with 20 levels gives 19. The
        // mode.Length > 1 test excludes the single-digit ZHENGDIAN keys.
        if (gameMode != GameMode.Net && mode.Length > 1 && currentLevel >= currentLevels.Count)
        {
            currentLevel--;
        }

        // Opens the analytics event that SaveLevelProgress ends when ispause is false.
        switch (gameMode)
        {
            case GameMode.TIAOZHAN:
                CocoSdk.Instance.OnEventBegin("event_onGuoguan");
                break;
            case GameMode.ZHENGDIAN:
                CocoSdk.Instance.OnEventBegin("event_onZhengdian");
                break;
            case GameMode.Net:
                CocoSdk.Instance.OnEventBegin("event_onDuizhan");
                break;
        }

    }


    /// <summary>
    /// Replays the current game from zero time. iscontinue true skips the unfinished save.
    /// zhengdianMap is empty in challenge modes, so there this reloads currentLevels[currentLevel].
    /// </summary>
    public void Restart()
    {
        StartGame(0, true, zhengdianMap, currentLevel);
    }

    /// <summary>
    /// Starts the current level, or the given map.
    /// </summary>
    /// <param name="time">Elapsed time to start counting from.</param>
    /// <param name="iscontinue">If set to <c>true</c>, no unfinished save is looked up.</param>
    /// <param name="map">Map to play; empty for the current level.</param>
    /// <param name="levelid">Level index, or -1 for the current level.</param>
    public void StartGame(int time = 0, bool iscontinue = false, string map = "", int levelid = -1)
    {


        if (!iscontinue)
        {
            // The save key is the mode plus the 1-based level number (the hourly level's nid in
            // ZHENGDIAN), the same key SaveLevelProgress removes on GameOver.
            DontComplete dcInfo = PlayerData.GetDontCompleteLevel(currentMode, (gameMode == GameMode.ZHENGDIAN ? PlayerData.intlevel.nid : currentLevel + 1) + string.Empty);
            if (dcInfo != null)
            {
                ContinueGame(dcInfo);
                return;
            }
        }


        // Clears the controller and stops every coroutine on this behaviour, including the
        // previous timer, before the board is filled again.
        GameController.Instance.Clear();
        gameTime = time;
        StopAllCoroutines();


        // Net games get the given map and the keyboard but no timer.
        if (gameMode == GameMode.Net)
        {
            //网络模式
            currentBoard.InitBoard(map);
            uikeyboard.InitKeyBorad(gridnum);
            currentGameStatus = GamingStatus.Prepare;

            return;

        }

        if (map == string.Empty)
        {
            //通关模式
            currentLevel = (levelid == -1 ? currentLevel : levelid);


            // currentLevel must be a valid index here. The board is filled from the level's exam
            // string, and the progress text then reads, for example, "4/20" for index 3 of 20.
            currentBoard.InitBoard(currentLevels[currentLevel].exam);

            (HWindowManager.Instance.GetWindow("Canvas_Main_Game") as UIMainGameWindow).text_progress.text = (currentLevel + 1) + "/" + currentLevels.Count;

            if (onGameSrart != null)
            {
                onGameSrart(currentLevels[currentLevel]);
            }

        }
        else
        {

            //整点模式
            zhengdianID = levelid;
            (HWindowManager.Instance.GetWindow("Canvas_Main_Game") as UIMainGameWindow).text_progress.text = string.Empty;
            // zhengdianMap keeps this map for Restart and for the save built by
            // GetCurrentLevelProgress.
            currentBoard.InitBoard(map);
            zhengdianMap = map;
        }

        uikeyboard.InitKeyBorad(gridnum);
        // The handle is kept so GameOver can stop only this timer.
        timerCorotine = StartCoroutine(Timing());
        // A new game stays in Prepare until its status is changed to Gaming; in Prepare,
        // SaveLevelProgress writes nothing.
        currentGameStatus = GamingStatus.Prepare;

    }

    /// <summary>
    /// Returns one character of the current challenge level's result as a string: result "ABCD"
    /// with index 2 gives "C". An index outside the string throws.
    /// </summary>
    public string GetCurrentResult(int index)
    {
        return string.Empty + currentLevels[currentLevel].result.ToCharArray()[index];
    }

    /// <summary>
    /// SetGameMode runs first, so the board, level list and grid match the saved mode. StartGame is
    /// then called with iscontinue true, so it does not look up the same save and call back here.
    /// </summary>
    public void ContinueGame(DontComplete dc)
    {
        SetGameMode(dc.gameMode);
        if (gameMode == GameMode.ZHENGDIAN)
        {
            // In ZHENGDIAN the board comes from levelInfo.result and nid from levelNum, the fields
            // GetCurrentLevelProgress fills for that mode.
            StartGame(dc.time, true, dc.levelInfo.result);
            PlayerData.intlevel.nid = int.Parse(dc.levelInfo.levelNum);

            // Each saved step is replayed in order onto the freshly cleared board.
            foreach (OperationStep os in dc.currentInfo)
            {
                GameController.Instance.RegainOperation(os);
            }

        }
        else
        {
            // levelNum is 1-based: a saved "5" becomes index 4.
            currentLevel = int.Parse(dc.levelInfo.levelNum) - 1;
            StartGame(dc.time, true);

            foreach (OperationStep os in dc.currentInfo)
            {
                GameController.Instance.RegainOperation(os);
            }

        }


        // A save with no steps counts as not yet started, so the game stays in Prepare.
        if (dc.currentInfo.Count > 0)
        {
            currentGameStatus = GamingStatus.Gaming;
        }
        else
        {
            currentGameStatus = GamingStatus.Prepare;
        }


    }




    //===============================================================
    //------------最终游戏逻辑

    public void NextLevel()
    {
        // Saving must come first, because both the save and the GameOver removal read
        // currentLevel, which changes next. After a finished level the status is GameOver, so this
        // removes that level's save.
        SaveLevelProgress(false);
        //当前关
        currentLevel++;

        // Example: in "9_6", IndexOf gives 7 and (7 + 1) % 8 gives 0, so play moves to "4_1". A
        // key not in modeInfo gives -1 and also lands on "4_1".
        if (currentLevel >= currentLevels.Count)
        {
            currentLevel = 0;
            // SetGameMode then takes the level from the next mode's stored progress; the last mode
            // goes on to the first.
            SetGameMode(modeInfo[(modeInfo.ToList().IndexOf(currentMode) + 1) % modeInfo.Length]);
        }

        // Called with defaults, StartGame may resume an unfinished save of the new level instead
        // of loading a fresh board.
        StartGame();
        (HWindowManager.Instance.GetWindow("Canvas_Main_Game") as UIMainGameWindow).RefreshFrontANDNextButtonStatus();
    }

    /// <summary>
    /// Precondition: currentLevel is at least 1, because StartGame indexes currentLevels with the
    /// decremented value.
    /// </summary>
    public void FrontLevel()
    {
        SaveLevelProgress(false);
        currentLevel--;

        StartGame();
    }


    /// <summary>
    /// Each tick adds one to gameTime and shows it in brackets through GameUtils.IntToTiemrStr. The
    /// enumerator only runs once it is passed to StartCoroutine.
    /// </summary>
    public IEnumerator Timing()
    {
        return HTimer.IntervalTiming(1, () =>
        {
            gameTime++;
            (HWindowManager.Instance.GetWindow("Canvas_Main_Game") as UIMainGameWindow).text_time.text = " [" + GameUtils.IntToTiemrStr(gameTime) + "]";

        });
    }
    /// <summary>
    /// Counter shown as the game time. StartGame sets its start value, ContinueGame passes the
    /// saved one, and GameOver resets it to 0.
    /// </summary>
    private int gameTime;
    private Coroutine timerCorotine;

    /// <summary>
    /// Net games return with no result handling. Test games go straight to NextLevel, skipping the
    /// result panel and the progress update.
    /// </summary>
    public void GameOver()
    {

        if (gameMode == GameMode.Net)
        {
            return;


        }

        if (gameMode == GameMode.Test)
        {
            NextLevel();
            return;
        }

        // Requires that StartGame started a timer for this game.
        StopCoroutine(timerCorotine);
        (HWindowManager.Instance.GetWindow("Canvas_Main_Game") as UIMainGameWindow).text_time.text = " [00:00]";

        UIPanelLevelFinish upf = HWindowManager.Instance.GetWindow("Canvas_Main_Game").OpenPanel("Panel_Accounts") as UIPanelLevelFinish;

        upf.text_time.text = GameUtils.IntToTiemrStr(gameTime);

        if (gameMode == GameMode.TIAOZHAN)
        {


            upf.text_progerss.text = (currentLevel + 1) + "/" + currentLevels.Count;

            // Stores the 1-based number of this level as the finished count that SetGameMode reads
            // back, unless a replay of an earlier level would lower it.
            string finished = PlayerData.GetUserMate(currentMode);
            PlayerData.PutUserMate(currentMode, System.Math.Max(currentLevel + 1, finished == string.Empty ? 0 : int.Parse(finished)) + string.Empty);


            // Forces a refresh of the Canvas_Main_New window after the count is stored.
            HWindowManager.Instance.GetWindow("Canvas_Main_New").DoRefreshForce();



            // Posts the device id, curretModeInt and the 1-based level number. A non-empty reply
            // is read as an int and shown as " +N" on the panel; an empty reply opens a dialog
            // instead, and errors are ignored.
            BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("levelfinish"), (b) =>
            {
                UIDialog.Instance.Shut();
                if (b.Length > 0)
                {
                    upf.GlodParent.GetComponentInChildren<Text>().text = " +" + MessageData.CreateMessage(b).GetInt();
                }
                else
                {
                    UIDialog.Instance.ShowDialog("已经通过此关，不再获得金币");
                }


            }, (e) =>
            {

            },
 () =>
 {
     MessageData md = new MessageData();
     md.AddString(SystemInfo.deviceUniqueIdentifier);
     md.AddInt(curretModeInt);
     md.AddInt(currentLevel + 1);
     return md;
 });


            if (onGameOver != null)
            {
                onGameOver(currentLevels[currentLevel]);
            }
        }
        else
        {
            //整点过关
            upf.text_progerss.text = "整点挑战";

            // ZHENGDIAN removes its save here by nid; challenge saves are removed later by
            // SaveLevelProgress in the GameOver state.
            PlayerData.RemoveDontCompleteLevel(currentMode, string.Empty + PlayerData.intlevel.nid);

            // Posts device id, gameTime, GameCore.zhengdiaoCode, the mode key parsed as a number,
            // the registration id and nid; the reply and errors are ignored. Parsing requires a
            // digit key such as "0" to "4".
            BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("Wholechalleing"), (b) =>
            {

            }, (e) =>
            {

            },
            () =>
            {
                MessageData md = new MessageData();
                md.AddString(SystemInfo.deviceUniqueIdentifier);
                md.AddInt(gameTime);
                md.AddInt(GameCore.zhengdiaoCode);
                md.AddInt(int.Parse(currentMode));
                md.AddString(PlayerData.GetRegistrationId());
                md.AddInt(PlayerData.intlevel.nid);
                return md;
            });
        }

        gameTime = 0;
        // The GameOver status makes the next SaveLevelProgress remove the save instead of writing
        // one.
        currentGameStatus = GamingStatus.GameOver;

    }

    //====================================================

    private ChessBoard4x4 currentBoard;

    public void ShowKeyBoard()
    {
    }

    public void CloseKeyBoard()
    {
        uikeyboard.Shut();
    }

    /// <summary>
    /// Stopping all coroutines halts the timer, so gameTime stays put until CanclePause starts a
    /// new one.
    /// </summary>
    public void PauseGame()
    {
        StopAllCoroutines();
    }

    public void CanclePause()
    {
        // The guide pauses a first game from inside StartGame, before its timer starts, so the
        // running timer is stopped here or two would count.
        StopAllCoroutines();
        timerCorotine = StartCoroutine(Timing());
    }



    void Update()
    {
    }

    /// <summary>
    /// 获取当前正在游玩的关卡
    /// </summary>
    /// <returns>The current level progress.</returns>
    public DontComplete GetCurrentLevelProgress()
    {
        // For ZHENGDIAN this stores zhengdianMap and nid. For other modes it stores a reference to
        // the current LevelInfo.
        DontComplete dc = new DontComplete();
        dc.gameMode = currentMode;

        if (gameMode == GameMode.ZHENGDIAN)
        {
            dc.levelInfo = new LevelInfo();
            dc.levelInfo.result = zhengdianMap;
            dc.time = gameTime;
            dc.levelInfo.levelNum = PlayerData.intlevel.nid + string.Empty;
            // GetCurrentProgress supplies the steps that ContinueGame later replays through
            // RegainOperation.
            dc.currentInfo = GameController.Instance.GetCurrentProgress();
        }
        else
        {
            dc.levelInfo = currentLevels[currentLevel];
            dc.time = gameTime;
            dc.currentInfo = GameController.Instance.GetCurrentProgress();
        }


        return dc;
    }

    //如果离开就保存现在的进度信息
    public void SaveLevelProgress(bool ispause = false)
    {

        // Net and Test never save. ispause only skips closing the analytics events. In Prepare
        // nothing is written. In Gaming a save is written and isContinue is set to "true". In
        // GameOver the save for currentLevel + 1 (nid in ZHENGDIAN) is removed and isContinue is
        // set to "false".
        if (gameMode == GameMode.Net || gameMode == GameMode.Test)
        {
            return;

        }

        if (!ispause)
        {
            switch (gameMode)
            {
                case GameMode.TIAOZHAN:
                    CocoSdk.Instance.OnEventEnd("event_onGuoguan");
                    break;
                case GameMode.ZHENGDIAN:
                    CocoSdk.Instance.OnEventEnd("event_onZhengdian");
                    break;
            }

        }



        // Prepare writes and removes nothing, so any earlier save for this level stays as it was.
        if (currentGameStatus == GamingStatus.Prepare)
        {
            Debug.LogError("1");

        }
        else if (currentGameStatus == GamingStatus.Gaming)
        {
            //游戏中的关卡有留有记录文件
            PlayerData.DontCompleteLevel(GetCurrentLevelProgress());
            PlayerData.PutUserMate("isContinue", "true");
            PlayerData.PutUserMate("lastLevel" ,string.Empty);
            Debug.LogError("2");
        }
        else if (currentGameStatus == GamingStatus.GameOver)
        {
        //游戏结束的关卡如果没有完成，那么就把游戏进度还原
        PlayerData.RemoveDontCompleteLevel(currentMode, string.Empty + (gameMode == GameMode.ZHENGDIAN ? PlayerData.intlevel.nid : currentLevel + 1));
            PlayerData.PutUserMate("isContinue", "false");
            PlayerData.PutUserMate("lastLevel",string.Empty);
            Debug.LogError("3");
        }




}




    /// <summary>
    /// ispause is false here, so the open analytics event is ended as well as the progress saved.
    /// </summary>
    private void OnApplicationQuit()
{

    SaveLevelProgress(false);

}

/// <summary>
/// ispause is true here, so the analytics event stays open while a game in progress is still saved.
/// </summary>
private void OnApplicationFocus()
{
    SaveLevelProgress(true);
}






}
