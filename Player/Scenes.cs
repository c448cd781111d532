/*
 * Registers the splash and main scenes with Engine and builds them from small helpers that make
 * named children, add components, labels and buttons, and register templates. BuildMain creates
 * the root controllers, links GameController to GameMain, and then calls the builders in a fixed
 * order. Later builders find earlier objects by name or path: the menu comes before the game
 * window and the server panels, and both come before the online window. Any component field left
 * empty after its explicit setup is handed to Fill.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the game's two scenes as the editor laid them out: the objects the scripts look up by
/// name, their components and the references the inspector would set.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// Must run before Engine.LoadScene, as Program does. The scene names are the keys LoadScene
    /// takes.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene("splash", BuildSplash);
        Engine.RegisterScene("main", BuildMain);
    }

    /// <summary>
    /// A null parent makes a root object. The active state is set after parenting; children are
    /// active by default.
    /// </summary>
    static GameObject Child(GameObject parent, string name, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform);
        }
        go.SetActive(active);
        return go;
    }

    static T Add<T>(GameObject parent, string name, bool active = true) where T : Component
    {
        // The returned component's gameObject is the new child, with the given name and active
        // state.
        return Child(parent, name, active).AddComponent<T>();
    }

    /// <summary>
    /// The component's still-empty UI fields get children of their own, named after the field.
    /// </summary>
    static T Fill<T>(T c) where T : Component
    {
        // Returns the same component so calls can be chained.
        Engine.FillUnassigned(c);
        return c;
    }

    static Text Label(GameObject parent, string name, string text)
    {
        Text t = Child(parent, name).AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// A button wired in the inspector to one call.
    /// </summary>
    static Button Btn(GameObject parent, string name, UnityAction call)
    {
        // Btn builds the button on a new child, and onClick stays empty when call is null.
        Button b = Child(parent, name).AddComponent<Button>();
        if (call != null)
        {
            b.onClick.AddPersistentListener(call);
        }
        return b;
    }

    /// <summary>
    /// A button with its label, wired in the inspector to call if one is given.
    /// </summary>
    static Button TextButton(GameObject parent, string name, string text, UnityAction call = null)
    {
        Button b = Btn(parent, name, call);
        Label(b.gameObject, "Text", text);
        return b;
    }

    static GameObject Prefab(string path, System.Action<GameObject> build)
    {
        // build runs before RegisterPrefab, so the template is complete when it is registered
        // under path. The template itself is returned.
        GameObject go = Engine.CreatePrefab(path);
        build(go);
        Engine.RegisterPrefab(path, go);
        return go;
    }

    static void BuildSplash()
    {
        HWindowBase window = Add<HWindowBase>(null, "Canvas_Splash");
        // The splash window and its UISplashWindow script are two separate root objects, linked by
        // the splashWindow field.
        UISplashWindow splash = Add<UISplashWindow>(null, "UISplashWindow");
        splash.splashWindow = window;
        splash.imgSplash = Child(window.gameObject, "Image_Splash").AddComponent<Image>();
    }

    static void BuildMain()
    {
        // Only GameMain, GameController and UIController are kept for wiring. NetController and
        // SDKManager are just added.
        GameMain gameMain = Add<GameMain>(null, "GameMain");
        GameController controller = Add<GameController>(null, "GameController");
        UIController ui = Add<UIController>(null, "UIController");
        Add<NetController>(null, "NetController");
        Add<SDKManager>(null, "SDKManager");
        gameMain.canvas_splash = Child(null, "Canvas_SplashMask").AddComponent<Canvas>();
        // The night mask is nested under its own root, starts hidden and is half-transparent
        // black.
        ui.nightMask = Child(Child(null, "Canvas_Night"), "Image_NightMask", false);
        ui.nightMask.AddComponent<Image>().color = new Color(0, 0, 0, 0.5f);
        controller.gm = gameMain;

        // The dialog and tips come first. BuildMenu must come before BuildGame, BuildServerPanels
        // and BuildOnline, which look up the menu by path, and BuildGame before BuildOnline, which
        // looks up Canvas_Main_Game.
        BuildDialog();
        BuildTips();
        BuildMenu(ui);
        BuildGame(gameMain, controller, ui);
        BuildServerPanels(ui);
        BuildOnline(ui);
        BuildGuide(Add<UIPanelGuide>(null, "Canvas_GUIDE"));
    }

    static void BuildDialog()
    {
        UIDialog dialog = Add<UIDialog>(null, "Canvas_Dialog");
        Canvas canvas = dialog.gameObject.AddComponent<Canvas>();
        // The dialog's canvas starts disabled with sorting order 10; the tips canvas uses 11, one
        // step above it.
        canvas.enabled = false;
        canvas.sortingOrder = 10;
        // The dialog's full-screen backdrop keeps touches off the screens under it.
        dialog.dialogRoot = Child(dialog.gameObject, "Dialog", false);
        dialog.dialogRoot.AddComponent<Image>().color = new Color(0, 0, 0, 0.5f);
        // The backdrop takes the screen size at build time.
        dialog.dialogRoot.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
        dialog.textTitle = Label(dialog.dialogRoot, "Text_Title", "");
        dialog.textContent = Label(dialog.dialogRoot, "Text_Content", "");
        dialog.btnContent = Child(dialog.dialogRoot, "Buttons").transform;
        dialog.TipsRoot = Child(dialog.gameObject, "Tips", false);
        dialog.textTips = Label(dialog.TipsRoot, "Text_Tips", "");
        // The two dialog button templates are registered under these names and are not placed
        // under the dialog.
        Prefab("Button_Cancel", go => { go.AddComponent<Button>(); Label(go, "Text", "取消"); });
        Prefab("Button_Okey", go => { go.AddComponent<Button>(); Label(go, "Text", "确定"); });
    }

    static void BuildTips()
    {
        UIWindowTips tips = Add<UIWindowTips>(null, "Canvas_Tips");
        tips.gameObject.AddComponent<Canvas>().sortingOrder = 11;
        tips.Image = Child(tips.gameObject, "Image", false);
        tips.Image.AddComponent<Image>();
        Label(tips.Image, "Text", "");
    }

    static void BuildMenu(UIController ui)
    {
        UIMainWindow window = Add<UIMainWindow>(null, "Canvas_Main_New");
        // The menu window starts marked as displayed.
        window.windowStatus = WindowStatus.Display;
        GameObject w = window.gameObject;
        w.AddComponent<Canvas>();

        UIPanelMainUI main = Add<UIPanelMainUI>(w, "Panel_Main");
        GameObject m = main.gameObject;
        // These children are made before Fill(main), so Fill keeps them.
        main.changeNamePanel = Child(m, "Panel_ChangeName", false);
        main.inputChangeName = Child(main.changeNamePanel, "InputField_Name").AddComponent<InputField>();
        main.btnChangeNameSubmit = Child(main.changeNamePanel, "Button_Submit").AddComponent<Button>();
        main.mailFlag = Child(m, "mailFlag", false);
        main.mailFlag.AddComponent<Image>().color = Color.red;
        main.btnContinue = Child(m, "btnContinue", false).AddComponent<Button>();
        main.btnContinue2 = Child(m, "btnContinue2", false).AddComponent<Button>();
        Fill(main);
        // Each help button passes the menu window's name, Canvas_Main_New.
        Btn(m, "Button_About", () => ui.ShuDuAbout("Canvas_Main_New"));
        Btn(m, "Button_Rules", () => ui.ShuduGZ("Canvas_Main_New"));
        Btn(m, "Button_Skills", () => ui.ShuduJQ("Canvas_Main_New"));
        Btn(m, "Button_ZhengdianHelp", () => ui.ShuduZhengdian("Canvas_Main_New"));
        Btn(m, "Button_DuizhanHelp", () => ui.ShuduDUIZHAN("Canvas_Main_New"));
        Btn(m, "Button_NightMode", ui.NightMode);
        Btn(m, "Button_Comment", ui.CommentApp);
        Btn(m, "Button_Exit", ui.ExitGame);

        UIPanelHelp help = Fill(Add<UIPanelHelp>(w, "Panel_Help", false));
        // sr comes from Fill, so content is copied from it only after filling.
        help.content = help.sr.content;
        help.TextObj = Prefab("Text_Row", go => go.AddComponent<Text>());
        Btn(help.gameObject, "Button_Back", help.Shut);

        // upc has to be set before BuildMenuPanels and BuildPlayMenu, which both read the window.
        window.upc = Fill(Add<UIPanelChallange>(w, "Panel_Challange", false));
        BuildMenuPanels(ui, window);
    }
}
