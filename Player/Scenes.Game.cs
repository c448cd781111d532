using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main scene's game window: boards, keyboard, operation buttons, result and pause panels.
/// </summary>
public static partial class Scenes
{
    static void BuildGame(GameMain gameMain, GameController controller, UIController ui)
    {
        UIMainGameWindow window = Add<UIMainGameWindow>(null, "Canvas_Main_Game");
        GameObject w = window.gameObject;
        window.slider_net = Fill(Add<UIPanelDuiZhanTop>(w, "Panel_DuiZhanTop"));
        gameMain.uikeyboard = Fill(Add<UIKeyBoard>(w, "Panel_KeyBoard"));
        controller.operationButtons = new Button[]
        {
            Btn(w, "Button_Undo", null), Btn(w, "Button_Redo", null), Btn(w, "Button_Clear", null), Btn(w, "Button_Flag", null)
        };
        Fill(window);
    }

    static void BuildGuide(UIPanelGuide guide)
    {
        guide.viewPager = Fill(Add<UIViewPager>(guide.gameObject, "ViewPager"));
        Fill(guide);
    }
}
