/*
 * Shows the beginner guide on a game start while the isGuide user flag is unset. Start subscribes
 * to GameMain's start and over events. Showing the window pauses the game, and hiding it resumes
 * play and returns the pager to page 0. Game over sets the flag, which stops later displays.
 */
using UnityEngine;

/// <summary>
/// 新手引导
/// </summary>
public class UIPanelGuide : HWindowBase {
    public RectTransform top;
    public RectTransform center;

    public UIViewPager viewPager;

    void Start() {
        base.OnCreate();
        if ((float)Screen.height / Screen.width > 2f) {
            top.anchoredPosition = new Vector2(0, -148);
            top.sizeDelta = new Vector2(top.sizeDelta.x, 296);
            center.anchoredPosition = new Vector2(0, -90);
        }
        GameMain.Instance.onGameSrart += OnGameStart;
        GameMain.Instance.onGameOver += OnGameOver;
    }

    public void ShowGuide(string msg) {
        Display();
    }

    protected override void OnWindowEnable() {
        base.OnWindowEnable();
        GameMain.Instance.PauseGame();
    }
    protected override void OnWindowDisable() {
        base.OnWindowDisable();
        GameMain.Instance.CanclePause();
        viewPager.Move(0);
    }

    public void OnGameStart(LevelInfo li) {
        string guide = PlayerData.GetUserMate("isGuide");
        // Shown only while the flag is empty and the game mode is not GameMode.Net.
        if (guide == string.Empty && GameMain.Instance.gameMode != GameMode.Net) {
            HWindowManager.Instance.GetWindow("Canvas_GUIDE").Display();
        }
    }

    public void OnGameOver(LevelInfo li) {
        SaveStatus();
    }

    public void SaveStatus() {
        string guide = PlayerData.GetUserMate("isGuide");
        // Writes the flag once; later game overs find it already set.
        if (guide == string.Empty) {
            PlayerData.PutUserMate("isGuide", "true");
        }
    }


    public void OnKeyInput(string key) {

    }

}
