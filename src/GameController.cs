/*
 * Runs a grid number puzzle board. Each UISelectItem cell registers itself here, and cell clicks
 * and keyboard keys go through OnSelectItemClick and OnKeyBoardInput. After an edit the board is
 * recolored and CheckAndFlagErrorBlock runs again; it marks repeated values in each row, column
 * and group, and it fires onGameComplete whenever every editable cell is filled with no repeats.
 * Edits are stored as OperationStep objects on an undo stack, and RevocationOperation moves them
 * to a redo stack; a new keyboard edit empties the redo stack. Most paths color the board in the
 * same order: CancelSelectColor resets it, highlights are applied, and the error check paints
 * conflicting cells last so they stay visible. OnOperateion and OnValueInput report edits to
 * listeners using the flat cell index x * 9 + y.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the controller that woke last, so other code can reach the board through it.
    /// </summary>
    public static GameController Instance;
    /// <summary>
    /// Holds every registered cell. All lookups (row, column, group, same value, position) scan
    /// this list in order, so each position should appear only once for GetUISelectItem to find the
    /// right cell.
    /// </summary>
    public List<UISelectItem> allItem;
    public UISelectItem currentSelectItem;
    public GameMain gm;
    /// <summary>
    /// Start fixes the roles by index: 0 is undo, 1 is redo, 2 clears a cell and 3 is the flag
    /// button. At least four buttons must be assigned.
    /// </summary>
    public Button[] operationButtons;
    public Color textDefaultColor;
    public Color textBlueColor;
    public Color textWhiteColor;
    public Color disableColor;
    public Color defaultColor;
    public Color emptyColor;
    public Color selectEmptyColor;
    public Color selectColor;
    public Color errorColor;
    public Color lineColor;
    public Color flagColor;
    /// <summary>
    /// Sets the row, column and group loops in CheckAndFlagErrorBlock and is the multiplier in
    /// GetResultValue. Only row, column and group numbers below it are checked for repeats.
    /// </summary>
    public int mode = 4;
    /// <summary>
    /// Undo history with the newest step on top. RevocationOperation pops from it, and
    /// GetCurrentProgress reads it oldest first.
    /// </summary>
    public Stack<OperationStep> OperateionStepStack = new Stack<OperationStep>();
    /// <summary>
    /// Redo history, filled by RevocationOperation and emptied when a new edit is recorded outside
    /// a redo.
    /// </summary>
    public Stack<OperationStep> OperateionStepRegain = new Stack<OperationStep>();
    /// <summary>
    /// While true, cell clicks are ignored. Keyboard input does not check this flag.
    /// </summary>
    public bool isLockInput = false;
    public delegate void OnGameComplete();

    public OnGameComplete onGameComplete;
    private void Awake()
    {
        Instance = this;
        gm.ShowKeyBoard();
    }

    /// <summary>
    /// Colors are reset first so earlier highlights disappear. A filled cell then tints the cells
    /// with the same text; an empty cell tints its group, row and column. The error check runs
    /// after the highlight, so conflicting cells end up in the error color.
    /// </summary>
    private void OnSelectItemClick(UISelectItem selectItem)
    {
        if (isLockInput)
        {
            return;
        }
        currentSelectItem = selectItem;
        CancelSelectColor();
        if (selectItem.text_value.text != string.Empty)
        {
            SetItemColor(GetSameValueBlock(selectItem), selectEmptyColor, textWhiteColor, textWhiteColor);
            if (selectItem.selectType == SelectType.Static && selectItem.selectType == SelectType.Dynamic)
            {
                gm.ShowKeyBoard();
            }
        }
        else
        {
            SetItemColor(GetASameGridBlocks(selectItem.group), lineColor, textDefaultColor, textBlueColor);
            SetItemColor(GetLineBlock(selectItem), lineColor, textDefaultColor, textBlueColor);
            selectItem.SetColor(selectEmptyColor);
            selectItem.SetTextColor(textWhiteColor);
            gm.ShowKeyBoard();
        }
        // In pencil mode the keyboard shows the cell's current marks, so its keys reflect which
        // marks are already set.
        if (gm.uikeyboard.isflag)
        {
            gm.uikeyboard.InitFlagInfo(selectItem.GetFlagValue());
        }
        selectItem.SetFlagColors(textWhiteColor);
        CheckAndFlagErrorBlock();
        gm.uikeyboard.UpdateTipsKey();
    }

    void CheckError()
    {

    }
    /// <summary>
    /// 把包含重复数字的checkbox取出来
    /// </summary>
    public static List<UISelectItem> ContainSameData(List<UISelectItem> list)
    {
        // Compares the value field, not the displayed text, and skips 0, so cells whose value is 0
        // never count as duplicates.
        List<UISelectItem> sameDatasUiItem = new List<UISelectItem>();
        for (int i = 0; i < list.Count; i++)
        {
            int lastIndex = list.FindLastIndex(v1 => { return v1.value == list[i].value && v1.value != 0; });
            // Each element whose value appears again later is paired with the last occurrence. For
            // example, values 5,0,5,5 yield items 0,3,2,3, so one cell can appear twice and simply
            // gets recolored twice.
            if (lastIndex != -1 && lastIndex != i)
            {
                sameDatasUiItem.Add(list[i]);
                sameDatasUiItem.Add(list[lastIndex]);
            }
        }
        return sameDatasUiItem;
    }

    void CheckFinish()
    {

    }

    public void RegistItem(UISelectItem item)
    {
        // Clicks on the cell reach OnSelectItemClick. Clear removes this link again by nulling
        // onSelect.
        item.SetClickEvent(OnSelectItemClick);
        // Static cells show their given value in the default color. All other cells start blank in
        // the empty color.
        if (item.selectType == SelectType.Static)
        {
            item.SetColor(defaultColor);
            item.SetTextValue(item.value + string.Empty);
        }
        else
        {
            item.SetColor(emptyColor);
            item.SetTextValue(string.Empty);
        }
        allItem.Add(item);
    }
    //获取同一块小格子的方框
    public List<UISelectItem> GetASameGridBlocks(int grid)
    {
        return allItem.FindAll(v => v.group == grid);
    }
    //获取 与当前 数字 相同的方框
    public List<UISelectItem> GetSameValueBlock(UISelectItem item)
    {
        // The filter tests the argument, not each candidate. If the argument's text is empty or it
        // is a Mask cell, the list is empty; otherwise it holds every cell with the same text,
        // including the argument itself.
        return allItem.FindAll(v => v.text_value.text == item.text_value.text && item.text_value.text != string.Empty && item.selectType != SelectType.Mask);
    }

    //获取对应行列上的所有方框
    public List<UISelectItem> GetLineBlock(UISelectItem item)
    {
        // Returns the union of the row and the column, with the item itself included once.
        return allItem.FindAll(v => v.index.x == item.index.x || v.index.y == item.index.y);
    }

    public List<UISelectItem> GetLineBlockRow(UISelectItem item)
    {
        return allItem.FindAll(v => v.index.x == item.index.x);
    }

    public List<UISelectItem> GetLineBlockCloumn(UISelectItem item)
    {
        return allItem.FindAll(v => v.index.y == item.index.y);
    }

    /// <summary>
    /// Touches only Static and Dynamic cells. Cells marked isError keep their error background but
    /// still get the new text color.
    /// </summary>
    public void SetItemColor(List<UISelectItem> items, Color itemcolor, Color textColor_static, Color textColor_dynamic)
    {
        foreach (var item in items)
        {
            if (item.selectType == SelectType.Static)
            {
                item.SetTextColor(textColor_static);
                if (!item.isError)
                {
                    item.SetColor(itemcolor);
                }
            }
            else if (item.selectType == SelectType.Dynamic)
            {
                item.SetTextColor(textColor_dynamic);
                if (!item.isError)
                {
                    item.SetColor(itemcolor);
                }
                item.SetFlagColors(flagColor);
            }
        }
    }

    /// <summary>
    /// Mask cells are left as they are. Dynamic cells get blue text only when they are filled.
    /// </summary>
    public void CancelSelectColor()
    {
        foreach (var item in allItem)
        {
            if (item.selectType == SelectType.Static)
            {
                item.SetColor(defaultColor);
                item.SetTextColor(textDefaultColor);
            }
            else if (item.selectType == SelectType.Disable)
            {
                item.SetColor(defaultColor);
                item.SetTextColor(textDefaultColor);
            }
            else if (item.selectType == SelectType.Mask)
            {
                continue;
            }
            else
            {
                item.SetColor(emptyColor);
                if (item.text_value.text != string.Empty)
                {
                    item.SetTextColor(textBlueColor);
                }
                item.SetFlagColors(flagColor);
            }
        }
    }

    /// <summary>
    /// Prepares for a new board. Cells lose their colors, marks and click handler, then the list
    /// and both histories are emptied and undo and redo are disabled. Cells must be registered
    /// again through RegistItem afterwards.
    /// </summary>
    public void Clear()
    {
        foreach (var item in allItem)
        {
            item.SetColor(defaultColor);
            item.SetTextColor(textDefaultColor);
            item.CancleFlag();
            item.onSelect = null;
        }
        allItem.Clear();
        OperateionStepStack.Clear();
        OperateionStepRegain.Clear();
        ButtonIteractable(operationButtons[0], false);
        ButtonIteractable(operationButtons[1], false);
        currentSelectItem = null;
    }

    /// <summary>
    /// currentSelectItem must be set, since it is used without a null check.
    /// </summary>
    public void LightSelectItem()
    {
        currentSelectItem.SetTextColor(textWhiteColor);
        currentSelectItem.SetColor(selectEmptyColor);
        currentSelectItem.SetFlagColors(textWhiteColor);
    }

    /// <summary>
    /// Collects the filled cells in the current cell's row, column and group, keeping one cell per
    /// distinct text. For example, row 3,5, column 5,8 and group 3,9 give four cells for 3,5,8,9.
    /// The current cell counts if it is filled, and the list is empty when nothing is selected.
    /// </summary>
    public List<UISelectItem> GetDontInputValue()
    {
        List<UISelectItem> result = new List<UISelectItem>();
        if (currentSelectItem != null)
        {
            List<UISelectItem> sameRow = allItem.FindAll(v => v.index.x == currentSelectItem.index.x && v.text_value.text != string.Empty);
            List<UISelectItem> sameColumn = allItem.FindAll(v => v.index.y == currentSelectItem.index.y && v.text_value.text != string.Empty);
            List<UISelectItem> sameGroup = allItem.FindAll(v => v.group == currentSelectItem.group && v.text_value.text != string.Empty);
            foreach (var item in sameRow)
            {
                if (result.Find(v => v.text_value.text == item.text_value.text) == null)
                {
                    result.Add(item);
                }
            }
            foreach (var item in sameColumn)
            {
                if (result.Find(v => v.text_value.text == item.text_value.text) == null)
                {
                    result.Add(item);
                }
            }
            foreach (var item in sameGroup)
            {
                if (result.Find(v => v.text_value.text == item.text_value.text) == null)
                {
                    result.Add(item);
                }
            }
        }
        return result;
    }

    public string GetCorrectValue()
    {
        string result = string.Empty;
        if (currentSelectItem != null)
        {
            // Flattens the position as x*9+y, so cell (2,3) becomes 21. Returns an empty string
            // when no cell is selected.
            result = GameMain.Instance.GetCurrentResult(currentSelectItem.index.x * 9 + currentSelectItem.index.y);
        }
        return result;
    }

    public string GetResultValue(Position2 position)
    {
        // Flattens with mode as the row width, so with mode 4 the position (2,3) becomes 11.
        return GameMain.Instance.GetCurrentResult(position.x * mode + position.y);
    }

    public UISelectItem GetEmptySelectItem()
    {
        // Returns the first blank Dynamic cell in registration order, or null when there is none.
        return allItem.Find(v1 => v1.text_value.text == string.Empty && v1.selectType == SelectType.Dynamic);
    }
    public void OnKeyBoardInput(UIKey key)
    {
        // The tip key never edits a cell here.
        if (key.key == "tip")
        {
            return;
        }

        // Static cells keep their given digit. Disable and Mask cells are not filtered at this
        // point.
        if (currentSelectItem == null || currentSelectItem.selectType == SelectType.Static)
        {
            return;
        }
        GameMain.Instance.currentGameStatus = GamingStatus.Gaming;
        // Resetting colors before lighting the current cell leaves only the selection highlighted.
        CancelSelectColor();
        LightSelectItem();
        if (gm.uikeyboard.isflag)
        {
            // Pencil keys must be numeric, since int.Parse throws FormatException for any other
            // text.
            int v = int.Parse(key.key);
            // An unmarked key sets that mark to the key text, and a marked key clears it, so
            // pressing the same key twice toggles the mark.
            if (!key.isFlag)
            {
                //每次操作完成后添加操作信息
                currentSelectItem.SetFlagValue(v, key.key);
                OperationStep os = new OperationStep();
                os.SetSetp(currentSelectItem.index, v.ToString(), 3);
                // Stores a snapshot of all the cell's marks after the change. Undo and redo later
                // reapply it position by position, from mark 1 upward.
                os._params = currentSelectItem.GetFlagValue().ToList<string>();
                RegistOperationStep(os);
            }
            else
            {
                currentSelectItem.SetFlagValue(v, string.Empty);
                //每次操作完成后添加操作信息
                OperationStep os = new OperationStep();
                os.SetSetp(currentSelectItem.index, v.ToString(), 3);
                os._params = currentSelectItem.GetFlagValue().ToList<string>();
                RegistOperationStep(os);
            }
            currentSelectItem.SetFlagColors(textWhiteColor);
            CheckAndFlagErrorBlock();
            return;
        }
        else
        {
            // Normal value entry. Listeners get the flat x*9+y index and the key text.
            ValueInput(key.key);
            if (OnValueInput != null)
            {
                OnValueInput(currentSelectItem.index.x * 9 + currentSelectItem.index.y, key.key);
            }
        }
    }
    /// <summary>
    /// Any recorded step enables undo. A fresh step also discards the redo history, while a step
    /// replayed by redo (isRegain true) keeps the remaining redo steps.
    /// </summary>
    public void RegistOperationStep(OperationStep os, bool isRegain = false)
    {
        ButtonIteractable(operationButtons[0], true);
        OperateionStepStack.Push(os);
        if (!isRegain)
        {
            OperateionStepRegain.Clear();
            ButtonIteractable(operationButtons[1], false);
        }
    }
    /// <summary>
    /// Returns true on failure. A null or non-Dynamic item shows an error dialog; otherwise the
    /// value is written and the result of the repeat check is returned.
    /// </summary>
    public bool ValueInput(UISelectItem item, string value)
    {
        bool isError = false;
        if (item != null && item.selectType == SelectType.Dynamic)
        {
            item.SetTextValue(value);
        }
        else
        {
            UIDialog.Instance.ShowDialog("Tips", "error", null, null);
            isError = true;
        }
        if (!isError)
        {
            isError = CheckAndFlagErrorBlock();
        }
        return isError;
    }

    /// <summary>
    /// Requires currentSelectItem. Writing a value removes the pencil marks on the cell and on the
    /// keyboard first.
    /// </summary>
    public void ValueInput(string value, bool isRegainOperation = false)
    {
        currentSelectItem.CancleFlag();
        gm.uikeyboard.CancleFlag();
        CancelSelectColor();
        // Type 0 is used when the cell's value field is 0 and type 1 otherwise.
        // RevocationOperation undoes the two types differently.
        if (currentSelectItem.value == 0) //在新让用户自己添加的答案中
        {
            OperateionStepStack.Push(new OperationStep(currentSelectItem.index, value, 0));
        }
        else
        {
            OperateionStepStack.Push(new OperationStep(currentSelectItem.index, value, 1));//有正确答案的改变
        }
        currentSelectItem.SetTextValue(value);
        currentSelectItem.SetTextColor(textWhiteColor);
        currentSelectItem.SetColor(selectEmptyColor);
        SetItemColor(GetSameValueBlock(currentSelectItem), selectEmptyColor, textWhiteColor, textWhiteColor);
        // Pushes the step directly instead of calling RegistOperationStep, but repeats its button
        // handling. Passing isRegainOperation true keeps the redo history during a redo.
        ButtonIteractable(operationButtons[0], true);
        if (!isRegainOperation)
        {
            OperateionStepRegain.Clear();
            ButtonIteractable(operationButtons[1], false);
        }
        CheckAndFlagErrorBlock();
    }

    /// <summary>
    /// The button needs a Text child. Its label turns white when enabled and a fixed RGB color when
    /// disabled.
    /// </summary>
    public void ButtonIteractable(Button btn, bool interactable)
    {
        btn.interactable = interactable;
        if (interactable)
        {
            btn.GetComponentInChildren<Text>().color = Color.white;
        }
        else
        {
            btn.GetComponentInChildren<Text>().color = new Color(34f / 255f, 67f / 255f, 176f / 255f, 255f / 255f);
        }
    }

    // Use this for initialization
    void Start()
    {
        operationButtons[0].onClick.AddListener(RevocationOperation);
        operationButtons[1].onClick.AddListener(RegainOperation);
        operationButtons[2].onClick.AddListener(ClearSelect);
        operationButtons[3].onClick.AddListener(FlagBlock);
    }
    // Update is called once per frame
    void Update()
    {

    }
    //获取已经输入的数字的个数
    public int GetInputCount()
    {
        // Counts only filled Dynamic cells; static givens are excluded.
        int count = 0;
        foreach (UISelectItem item in allItem)
        {
            if (item.selectType == SelectType.Dynamic && item.text_value.text != string.Empty) count++;
        }
        return count;
    }
    //获取空方框的个数
    public int GetBlankCount()
    {
        // Counts every Dynamic cell, filled or not, which is the number of editable cells.
        return allItem.FindAll(v => v.selectType == SelectType.Dynamic).Count;
    }
    /// <summary>
    /// Number of Dynamic cells marked by the last CheckAndFlagErrorBlock run. Static cells in a
    /// conflict are not counted.
    /// </summary>
    public int errorNums = 0;
    //检查错误的方框
    public bool CheckAndFlagErrorBlock()
    {
        // Returns true when any row, column or group numbered below mode holds a repeated value.
        // Only the isError flags are reset here, not the colors, so a cell leaves the error tint
        // only after a preceding CancelSelectColor.
        bool isError = false;
        errorNums = 0;
        for (int j = 0; j < allItem.Count; j++)
        {
            allItem[j].isError = false;
        }
        for (int i = 0; i < mode; i++)//行检测
        {
            // Blank and Mask cells are removed before looking for repeats.
            List<UISelectItem> selectItems = ContainSameData(allItem.FindAll(v1 => v1.index.x == i && v1.text_value.text != string.Empty && v1.selectType != SelectType.Mask));
            for (int j = 0; j < selectItems.Count; j++)
            {
                selectItems[j].SetColor(errorColor);
                selectItems[j].isError = true;
                Debug.Log("错误行 " + selectItems[j].index + "-" + selectItems[j].text_value.text);
                isError = true;
            }
        }
        for (int i = 0; i < mode; i++)//列检测
        {
            List<UISelectItem> selectItems = ContainSameData(allItem.FindAll(v1 => v1.index.y == i && v1.text_value.text != string.Empty && v1.selectType != SelectType.Mask));
            for (int j = 0; j < selectItems.Count; j++)
            {
                selectItems[j].SetColor(errorColor);
                selectItems[j].isError = true;
                isError = true;
            }
        }
        for (int i = 0; i < mode; i++)//块检测
        {
            List<UISelectItem> selectItems = ContainSameData(allItem.FindAll(v1 => v1.group == i && v1.text_value.text != string.Empty && v1.selectType != SelectType.Mask));
            for (int j = 0; j < selectItems.Count; j++)
            {
                selectItems[j].SetColor(errorColor);
                selectItems[j].isError = true;
                isError = true;
            }
        }
        for (int i = 0; i < allItem.Count; i++)
        {
            if (allItem[i].selectType == SelectType.Dynamic && allItem[i].isError) errorNums++;
        }
        // Completion depends only on having no repeats and no empty Dynamic cell; values are not
        // compared with the stored answers. onGameComplete fires on every check that passes.
        if (!isError && CheckFull())
        {
            OnComplete();
        }
        return isError;
    }

    public void ClearSelect()
    {
        // Nothing is cleared when no cell is selected, when the cell is blank or when it is
        // Static.
        if (currentSelectItem == null || currentSelectItem.text_value.text == string.Empty || currentSelectItem.selectType == SelectType.Static)
        {
            return;
        }
        // The text is emptied before OnSelectItemClick runs, so the cell is highlighted as an
        // empty one together with its row, column and group.
        currentSelectItem.text_value.text = string.Empty;
        currentSelectItem.CancleFlag();
        gm.uikeyboard.ResetFlag();
        OnSelectItemClick(currentSelectItem);
        // Recorded as type 1 with the now-empty text, so undoing it restores the cell's previous
        // step.
        OperateionStepStack.Push(new OperationStep(currentSelectItem.index, currentSelectItem.text_value.text, 1)); //因为清除也是改变
        CheckAndFlagErrorBlock();
        if (OnOperateion != null)
        {
            // Listeners get the Remove code, the flat x*9+y index and an empty value.
            OnOperateion((byte)RoomOperation.Remove, currentSelectItem.index.x * 9 + currentSelectItem.index.y, "");
        }
    }
    /// <summary>
    /// Reports a cell edit as an operation code (a RoomOperation value or 250), the flat x*9+y
    /// index and the value.
    /// </summary>
    public Action<byte, int, string> OnOperateion;
    public Action<int, string> OnValueInput;
    //标记
    public void FlagBlock()
    {
    }
    //撤销操作
    public void RevocationOperation()
    {
        // Relies on the undo button being disabled when the stack is empty, because Pop on an
        // empty Stack throws InvalidOperationException.
        OperationStep os = OperateionStepStack.Pop();
        if (OperateionStepStack.Count <= 0)
        {
            ButtonIteractable(operationButtons[0], false);
        }
        OperateionStepRegain.Push(os);
        ButtonIteractable(operationButtons[1], true);
        CancelSelectColor();

        // GetUISelectItem returns null for an unknown position, and item is used without a check,
        // so every step must point to a registered cell.
        UISelectItem item = GetUISelectItem(os.index);
        if (os.type == 0)//清除填充
        {
            // Type 0 undo blanks the cell. If the new top step is a type 0 value or a type 3 mark
            // snapshot, that step is applied again so the state it recorded shows on the board.
            item.SetTextValue(string.Empty);
            if (OnOperateion != null)
            {
                OnOperateion((byte)RoomOperation.Revocation, item.index.x * 9 + item.index.y, "");
            }
            if (OperateionStepStack.Count > 0 && OperateionStepStack.Peek().type == 0)
            {
                OperationStep os_before = OperateionStepStack.Peek();
                UISelectItem ui_before = GetUISelectItem(os_before.index);
                ui_before.SetTextValue(os_before.value);
            }
            if (OperateionStepStack.Count > 0 && OperateionStepStack.Peek().type == 3)
            {
                OperationStep os_before = OperateionStepStack.Peek();
                UISelectItem ui_before = GetUISelectItem(os_before.index);
                for (int i = 0; i < os_before._params.Count; i++)
                {
                    Debug.Log("---" + os_before._params[i]);
                    ui_before.SetFlagValue(i + 1, os_before._params[i]);
                }
                gm.uikeyboard.InitFlagInfo(os_before._params.ToArray());
            }
        }
        else if (os.type == 1)
        {
            // The cell's own last step before this one; none means the cell was empty.
            os = OperateionStepStack.FirstOrDefault(v => v.index.EqulePos(item.index)) ?? new OperationStep(item.index, string.Empty, 1);
            // A Stack enumerates from the top, so the match is the cell's most recent earlier
            // step. For example, a cell filled with 3 and then 7 (both type 1) shows 3 again after
            // the 7 is undone. Recorded marks are restored; otherwise the text is restored and the
            // marks are cleared.
            if (os._params.Count > 0)//清除由标记填充
            {
                for (int i = 0; i < os._params.Count; i++)
                {
                    item.SetFlagValue(i + 1, os._params[i]);
                }
            }
            else
            {
                item.CancleFlag();
                item.SetTextValue(os.value);
                if (OnOperateion != null)
                {
                    OnOperateion(250, item.index.x * 9 + item.index.y, os.value);
                }
            }
        }
        else if (os.type == 3)
        {
            // The step's value must be numeric. The keyboard is then resynced with the cell's
            // remaining marks.
            item.SetFlagValue(int.Parse(os.value), string.Empty);
            gm.uikeyboard.InitFlagInfo(item.GetFlagValue());
            if (OperateionStepStack.Count > 0 && OperateionStepStack.Peek().type == 0)
            {
                OperationStep os_before = OperateionStepStack.Peek();
                UISelectItem ui_before = GetUISelectItem(os_before.index);
                ui_before.SetTextValue(os_before.value);
            }
            if (OperateionStepStack.Count > 0 && OperateionStepStack.Peek().type == 3)
            {
                OperationStep os_before = OperateionStepStack.Peek();

                UISelectItem ui_before = GetUISelectItem(os_before.index);
                for (int i = 0; i < os_before._params.Count; i++)
                {
                    Debug.Log("---" + os_before._params[i]);
                    ui_before.SetFlagValue(i + 1, os_before._params[i]);
                }
                gm.uikeyboard.InitFlagInfo(os_before._params.ToArray());
            }
        }

        // Whatever the step type, the undone cell becomes the selected, highlighted cell and the
        // error check runs on the restored board.
        item.SetTextColor(textWhiteColor);
        item.SetFlagColors(textWhiteColor);
        item.SetColor(selectEmptyColor);
        SetItemColor(GetSameValueBlock(item), selectEmptyColor, textWhiteColor, textWhiteColor);
        CheckAndFlagErrorBlock();
        currentSelectItem = item;
    }
    //恢复操作
    public void RegainOperation()
    {
        // Relies on the redo button being disabled when the redo stack is empty, because Pop on an
        // empty Stack throws.
        OperationStep os = OperateionStepRegain.Pop();
        RegainOperation(os);
    }

    public void RegainOperation(OperationStep os)
    {
        // The step's cell is made current before replaying, because ValueInput and LightSelectItem
        // act on currentSelectItem.
        currentSelectItem = GetUISelectItem(os.index);
        if (os.type == 3)//当前为铅笔标记项
        {
            // Passing isRegain true keeps the rest of the redo stack.
            RegistOperationStep(os, true);
            for (int i = 0; i < os._params.Count; i++)
            {
                currentSelectItem.SetFlagValue(i + 1, os._params[i]);
            }
            gm.uikeyboard.InitFlagInfo(currentSelectItem.GetFlagValue());
            LightSelectItem();
            SetItemColor(GetSameValueBlock(currentSelectItem), selectEmptyColor, textWhiteColor, textWhiteColor);
        }
        else
        {
            // ValueInput pushes a new step whose type comes from the cell's value field, not from
            // os.type.
            ValueInput(os.value + string.Empty, true);
            if (OnOperateion != null)
            {
                OnOperateion(250, os.index.x * 9 + os.index.y, os.value);
            }
        }

        // Redo stays enabled until its stack runs out.
        if (OperateionStepRegain.Count <= 0)
        {
            ButtonIteractable(operationButtons[1], false);
        }
    }

    /// <summary>
    /// True when no Dynamic cell is blank, which includes a board with no Dynamic cells.
    /// </summary>
    public bool CheckFull()
    {
        bool isFull = true;
        foreach (UISelectItem item in allItem)
        {
            if (item.selectType == SelectType.Dynamic && item.text_value.text == string.Empty)
            {
                isFull = false;
                break;
            }
        }
        return isFull;
    }

    public void OnComplete()
    {
        Debug.Log("完成！");
        if (onGameComplete != null)
        {
            onGameComplete();
        }
    }

    public UISelectItem GetUISelectItem(Position2 index)
    {
        // Returns the first cell at that position, or null when there is none.
        return allItem.Find(v1 => v1.index.EqulePos(index));
    }

    public List<OperationStep> GetCurrentProgress()
    {
        List<OperationStep> steps = new List<OperationStep>();
        var _steps = OperateionStepStack.ToArray();
        // Stack.ToArray lists the newest step first, so the reverse loop returns them oldest
        // first. Pushing A, B, C gives the array C, B, A and the list A, B, C, which is replay
        // order.
        for (int i = _steps.Length - 1; i >= 0; i--)
        {
            steps.Add(_steps[i]);
        }
        return steps;
    }
}
public class OperationStep
{
    public Position2 index;
    public string value;
    /// <summary>
    /// 0 清除，自主添加
    ///    1 答案，比较添加
    ///    3 铅笔添加
    /// </summary>
    public int type;
    /// <summary>
    /// 标记
    /// </summary>
    public List<string> _params = new List<string>();
    public OperationStep()
    {

    }
    /// <summary>
    /// Used for value steps. Pencil steps use the empty constructor and then SetSetp.
    /// </summary>
    public OperationStep(Position2 index, string value, int type)
    {
        this.index = index;
        this.value = value;
        this.type = type;
    }

    public void SetSetp(Position2 index, string value, int type)
    {
        this.index = index;
        this.value = value;
        this.type = type;
    }
}
/// <summary>
/// Position2 is a reference type, so positions are compared with EqulePos; == would compare
/// references.
/// </summary>
[System.Serializable]
public class Position2
{
    public int x;
    public int y;

    public Position2()
    {

    }

    /// <summary>
    /// Throws NullReferenceException when p2 is null.
    /// </summary>
    public bool EqulePos(Position2 p2)
    {
        bool isEqual = false;
        if (x == p2.x && y == p2.y)
        {
            isEqual = true;
        }
        return isEqual;
    }
}
