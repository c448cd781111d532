using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The menu panels that talk to the game's server, tried behind login's expiry check.
/// </summary>
public class ServerTests
{
    const string M = "Canvas_Main_New/Panel_Main/";

    static void Tap(string path)
    {
        // Do returns "" when the click succeeds, so any other reply fails the test at the tap
        // itself.
        Assert.Equal("", TestGame.Do("click " + path));
        TestGame.Wait(0.3f);
    }

    static void Type(string path, string text)
    {
        TestGame.Do("type " + path + " " + text);
    }

    static int Count(string text, string what)
    {
        // Regex.Escape makes the parentheses in names such as "UIRankPassItem(Clone)" match
        // literally, so ten rows count as 10.
        return Regex.Matches(text, Regex.Escape(what)).Count;
    }

    static User Me
    {
        // The record is looked up again on every read by the uid the client holds, so it follows
        // the current login.
        get { return TestGame.Server.State.FindUid(PlayerData.userinfo.uid); }
    }

    [Fact]
    public void RenameIsKeptShownInTheRanksAndRefusedAgainWithinFiveMinutes()
    {
        TestGame.Start(true);
        Tap(M + "Button_ChangeName");
        Type(M + "Panel_ChangeName/InputField_Name", "数独高手");
        Tap(M + "Panel_ChangeName/Button_Submit");
        Assert.Contains("textUsername  Text \"数独高手\"", TestGame.Show("Canvas_Main_New/Panel_Main"));
        Tap(M + "Button_Rank");
        Assert.Contains("txt_nickName  Text \"数独高手\"", TestGame.Show("Canvas_Main_New/Panel_Rank/listview"));
        Tap("Canvas_Main_New/Panel_Rank/Button_Back");

        Tap(M + "Button_ChangeName");
        Type(M + "Panel_ChangeName/InputField_Name", "又改名了");
        Tap(M + "Panel_ChangeName/Button_Submit");
        // A second rename within the same test is refused with the five-minute message.
        Assert.Contains("修改失败！5分钟内只能修改一次。", TestGame.Show("Canvas_Dialog"));
        TestGame.Wait(2);
        Tap(M + "Button_Rank");
        // The ranks still show the first name, so the refused rename did not reach the server.
        Assert.Contains("txt_nickName  Text \"数独高手\"", TestGame.Show("Canvas_Main_New/Panel_Rank/listview"));
    }

    [Theory]
    [InlineData("Button_ChangeName", M + "Panel_ChangeName/InputField_Name", M + "Panel_ChangeName/Button_Submit", "王", "昵称长度必须在2~12个字符内")]
    [InlineData("Button_ChangeName", M + "Panel_ChangeName/InputField_Name", M + "Panel_ChangeName/Button_Submit", "傻逼玩家", "昵称不合法！")]
    [InlineData("Button_FeedBack", "Canvas_Main/Panel_FeedBack/input", "Canvas_Main/Panel_FeedBack/submit", "好的", "内容长度必须为3~450个字符")]
    [InlineData("Button_FeedBack", "Canvas_Main/Panel_FeedBack/input", "Canvas_Main/Panel_FeedBack/submit", "fuck this", "内容不合法！")]
    public void RefusedNameOrCommentSaysWhyAndSendsNothing(string open, string input, string submit, string text, string why)
    {
        TestGame.Start(true);
        Tap(M + open);
        Type(input, text);
        Tap(submit);
        Assert.Contains(why, TestGame.Show("Canvas_Dialog"));
        // The menu still shows the default name, and the feedback list lacks the text, so neither
        // refused input took effect.
        Assert.Contains("textUsername  Text \"玩家1\"", TestGame.Show("Canvas_Main_New/Panel_Main"));
        Assert.DoesNotContain(text, TestGame.Show("Canvas_Main/Panel_FeedBack/listview"));
    }

    [Fact]
    public void AvatarChangeShowsOnMainMenuAndProfile()
    {
        TestGame.Start(true);
        // A player the server sends no avatar opens the panel on the default one.
        Me.Avatar = null;
        TestGame.Restart();
        Tap(M + "Button_Avatar");
        // With no avatar from the server, the preview opens on Avatar/6.
        Assert.Contains("avatarPreview  Image Texture/Avatar/6", TestGame.Show("Canvas_Main_New/Panel_ChangeAvatar"));
        Tap("Canvas_Main_New/Panel_ChangeAvatar/toggleRoot/Toggle_5");
        Assert.Contains("avatarPreview  Image Texture/Avatar/5", TestGame.Show("Canvas_Main_New/Panel_ChangeAvatar"));
        Tap("Canvas_Main_New/Panel_ChangeAvatar/btnChange");
        Assert.Contains("头像修改成功", TestGame.Show("Canvas_Dialog"));
        Assert.Contains("imgUserAvatar  Image Texture/Avatar/5", TestGame.Show("Canvas_Main_New/Panel_Main"));
        Tap("Canvas_Main_New/Panel_ChangeAvatar/Button_Back");
        Tap(M + "Button_Profile");
        string profile = TestGame.Show("Canvas_Main_New/Panel_Z");
        Assert.Contains("imgAvatar  Image Texture/Avatar/5", profile);
        Assert.Contains("textName  Text \"玩家1\"", profile);
        // Gold reads 100 in the profile at this point.
        Assert.Contains("textGlod  Text \"100\"", profile);
    }

    [Fact]
    public void MailOpensPaysItsGoldOnceAndDeletes()
    {
        const string P = "Canvas_Main_New/Panel_Email/";
        TestGame.Start(true);
        Tap(M + "Button_Mail");
        // The new player's single mail shows 30 days left.
        Assert.Contains("textEmailTime  Text \"剩余30天\"", TestGame.Show(P + "uilistEmial"));
        Tap(P + "uilistEmial/content/UIEmailItem(Clone)");
        Assert.Contains("Text_count  Text \"+50\"", TestGame.Show(P + "emailContent"));
        Tap(P + "emailContent/buttonReceive");
        Assert.Contains("领取金币成功！金币+50", TestGame.Show("Canvas_Tips"));
        // Receiving the gold removes the item from the open list.
        Assert.Null(GameObject.Find(P + "uilistEmial/content/UIEmailItem(Clone)"));

        Tap(P + "Button_Back");
        Tap(M + "Button_Mail");
        // When the list is opened again the mail is back but without a receive button, so the gold
        // can be taken only once.
        Tap(P + "uilistEmial/content/UIEmailItem(Clone)");
        string mail = TestGame.Show(P + "emailContent");
        Assert.DoesNotContain("buttonReceive", mail);
        Assert.Contains("Text_MailContent  Text \"欢迎你，玩家1！送上50金币，祝你玩得开心。\"", mail);
        Tap(P + "emailContent/buttonDeleteEmail");
        Tap(P + "Button_Back");
        Tap(M + "Button_Mail");
        Assert.Contains("dontMail  Text \"暂无邮件\"", TestGame.Show(P));
        TestGame.Restart();
        // After a restart the menu shows 150: the 100 at the start plus the mail's 50, as kept by
        // the server.
        Assert.Contains("textGoldCount  Text \"150\"", TestGame.Show("Canvas_Main_New/Panel_Main"));
    }

    [Fact]
    public void FeedbackPostsAndListsAndItsBackLeavesTheMenu()
    {
        const string F = "Canvas_Main/Panel_FeedBack/";
        TestGame.Start(true);
        Tap(M + "Button_FeedBack");
        Assert.Contains("(本条消息为系统自动提示)", TestGame.Show(F));
        Type(F + "input", "数独真好玩");
        Tap(F + "submit");
        // A successful post empties the input field.
        Assert.Contains("input  InputField \"\"", TestGame.Show(F));
        Tap(F + "Button_Back");
        // Back from feedback closes the whole Canvas_Main, leaving the main menu panel in view.
        Assert.StartsWith("no active object", TestGame.Show("Canvas_Main"));
        Assert.Contains("Button_FeedBack", TestGame.Show("Canvas_Main_New/Panel_Main"));
        Tap(M + "Button_FeedBack");
        string list = TestGame.Show(F + "listview");
        Assert.Contains("Text_username  Text \"玩家1\"", list);
        Assert.Contains("Text_Content  Text \"数独真好玩\"", list);
    }

    /// <summary>
    /// 24 players ahead of me in every ranking, so I am 25th: on page 3.
    /// </summary>
    static void TwentyFourBetterPlayers()
    {
        // Each of the 24 passes level 1 of type 0, records an hourly time of 60 + i seconds (60 to
        // 83) and wins one duel, while the player has none of these.
        ServerState s = TestGame.Server.State;
        for (int i = 0; i < 24; i++)
        {
            User u = s.UserByDevice("other" + i);
            u.Passed[0] = new HashSet<int> { 1 };
            s.RecordHourly(u.Uid, 0, 1, 60 + i);
            s.RecordDuel(u.Uid, true, GameServer.WinPoints);
        }
    }

    [Theory]
    [InlineData("Toggle_GuoGuan")]
    [InlineData("Toggle_Zhengdian")]
    [InlineData("Toggle_Duizhan")]
    public void RankTabListsRefreshesLoadsMoreAndFindsMyRow(string tab)
    {
        const string R = "Canvas_Main_New/Panel_Rank/";
        TestGame.Start(true);
        TwentyFourBetterPlayers();
        Tap(M + "Button_Rank");
        Tap(R + "toggleRootRank/" + tab);
        // The first page holds 10 rows.
        Assert.Equal(10, Count(TestGame.Show(R + "listview"), "UIRankPassItem(Clone)"));

        // Dragging up by 5000 pulls past the end and loads the next page: 20 rows.
        TestGame.Do("drag " + R + "listview -5000");
        TestGame.Wait(0.3f);
        Assert.Equal(20, Count(TestGame.Show(R + "listview"), "UIRankPassItem(Clone)"));

        // Renaming uid 2 on the server shows only if the pull-down refresh below fetches the list
        // again; the refresh also drops back to 10 rows.
        TestGame.Server.State.FindUid(2).Name = "新名字";
        TestGame.Do("drag " + R + "listview 5000");
        TestGame.Wait(0.3f);
        string list = TestGame.Show(R + "listview");
        Assert.Equal(10, Count(list, "UIRankPassItem(Clone)"));
        Assert.Contains("txt_nickName  Text \"新名字\"", list);

        Tap(R + "btn_bottom_mineRank");
        list = TestGame.Show(R + "listview");
        // With 10 rows a page, rank 25 falls on page 3, which holds ranks 21 to 25: five rows, the
        // player's row at [4].
        Assert.Equal(5, Count(list, "UIRankPassItem(Clone)"));
        // The player's row uses the rank_item_mine image, and its txt_rank text comes four lines
        // later in the dump.
        Assert.Matches("\\[4\\]  Image Texture/rank_item_mine\\n(.*\\n){4}.*txt_rank  Text \"第25名\"", list);
        Assert.Contains("text_bottom_rank  Text \"第25名\"", TestGame.Show("Canvas_Main_New/Panel_Rank"));
        // My rank's page is the last: its "more" footer is hidden and pulling on is no error.
        Assert.DoesNotContain("Exception", TestGame.Printed(() => TestGame.Do("drag " + R + "listview -5000")));
        // Another tab has more pages: its footer shows again.
        TestGame.Wait(0.3f);
        Tap(R + "toggleRootRank/Toggle_GuoGuan");
        // The bottom footer showing means the GuoGuan tab still has more pages to load.
        Assert.True(TestGame.Shown(R + "listview/content/bottom"));
    }

    [Fact]
    public void DuelRankPanelPullsToRefreshAndLoadsMore()
    {
        const string L = "Canvas_Online/Panel_RankPass/listview";
        TestGame.Start(true);
        TwentyFourBetterPlayers();
        Tap(M + "Button_Duizhan");
        TestGame.Do("drag " + L + " 5000");
        TestGame.Wait(0.3f);
        // The pull-down refresh loads the first 10 duel rows.
        Assert.Equal(10, Count(TestGame.Show(L), "UIRankPassItem(Clone)"));
        TestGame.Do("drag " + L + " -5000");
        TestGame.Wait(0.3f);
        Assert.Equal(20, Count(TestGame.Show(L), "UIRankPassItem(Clone)"));
        TestGame.Do("drag " + L + " -5000");
        TestGame.Wait(0.3f);
        // The third page adds the last 5: the 24 other players plus the player.
        Assert.Equal(25, Count(TestGame.Show(L), "UIRankPassItem(Clone)"));
        // After the last page the "more" footer is hidden; pulling on is no error.
        Assert.DoesNotContain("Exception", TestGame.Printed(() => TestGame.Do("drag " + L + " -5000")));
    }

    [Fact]
    public void RankRewardShowsMyDuelRankAndItsGold()
    {
        TestGame.Start(true);
        Tap(M + "Button_RankReward");
        // Before any duel result the player's row reads 未上榜.
        Assert.Contains("Text  Text \"未上榜\"", TestGame.Show("Canvas_Main_New/Panel_RankReward/Item_0"));
        Tap("Canvas_Main_New/Panel_RankReward/Button_Back");
        // After one recorded duel win, the same row shows 300 in its second text.
        TestGame.Server.State.RecordDuel(PlayerData.userinfo.uid, true, GameServer.WinPoints);
        Tap(M + "Button_RankReward");
        Assert.Contains("Text (1)  Text \"300\"", TestGame.Show("Canvas_Main_New/Panel_RankReward/Item_0"));
    }

    [Fact]
    public void HourlyListListsATypeAndPages()
    {
        const string H = "Canvas_Main/Panel_zhngdianlist/";
        TestGame.Start(true);
        // A new user records level 1 of type 2 in 75 seconds, shown as 01:15.
        TestGame.Server.State.RecordHourly(TestGame.Server.State.UserByDevice("other").Uid, 2, 1, 75);
        Tap(M + "Button_ZhengdianList_2");
        string list = TestGame.Show("Canvas_Main/Panel_zhngdianlist");
        Assert.Contains("text_title  Text \"初级\"", list);
        Assert.Equal(10, Count(list, "UIZhengdianItem(Clone)"));
        // Row #1 is updated at 00:00, and the pattern checks its success count and first-place
        // name and time in dump order.
        Assert.Matches("txt_levelID  Text \"#1   00:00更新\"\\n.*Text \"1人挑战成功\"[^#]*Text_Name  Text \"玩家2\"\\n.*Text_Time  Text \"01:15\"", list);

        TestGame.Do("drag " + H + "listview -5000");
        TestGame.Wait(0.3f);
        list = TestGame.Show(H + "listview");
        Assert.Equal(20, Count(list, "UIZhengdianItem(Clone)"));
        // Rows step an hour apart, #n updating at (n - 1):00, so row #20 reads 19:00.
        Assert.Contains("Text \"#20   19:00更新\"", list);

        // A page that fails on the network comes with the next pull.
        TestGame.Server.Stop();
        // This pull fails while the server is down; the pull after restarting must bring row #21,
        // so the failed page is not skipped.
        TestGame.Do("drag " + H + "listview -5000");
        TestGame.Wait(0.3f);
        TestGame.Server.Start();
        TestGame.Do("drag " + H + "listview -5000");
        TestGame.Wait(0.3f);
        Assert.Contains("Text \"#21   20:00更新\"", TestGame.Show(H + "listview"));

        // A row whose ranking runs past its four slots fills them all.
        UIZhengdianItem row = TestGame.Find<UIZhengdianItem>(H + "listview/content/UIZhengdianItem(Clone)[0]");
        // Five ranks go into a row that has four slots, with times 01:00 to 01:04.
        Intlevel2 five = new Intlevel2 { intlevel = new Intlevel(), state = "0" };
        for (int i = 0; i < 5; i++)
        {
            five.list.Add(new IntlevelRank { index = i, nikename = "玩家" + i, time = "01:0" + i });
        }
        row.SetInfo(five, 2);
        // The fourth slot, ranks[3], shows the entry with index 3, 01:03.
        Assert.Equal("01:03", row.ranks[3].transform.Find("Text_Time").GetComponent<Text>().text);
    }

    [Fact]
    public void HourlyRowStartsItsLevelWhoseTimeThenShowsInTheList()
    {
        const string H = "Canvas_Main/Panel_zhngdianlist/";
        TestGame.Start(true);
        Tap(M + "Button_ZhengdianList_0");
        // Row [4] is level #5; entering one digit and leaving through the menu leaves it half
        // done.
        Tap(H + "listview/content/UIZhengdianItem(Clone)[4]/btn_start");
        UISelectItem blank = GameController.Instance.GetEmptySelectItem();
        TestGame.Enter(blank.index.x, blank.index.y, 1);
        Tap("Canvas_Main_Game/Top/Button_Menu");

        // Row #3 opens its own map, not the save of row #5 left half done.
        Tap(M + "Button_ZhengdianList_0");
        Tap(H + "listview/content/UIZhengdianItem(Clone)[2]/btn_start");
        // Starting row #3 closes the list canvas and opens a 4x4 board.
        Assert.StartsWith("no active object", TestGame.Show("Canvas_Main"));
        Assert.Contains("Board_4x4", TestGame.Show("Canvas_Main_Game/Center"));
        // The map must be the one CreateRandomMap builds from row #3's level code for type 0, not
        // the half-done save of row #5.
        Assert.Equal(GameCore.Instance.CreateRandomMap(ServerState.LevelCode(0, 3), 0), GameMain.Instance.zhengdianMap);
        // Three seconds pass before solving, and the list pattern then allows any time from 00:03
        // to 00:09.
        TestGame.Wait(3);
        TestGame.SolveBoard();
        Assert.Contains("Text \"整点挑战\"", TestGame.Show("Canvas_Main_Game/Panel_Accounts"));
        Tap("Canvas_Main_Game/Panel_Accounts/Button_Back");

        Tap(M + "Button_ZhengdianList_0");
        // Row #3 now counts one success, and the player's own result shows under 我的成绩.
        Assert.Matches("Text \"#3 [^\\n]*\\n.*Text \"1人挑战成功\"\\n.*Text \"用时:00:0[3-9]\"[^#]*Text_Name  Text \"我的成绩\"", TestGame.Show("Canvas_Main/Panel_zhngdianlist"));
    }

    [Fact]
    public void OnlineSearchRefusesAMissingLevelAndStartsAFoundOne()
    {
        const string S = "Canvas_Main_New/Panel_Search/";
        TestGame.Start(true);
        Tap(M + "Button_Search");
        Tap(S + "tr_mode/Toggle_Online");
        // Toggle_2 picks the 9x9 type; level 25 is refused as missing, and level 12 is found.
        Tap(S + "tr_level/Toggle_2");
        Type(S + "input_sort", "25");
        Tap(S + "btn_search");
        Assert.Contains("不存在此关卡！", TestGame.Show("Canvas_Dialog"));

        Type(S + "input_sort", "12");
        Tap(S + "btn_search");
        // GameObject.Find only finds active objects, so null here means the search panel is no
        // longer active.
        Assert.Null(GameObject.Find("Canvas_Main_New/Panel_Search"));
        Assert.Contains("Board_9x9", TestGame.Show("Canvas_Main_Game/Center"));
        // The running level's id equals the server's code for type 2, level 12.
        Assert.Equal(ServerState.LevelCode(2, 12), GameMain.Instance.zhengdianID);
    }

    [Fact]
    public void AdPaysGoldUntilTodaysAdsAreUsedUp()
    {
        TestGame.Start(true);
        for (int i = 1; i <= ServerState.AdsPerDay; i++)
        {
            Tap(M + "Button_AD");
            Assert.Contains("获得20金币", TestGame.Show("Canvas_Tips"));
            // Each ad adds AdGold, so after ad i the gold reads StartGold + AdGold * i.
            Assert.Contains("textGoldCount  Text \"" + (ServerState.StartGold + ServerState.AdGold * i) + "\"", TestGame.Show("Canvas_Main_New/Panel_Main"));
        }
        Tap(M + "Button_AD");
        Assert.Contains("今天的广告次数已用完", TestGame.Show("Canvas_Dialog"));
        // The ad past the daily limit is refused, and gold stays at 160.
        Assert.Contains("textGoldCount  Text \"160\"", TestGame.Show("Canvas_Main_New/Panel_Main"));
    }

    [Fact]
    public void FinishedLevelPaysGoldOnce()
    {
        TestGame.Start(true);
        Tap(M + "Button_StartGame_4_1");
        TestGame.SolveBoard();
        Assert.Contains("Text_Glod  Text \" +5\"", TestGame.Show("Canvas_Main_Game/Panel_Accounts"));
        Tap("Canvas_Main_Game/Panel_Accounts/Button_Back");
        // Solving 4_1 adds 5, so the menu reads 105.
        Assert.Contains("textGoldCount  Text \"105\"", TestGame.Show("Canvas_Main_New/Panel_Main"));

        Tap(M + "Button_Search");
        Type("Canvas_Main_New/Panel_Search/input_sort", "1");
        Tap("Canvas_Main_New/Panel_Search/btn_search");
        TestGame.SolveBoard();
        // Replaying level 1 through search solves it again but pays nothing, and gold stays at
        // 105.
        Assert.Contains("已经通过此关，不再获得金币", TestGame.Show("Canvas_Dialog"));
        TestGame.Wait(2);
        Tap("Canvas_Main_Game/Panel_Accounts/Button_Back");
        Assert.Contains("textGoldCount  Text \"105\"", TestGame.Show("Canvas_Main_New/Panel_Main"));
    }

    [Fact]
    public void PaidHintOn9x9LightsTheRightKeyAndSaysWhenGoldIsShort()
    {
        const string K = "Canvas_Main_Game/Panel_KeyBoard/Keys/";
        TestGame.Start(true);
        Tap(M + "Button_StartGame_9_1");
        UISelectItem item = GameController.Instance.GetEmptySelectItem();
        Tap("Canvas_Main_Game/Center/Board_9x9/Item_" + item.index.x + "_" + item.index.y);
        Tap(K + "Key_Tip(Clone)");
        Assert.Contains("使用提示需要花费金币，是否使用？", TestGame.Show("Canvas_Dialog"));
        Tap("Canvas_Dialog/Dialog/Buttons/Button_Okey(Clone)");
        // The solution digit for the selected cell decides which key the hint lights: answer 7
        // lights Key(Clone)[6].
        int answer = int.Parse(GameController.Instance.GetResultValue(item.index));
        for (int i = 0; i < 9; i++)
        {
            // Only the key for the answer turns black; all the others stay white.
            Assert.Equal(i == answer - 1 ? Color.black : Color.white, TestGame.Find<Image>(K + "Key(Clone)[" + i + "]").color);
        }
        Tap("Canvas_Main_Game/Top/Button_Menu");
        // A confirmed hint costs TipCost from the starting gold.
        Assert.Contains("textGoldCount  Text \"" + (ServerState.StartGold - ServerState.TipCost) + "\"", TestGame.Show("Canvas_Main_New/Panel_Main"));

        // Gold is set one short of the hint price, so the confirmed hint must be refused.
        Me.Gold = ServerState.TipCost - 1;
        Tap(M + "Button_StartGame_9_1");
        item = GameController.Instance.GetEmptySelectItem();
        Tap("Canvas_Main_Game/Center/Board_9x9/Item_" + item.index.x + "_" + item.index.y);
        Tap(K + "Key_Tip(Clone)");
        Tap("Canvas_Dialog/Dialog/Buttons/Button_Okey(Clone)");
        Assert.Contains("金币不足！", TestGame.Show("Canvas_Dialog"));
        // The tip's timer does not close a question asked right after it.
        Tap(K + "Key_Tip(Clone)");
        TestGame.Wait(2);
        Assert.Contains("使用提示需要花费金币，是否使用？", TestGame.Show("Canvas_Dialog"));
    }
}
