/*
 * Keeps player key/value settings and unfinished-level progress in static state. That state is
 * loaded from the file udata.md when the class is first used, and the whole config is written back
 * after each change. PutUserMate and GetUserMate form a string store, while the DontComplete
 * methods keep one progress entry per game mode and level number.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerData
{
    public static GameConfig gameConfig = new GameConfig();
    static FileIO FIO;
    public static UserInfo userinfo = new UserInfo();
    public static Intlevel intlevel = new Intlevel();
    public static int Scoreguoguan = 0;//关数目
    public static int ScoreZhengdian = 0;//积分

    static PlayerData()
    {
        FIO = new FileIO(AssetPath.filepath);
        // When the file is missing, gameConfig keeps its empty lists.
        if (FIO.HasFile("udata.md"))
        {
            MessageData.CreateMessage(FIO.ReadFile("udata.md")).Pakcet2Object(gameConfig);
        }
    }

    public PlayerData()
    {
    }
    /// <summary>
    /// 获取设备唯一标识
    /// </summary>
    public static string GetRegistrationId()
    {
        return string.Empty;
    }

    public static void PutUserMate(string key, string value)
    {
        // Keys are unique: an existing key is updated in place instead of added again.
        UserMate mate = gameConfig.userMateList.Find(v1 => v1.key == key);
        if (mate == null)
        {
            gameConfig.userMateList.Add(new UserMate(key, value));
        }
        else
        {
            mate.value = value;
        }
        SaveGameConfig();
    }

    public static void DontCompleteLevel(DontComplete _dontComplete)
    {
        // Entries match on game mode plus level number. A new entry is appended, and the oldest
        // one at index 0 is dropped once the count passes 20. A replaced entry moves to the end,
        // so it counts as the most recent.
        DontComplete dc = gameConfig.dontCompletes.Find(v1 => v1.gameMode == _dontComplete.gameMode && v1.levelInfo.levelNum == _dontComplete.levelInfo.levelNum);
        if (dc == null)
        {
            gameConfig.dontCompletes.Add(_dontComplete);
            if (gameConfig.dontCompletes.Count > 20)
            {
                gameConfig.dontCompletes.RemoveAt(0);
            }
            Debug.LogError("新增");
        }
        else
        {
            gameConfig.dontCompletes.Remove(dc);
            gameConfig.dontCompletes.Add(_dontComplete);
            Debug.LogError("替换");
        }
        SaveGameConfig();
    }

    public static void RemoveDontCompleteLevel(string gameMode, string levelNum)
    {
        DontComplete target = gameConfig.dontCompletes.Find(v1 => v1.gameMode == gameMode && v1.levelInfo.levelNum == levelNum);
        if (target != null)
        {
            gameConfig.dontCompletes.Remove(target);
            SaveGameConfig();
        }
    }

    public static DontComplete GetDontCompleteLevel(string gameMode, string levelNum)
    {
        return gameConfig.dontCompletes.Find(v1 => v1.gameMode == gameMode && v1.levelInfo.levelNum == levelNum);
    }

    public static string GetUserMate(string key)
    {
        string value = string.Empty;
        // An unknown key returns an empty string, the same as a stored empty value.
        UserMate mate = gameConfig.userMateList.Find(v1 => v1.key == key);
        if (mate != null)
        {
            value = mate.value;
        }
        return value;
    }

    public static void SaveGameConfig()
    {
        // Serializes the whole config and overwrites the file on every call.
        MessageData md = new MessageData();
        md.AddObject(gameConfig);
        FIO.SaveFile("udata.md", md.ToDataBytes());
    }

}
public class GameConfig
{
    public List<UserMate> userMateList = new List<UserMate>();
    public List<DontComplete> dontCompletes = new List<DontComplete>();
}

public class UserMate
{
    public string key;
    public string value;

    public UserMate()
    {

    }

    public UserMate(string key, string value)
    {
        this.key = key;
        this.value = value;
    }
}

public class DontComplete
{
    public string gameMode;//游戏模式
    public LevelInfo levelInfo = new LevelInfo();//关卡信息
    public List<OperationStep> currentInfo = new List<OperationStep>();//操作步骤
    public int time = 0;//游戏时间
}
