/*
 * Base of a UI window: it registers with HWindowManager in Awake, shows and hides by enabling its
 * Canvas while the object stays active, and keeps a stack of child panels. Start, or an earlier
 * Display, runs OnCreate once, and OnCreate applies windowStatus from the scene. Display and Shut
 * bracket each visible period with OnWindowEnable and OnWindowDisable. Shut closes the stacked
 * panels, newest first, before hiding the window.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 窗口基类（一个 Canvas 根）。Awake 时按对象名登记到 HWindowManager；Display/Shut 显示、隐藏窗口，
/// 并管理窗口下的子面板：子面板是层级里最近的窗口祖先为本窗口的 UIPanel。
/// </summary>
public class HWindowBase : MonoBehaviour
{
    /// <summary>
    /// 场景中设置的初始状态：Display 的窗口在创建时连同其中激活的面板一起显示，其余隐藏。
    /// </summary>
    public WindowStatus windowStatus = WindowStatus.Close;

    /// <summary>
    /// Display 打开的子面板，最后一个在最上面。
    /// </summary>
    readonly List<UIPanel> panels = new List<UIPanel>();
    /// <summary>
    /// Set before OnCreate runs, so OnCreate happens at most once, whether it is reached from Start
    /// or from Display.
    /// </summary>
    bool created;
    /// <summary>
    /// True from Display until Shut; it pairs OnWindowDisable with OnWindowEnable.
    /// </summary>
    bool displayed;
    /// <summary>
    /// Stops the re-entry into Shut that closing child panels can cause.
    /// </summary>
    bool shutting;

    /// <summary>
    /// 窗口通过它的 Canvas 显示、隐藏，隐藏时对象仍然激活，脚本照常运行。
    /// </summary>
    internal bool Visible
    {
        get { return Canvas.enabled; }
        set { Canvas.enabled = value; }
    }

    Canvas Canvas
    {
        get
        {
            Canvas canvas = GetComponent<Canvas>();
            // Adds a Canvas when the object lacks one, so Visible always has one to toggle.
            return canvas != null ? canvas : gameObject.AddComponent<Canvas>();
        }
    }

    protected virtual void Awake()
    {
        HWindowManager.Instance.Register(this);
    }

    void Start()
    {
        EnsureCreated();
    }

    /// <summary>
    /// 只执行一次：在 Start 中，或在更早的第一次 Display 中（先于 OnWindowEnable）。
    /// </summary>
    protected virtual void OnCreate()
    {
        created = true;
        // Display already ran before Start, so the scene's initial status is not applied over it.
        if (displayed)
        {
            return;
        }
        if (windowStatus == WindowStatus.Display)
        {
            // Taken before Display, so OnWindowEnable cannot change which scene-active panels are
            // reopened.
            List<UIPanel> open = ChildPanels().FindAll(p => p.gameObject.activeSelf);
            Display();
            foreach (UIPanel panel in open)
            {
                panel.Display();
            }
        }
        else
        {
            Visible = false;
        }
    }

    protected virtual void OnWindowEnable()
    {
    }

    protected virtual void OnWindowDisable()
    {
    }

    /// <summary>
    /// 返回键（窗口上没有打开的面板时）：默认关闭窗口。
    /// </summary>
    public virtual void Escape()
    {
        Shut();
    }

    /// <summary>
    /// 显示窗口（启用其 Canvas）、置顶并调用 OnWindowEnable；已显示时只置顶。
    /// </summary>
    public void Display()
    {
        HWindowManager.Instance.SetTop(this);
        // A window marked displayed whose Canvas was turned off elsewhere falls through here and
        // gets OnWindowEnable again.
        if (displayed && Visible)
        {
            return;
        }
        displayed = true;
        Visible = true;
        // On a Display before Start, this runs OnCreate first, and OnCreate sees displayed set and
        // returns.
        EnsureCreated();
        OnWindowEnable();
    }

    /// <summary>
    /// 先关闭 Display 打开的子面板（它们的 OnShut 会再调用本方法，此时直接返回），再隐藏窗口；
    /// OnWindowDisable 只与 OnWindowEnable 成对调用。已隐藏时什么也不做。
    /// </summary>
    public void Shut()
    {
        if (shutting || !Visible)
        {
            return;
        }
        shutting = true;
        // Closes a copy, newest first, so changes to panels during the loop cannot skip or repeat
        // entries.
        UIPanel[] open = panels.ToArray();
        for (int i = open.Length - 1; i >= 0; i--)
        {
            if (open[i] != null)
            {
                open[i].Shut();
            }
        }
        panels.Clear();
        Visible = false;
        // A window whose Canvas was enabled but that was never displayed is hidden without
        // OnWindowDisable.
        if (displayed)
        {
            displayed = false;
            OnWindowDisable();
        }
        shutting = false;
    }

    /// <summary>
    /// 按对象名找子面板（激活与否都算），不显示它。
    /// </summary>
    public UIPanel GetChildPanel(string name)
    {
        foreach (UIPanel panel in ChildPanels())
        {
            if (panel.name == name)
            {
                return panel;
            }
        }
        // Returning null makes OpenPanel throw on an unknown name.
        Debug.LogError(this.name + ": no panel " + name);
        return null;
    }

    /// <summary>
    /// 显示子面板并放到面板栈顶。
    /// </summary>
    public UIPanel OpenPanel(string name)
    {
        UIPanel panel = GetChildPanel(name);
        panel.Display();
        return panel;
    }

    /// <summary>
    /// 面板栈里最上面的激活面板；没有则为 null。
    /// </summary>
    public UIPanel PeekPanel()
    {
        for (int i = panels.Count - 1; i >= 0; i--)
        {
            if (panels[i] != null && panels[i].gameObject.activeSelf)
            {
                return panels[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 面板栈里激活的面板数。
    /// </summary>
    public int GetActiveChildCount()
    {
        // Counts only panels on the stack, not ones that are active in the hierarchy but were
        // never opened through it.
        int count = 0;
        foreach (UIPanel panel in panels)
        {
            if (panel != null && panel.gameObject.activeSelf)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// 子面板总数。
    /// </summary>
    public int GetExistChildCount()
    {
        return ChildPanels().Count;
    }

    /// <summary>
    /// 刷新激活的子面板。
    /// </summary>
    public void DoRefresh()
    {
        foreach (UIPanel panel in ChildPanels())
        {
            if (panel.gameObject.activeSelf)
            {
                panel.OnRefersh();
            }
        }
    }

    /// <summary>
    /// 刷新全部子面板（窗口被遮住或隐藏时也刷新）。
    /// </summary>
    public void DoRefreshForce()
    {
        foreach (UIPanel panel in ChildPanels())
        {
            panel.OnRefersh();
        }
    }

    /// <summary>
    /// 打开另一个窗口；本窗口保持显示（返回时 UIController.BackMainUI 只关游戏窗口）。
    /// </summary>
    public void StartUpWindow(string windowName)
    {
        HWindowManager.Instance.GetWindow(windowName).Display();
    }

    internal void PushPanel(UIPanel panel)
    {
        // Removing first moves a panel already on the stack to the top instead of listing it
        // twice.
        panels.Remove(panel);
        panels.Add(panel);
    }

    internal void RemovePanel(UIPanel panel)
    {
        panels.Remove(panel);
    }

    /// <summary>
    /// t 的父级中最近的窗口（激活与否都算）。
    /// </summary>
    internal static HWindowBase WindowOf(Transform t)
    {
        // Starts at the parent, so a window on the panel's own object is not counted as its owner.
        for (Transform p = t.parent; p != null; p = p.parent)
        {
            HWindowBase window = p.GetComponent<HWindowBase>();
            if (window != null)
            {
                return window;
            }
        }
        return null;
    }

    void EnsureCreated()
    {
        if (created)
        {
            return;
        }
        created = true;
        OnCreate();
    }

    List<UIPanel> ChildPanels()
    {
        List<UIPanel> list = new List<UIPanel>();
        foreach (UIPanel panel in GetComponentsInChildren<UIPanel>(true))
        {
            // Panels under a nested window belong to that window and are left out.
            if (WindowOf(panel.transform) == this)
            {
                if (panel.windowParent == null)
                {
                    panel.windowParent = this;
                }
                list.Add(panel);
            }
        }
        return list;
    }
}
