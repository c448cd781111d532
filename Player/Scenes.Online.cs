using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main scene's online duel window (lobby, players, result) with its match and room services,
/// the menu button that opens it, and the duel parts of the game window.
/// </summary>
public static partial class Scenes
{
    static void BuildOnline(UIController ui)
    {
        UIOnlineServiceWindow online = Add<UIOnlineServiceWindow>(null, "Canvas_Online");
        GameObject w = online.gameObject;
        w.AddComponent<Canvas>();
        online.matchService = Add<BerryNet.OnLineGameService>(w, "matchService");
        online.roomService = Add<OnLineRoomService>(w, "roomService");

        UIPanelDuizhanRank rank = Add<UIPanelDuizhanRank>(w, "Panel_RankPass", false);
        GameObject p = rank.gameObject;
        // The duel ranking's rows are the menu's rank rows (registered by BuildMenuPanels).
        rank.listview = List(p, "listview", Resources.Load<GameObject>("UIRankPassItem"));
        rank.bottom = Footer(rank.listview);
        online.btnSearchPlayer = TextButton(p, "Button_Match", "开始匹配");
        GameObject effect = Child(p, "Effect", false);
        rank.iamges = new[] { effect.AddComponent<Animator>(), Add<Animator>(effect, "Image_Ring"), Add<Animator>(effect, "Image_Light") };
        Fill(rank);
        // Parts no script drives stay hidden: the rank-detail popup, the rename form, the bottom bar's buttons.
        foreach (Component c in new Component[] { rank.uiLevelDetail.transform, rank.panel_ChangeName.transform, rank.btn_bottom_mineRank, rank.btn_bottom_setNickName, rank.btn_changeName_cancle, rank.btn_changeName_submit, rank.input_changeName_name })
        {
            c.gameObject.SetActive(false);
        }
        Btn(p, "Button_Back", rank.Shut);

        GameObject players = Add<UIPanel>(w, "Players", false).gameObject;
        foreach (string side in new[] { "Image_left", "Image_right" })
        {
            GameObject s = Child(players, side);
            s.AddComponent<Image>();
            Label(s, "Text_name", "");
            Label(s, "Text_score", "");
            Child(s, "Image_Avatar").AddComponent<Image>();
        }
        Label(players, "Text_VS", "VS");

        UIPanelDuizhanFinish finish = Add<UIPanelDuizhanFinish>(w, "Panel_finish", false);
        online.panel_finish = finish;
        finish.btn_goon = TextButton(finish.gameObject, "btn_goon", "继续", () =>
        {
            online.Shut();
            online.Display();
        });
        finish.btn_share = Add<Button>(finish.gameObject, "btn_share", false);
        Fill(finish);
        Fill(online);

        Btn(GameObject.Find("Canvas_Main_New/Panel_Main"), "Button_Duizhan", online.Display);

        // The game window's duel bar: the countdown's text, a pause button, the progress sliders
        // inside their slots, each with the player's head; the pause panel's surrender.
        UIMainGameWindow game = GameObject.Find("Canvas_Main_Game").GetComponent<UIMainGameWindow>();
        UIPanelDuiZhanTop top = game.slider_net;
        Label(top.back_timer, "Text", "3");
        Btn(top.gameObject, "Button_Pause", game.Escape);
        game.slider_self.transform.SetParent(top.slider_self.transform);
        game.slider_ouhter.transform.SetParent(top.slider_outher.transform);
        Add<Image>(game.slider_self.gameObject, "Image_Head");
        Add<Image>(game.slider_ouhter.gameObject, "Image_Head");
        UIPanelGamePause pause = game.transform.Find("Panel_Pause").GetComponent<UIPanelGamePause>();
        Btn(pause.netContent, "Button_Continue", pause.Shut);
        Btn(pause.netContent, "Button_Surrender", online.Surrender);
    }
}
