/*
 * Builds and drives the on-screen number keyboard. InitKeyBorad sets the grid layout for 4, 6 or 9
 * keys, and GanerateKey creates keys whose clicks go first to GameController.OnKeyBoardInput and
 * then to OnKeyClick. A 9-key board also gets a "tip" key whose effect depends on GameMain's mode.
 * In Net it toggles the item panel and notifies the listener from SetUIkeyNetEvent; in TIAOZHAN it
 * raises onTipKeyEvent; otherwise it highlights keys. A separate flag mode, toggled by btn_flag,
 * marks keys light or dark for the selected cell and restores marks from that cell's GetFlagValue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class UIKeyBoard : UIPanel
{
    public GameObject keyPrefab;
    public GameObject tipsKeyPrefab;

    public Transform keyRootContent;
    public GridLayoutGroup gridlayout;
    public Button btn_flag;

    /// <summary>
    /// Receives item and tip clicks in Net mode; it stays null until SetUIkeyNetEvent.
    /// </summary>
    private IUIKeyBoardEventListner eventListener;

    public GameObject itemRoot;
    public UIKey btn_item1;
    public UIKey btn_item2;

    public List<GameObject> keys = new List<GameObject>();
    public Color[] keyColors;
    public Color keyFlagColor_dark;
    public Color keyFlagColor_light;
    /// <summary>
    /// True while number-key clicks toggle marks rather than only entering values.
    /// </summary>
    public bool isflag = false;
    public Action<UIKey> onTipKeyEvent;
    /// <summary>
    /// Set by GanerateKey only for 9 keys. In Net mode it is also one of keys; otherwise it lives
    /// outside that list.
    /// </summary>
    private UIKey TipsKey;//提示按钮

    protected override void OnCreate()
    {
        base.OnCreate();
        btn_flag.onClick.AddListener(OnFlagClick);

        // Choosing an item closes the panel and clears the tip key's toggle. TipsKey must already
        // exist, so these buttons only work after a 9-key board is built.
        btn_item1.SetOnClickEvent(key =>
        {
            itemRoot.SetActive(false);
            TipsKey.isFlag = false;
            TiggerParentClickEvent(key);
        });
        btn_item2.SetOnClickEvent(key =>
        {
            itemRoot.SetActive(false);
            TipsKey.isFlag = false;
            TiggerParentClickEvent(key);
        });
    }
    /// <summary>
    /// 初始化键盘
    /// </summary>
    /// <param name="num"></param>
    public void InitKeyBorad(int num)
    {
        if (num == 4)
        {
            gridlayout.cellSize = new Vector2(200f, 200f);
            gridlayout.spacing = new Vector2(48.21f, 10);
            gridlayout.padding = new RectOffset(0, 0, 0, -112);

            GanerateKey(num);
        }
        else if (num == 6)
        {
            gridlayout.cellSize = new Vector2(150f, 150f);
            gridlayout.spacing = new Vector2(20f, 10f);
            gridlayout.padding = new RectOffset(0, 0, 0, -106);
            GanerateKey(num);
        }
        else if (num == 9)
        {
            gridlayout.cellSize = new Vector2(198f, 142);
            gridlayout.spacing = new Vector2(16f, 2f);
            gridlayout.padding = new RectOffset(0, 0, 0, -105);
            GanerateKey(num);
        }
        // Runs for every count. A count other than 4, 6 or 9 leaves the previous keys and layout
        // in place.
        itemRoot.SetActive(false);
    }
    private void Update()
    {
    }
    /// <summary>
    /// 生成键盘的按键
    /// </summary>
    /// <param name="count"></param>
    public void GanerateKey(int count)
    {
        // Destroys the previous keys and tip key first, so calling this again rebuilds the board
        // instead of appending to it.
        ClearKeys();

        for (int i = 0; i < count; i++)
        {
            var key = Instantiate(keyPrefab);
            key.transform.SetParent(keyRootContent);
            key.transform.localScale = Vector3.one;
            key.transform.localPosition = new Vector3(key.transform.localPosition.x, key.transform.localPosition.y, 0);
            // SetOnClickEvent adds each handler, so both run: OnKeyBoardInput first, then
            // OnKeyClick.
            key.GetComponent<UIKey>().SetOnClickEvent(GameController.Instance.OnKeyBoardInput);
            key.GetComponent<UIKey>().SetOnClickEvent(OnKeyClick);
            key.GetComponent<UIKey>().SetTextValue((i + 1).ToString());
            // keyColors must have at least count entries, indexed by key position.
            key.GetComponent<UIKey>().SetColor(keyColors[i]);
            keys.Add(key);
        }

        // Outside Net mode the tip key comes from its own prefab and is scaled unevenly. It skips
        // OnKeyBoardInput and is not added to keys, so colour and flag loops leave it alone.
        if (count == 9 && GameMain.Instance.gameMode != GameMode.Net)
        {
            var key = Instantiate(tipsKeyPrefab);
            key.transform.SetParent(keyRootContent);
            key.transform.localScale = new Vector3(0.8f, 1.25f, 1);
            key.transform.localPosition = new Vector3(key.transform.localPosition.x, key.transform.localPosition.y, 0);

            key.GetComponent<UIKey>().SetOnClickEvent(OnKeyClick);
            key.GetComponent<UIKey>().SetValue("tip");

            TipsKey = key.GetComponent<UIKey>();
        }
        else if (count == 9)
        {
            // In Net mode the tip key is an ordinary key labelled 道具 with value "tip". It is added
            // to keys and wired to OnKeyBoardInput like the others.
            var key = Instantiate(keyPrefab);
            key.transform.SetParent(keyRootContent);
            key.transform.localScale = Vector3.one;
            key.transform.localPosition = new Vector3(key.transform.localPosition.x, key.transform.localPosition.y, 0);

            key.GetComponent<UIKey>().SetOnClickEvent(GameController.Instance.OnKeyBoardInput);
            key.GetComponent<UIKey>().SetOnClickEvent(OnKeyClick);
            key.GetComponent<UIKey>().SetTextValue("道具");
            key.GetComponent<UIKey>().SetValue("tip");
            TipsKey = key.GetComponent<UIKey>();
            key.GetComponent<UIKey>().SetColor(keyColors[0]);
            keys.Add(key);
        }
    }
    /// <summary>
    /// 更新提示按钮
    /// </summary>
    public void UpdateTipsKey()
    {
        // Resets every key's colour first; this also clears TipsKey.isFlag, so the hint is off
        // after it.
        InitKeyDefaultColor();

        if (TipsKey != null && GameMain.Instance.gameMode != GameMode.Net && GameMain.Instance.gameMode != GameMode.TIAOZHAN)
        {
            List<UISelectItem> items = GameController.Instance.GetDontInputValue();
            // InitKeyDefaultColor clears isFlag in every mode except None, so this block runs only
            // in mode None.
            if (TipsKey.isFlag)//点击过了提示的情况下，点击其他按钮时，再次更新键盘，因此调用此方法
            {
                for (int i = 0; i < keys.Count; i++)
                {
                    keys[i].GetComponent<UIKey>().TipsColor();
                    // Keys whose value matches the text of an item from GetDontInputValue return
                    // to the default colour; the rest keep the tip colour.
                    if (items.Find(v1 => v1.text_value.text == keys[i].GetComponent<UIKey>().key))
                    {
                        keys[i].GetComponent<UIKey>().InitColor();
                    }
                }
            }
        }
    }
    /// <summary>
    /// 坚持点击按键
    /// </summary>
    public void OnKeyClick(UIKey key)
    {
        // With no selected cell, or a Static one, every key click does nothing here.
        if (GameController.Instance.currentSelectItem == null || GameController.Instance.currentSelectItem.selectType == SelectType.Static)
        {
            return;
        }
        if (key.key == "tip")
        {
            if (GameMain.Instance.gameMode == GameMode.Net)
            {
                HandleNetModeKeyClick(key);
                return;
            }
            else if (GameMain.Instance.gameMode == GameMode.TIAOZHAN)
            {
                if (onTipKeyEvent != null)
                {
                    onTipKeyEvent(key);
                }
            }
            else
            {
                List<UISelectItem> items = GameController.Instance.GetDontInputValue();
                // Turning the hint on gives the tip colour to keys that no GetDontInputValue item
                // matches. Turning it off restores the default colour on all keys.
                if (!key.isFlag)
                {

                    key.isFlag = !key.isFlag;
                    key.SetSprite(AssetManager.Instance.LoadSprite("4", string.Empty));
                    for (int i = 0; i < keys.Count; i++)
                    {
                        if (items.Find(v1 => v1.text_value.text == keys[i].GetComponent<UIKey>().key))
                        {
                            keys[i].GetComponent<UIKey>().InitColor();
                        }
                        else
                        {
                            keys[i].GetComponent<UIKey>().TipsColor();
                        }
                    }

                }
                else
                {
                    key.isFlag = !key.isFlag;
                    key.SetSprite(AssetManager.Instance.LoadSprite("5", string.Empty));
                    for (int i = 0; i < keys.Count; i++)
                    {
                        keys[i].GetComponent<UIKey>().InitColor();
                    }

                }
            }
        }
        else
        {
            // Outside flag mode a number key does nothing here; its input has already gone to
            // OnKeyBoardInput.
            if (!isflag)
            {
            }
            else
            {
                // In flag mode each click toggles the key's mark between the light and dark
                // colours.
                if (!key.isFlag)
                {
                    key.isFlag = !key.isFlag;
                    key.SetFlag(keyFlagColor_light);
                }
                else
                {
                    key.isFlag = !key.isFlag;
                    key.SetFlag(keyFlagColor_dark);
                }
            }
        }



    }
    /// <summary>
    /// 提示结果
    /// </summary>
    public void TipResult()
    {
        // Only the key whose value equals GetCorrectValue gets the tip colour; every other key is
        // reset.
        string value = GameController.Instance.GetCorrectValue();
        for (int i = 0; i < keys.Count; i++)
        {
            if (keys[i].GetComponent<UIKey>().key != value)
            {
                keys[i].GetComponent<UIKey>().InitColor();
            }
            else
            {
                keys[i].GetComponent<UIKey>().TipsColor();
            }
        }
    }
    /// <summary>
    /// 清除键盘数据
    /// </summary>
    public void ClearKeys()
    {
        // The tip key is destroyed separately because outside Net mode it is not in keys.
        if (TipsKey != null)
        {
            Destroy(TipsKey.gameObject);
        }
        for (int i = 0; i < keys.Count; i++)
        {
            Destroy(keys[i]);
        }
        keys.Clear();
    }

    /// <summary>
    /// 点击标记按钮
    /// </summary>
    public void OnFlagClick()
    {
        isflag = !isflag;
        if (isflag)
        {
            btn_flag.image.sprite = Resources.Load<Sprite>("Texture/flaglight");

            // Turning flag mode on first darkens every key's mark, then lights the marks stored on
            // the selected cell.
            foreach (var key in keys)
            {
                key.GetComponent<UIKey>().SetFlag(keyFlagColor_dark);
            }

            //现有记录上色
            if (GameController.Instance.currentSelectItem != null)
            {
                InitFlagInfo(GameController.Instance.currentSelectItem.GetFlagValue());
            }
        }
        else
        {
            btn_flag.image.sprite = Resources.Load<Sprite>("Texture/flagnormal");
            // Turning flag mode off only hides the marks; isFlag values stay until CancleFlag or
            // ResetFlag clears them.
            foreach (var key in keys)
            {
                key.GetComponent<UIKey>().HideFlag();
            }
        }
    }
    /// <summary>
    /// 取消标记模式
    /// </summary>
    public void CancleFlag()
    {
        // Unlike OnFlagClick, this also clears each key's isFlag.
        isflag = false;
        btn_flag.image.sprite = Resources.Load<Sprite>("Texture/flagnormal");
        foreach (var key in keys)
        {
            key.GetComponent<UIKey>().isFlag = false;
            key.GetComponent<UIKey>().HideFlag();
        }
    }
    /// <summary>
    /// 重置按键的标记状态
    /// </summary>
    public void ResetFlag()
    {
        // Acts only in flag mode, where it sets every key unmarked and dark.
        if (!isflag) return;

        foreach (var key in keys)
        {
            key.GetComponent<UIKey>().isFlag = false;
            key.GetComponent<UIKey>().SetFlag(keyFlagColor_dark);
        }
    }
    /// <summary>
    /// 标记信息初始化
    /// </summary>
    /// <param name="flaginfo"></param>
    public void InitFlagInfo(string[] flaginfo)
    {
        //初始化一次
        ResetFlag();
        // With no non-empty entry, flag mode stays as it was; otherwise it is switched on.
        if (!GameUtils.StringArrayHasValue(flaginfo))
        {
            return;
        }
        else
        {
            isflag = true;
            btn_flag.image.sprite = Resources.Load<Sprite>("Texture/flaglight");
        }

        // Entry i drives keys[i], so flaginfo must not be longer than keys. ["", "2", ""] lights
        // the second key and darkens the first and third.
        for (int i = 0; i < flaginfo.Length; i++)
        {
            if (flaginfo[i] != string.Empty)
            {
                keys[i].GetComponent<UIKey>().SetFlag(keyFlagColor_light);
                keys[i].GetComponent<UIKey>().isFlag = true;
            }
            else
            {
                keys[i].GetComponent<UIKey>().SetFlag(keyFlagColor_dark);
                keys[i].GetComponent<UIKey>().isFlag = false;
            }

        }
    }

    //联网部分
    /// <summary>
    /// 设置网络对战部分 事件
    /// </summary>
    /// <param name="listener"></param>
    public void SetUIkeyNetEvent(IUIKeyBoardEventListner listener)
    {
        eventListener = listener;
    }
    /// <summary>
    /// 从 net mode的键盘上反应 
    /// </summary>
    /// <param name="key"></param>
    private void TiggerParentClickEvent(UIKey key)
    {
        // Does nothing until SetUIkeyNetEvent supplies a listener. After notifying it, the tip
        // key's label is reset to 道具.
        if (eventListener != null)
        {
            Debug.Log("Trigger");
            eventListener.OnItemParentClick(key);
            TipsKey.SetText("道具");
        }

    }
    public override void OnShut()
    {
        base.OnShut();
        // Closing the panel clears hint colours and hides the item panel.
        InitKeyDefaultColor();
    }

    public override void Escape()
    {
    }

    private void InitKeyDefaultColor()
    {
        // Mode None skips the whole reset, including clearing TipsKey.isFlag.
        if (GameMain.Instance.gameMode == GameMode.None)
        {
            return;
        }
        for (int i = 0; i < keys.Count; i++)
        {
            keys[i].GetComponent<UIKey>().InitColor();
        }
        if (TipsKey != null)
        {
            TipsKey.isFlag = false;
            // In Net mode the tip key shows text, so its sprite is left unchanged.
            if (GameMain.Instance.gameMode != GameMode.Net)
            {
                TipsKey.SetSprite(AssetManager.Instance.LoadSprite("5", string.Empty));
            }
        }
        itemRoot.SetActive(false);
    }

    /// <summary>
    /// Net-mode
    /// </summary>
    /// <param name="key"></param>
    private void HandleNetModeKeyClick(UIKey key)
    {
        // The order matters. TiggerParentClickEvent sets the label to 道具, and the toggle below
        // then writes the final label, so opening shows 取消.
        TiggerParentClickEvent(key);

        if (!key.isFlag)
        {
            key.isFlag = !key.isFlag;
            key.SetText("取消");
            itemRoot.SetActive(true);
        }
        else
        {
            key.isFlag = !key.isFlag;
            key.SetText("道具");
            itemRoot.SetActive(false);
        }
    }
}
