/*
 * Each test drives the game through TestGame: Start brings up a fresh server and loads a scene, Do
 * sends clicks, keys or pushes, Wait advances game time so timers and server replies land, and
 * Show returns a text dump of a UI tree that the asserts search. Start(false) leaves the server's
 * test period closed, so login ends in a dialog, while Start(true) opens it first so login
 * succeeds.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The start, the main menu, login's expiry check, help pages, back key, push, night mode.
/// </summary>
public class StartTests
{
    [Fact]
    public void SplashGivesWayToMainMenuWithGoldAndMailFromServer()
    {
        TestGame.Start(false, "splash");
        Assert.Contains("Image_Splash", TestGame.Show("Canvas_Splash"));
        // Three seconds of game time must cover both the splash and the server's reply that fills
        // the gold count and mail flag.
        TestGame.Wait(3);
        Assert.Null(GameObject.Find("Canvas_Splash"));
        string menu = TestGame.Show("Canvas_Main_New/Panel_Main");
        Assert.Contains("textGoldCount  Text \"100\"", menu);
        Assert.Contains("mailFlag", menu);
    }

    [Fact]
    public void LoginOfAnEndedTestPeriodShowsDialogWhoseOkQuits()
    {
        TestGame.Start();
        Assert.Contains("本次测试已结束", TestGame.Show("Canvas_Dialog"));
        // While the dialog is up, a click on the start button is reported as covered and does
        // nothing, so the dialog's OK is the only way out.
        Assert.Contains("covered by Dialog", TestGame.Do("click Canvas_Main_New/Panel_Main/Button_StartGame_4_1"));
        Assert.False(Engine.QuitRequested);
        TestGame.Do("click Canvas_Dialog/Dialog/Buttons/Button_Okey(Clone)");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void OpenTestPeriodLogsInWithTheServersUser()
    {
        TestGame.Start(true);
        // With the period open, login takes uid 1 and the name shown on the menu from the server.
        Assert.Equal(1, PlayerData.userinfo.uid);
        Assert.Contains("textUsername  Text \"玩家1\"", TestGame.Show("Canvas_Main_New/Panel_Main"));
        // A dump without Text_Content means no dialog message is on screen.
        Assert.DoesNotContain("Text_Content", TestGame.Show("Canvas_Dialog"));
    }

    [Theory]
    [InlineData("Button_About", "关于数独", "游戏目标")]
    [InlineData("Button_Rules", "数独规则", "数独的元素")]
    [InlineData("Button_Skills", "数独技巧", "唯余解法")]
    [InlineData("Button_ZhengdianHelp", "整点挑战说明", "记录你的最好成绩")]
    [InlineData("Button_DuizhanHelp", "对战说明", "胜负判定")]
    public void HelpButtonsOpenTheirPage(string button, string title, string text)
    {
        TestGame.Start(true);
        TestGame.Do("click Canvas_Main_New/Panel_Main/" + button);
        // The short wait lets the page open before it is dumped.
        TestGame.Wait(0.2f);
        string page = TestGame.Show("Canvas_Main_New/Panel_Help");
        Assert.Contains("Text \"" + title + "\"", page);
        Assert.Contains(text, page);
        TestGame.Do("click Canvas_Main_New/Panel_Help/Button_Back");
        // GameObject.Find returns null for inactive objects too, so this holds whether Back hides
        // or removes the panel.
        Assert.Null(GameObject.Find("Canvas_Main_New/Panel_Help"));
    }

    [Fact]
    public void HelpPageOpenedAgainHoldsOnlyItsOwnTexts()
    {
        TestGame.Start(true);
        TestGame.Do("click Canvas_Main_New/Panel_Main/Button_Skills");
        TestGame.Do("click Canvas_Main_New/Panel_Help/Button_Back");
        TestGame.Do("click Canvas_Main_New/Panel_Main/Button_About");
        TestGame.Wait(0.2f);
        // Skills' text must not remain after opening About, so each button's page content is
        // rebuilt rather than added to.
        Assert.DoesNotContain("唯余解法", TestGame.Show("Canvas_Main_New/Panel_Help"));
    }

    [Fact]
    public void BackKeyOnMainMenuAsksToQuit()
    {
        TestGame.Start(true);
        TestGame.Do("key Escape");
        TestGame.Wait(0.1f);
        Assert.Contains("确认要退出游戏吗", TestGame.Show("Canvas_Dialog"));
        TestGame.Do("click Canvas_Dialog/Dialog/Buttons/Button_Cancel(Clone)");
        // Cancel closes the question without quitting and leaves the menu active.
        Assert.False(Engine.QuitRequested);
        Assert.NotNull(GameObject.Find("Canvas_Main_New/Panel_Main"));
    }

    [Fact]
    public void PushShowsItsTextInTipsForFiveSeconds()
    {
        TestGame.Start(true);
        TestGame.Do("push {\"message\":\"你好\"}");
        TestGame.Wait(0.2f);
        Assert.Contains("Text \"你好\"", TestGame.Show("Canvas_Tips"));
        // With the earlier 0.2 seconds, this passes the five-second display time, so the tip image
        // is gone.
        TestGame.Wait(5);
        Assert.Null(GameObject.Find("Canvas_Tips/Image"));
    }

    [Fact]
    public void NightModeTogglesItsMask()
    {
        TestGame.Start(true);
        TestGame.Do("click Canvas_Main_New/Panel_Main/Button_NightMode");
        Assert.NotNull(GameObject.Find("Canvas_Night/Image_NightMask"));
        TestGame.Do("click Canvas_Main_New/Panel_Main/Button_NightMode");
        Assert.Null(GameObject.Find("Canvas_Night/Image_NightMask"));
    }

    [Fact]
    public void CommentButtonCallsThePhone()
    {
        TestGame.Start(true);
        // Printed captures console output during the click, where phone calls appear with a
        // "[phone]" prefix.
        string printed = TestGame.Printed(() => TestGame.Do("click Canvas_Main_New/Panel_Main/Button_Comment"));
        Assert.Contains("[phone] currentActivity.commentApp()", printed);
    }
}
