using UnityEngine;



/// <summary>
/// 游戏地图数据
/// </summary>
public class LevelInfo
{
    /// <summary>
    /// The levelname.
    /// </summary>
    public string leveltype = string.Empty;

    /// <summary>
    /// The middle part of the bracketed id, such as "2" in "[9_2_15]".
    /// </summary>
    public string difficulty = string.Empty;

    /// <summary>
    /// The level number.
    /// </summary>
    public string levelNum = string.Empty;

    /// <summary>
    /// The exam.
    /// </summary>
    public string exam = string.Empty;

    /// <summary>
    /// The result.
    /// </summary>
    public string result = string.Empty;
}



public class PlayModeInfo
{
}
