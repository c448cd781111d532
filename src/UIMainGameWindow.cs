/*
 * Game screen window that adjusts the top layout for tall screens. In TIAOZHAN mode it shows
 * previous and next level buttons whose visibility follows the current level and the player's
 * finished progress. It also exposes the sliders and duel top panel that the online room service
 * fills.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIMainGameWindow : HWindowBase
{
    public RectTransform rectTop;
    public RectTransform rectCenter;

    public Button btn_menu;
    public Button btn_pause;
    public Button btn_front;
    public Button btn_next;
    public Slider slider_self;
    public Slider slider_ouhter;
    public Text text_progress;
    public Text text_time;
    public GameObject top;

    private int btn_pauseCount = 0;

    public UIPanelDuiZhanTop slider_net;
    protected override void OnCreate()
    {
        base.OnCreate();

        // Tall screens, e.g. 2340/1080 ≈ 2.17, move the top bar down, make it 266 high and shift
        // the center area to match.
        if (((float)Screen.height / Screen.width)>2f)
        {
            this.rectTop.anchoredPosition=new Vector2(0, -133);
            this.rectTop.sizeDelta = new Vector2(rectTop.sizeDelta.x, 266);
            this.rectCenter.anchoredPosition = new Vector2(0, -379);
        }

        this.btn_menu.onClick.AddListener(() =>
        {

        });

        this.btn_pause.onClick.AddListener(() =>
        {
            this.btn_pauseCount++;
        });

        this.btn_front.onClick.AddListener(() =>
        {
            GameMain.Instance.FrontLevel();
            RefreshFrontANDNextButtonStatus();
        });

        this.btn_next.onClick.AddListener(() =>
        {
            GameMain.Instance.NextLevel();
            RefreshFrontANDNextButtonStatus();
        });
    }
    protected override void OnWindowEnable()
    {
        base.OnWindowEnable();

        // The first refresh waits a frame, so it runs after the lines below have set the buttons'
        // default visibility.
        StartCoroutine(HTimer.FrameNext(() =>
       {
           RefreshFrontANDNextButtonStatus();
       }));
        btn_front.gameObject.SetActive(true);
        btn_next.gameObject.SetActive(true);

        if (GameMain.Instance.gameMode != GameMode.TIAOZHAN)
        {
            btn_front.gameObject.SetActive(false);
            btn_next.gameObject.SetActive(false);
            return;
        }
    }

    /// <summary>
    /// The back key opens the pause panel and pauses the game.
    /// </summary>
    public override void Escape()
    {
        OpenPanel("Panel_Pause");
        GameMain.Instance.PauseGame();
    }

    public void RefreshFrontANDNextButtonStatus()
    {
        if (GameMain.Instance.gameMode != GameMode.TIAOZHAN)
        {
            return;
        }
        // Previous is shown from the second level on.
        btn_front.gameObject.SetActive(GameMain.Instance.currentLevel>0);

        String finished=  PlayerData.GetUserMate(GameMain.Instance.currentMode);
        
        // Next is hidden on the last level. Otherwise it shows only up to the level before the
        // stored finished count, e.g. finished 3 shows it at levels 0 to 2. An empty or 0 value
        // becomes -1, which hides it at every level.
        if (GameMain.Instance.currentLevel+1>= GameMain.Instance.currentLevels.Count)
        {
            btn_next.gameObject.SetActive(false);
        }
        else
        {
            btn_next.gameObject.SetActive((GameMain.Instance.currentLevel <= (finished == String.Empty || finished == "0" ? -1 : int.Parse(finished) - 1)));
        }
    }
}
