/*
 * Row for one unfinished saved game. InitItem stores the DontComplete record and builds the mode,
 * level and elapsed-time labels. The two buttons report back through callbacks set by the list
 * owner.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIDontListItem : MonoBehaviour {
    public Text textProgressName;
    public Text textTime;
    public Button btn_delete;
    public Button btn_continue;
    public DontComplete dontComplete;

    private Action<DontComplete> onClickEvent;
    private Action<UIDontListItem> onDeleteClickEvent;

    /// <summary>
    /// Buttons are wired once here; clicks do nothing until SetEvent or SetDeleteEvent supply
    /// callbacks.
    /// </summary>
    void Start()
    {
        this.btn_continue.onClick.AddListener(OnPointerClick);
        btn_delete.onClick.AddListener(OnDeleteClick);
    }

    public void InitItem(DontComplete dontComplete)
    {
        this.dontComplete = dontComplete;

        // Game modes longer than one character, such as 9_2, get the level-number suffix form.
        // Single-character modes get #N, e.g. mode 3 at level 7 gives #7 after the mode name.
        textProgressName.text = GetModeName() + (dontComplete.gameMode.Length >1 ? " 第"+dontComplete.levelInfo.levelNum+"关" : "#"+dontComplete.levelInfo.levelNum);
        textTime.text = "已用时：" + GameUtils.IntToTiemrStrLang(dontComplete.time);
    }
    public string GetModeName()
    {
        // The prefix depends only on the mode string's length; then a difficulty suffix is
        // appended for each known code, and an unknown code leaves just the prefix.
        string modeName = dontComplete.gameMode.Length > 1 ? "过关模式":"整点挑战";
        if (dontComplete.gameMode == "0")
        {
            modeName += "四宫";
        }
        else if (dontComplete.gameMode == "1")
        {
            modeName += "六宫";
        }
        else if (dontComplete.gameMode == "2")
        {
            modeName += "普通";
        }
        else if (dontComplete.gameMode == "3")
        {
            modeName += "专家";
        }
        else if (dontComplete.gameMode == "4")
        {
            modeName += "大师";
        }
        else if (dontComplete.gameMode == "4_1")
        {
            modeName += "四宫";
        }
        else if (dontComplete.gameMode == "6_1")
        {
            modeName += "六宫";
        }
        else if (dontComplete.gameMode == "9_1")
        {
            modeName += "普通";
        }
        else if (dontComplete.gameMode == "9_2")
        {
            modeName += "专家";
        }
        else if (dontComplete.gameMode == "9_3")
        {
            modeName += "大师";
        }
        else if (dontComplete.gameMode == "9_4")
        {
            modeName += "导师";
        }
        else if (dontComplete.gameMode == "9_5")
        {
            modeName += "隐士";
        }
        else if (dontComplete.gameMode == "9_6")
        {
            modeName += "国手";
        }
        return modeName;
    }

    public void OnPointerClick()
    {
        if (onClickEvent!=null)
        {
            // Hands the saved record, not the row, to the continue callback.
            onClickEvent.Invoke(dontComplete);
        }
    }

    private void OnDeleteClick()
    {
        if (onDeleteClickEvent != null)
        {
            // Passes the row itself, so the owner can remove the row as well as its record.
            this.onDeleteClickEvent.Invoke(this);
        }
    }

    public void SetDeleteEvent(Action<UIDontListItem> onClickEvent) {
        this.onDeleteClickEvent = onClickEvent;
    }
    public void SetEvent(Action<DontComplete> onClickEvent) {
        this.onClickEvent = onClickEvent;
    }

    void Update() { }
}
