/// <summary>
/// Only Dynamic cells take user input. Mask cells hold candidate marks.
/// </summary>
public enum SelectType
{
    /// <summary>
    /// 动态格子（数值可变，如：果冻Select）
    /// </summary>
    Dynamic,
    /// <summary>
    /// 静态格子（数值不可变，如：地图格子数字）
    /// </summary>
    Static,
    /// <summary>
    /// 不可编辑格子（数值不可变，如：地图格子数字）
    /// </summary>
    Disable,
    /// <summary>
    /// 遮罩格子，用于记录格子标记可能性
    /// </summary>
    Mask

}

/// <summary>
/// Selection behaviour of a toggle group.
/// </summary>
public enum ToggleType
{
    /// <summary>
    /// 复选框
    /// </summary>
    CheckBox,

    /// <summary>
    /// 单选框
    /// </summary>
    Radio,

    /// <summary>
    /// 多选
    /// </summary>
    Multiterm,
}
