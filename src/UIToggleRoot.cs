/*
 * Turns a set of buttons into indexed selection: each button's click calls SelectToggle with the
 * button's position, which passes it to the callback given to SetToggleSelect. Hook wires the
 * listeners once, from whichever of Awake, SetToggleSelect or SelectToggle runs first. No selected
 * index is stored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 单选按钮组：点击一个按钮即选中它，并以它的序号回调。
/// </summary>
public class UIToggleRoot : MonoBehaviour
{
    /// <summary>
    /// 未指定时取本对象下的全部按钮。
    /// </summary>
    public List<Button> toggles = new List<Button>();

    Action<int> onSelect;
    bool hooked;

    void Awake()
    {
        Hook();
    }

    public void SetToggleSelect(Action<int> onSelect)
    {
        Hook();
        // Replaces any earlier callback; clicks made while it is null are dropped.
        this.onSelect = onSelect;
    }

    /// <summary>
    /// 选中 index 并回调，即使它已经是选中的（UIPanelRankZhengdian 每次显示都靠它刷新列表）。
    /// </summary>
    public void SelectToggle(int index)
    {
        Hook();
        if (onSelect != null)
        {
            onSelect(index);
        }
    }

    void Hook()
    {
        if (hooked)
        {
            return;
        }
        hooked = true;
        if (toggles.Count == 0)
        {
            // The true argument includes inactive children.
            toggles.AddRange(GetComponentsInChildren<Button>(true));
        }
        for (int i = 0; i < toggles.Count; i++)
        {
            // Each lambda needs its own copy; capturing i directly would make every button report
            // toggles.Count.
            int index = i;
            toggles[i].onClick.AddListener(() => SelectToggle(index));
        }
    }
}
