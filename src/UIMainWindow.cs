/*
 * Main window whose enable hook only calls the base window's.
 */
using UnityEngine;

public class UIMainWindow : HWindowBase {

    public UIPanelChallange upc;//挑战面板

    protected override void OnWindowEnable()
    {
        base.OnWindowEnable();
    }
}
