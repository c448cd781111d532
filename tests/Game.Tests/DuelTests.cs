/*
 * Runs the game's online duel end to end: player A is the game, driven through TestGame by clicks,
 * drags and waits, and player B is a raw Photon client that the test connects to the server's
 * match and room ports. StartDuel takes A from the main menu to a started 81-cell board, and pairs
 * A with B when a B is given. Each test then trades moves, item uses or a surrender. It checks the
 * finish panel, the dialogs, the settlement events B receives and the refreshed win list. Cells
 * are numbered row * 9 + column throughout, so Blanks, BoardMap, Enter and the solved string from
 * TestGame.Solve all index the same way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The online duel. Player A is the game, driven by touch; player B is the test's own
/// Photon client sending what the game's services send.
/// </summary>
public class DuelTests
{
    const int UidA = 1;
    /// <summary>
    /// Every Client adds itself here so that Until can pump all open peers. StartDuel clears the
    /// list first, so peers left over from an earlier test are no longer serviced.
    /// </summary>
    static readonly List<Client> clients = new List<Client>();

    /// <summary>
    /// Records everything B's peer receives. Responses and events are only delivered while
    /// Peer.Service is being called, which Until does on every poll.
    /// </summary>
    sealed class Client : IPhotonPeerListener
    {
        public readonly PhotonPeer Peer;
        public readonly List<OperationResponse> Replies = new List<OperationResponse>();
        public readonly List<EventData> Events = new List<EventData>();
        public bool Connected;

        public Client(int port, string app)
        {
            Peer = new PhotonPeer(this, ConnectionProtocol.Tcp);
            Peer.Connect("127.0.0.1:" + port, app);
            clients.Add(this);
        }

        /// <summary>
        /// Sends one operation whose only parameter is value under key. The true argument asks
        /// Photon to send it reliably.
        /// </summary>
        public void Send(byte code, byte key, object value)
        {
            Peer.OpCustom(code, new Dictionary<byte, object> { [key] = value }, true);
        }

        /// <summary>
        /// Gives the most recent event with that code, or null if none has arrived yet. Tests
        /// therefore wait on a non-null result rather than on a count.
        /// </summary>
        public EventData Event(MatchOperationCode code)
        {
            return Events.LastOrDefault(e => e.Code == (byte)code);
        }

        public void DebugReturn(DebugLevel level, string message) { }
        public void OnOperationResponse(OperationResponse r) { Replies.Add(r); }
        public void OnStatusChanged(StatusCode s) { Connected = s == StatusCode.Connect; }
        public void OnEvent(EventData e) { Events.Add(e); }
    }

    /// <summary>
    /// Polls through Engine.RunUntil, so the game keeps running between checks. Each poll services
    /// every client before testing done, and the test fails if RunUntil returns false within its
    /// limit of 15.
    /// </summary>
    static void Until(Func<bool> done)
    {
        Assert.True(Engine.RunUntil(() =>
        {
            clients.ForEach(c => c.Peer.Service());
            return done();
        }, 15));
    }

    /// <summary>
    /// Builds the byte payload the game's services send. Strings are added as strings and every
    /// other value is cast to int, so passing any other type throws an InvalidCastException.
    /// </summary>
    static byte[] Pack(params object[] values)
    {
        MessageData m = new MessageData();
        foreach (object v in values)
        {
            if (v is string s) m.AddString(s); else m.AddInt((int)v);
        }
        return m.ToDataBytes();
    }

    /// <summary>
    /// Reads parameter 1 of an event as bytes and fills a new T from it through MessageData's
    /// Pakcet2Object.
    /// </summary>
    static T Unpack<T>(EventData e) where T : new()
    {
        T value = new T();
        MessageData.CreateMessage((byte[])e[1]).Pakcet2Object(value);
        return value;
    }

    /// <summary>A opens the duel window and searches; B (if any) searches too and enters the room
    /// as the game would. Returns B's room client (null alone) once A's game has started.</summary>
    static Client StartDuel(User b)
    {
        // Clear the client list before connecting anything new, so Until never services a peer
        // from a previous test.
        clients.Clear();
        TestGame.Do("click Canvas_Main_New/Panel_Main/Button_Duizhan");
        // The match button only works once the online window's own match peer has connected, so
        // the test waits for that before clicking it.
        Until(() => TestGame.Find<UIOnlineServiceWindow>("Canvas_Online").matchService.peer.PeerState == PeerStateValue.Connected);
        TestGame.Do("click Canvas_Online/Panel_RankPass/Button_Match");
        Assert.Contains("Text \"匹配中\"", TestGame.Show("Canvas_Online/Panel_RankPass/Button_Match"));
        Client room = null;
        if (b != null)
        {
            Client match = new Client(GameServer.MatchPort, "SDMatchServer");
            // The match server answers once before anything is sent, so the reply to SearchPlayer
            // is the second response. Its parameter 1 is passed on to Join.
            Until(() => match.Replies.Count == 1);
            match.Send((byte)MatchOperationCode.SearchPlayer, 0, Pack(b.Uid));
            Until(() => match.Replies.Count == 2);
            room = new Client(GameServer.RoomPort, "SDRoomServer");
            Until(() => room.Connected);
            room.Send((byte)MatchOperationCode.ONLINE_OPERATION_ENTROOM, 1, b.Uid);
            Until(() => room.Replies.Count == 1);
            room.Send((byte)MatchOperationCode.Join, 0, Pack(match.Replies[1][1], b.Uid));
        }
        // The duel has started once the players panel is shown and the board holds all 81 cells.
        Until(() => TestGame.Shown("Canvas_Online/Players"));
        Until(() => GameController.Instance.allItem.Count == 81);
        return room;
    }

    static string BoardMap()
    {
        // Concatenates the cell values in row-major order, so index 10 is row 1, column 1. Blank
        // cells appear as 0.
        return string.Concat(GameController.Instance.allItem.OrderBy(i => i.index.x * 9 + i.index.y).Select(i => i.value));
    }

    static List<int> Blanks()
    {
        return GameController.Instance.allItem.Where(i => i.value == 0).Select(i => i.index.x * 9 + i.index.y).OrderBy(i => i).ToList();
    }

    /// <summary>
    /// Splits a cell number into row and column and turns the character into its digit. For
    /// example, cell 40 with '7' enters 7 at row 4, column 4.
    /// </summary>
    static void Enter(int cell, char digit)
    {
        TestGame.Enter(cell / 9, cell % 9, digit - '0');
    }

    static string Result()
    {
        Until(() => TestGame.Shown("Canvas_Online/Panel_finish"));
        Assert.False(TestGame.Shown("Canvas_Main_Game"));
        return TestGame.Show("Canvas_Online/Panel_finish");
    }

    /// <summary>From the result back to the duel panel, whose list, pulled to refresh, shows the wins.</summary>
    static string DuelRanks()
    {
        TestGame.Do("click Canvas_Online/Panel_finish/btn_goon");
        // A 5000-unit drag pulls the list well past its top. The short wait gives it time to
        // refresh and spring back before its contents are read.
        TestGame.Do("drag Canvas_Online/Panel_RankPass/listview 5000");
        TestGame.Wait(0.3f);
        return TestGame.Show("Canvas_Online/Panel_RankPass/listview");
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TwoPlayersArePairedPlayOneMapAndTheFirstToFillTheBoardWins(bool aFinishes)
    {
        TestGame.Start(true);
        User b = TestGame.Server.State.UserByDevice("other-device");
        Client room = StartDuel(b);
        string players = TestGame.Show("Canvas_Online/Players");
        // Splitting the players panel at Image_right separates the left entry, which must be A's
        // name, from the right entry, which must be B's name.
        Assert.Contains("Text_name  Text \"玩家1\"", players.Split("Image_right")[0]);
        Assert.Contains("Text_name  Text \"玩家2\"", players.Split("Image_right")[1]);
        JoinRoomResponse join = Unpack<JoinRoomResponse>(room.Event(MatchOperationCode.ONLINE_OPERATION_JOIN));
        // B's join event lists B first and A second, and its map must equal the board A is shown.
        Assert.Equal(new[] { b.Uid, UidA }, join.playerInfo.Select(i => i.playerID));
        Assert.Equal(join.map, BoardMap());

        // A three-step countdown is shown at the start. It reads 2 after about one second and is
        // gone after about three.
        Assert.Contains("Text \"3\"", TestGame.Show("Canvas_Main_Game/Panel_DuiZhanTop/back_timer"));
        TestGame.Wait(1.05f);
        Assert.Contains("Text \"2\"", TestGame.Show("Canvas_Main_Game/Panel_DuiZhanTop/back_timer"));
        TestGame.Wait(2);
        Assert.False(TestGame.Shown("Canvas_Main_Game/Panel_DuiZhanTop/back_timer"));

        string solution = TestGame.Solve(join.map);
        List<int> blanks = Blanks();
        Enter(blanks[0], solution[blanks[0]]);
        // A correct entry by A must both reach B as a SYNGROUP event and move A's own progress
        // slider.
        Until(() => room.Event(MatchOperationCode.ONLINE_OPERATION_SYNGROUP) != null && TestGame.Find<Slider>("Canvas_Main_Game/Panel_DuiZhanTop/slider_self/slider_self").value > 0);
        Assert.Equal(new object[] { 1, UidA }, new[] { room.Events.Last()[1], room.Events.Last()[4] });
        // One correct cell out of n blanks puts the slider at 1/n. For example, 45 blanks gives
        // about 0.022.
        Assert.Equal(1f / blanks.Count, TestGame.Find<Slider>("Canvas_Main_Game/Panel_DuiZhanTop/slider_self/slider_self").value);
        // B reports a correct digit for the second blank. A should show this as 1 of n on the
        // opponent's progress bar and text.
        room.Send((byte)MatchOperationCode.ONLINE_OPERATION_SYNGROUP, 0, Pack(blanks[1], solution[blanks[1]] - '0'));
        Until(() => TestGame.Find<Slider>("Canvas_Main_Game/Panel_DuiZhanTop/slider_outher/slider_ouhter").value > 0);
        Assert.Contains("Text \"1/" + blanks.Count + "\"", TestGame.Show("Canvas_Main_Game/Panel_DuiZhanTop/text_outherProgress"));

        // Skips the one cell the finishing side has already sent. When A finishes, A enters every
        // remaining blank. When B finishes, B sends every blank except blanks[1], which B has
        // already sent.
        foreach (int cell in blanks.Where(c => c != blanks[aFinishes ? 0 : 1]))
        {
            if (aFinishes)
            {
                Enter(cell, solution[cell]);
            }
            else
            {
                room.Send((byte)MatchOperationCode.ONLINE_OPERATION_SYNGROUP, 0, Pack(cell, solution[cell] - '0'));
            }
        }
        string result = Result();
        // Only the winner sees the win logo. The loser instead sees the other text.
        Assert.Equal(aFinishes, result.Contains("imgWinLogo"));
        Assert.Equal(!aFinishes, result.Contains("再接再厉"));
        Until(() => room.Event(MatchOperationCode.CODE_MATCH_TIEM_ONLINE_FINISH) != null);
        List<Settlement> settlement = Unpack<List<Settlement>>(room.Event(MatchOperationCode.CODE_MATCH_TIEM_ONLINE_FINISH));
        // The first settlement entry names the winner.
        Assert.Equal(aFinishes ? UidA : b.Uid, settlement[0].id);
        // The regex matches the winner's nickname line and then, lazily across any lines in
        // between, the first line that shows one win.
        Assert.Matches("txt_nickName  Text \"玩家" + (aFinishes ? 1 : 2) + "\"\\n(.*\\n)*?.*胜场1", DuelRanks());
    }

    static void UseItem(int n, string tip)
    {
        // Click the tenth key of the keypad, counting from 0, before the item button, then wait
        // for the expected tip when one is given.
        TestGame.Do("click Canvas_Main_Game/Panel_KeyBoard/Keys/Key(Clone)[9]");
        TestGame.Do("click Canvas_Main_Game/Panel_KeyBoard/Items/Key_Item" + n);
        if (tip != null)
        {
            Until(() => TestGame.Show("Canvas_Tips").Contains(tip));
        }
    }

    [Fact]
    public void ItemsCostGoldOnceAreRefusedWhenShortOrUsedAndReachTheOpponent()
    {
        TestGame.Start(true);
        User a = TestGame.Server.State.FindUid(UidA);
        Client room = StartDuel(TestGame.Server.State.UserByDevice("other-device"));
        TestGame.Wait(3.1f);
        int cell = Blanks()[0];
        TestGame.Do("click Canvas_Main_Game/Center/Board_9x9/Item_" + cell / 9 + "_" + cell % 9);
        // Gold is set to exactly one item's price. Once item 1 has been used, item 2 is refused
        // for lack of gold until the gold is set again.
        a.Gold = GameServer.ItemGold;
        UseItem(1, "使用成功！，玩家2被涂抹了");
        Until(() => room.Event(MatchOperationCode.ONLINE_PROP_MALIPULATION) != null);
        UseItem(1, "已经使用过不能再次使用");
        UseItem(2, "金币不足，不能使用");
        a.Gold = GameServer.ItemGold;
        UseItem(2, null);
        // After item 2 is used, the keypad key for the selected cell's solution digit is expected
        // to show a plain black Image. Digit 1 maps to key 0, digit 9 to key 8.
        string key = "Key(Clone)[" + (TestGame.Solve(BoardMap())[cell] - '1') + "]  Image none #000000";
        Until(() => TestGame.Show("Canvas_Main_Game/Panel_KeyBoard/Keys").Contains(key));
        UseItem(2, "已经使用过不能再次使用");

        // B applies an item to A with no parameters. A should show the tip, and the cell named in
        // parameter 1 of B's ONLINE_PROP_OWN_NUM event should show its mask.
        room.Peer.OpCustom((byte)MatchOperationCode.ONLINE_PROP_OWN, new Dictionary<byte, object>(), true);
        Until(() => TestGame.Show("Canvas_Tips").Contains("你被对手被涂抹了"));
        int smeared = (int)room.Event(MatchOperationCode.ONLINE_PROP_OWN_NUM)[1];
        Assert.True(TestGame.Shown("Canvas_Main_Game/Center/Board_9x9/Item_" + smeared / 9 + "_" + smeared % 9 + "/Image_Mask"));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void SurrenderEndsTheDuelForBothAndTheOtherWins(bool aSurrenders)
    {
        TestGame.Start(true);
        User b = TestGame.Server.State.UserByDevice("other-device");
        Client room = StartDuel(b);
        // Waiting past the three-second countdown before acting, as in the other tests.
        TestGame.Wait(3.1f);
        if (aSurrenders)
        {
            TestGame.Do("click Canvas_Main_Game/Panel_DuiZhanTop/Button_Pause");
            TestGame.Do("click Canvas_Main_Game/Panel_Pause/Content_Net/Button_Surrender");
            Assert.Contains("你你确定要放弃本场比赛吗？", TestGame.Show("Canvas_Dialog"));
            TestGame.Do("click Canvas_Dialog/Dialog/Buttons/Button_Okey(Clone)");
        }
        else
        {
            room.Peer.OpCustom((byte)MatchOperationCode.PlayerSurrender, new Dictionary<byte, object>(), true);
        }
        // The side that did not surrender wins. The dialog shows a different text depending on
        // which side gave up.
        Assert.Equal(!aSurrenders, Result().Contains("imgWinLogo"));
        Assert.Contains(aSurrenders ? "你放弃了本场比赛！" : "你的对手放弃了比赛", TestGame.Show("Canvas_Dialog"));
        Until(() => room.Event(MatchOperationCode.ONLINE_PROP_ABNORMAL_NUM) != null);
        // The abnormal-end settlement also lists the winner first.
        List<Settlement> settlement = Unpack<List<Settlement>>(room.Event(MatchOperationCode.ONLINE_PROP_ABNORMAL_NUM));
        Assert.Equal(aSurrenders ? b.Uid : UidA, settlement[0].id);
    }

    [Fact]
    public void ALonePlayerGetsABotThatPlaysNoMoveAndWinsWhenTheClockRunsOut()
    {
        TestGame.Start(true);
        // Shortens the server's wait before a bot joins and the length of the duel, so the clock
        // runs out within the test.
        TestGame.Server.BotWaitSeconds = 1;
        TestGame.Server.DuelSeconds = 4;
        StartDuel(null);
        Assert.Contains("Text_name  Text \"数独达人\"", TestGame.Show("Canvas_Online/Players"));
        TestGame.Wait(3.1f);
        int cell = Blanks()[0];
        // A fills a single cell. Since the bot makes no move, A is ahead when time expires and
        // must win.
        Enter(cell, TestGame.Solve(BoardMap())[cell]);
        Assert.Contains("imgWinLogo", Result());
        Assert.Matches("txt_nickName  Text \"玩家1\"\\n(.*\\n)*?.*胜场1", DuelRanks());
    }
}
