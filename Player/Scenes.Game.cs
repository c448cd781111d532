/*
 * Builds the main scene's game window, then the menu buttons that start and continue games, and
 * the guide. BuildGame fills the fields of the GameMain, GameController and UIController that
 * BuildMain passes in: the top bar, one cell prefab shared by the three boards, the keyboard, the
 * operation buttons and colours, and the result and pause panels. It then calls BuildPlayMenu,
 * which finds Canvas_Main_New and its Panel_Main by path, so BuildMenu must have run first, as
 * BuildMain ensures. BuildGuide gives the guide canvas a pager whose pages each lead to the next,
 * and the last page closes the guide.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main scene's game window (boards, keyboard, operation buttons, result and pause panels),
/// the guide, and the menu's buttons and panels that start and continue games.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// Explicit children are set before the Fill calls at the end, so Fill only generates what is
    /// still empty. The pause buttons' lambdas capture these exact panel, gameMain and ui
    /// instances.
    /// </summary>
    static void BuildGame(GameMain gameMain, GameController controller, UIController ui)
    {
        UIMainGameWindow window = Add<UIMainGameWindow>(null, "Canvas_Main_Game");
        GameObject w = window.gameObject;
        w.AddComponent<Canvas>();
        window.top = Child(w, "Top");
        window.rectTop = window.top.GetComponent<RectTransform>();
        window.text_progress = Label(window.top, "Text_Progress", "");
        window.text_time = Label(window.top, "Text_Time", "");
        window.btn_menu = Btn(window.top, "Button_Menu", ui.BackMainUI);
        window.btn_pause = Btn(window.top, "Button_Pause", window.Escape);
        // With a null call, Btn adds no listener, so these two buttons start with nothing wired.
        window.btn_front = Btn(window.top, "Button_Front", null);
        window.btn_next = Btn(window.top, "Button_Next", null);
        // The duel bar starts inactive. BuildOnline later reads it through slider_net and adds its
        // countdown text and pause button, so the field must be set here first.
        window.slider_net = Fill(Add<UIPanelDuiZhanTop>(w, "Panel_DuiZhanTop", false));

        GameObject center = Child(w, "Center");
        window.rectCenter = center.GetComponent<RectTransform>();
        // The one template is registered under "Cell" and handed to all three boards. Each cell
        // gets nine flag labels under Flags.
        GameObject cell = Prefab("Cell", go =>
        {
            UISelectItem item = go.AddComponent<UISelectItem>();
            go.AddComponent<Image>();
            item.text_value = Label(go, "Text_Value", "");
            item.flagRoot = Child(go, "Flags");
            item.flag_texts = new Text[9];
            for (int i = 0; i < 9; i++)
            {
                // Label names count from 1 while the array counts from 0, so flag_texts[0] is
                // Text_Flag1 and flag_texts[8] is Text_Flag9.
                item.flag_texts[i] = Label(item.flagRoot, "Text_Flag" + (i + 1), "");
            }
        });
        // All three boards are ChessBoard4x4 components and are created inactive. InitBoard works
        // out the real size from the map's length.
        gameMain.ch4x4 = Board(center, "Board_4x4", cell);
        gameMain.ch6x6 = Board(center, "Board_6x6", cell);
        gameMain.ch9x9 = Board(center, "Board_9x9", cell);
        // Only the 9x9 board gets a mask. InitBoard checks mask for null, so the 4x4 and 6x6
        // boards skip it.
        gameMain.ch9x9.mask = Child(gameMain.ch9x9.gameObject, "Image_Mask", false);
        gameMain.ch9x9.mask.AddComponent<Image>();

        gameMain.uikeyboard = BuildKeyBoard(w);
        // The fourth entry is the keyboard's own btn_flag object, not a new button, so the
        // keyboard has to be built just before this.
        controller.operationButtons = new Button[]
        {
            TextButton(w, "Button_Undo", "撤销"), TextButton(w, "Button_Redo", "恢复"), TextButton(w, "Button_Clear", "清除"), gameMain.uikeyboard.btn_flag
        };
        controller.defaultColor = Color.white;
        controller.emptyColor = Color.white;
        controller.disableColor = new Color(0.8f, 0.8f, 0.8f, 1);
        controller.lineColor = new Color(0.85f, 0.92f, 1, 1);
        controller.selectEmptyColor = new Color(0.2f, 0.5f, 1, 1);
        controller.selectColor = new Color(0.6f, 0.8f, 1, 1);
        controller.errorColor = new Color(1, 0.3f, 0.3f, 1);
        controller.flagColor = new Color(1, 0.9f, 0.5f, 1);
        controller.textDefaultColor = Color.black;
        controller.textBlueColor = new Color(0, 0, 1, 1);
        controller.textWhiteColor = Color.white;

        UIPanelLevelFinish finish = Add<UIPanelLevelFinish>(w, "Panel_Accounts", false);
        finish.GlodParent = Child(finish.gameObject, "Glod");
        Label(finish.GlodParent, "Text_Glod", "");
        Btn(finish.gameObject, "Button_Back", ui.BackMainUI);
        // Fill runs after GlodParent is set, so that field keeps the child made here.
        Fill(finish);

        UIPanelGamePause pause = Add<UIPanelGamePause>(w, "Panel_Pause", false);
        pause.defaultContent = Child(pause.gameObject, "Content");
        // Each pause button shuts the panel first and then runs its action.
        Btn(pause.defaultContent, "Button_Continue", () => { pause.Shut(); gameMain.CanclePause(); });
        Btn(pause.defaultContent, "Button_Restart", () => { pause.Shut(); gameMain.Restart(); });
        Btn(pause.defaultContent, "Button_Menu", () => { pause.Shut(); ui.BackMainUI(); });
        // netContent is left empty here. BuildOnline adds the Continue and Surrender buttons to
        // it.
        pause.netContent = Child(pause.gameObject, "Content_Net");
        // The window is filled last, so fields that BuildGame never sets get generated children.
        // slider_self and slider_ouhter, which BuildOnline moves into the duel bar, are among
        // them.
        Fill(window);
        BuildPlayMenu(ui);
    }

    static ChessBoard4x4 Board(GameObject center, string name, GameObject cell)
    {
        ChessBoard4x4 board = Add<ChessBoard4x4>(center, name, false);
        board.itemPrefab = cell;
        // Cells are instantiated under the board's own transform.
        board.itemParent = board.transform;
        return board;
    }

    static UIKeyBoard BuildKeyBoard(GameObject w)
    {
        UIKeyBoard keyboard = Add<UIKeyBoard>(w, "Panel_KeyBoard");
        GameObject k = keyboard.gameObject;
        // Both key templates are registered by name: "Key" with an empty label, and "Key_Tip".
        keyboard.keyPrefab = Prefab("Key", go => Key(go, ""));
        keyboard.tipsKeyPrefab = Prefab("Key_Tip", go => Key(go, "提示"));
        keyboard.keyRootContent = Child(k, "Keys").transform;
        keyboard.gridlayout = keyboard.keyRootContent.gameObject.AddComponent<GridLayoutGroup>();
        keyboard.btn_flag = TextButton(k, "Button_Flag", "标记");
        // The item keys sit under a root that starts hidden. Each is given a key string, "item1"
        // or "item2".
        keyboard.itemRoot = Child(k, "Items", false);
        keyboard.btn_item1 = Key(Child(keyboard.itemRoot, "Key_Item1"), "涂抹");
        keyboard.btn_item1.key = "item1";
        keyboard.btn_item2 = Key(Child(keyboard.itemRoot, "Key_Item2"), "提示");
        keyboard.btn_item2.key = "item2";
        // Nine key colours, all white.
        keyboard.keyColors = new Color[9];
        for (int i = 0; i < 9; i++)
        {
            keyboard.keyColors[i] = Color.white;
        }
        keyboard.keyFlagColor_dark = new Color(0.4f, 0.4f, 0.4f, 1);
        keyboard.keyFlagColor_light = new Color(1, 0.8f, 0.2f, 1);
        return keyboard;
    }

    /// <summary>
    /// Key builds onto an existing object rather than making a new child. Its flag image starts
    /// inactive.
    /// </summary>
    static UIKey Key(GameObject go, string text)
    {
        UIKey key = go.AddComponent<UIKey>();
        go.AddComponent<Image>();
        key.text = Label(go, "Text", text);
        key.img_flag = Child(go, "Image_Flag", false).AddComponent<Image>();
        key.lockColor = Color.white;
        key.normalColor = Color.black;
        return key;
    }

    /// <summary>
    /// The menu's game buttons: one per level-mode key and hourly type, test mode, continue, the
    /// unfinished-games and progress panels.
    /// </summary>
    static void BuildPlayMenu(UIController ui)
    {
        GameObject w = GameObject.Find("Canvas_Main_New");
        GameObject m = GameObject.Find("Canvas_Main_New/Panel_Main");
        foreach (string key in new[] { "4_1", "6_1", "9_1", "9_2", "9_3", "9_4", "9_5", "9_6" })
        {
            // The foreach variable is a fresh variable in each pass, so every button captures its
            // own key, e.g. Button_StartGame_9_2 calls StartGame("9_2").
            Btn(m, "Button_StartGame_" + key, () => ui.StartGame(key));
        }
        for (int i = 0; i < 5; i++)
        {
            // The copy is needed because a for loop shares one i. Without it, every button would
            // call ZhengDian(5), the value i has once the loop ends.
            int type = i;
            Btn(m, "Button_ZhengDian_" + type, () => ui.ZhengDian(type));
        }
        Btn(m, "Button_TestGame", () => ui.StartTestGame("4_1.0"));

        UIPanelwwcdyx unfinished = Add<UIPanelwwcdyx>(w, "Panel_wwcdyx", false);
        unfinished.listView = List(unfinished.gameObject, "Scroll View", Prefab("Item_DontComplete", go => Fill(go.AddComponent<UIDontListItem>())));
        Btn(unfinished.gameObject, "Button_Back", unfinished.Shut);
        Fill(unfinished);
        // btnContinue2 comes from BuildMenu and starts inactive. Here it gets a persistent
        // listener that opens the unfinished-games panel.
        m.GetComponent<UIPanelMainUI>().btnContinue2.onClick.AddPersistentListener(unfinished.Display);

        // This is the challenge panel that BuildMenu created and filled. Its eight labels are
        // named Text_Progress0 to Text_Progress7.
        UIPanelChallange challange = w.GetComponent<UIMainWindow>().upc;
        challange.texts = new Text[8];
        for (int i = 0; i < 8; i++)
        {
            challange.texts[i] = Label(challange.gameObject, "Text_Progress" + i, "");
        }
        Btn(challange.gameObject, "Button_Back", challange.Shut);
        Btn(m, "Button_Challange", challange.Display);
    }

    static void BuildGuide(UIPanelGuide guide)
    {
        guide.gameObject.AddComponent<Canvas>();
        guide.viewPager = Add<UIViewPager>(guide.gameObject, "ViewPager");
        guide.viewPager.content = Child(guide.viewPager.gameObject, "Pages").GetComponent<RectTransform>();
        string[] pages = { "点击空格，再点击下方数字键填入数字。", "每行、每列和每宫内的数字都不能重复。", "填满整个棋盘即可过关。" };
        for (int i = 0; i < pages.Length; i++)
        {
            // Only the first page starts active.
            GameObject page = Child(guide.viewPager.content.gameObject, "Page_" + (i + 1), i == 0);
            Label(page, "Text", pages[i]);
            // next is declared inside the loop, so each page's button keeps its own target: the
            // first page's button moves to 1 and the second's to 2, while the third page gets
            // Close instead.
            int next = i + 1;
            if (next < pages.Length)
            {
                Btn(page, "Button_Next", () => guide.viewPager.Move(next));
            }
            else
            {
                Btn(page, "Button_Close", guide.Shut);
            }
        }
        Fill(guide);
    }
}
