/*
 * Drives the game through TestGame's scripted clicks, typing, key presses and waits, then checks
 * scene text dumps, cell components and the GameController, GameMain and PlayerData singletons.
 * The path helpers read the board size from GameController.Instance.mode, so Board, Cell and the
 * tests using them only work once a game is running. StartLevel calls TestGame.Start(true),
 * presses a menu level button and steps through the three guide pages, so every level test depends
 * on the guide appearing at that start. Several tests read back stored progress or the save file
 * written when a half-done game is left through the menu.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Level mode, hourly maps, board and keyboard, marks, undo
/// and redo, save and continue, the guide, the back key.
/// </summary>
public class PlayTests
{
    const string Game = "Canvas_Main_Game";
    /// <summary>
    /// Scene paths are hierarchy names joined by '/', and TestGame.Do takes a verb followed by such
    /// a path.
    /// </summary>
    const string Menu = "Canvas_Main_New/Panel_Main";

    /// <summary>
    /// Each board size has its own board object, so the path follows the running mode: mode 9 gives
    /// "Canvas_Main_Game/Center/Board_9x9".
    /// </summary>
    static string Board()
    {
        int n = GameController.Instance.mode;
        return Game + "/Center/Board_" + n + "x" + n;
    }

    /// <summary>
    /// Cells are named by zero-based index, so Cell(0, 3) on a 4x4 board finds
    /// ".../Board_4x4/Item_0_3".
    /// </summary>
    static UISelectItem Cell(int x, int y)
    {
        return TestGame.Find<UISelectItem>(Board() + "/Item_" + x + "_" + y);
    }

    /// <summary>
    /// The cell chosen is whatever GetEmptySelectItem picks; calling it again after filling a cell
    /// is expected to give a different blank.
    /// </summary>
    static UISelectItem FirstBlank()
    {
        return GameController.Instance.GetEmptySelectItem();
    }

    /// <summary>
    /// Starts a level-mode game from the menu and closes the first game's guide.
    /// </summary>
    static void StartLevel(string key)
    {
        TestGame.Start(true);
        TestGame.Do("click " + Menu + "/Button_StartGame_" + key);
        CloseGuide();
    }

    /// <summary>
    /// The guide opens on every game start until a first game is finished.
    /// </summary>
    static void CloseGuide()
    {
        // All three clicks must land in order: Next on page 1 and page 2, then Close on page 3.
        TestGame.Do("click Canvas_GUIDE/ViewPager/Pages/Page_1/Button_Next");
        TestGame.Do("click Canvas_GUIDE/ViewPager/Pages/Page_2/Button_Next");
        TestGame.Do("click Canvas_GUIDE/ViewPager/Pages/Page_3/Button_Close");
    }

    [Theory]
    [InlineData("row")]
    [InlineData("column")]
    [InlineData("box")]
    public void RepeatedDigitMarksBothCellsAsErrors(string unit)
    {
        StartLevel("4_1");
        var items = GameController.Instance.allItem;
        // The unit picks which cells count as sharing: "row" compares index.x, "column" compares
        // index.y, and anything else (here "box") compares group.
        System.Func<UISelectItem, UISelectItem, bool> same = (a, b) => unit == "row" ? a.index.x == b.index.x : unit == "column" ? a.index.y == b.index.y : a.group == b.group;
        // The given cell must share its unit with at least one fillable cell, otherwise First
        // throws and the next line has nothing to find.
        UISelectItem given = items.First(g => g.selectType == SelectType.Static && items.Any(b => b.selectType == SelectType.Dynamic && same(g, b)));
        UISelectItem blank = items.First(b => b.selectType == SelectType.Dynamic && same(given, b));
        // Putting the given's own value into a blank in the same unit repeats a digit, so both
        // cells should take errorColor.
        TestGame.Enter(blank.index.x, blank.index.y, given.value);
        Assert.Equal(GameController.Instance.errorColor, blank.GetComponent<Image>().color);
        Assert.Equal(GameController.Instance.errorColor, given.GetComponent<Image>().color);
    }

    [Theory]
    [InlineData("4_1", 4)]
    [InlineData("6_1", 6)]
    [InlineData("9_1", 9)]
    public void EachModeStartsItsBoardProgressAndClock(string key, int size)
    {
        StartLevel(key);
        // After two seconds the clock should read [00:02].
        TestGame.Wait(2);
        string game = TestGame.Show(Game);
        Assert.Contains("Board_" + size + "x" + size, game);
        // Indexes are zero-based, so the bottom-right cell of a 9x9 board is Item_8_8.
        Assert.Contains("Item_" + (size - 1) + "_" + (size - 1), game);
        Assert.Contains("Text_Progress  Text \"1/4\"", game);
        Assert.Contains("Text_Time  Text \" [00:02]\"", game);
        // The keyboard has one key per digit, so its last key has index size - 1.
        Assert.Contains("Key(Clone)[" + (size - 1) + "]", game);
    }

    [Fact]
    public void DigitGoesInAndUndoRedoClearWork()
    {
        StartLevel("9_1");
        UISelectItem blank = FirstBlank();
        // The solution string is laid out row by row, nine characters per row.
        string solution = GameMain.Instance.currentLevels[0].result;
        // The cell's offset is x * 9 + y, so cell (2, 5) reads solution[23], and subtracting '0'
        // turns the character into its digit.
        int digit = solution[blank.index.x * 9 + blank.index.y] - '0';
        TestGame.Enter(blank.index.x, blank.index.y, digit);
        Assert.Equal(digit + "", blank.text_value.text);

        TestGame.Do("click " + Game + "/Button_Undo");
        Assert.Equal("", blank.text_value.text);
        TestGame.Do("click " + Game + "/Button_Redo");
        Assert.Equal(digit + "", blank.text_value.text);
        // Clear works on the selected cell, so the cell is clicked first.
        TestGame.Do("click " + Board() + "/Item_" + blank.index.x + "_" + blank.index.y);
        TestGame.Do("click " + Game + "/Button_Clear");
        Assert.Equal("", blank.text_value.text);

        // Undoing a clear gives back the cell's own digit, not the last digit entered elsewhere.
        TestGame.Do("click " + Game + "/Button_Undo");
        // With the digit restored by the undo, GetEmptySelectItem should now return a different
        // cell.
        UISelectItem other = FirstBlank();
        // digit % 9 + 1 always differs from digit and stays in 1..9: 4 gives 5, and 9 gives 1.
        TestGame.Enter(other.index.x, other.index.y, digit % 9 + 1);
        TestGame.Do("click " + Board() + "/Item_" + blank.index.x + "_" + blank.index.y);
        TestGame.Do("click " + Game + "/Button_Clear");
        TestGame.Do("click " + Game + "/Button_Undo");
        Assert.Equal(digit + "", blank.text_value.text);

        // A pencil mark after an undo leaves nothing to redo.
        TestGame.Do("click " + Game + "/Button_Undo");
        TestGame.Do("click " + Game + "/Panel_KeyBoard/Button_Flag");
        TestGame.Do("click " + Game + "/Panel_KeyBoard/Keys/Key(Clone)[2]");
        Assert.False(TestGame.Find<Button>(Game + "/Button_Redo").interactable);
    }

    [Fact]
    public void FlagModePutsPencilMarks()
    {
        StartLevel("9_1");
        UISelectItem blank = FirstBlank();
        TestGame.Do("click " + Board() + "/Item_" + blank.index.x + "_" + blank.index.y);
        TestGame.Do("click " + Game + "/Panel_KeyBoard/Button_Flag");
        // Keys are zero-based, so Key(Clone)[2] stands for 3 and Key(Clone)[6] for 7.
        TestGame.Do("click " + Game + "/Panel_KeyBoard/Keys/Key(Clone)[2]");
        TestGame.Do("click " + Game + "/Panel_KeyBoard/Keys/Key(Clone)[6]");
        // GetFlagValue has nine slots, slot i holding digit i + 1 as text or "" when unmarked.
        Assert.Equal(new[] { "", "", "3", "", "", "", "7", "", "" }, blank.GetFlagValue());
        Assert.Equal("", blank.text_value.text);
        // The second Flag click leaves pencil mode, so the next entry is a real digit.
        TestGame.Do("click " + Game + "/Panel_KeyBoard/Button_Flag");
        TestGame.Enter(blank.index.x, blank.index.y, 5);
        Assert.Equal("5", blank.text_value.text);
        // Entering a real digit must clear every pencil mark in the cell.
        Assert.All(blank.GetFlagValue(), f => Assert.Equal("", f));
    }

    [Fact]
    public void FinishedLevelShowsResultAndUnlocksTheNext()
    {
        StartLevel("4_1");
        // Waiting three seconds before solving lets the result panel show a time of 00:03.
        TestGame.Wait(3);
        TestGame.SolveBoard();
        string result = TestGame.Show(Game + "/Panel_Accounts");
        Assert.Contains("text_progerss  Text \"1/4\"", result);
        Assert.Contains("text_time  Text \"00:03\"", result);
        // Finishing the first level stores "1" under the mode's key.
        Assert.Equal("1", PlayerData.GetUserMate("4_1"));

        TestGame.Do("click " + Game + "/Panel_Accounts/btn_next");
        TestGame.Wait(0.1f);
        Assert.Contains("Text_Progress  Text \"2/4\"", TestGame.Show(Game + "/Top"));
        // On the second level the top bar offers Button_Front but not Button_Next; going back to
        // level 1 brings Button_Next back.
        Assert.NotNull(GameObject.Find(Game + "/Top/Button_Front"));
        Assert.Null(GameObject.Find(Game + "/Top/Button_Next"));
        TestGame.Do("click " + Game + "/Top/Button_Front");
        TestGame.Wait(0.1f);
        Assert.Contains("Text_Progress  Text \"1/4\"", TestGame.Show(Game + "/Top"));
        Assert.NotNull(GameObject.Find(Game + "/Top/Button_Next"));
    }

    [Fact]
    public void ReplayKeepsTheFurthestProgressAndTheLastLevelGoesOnToTheFirstMode()
    {
        TestGame.Start(true);
        PlayerData.PutUserMate("4_1", "3");
        TestGame.Do("click " + Menu + "/Button_Search");
        TestGame.Do("type Canvas_Main_New/Panel_Search/input_sort 1");
        TestGame.Do("click Canvas_Main_New/Panel_Search/btn_search");
        TestGame.SolveBoard();
        Assert.Equal("3", PlayerData.GetUserMate("4_1"));
        TestGame.Do("click " + Game + "/Panel_Accounts/Button_Back");

        // With "3" stored for 9_6, the level solved is the one before 4/4, and btn_next is
        // expected to move into mode 4 rather than stay at 9x9.
        PlayerData.PutUserMate("9_6", "3");
        TestGame.Do("click " + Menu + "/Button_StartGame_9_6");
        TestGame.SolveBoard();
        TestGame.Do("click " + Game + "/Panel_Accounts/btn_next");
        Assert.Equal(4, GameController.Instance.mode);
        Assert.Contains("Text_Progress  Text \"4/4\"", TestGame.Show(Game + "/Top"));
    }

    [Theory]
    [InlineData(0, 4)]
    [InlineData(1, 6)]
    [InlineData(2, 9)]
    public void HourlyMapOfEachTypePlaysToTheEnd(int type, int size)
    {
        TestGame.Start(true);
        TestGame.Do("click " + Menu + "/Button_ZhengDian_" + type);
        // Button_ZhengDian types 0, 1 and 2 open 4x4, 6x6 and 9x9 boards.
        Assert.Equal(size, GameController.Instance.mode);
        TestGame.SolveBoard();
        Assert.Contains("text_progerss  Text \"整点挑战\"", TestGame.Show(Game + "/Panel_Accounts"));
    }

    [Fact]
    public void HourlyHintKeyLightsAtTheFirstPress()
    {
        TestGame.Start(true);
        TestGame.Do("click " + Menu + "/Button_ZhengDian_2");
        UISelectItem blank = FirstBlank();
        TestGame.Do("click " + Board() + "/Item_" + blank.index.x + "_" + blank.index.y);
        TestGame.Do("click " + Game + "/Panel_KeyBoard/Keys/Key_Tip(Clone)");
        Assert.Contains("Key_Tip(Clone)  Image Texture/4", TestGame.Show(Game + "/Panel_KeyBoard/Keys"));
    }

    [Fact]
    public void TestModeFillsLevelsByItself()
    {
        TestGame.Start(true);
        TestGame.Do("click " + Menu + "/Button_TestGame");
        // Test mode runs on its own, so the engine is stepped 0.2 s before the mode and level are
        // read.
        Engine.RunFor(0.2f);
        Assert.Equal(GameMode.Test, GameMain.Instance.gameMode);
        Assert.Equal(1, GameMain.Instance.currentLevel);
    }

    [Fact]
    public void HalfDoneLevelContinuesFromMenuAndUnfinishedList()
    {
        StartLevel("9_1");
        // Four seconds pass before leaving, so the clock saved with the game is 00:04.
        TestGame.Wait(4);
        UISelectItem blank = FirstBlank();
        TestGame.Enter(blank.index.x, blank.index.y, 5);
        TestGame.Do("click " + Game + "/Top/Button_Menu");
        Assert.False(TestGame.Shown(Game));
        GameConfig saved = new GameConfig();
        // The save is read straight from udata.md under AssetPath.filepath and decoded into a
        // fresh GameConfig with Pakcet2Object.
        MessageData.CreateMessage(System.IO.File.ReadAllBytes(System.IO.Path.Combine(AssetPath.filepath, "udata.md"))).Pakcet2Object(saved);
        Assert.Equal("5", saved.dontCompletes[0].currentInfo[0].value);
        Assert.Equal("9_1", saved.dontCompletes[0].gameMode);

        TestGame.Do("click " + Menu + "/btnContinue");
        Assert.Equal("5", Cell(blank.index.x, blank.index.y).text_value.text);
        // No game has been finished yet, so the guide opens again on the continued game.
        CloseGuide();
        TestGame.Wait(1);
        // One more second on top of the saved four reads [00:05], so the time carries over from
        // the save.
        Assert.Contains("Text_Time  Text \" [00:05]\"", TestGame.Show(Game + "/Top"));
        TestGame.Do("click " + Game + "/Top/Button_Menu");

        // btnContinue2 opens the unfinished-games list, which has its own continue and delete
        // buttons per entry.
        TestGame.Do("click " + Menu + "/btnContinue2");
        Assert.Contains("第1关", TestGame.Show("Canvas_Main_New/Panel_wwcdyx"));
        TestGame.Do("click Canvas_Main_New/Panel_wwcdyx/Scroll View/content/Item_DontComplete(Clone)/btn_continue");
        Assert.Equal("5", Cell(blank.index.x, blank.index.y).text_value.text);
        TestGame.Do("click " + Game + "/Top/Button_Menu");

        TestGame.Do("click " + Menu + "/btnContinue2");
        TestGame.Do("click Canvas_Main_New/Panel_wwcdyx/Scroll View/content/Item_DontComplete(Clone)/btn_delete");
        TestGame.Wait(0.1f);
        Assert.Empty(PlayerData.gameConfig.dontCompletes);
        Assert.DoesNotContain("第1关", TestGame.Show("Canvas_Main_New/Panel_wwcdyx"));

        // After the only save is deleted, a restarted game offers neither continue button.
        TestGame.Restart();
        Assert.False(TestGame.Shown(Menu + "/btnContinue"));
        Assert.False(TestGame.Shown(Menu + "/btnContinue2"));
    }

    [Fact]
    public void HalfDoneHourlyMapContinuesWithItsMap()
    {
        TestGame.Start(true);
        TestGame.Do("click " + Menu + "/Button_ZhengDian_2");
        // The hourly board is kept as a map string, which is compared after continuing.
        string map = GameMain.Instance.zhengdianMap;
        UISelectItem blank = FirstBlank();
        TestGame.Enter(blank.index.x, blank.index.y, 5);
        TestGame.Do("click " + Game + "/Top/Button_Menu");
        Assert.False(TestGame.Shown(Game));

        // Started again, the game is in level mode until the save is continued.
        TestGame.Restart();
        TestGame.Do("click " + Menu + "/btnContinue");
        // Continuing must restore this exact map rather than load a new one.
        Assert.Equal(map, GameMain.Instance.zhengdianMap);
        Assert.Equal("5", Cell(blank.index.x, blank.index.y).text_value.text);
        // Button_Next stays hidden for a continued hourly map on both the menu and the list
        // routes.
        Assert.False(TestGame.Shown(Game + "/Top/Button_Next"));

        TestGame.Restart();
        TestGame.Do("click " + Menu + "/btnContinue2");
        TestGame.Do("click Canvas_Main_New/Panel_wwcdyx/Scroll View/content/Item_DontComplete(Clone)/btn_continue");
        Assert.Equal("5", Cell(blank.index.x, blank.index.y).text_value.text);
        Assert.False(TestGame.Shown(Game + "/Top/Button_Next"));
    }

    [Fact]
    public void GuideShowsOnTheFirstGameOnly()
    {
        TestGame.Start(true);
        TestGame.Do("click " + Menu + "/Button_StartGame_4_1");
        // The guide's first page shows on the very first game start.
        Assert.Contains("Page_1", TestGame.Show("Canvas_GUIDE"));
        CloseGuide();
        TestGame.SolveBoard();
        TestGame.Do("click " + Game + "/Panel_Accounts/btn_next");
        // Once one game is finished, starting the next game must not open the guide.
        Assert.False(TestGame.Shown("Canvas_GUIDE"));
    }

    [Fact]
    public void BackKeyPausesAGame()
    {
        StartLevel("4_1");
        TestGame.Wait(2);
        TestGame.Do("key Escape");
        // While paused, three seconds pass and the clock must stay at [00:02].
        TestGame.Wait(3);
        Assert.Contains("Button_Continue", TestGame.Show(Game + "/Panel_Pause"));
        Assert.Contains("[00:02]", TestGame.Show(Game + "/Top"));
        TestGame.Do("click " + Game + "/Panel_Pause/Content/Button_Continue");
        TestGame.Wait(1);
        // After Continue the clock runs again: one more second gives [00:03].
        Assert.Contains("[00:03]", TestGame.Show(Game + "/Top"));
    }

    [Theory]
    [InlineData("2", null)]
    [InlineData("3", "你还没有解锁此关卡！")]
    [InlineData("0", "不存在此关卡！")]
    [InlineData("", "不存在此关卡！")]
    public void LocalSearchStartsAnUnlockedLevelOnly(string number, string refusal)
    {
        TestGame.Start(true);
        // With "1" stored, level 2 opens, level 3 is refused as locked, and 0 or empty input is
        // refused as missing.
        PlayerData.PutUserMate("4_1", "1");
        TestGame.Do("click " + Menu + "/Button_Search");
        TestGame.Do("type Canvas_Main_New/Panel_Search/input_sort " + number);
        TestGame.Do("click Canvas_Main_New/Panel_Search/btn_search");
        if (refusal == null)
        {
            Assert.Contains("Text_Progress  Text \"2/4\"", TestGame.Show(Game + "/Top"));
        }
        else
        {
            Assert.Contains(refusal, TestGame.Show("Canvas_Dialog"));
            Assert.False(TestGame.Shown(Game));
        }
    }

    [Fact]
    public void TaskTimerTicksItsSecondsThenEnds()
    {
        // Ticks are queued in a ConcurrentQueue so callbacks can add values from whatever thread
        // runs them while the test thread reads.
        System.Collections.Concurrent.ConcurrentQueue<float> ticks = new System.Collections.Concurrent.ConcurrentQueue<float>();
        int ends = 0;
        TaskTimer timer = HTimerTask.Instance.InTiming(1000, 0.25f, ticks.Enqueue, () => ends++);
        timer.Start();
        // SpinUntil gives up after 5000 ms, so a timer that never ends fails the assertions
        // instead of hanging the test.
        System.Threading.SpinWait.SpinUntil(() => ends > 0, 5000);
        // Ticks come 0.25 apart until 1: four of them, followed by exactly one end call.
        Assert.Equal(new[] { 0.25f, 0.5f, 0.75f, 1f }, ticks.ToArray());
        Assert.Equal(1, ends);
    }
}
