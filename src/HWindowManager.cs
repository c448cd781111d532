/*
 * Singleton that maps window object names to windows and keeps a front-to-back list. Register and
 * SetTop move a window to the end of that list. PeekWindow and GetActiveWindowCount read the list
 * and skip hidden or destroyed entries.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 窗口管理：窗口在 Awake 时按对象名登记，Display 的顺序决定哪个窗口在最上面。
/// </summary>
public class HWindowManager
{
    static HWindowManager instance;

    public static HWindowManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new HWindowManager();
            }
            return instance;
        }
    }

    readonly Dictionary<string, HWindowBase> windows = new Dictionary<string, HWindowBase>();

    /// <summary>
    /// 登记与显示的先后，最后一个在最上面；已销毁的窗口在登记时清掉。
    /// </summary>
    readonly List<HWindowBase> order = new List<HWindowBase>();

    /// <summary>
    /// 同名再次登记（重新加载场景）时替换旧窗口。
    /// </summary>
    internal void Register(HWindowBase window)
    {
        HWindowBase old;
        windows.TryGetValue(window.name, out old);
        // Drops destroyed windows, the window this name pointed to, and this window itself, so
        // each window appears once.
        order.RemoveAll(w => w == null || ReferenceEquals(w, old) || ReferenceEquals(w, window));
        windows[window.name] = window;
        order.Add(window);
    }

    internal void SetTop(HWindowBase window)
    {
        // Moving the window to the end makes it the first one PeekWindow checks.
        order.RemoveAll(w => ReferenceEquals(w, window));
        order.Add(window);
    }

    public HWindowBase GetWindow(string name)
    {
        HWindowBase window;
        if (!windows.TryGetValue(name, out window))
        {
            // An unknown name is logged and null is returned, so callers must check before use.
            Debug.LogError("HWindowManager: no window " + name);
        }
        return window;
    }

    /// <summary>
    /// 最近显示的、仍在显示的窗口；没有则为 null。
    /// </summary>
    public HWindowBase PeekWindow()
    {
        for (int i = order.Count - 1; i >= 0; i--)
        {
            // Walks newest first, so a hidden window on top yields to the next visible one.
            if (order[i] != null && order[i].Visible)
            {
                return order[i];
            }
        }
        return null;
    }

    public int GetActiveWindowCount()
    {
        int count = 0;
        foreach (HWindowBase w in order)
        {
            if (w != null && w.Visible)
            {
                count++;
            }
        }
        return count;
    }
}
