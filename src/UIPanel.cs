/*
 * Runs a panel's lifecycle. OnCreate runs once, through EnsureCreated, from whichever of Start or
 * Display comes first. Display then runs OnDisplay and the listener's OnPanelDisplay, and Shut
 * runs OnShut and OnPanelShut. windowParent is looked up only when it was left unset.
 */
using UnityEngine;

/// <summary>
/// 窗口的子面板。属于父级中最近的 HWindowBase（windowParent）；Display 打开时放到该窗口的面板栈顶，
/// Shut 关闭时移出。
/// </summary>
public class UIPanel : MonoBehaviour
{
    public HWindowBase windowParent;

    IUIPanelListener panelListener;
    /// <summary>
    /// Set before OnCreate runs, so a Display called from inside OnCreate does not run OnCreate a
    /// second time.
    /// </summary>
    bool created;
    /// <summary>
    /// True from Display until Shut; it can stay true while other code deactivates the object.
    /// </summary>
    bool shown;

    /// <summary>
    /// 第一次 Start 时执行 OnCreate（若 Display 已先执行过则不再执行）。
    /// </summary>
    public virtual void Start()
    {
        EnsureCreated();
    }

    protected virtual void OnCreate()
    {
    }

    protected virtual void OnDisplay()
    {
    }

    public virtual void OnShut()
    {
    }

    /// <summary>
    /// An override that does not call base stops the listener from getting OnPanelRefersh.
    /// </summary>
    public virtual void OnRefersh()
    {
        if (panelListener != null)
        {
            panelListener.OnPanelRefersh();
        }
    }

    /// <summary>
    /// 返回键：默认关闭面板。
    /// </summary>
    public virtual void Escape()
    {
        Shut();
    }

    public void SetPanelListener(IUIPanelListener listener)
    {
        panelListener = listener;
    }

    /// <summary>
    /// 显示面板（窗口隐藏时先显示窗口）并放到窗口的面板栈顶；已显示时只放到栈顶。
    /// </summary>
    public void Display()
    {
        if (windowParent == null)
        {
            windowParent = HWindowBase.WindowOf(transform);
        }
        if (windowParent != null)
        {
            // 窗口的 OnWindowEnable 可能打开本面板（UIOnlineServiceWindow），那次会完整显示，下面就直接返回
            if (!windowParent.Visible)
            {
                windowParent.Display();
            }
            windowParent.PushPanel(this);
        }
        // Both checks are needed. Checking shown alone would skip a panel whose object was
        // deactivated directly. Checking activeSelf alone would skip a panel that is active in the
        // scene but was never displayed, so OnDisplay would not run.
        if (shown && gameObject.activeSelf)
        {
            return;
        }
        shown = true;
        gameObject.SetActive(true);
        EnsureCreated();
        OnDisplay();
        if (panelListener != null)
        {
            panelListener.OnPanelDisplay();
        }
    }

    /// <summary>
    /// 隐藏面板并移出面板栈；已隐藏时什么也不做（OnShut 里调用 windowParent.Shut() 不会循环）。
    /// </summary>
    public void Shut()
    {
        // This checks activeSelf, not shown, so a panel that is active but was never displayed
        // still runs OnShut and notifies the listener.
        if (!gameObject.activeSelf)
        {
            return;
        }
        shown = false;
        gameObject.SetActive(false);
        if (windowParent != null)
        {
            windowParent.RemovePanel(this);
        }
        // Runs after the panel is inactive and off the stack, so a Shut that reaches here again
        // returns at the first check.
        OnShut();
        if (panelListener != null)
        {
            panelListener.OnPanelShut();
        }
    }

    void EnsureCreated()
    {
        if (created)
        {
            return;
        }
        created = true;
        // Display has usually set this already; this lookup covers a panel first reached through
        // Start.
        if (windowParent == null)
        {
            windowParent = HWindowBase.WindowOf(transform);
        }
        OnCreate();
    }
}
