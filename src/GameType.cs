/// <summary>
/// 游戏大厅状态
/// </summary>
public enum OnlineStatus
{
    /// <summary>
    /// 游戏中
    /// </summary>
    Gaming,
    /// <summary>
    /// 大厅
    /// </summary>
    Lobby,
}
/// <summary>
/// Identifies the two online item buttons.
/// </summary>
public enum ButtonType
{
    NetItem1,
    NetItem2
}

/// <summary>
/// 游戏运行状态
/// </summary>
public enum GamingStatus
{
    /// <summary>
    /// 默认状态
    /// </summary>
    Default,
    /// <summary>
    /// 准备阶段
    /// </summary>
    Prepare,
    /// <summary>
    /// 游戏中
    /// </summary>
    Gaming,
    /// <summary>
    /// 游戏结束
    /// </summary>
    GameOver,
}

/// <summary>
/// Test is forced by StartTestGame. Net selects the online pause content.
/// </summary>
public enum GameMode
{
    ZHENGDIAN,

    TIAOZHAN,

    Net,

    Test,

    None,

    NORMAL
}

/// <summary>
/// Stored as a byte, so values must stay within 0-255. 0xFF is 255.
/// </summary>
public enum MatchOperationCode : byte
{
    Ping = 101,
    Match = 102,
    Timeout = 104,
    Join = 0xFF,
    Asny = 200,
    PlayerSurrender=202,
    RoomItem=203,
    Item1=205,
    Item2=206,
    Open = 100,
    SearchPlayer = 102,
    ONLINE_OPERATION_ENTROOM = 101,
    ONLINE_OPERATION_JOIN = 1,
    CODE_MATCH_TIEM_ONLINE_START = 254,
    ONLINE_OPERATION_SYNGROUP = 200,
    CODE_MATCH_TIEM_ONLINE_FINISH = 2,
    CODE_MATCH_TIME_ONLINE_OFF = 3,
    ONLINE_PROP_ABNORMAL_NUM = 4,
    ONLINE_PROP_OWN_NUM = 5,
    ONLINE_PROP_MALIPULATION = 6,
    ONLINE_PROP_ERROR_MODIFY_NUM = 7,
    ONLINE_PROP_OWN = 205,
    ONLINE_SINGLE_PROP_MALIPULATION = 206,
}
/// <summary>
/// Values 250-252 clash with no MatchOperationCode value.
/// </summary>
public enum RoomOperation : byte
{
    Remove = 250,
    Revocation = 251,
    Regain = 252,
}


/// <summary>
/// Explicit values 0-3. They are declared separately from DisplayMode and do not share its
/// numbering.
/// </summary>
public enum PanelType
{
    /// <summary>
    /// 单独赋值，新UI覆盖旧UI
    /// </summary>
    Default = 0,

    /// <summary>
    /// 游戏主UI，主UI在栈顶时，旧UI不可见
    /// </summary>
    SingleTop = 1,

    /// <summary>
    /// 游戏主UI，主UI在栈顶时，旧UI可见
    /// </summary>
    SingleBack = 2,

    /// <summary>
    /// 基础界面，始终为最底层UI
    /// </summary>
    Base = 3,
}

/// <summary>
/// Panel显示模式
/// </summary>
public enum PanelDisplayType
{
    DefaultDisplay = 0,
    DefaultShut = 1,

}

//Panel状态
public enum PanelStatus
{
    /// <summary>
    /// 关闭
    /// </summary>
    Close,
    /// <summary>
    /// 显示
    /// </summary>
    Show,

}

/// <summary>
/// Base has no explicit value, so it takes 5, one after DefaultTop.
/// </summary>
public enum DisplayMode
{
    /// <summary>
    /// 默认
    /// </summary>
    Default = 0,
    /// <summary>
    /// 默认置顶
    /// </summary>
    SingleTop = 1,
    /// <summary>
    /// 单独
    /// </summary>
    Single = 2,
    /// <summary>
    /// 单独返回
    /// </summary>
    SingleBack = 3,
    /// <summary>
    /// 默认置顶返回
    /// </summary>
    DefaultTop = 4,
    /// <summary>
    /// 基础
    /// </summary>
    Base
}

/// <summary>
/// 网络请求类型
/// </summary>
public enum RequestType
{
    /// <summary>
    /// HTTP request method.
    /// </summary>
    GET,
    POST,
}


/// <summary>
/// 窗口类型
/// </summary>
public enum WindowType
{
    /// <summary>
    /// 默认显示，无背景
    /// </summary>
    DefaultDisplay,

    /// <summary>
    /// 默认显示，有背景
    /// </summary>
    DefaultBlank,

    /// <summary>
    /// 默认显示，有背景，背景不可触发事件
    /// </summary>
    DisplayTop,

}

public enum WindowStatus
{
    /// <summary>
    /// 显示
    /// </summary>
    Display,

    /// <summary>
    /// 关闭
    /// </summary>
    Close,
}

/// <summary>
/// 触发类型
/// </summary>
public enum TriggerType
{
    /// <summary>
    /// 进入触发
    /// </summary>
    EnterTrigger,
    /// <summary>
    /// 点击触发
    /// </summary>
    ClickTrigger,
}

/// <summary>
/// 资源类型
/// </summary>
public enum AssetType
{
    /// <summary>
    /// Only one asset source exists.
    /// </summary>
    Loacl,
}
