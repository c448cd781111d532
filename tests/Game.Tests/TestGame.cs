using System;
using System.IO;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game in-process as run.sh does: a fresh server stand-in and data folder, then the
/// start's own scene builders, driven with the same touch commands a user types.
/// </summary>
public static class TestGame
{
    public static GameServer Server;
    static readonly string dataDir = Path.Combine(Path.GetTempPath(), "sudoku-tests-" + Guid.NewGuid().ToString("N"));

    static TestGame()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
        Directory.CreateDirectory(dataDir);
    }

    /// <summary>
    /// Loads the main scene and waits for login. openTestPeriod is the test's own call to the
    /// in-process server that ends the expiry check's "test is over" answer.
    /// </summary>
    public static void Start(bool openTestPeriod = false, string scene = "main")
    {
        Engine.Reset();
        if (Server != null)
        {
            Server.Stop();
        }
        Server = new GameServer();
        // Another test run on this machine may hold the ports for a while.
        for (int i = 0; ; i++)
        {
            try
            {
                Server.Start();
                break;
            }
            catch (Exception) when (i < 600)
            {
                Server.Stop();
                Server = new GameServer();
                System.Threading.Thread.Sleep(200);
            }
        }
        if (openTestPeriod)
        {
            Server.OpenTestPeriod();
        }
        File.Delete(Path.Combine(dataDir, "udata.md"));
        Load(scene);
    }

    /// <summary>
    /// Quits and starts the game again on the same server, with the data the last run saved.
    /// </summary>
    public static void Restart()
    {
        Engine.Reset();
        Load("main");
    }

    static void Load(string scene)
    {
        // As PlayerData's start reads udata.md when the game's process starts.
        PlayerData.gameConfig = new GameConfig();
        string saved = Path.Combine(dataDir, "udata.md");
        if (File.Exists(saved))
        {
            MessageData.CreateMessage(File.ReadAllBytes(saved)).Pakcet2Object(PlayerData.gameConfig);
        }
        PlayerData.userinfo = new UserInfo();
        PlayerData.intlevel = new Intlevel();
        Scenes.Register();
        Engine.LoadScene(scene);
        Wait(1);
    }

    /// <summary>
    /// What the game prints while the action runs: phone calls and the errors it logs.
    /// </summary>
    public static string Printed(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return printed.ToString();
    }

    /// <summary>
    /// One user action, then one frame, as the start does between two typed lines.
    /// </summary>
    public static string Do(string command)
    {
        string output = Engine.Execute(command);
        Engine.Step(1f / 60f);
        return output;
    }

    public static string Show(string path)
    {
        return Engine.Execute("show " + path);
    }

    /// <summary>
    /// Lets that much game time pass, then waits for the server's replies.
    /// </summary>
    public static void Wait(float seconds)
    {
        Engine.RunFor(seconds);
        Engine.Settle();
    }

    /// <summary>
    /// Whether a user sees the object: active and not under a hidden window.
    /// </summary>
    public static bool Shown(string path)
    {
        return !Show(path).StartsWith("no active object");
    }

    public static T Find<T>(string path) where T : Component
    {
        return GameObject.Find(path).GetComponent<T>();
    }

    /// <summary>
    /// Solves the board on screen and enters the answer as a player does: each blank cell, then
    /// the key of its digit.
    /// </summary>
    public static void SolveBoard()
    {
        int n = GameController.Instance.mode;
        string answer = Solve(string.Concat(GameController.Instance.allItem.OrderBy(i => i.index.x * n + i.index.y).Select(i => i.value)));
        foreach (UISelectItem item in GameController.Instance.allItem.Where(i => i.selectType == SelectType.Dynamic).ToList())
        {
            Enter(item.index.x, item.index.y, answer[item.index.x * n + item.index.y] - '0');
        }
        TestGame.Wait(0.5f);
    }

    /// <summary>
    /// The answer to an n*n map (digits row by row, '0' for a blank).
    /// </summary>
    public static string Solve(string map)
    {
        int[] grid = map.Select(c => c - '0').ToArray();
        Assert.True(SolveGrid(grid, (int)Math.Sqrt(grid.Length)));
        return string.Concat(grid);
    }

    /// <summary>
    /// Touches the cell at row x, column y of the board on screen, then the key of digit.
    /// </summary>
    public static void Enter(int x, int y, int digit)
    {
        int n = GameController.Instance.mode;
        Do("click Canvas_Main_Game/Center/Board_" + n + "x" + n + "/Item_" + x + "_" + y);
        Do("click Canvas_Main_Game/Panel_KeyBoard/Keys/Key(Clone)[" + (digit - 1) + "]");
    }

    static bool SolveGrid(int[] g, int n)
    {
        int i = System.Array.IndexOf(g, 0), rows = n == 9 ? 3 : 2, cols = n / rows;
        if (i < 0)
        {
            return true;
        }
        for (g[i] = 1; g[i] <= n; g[i]++)
        {
            bool ok = true;
            for (int k = 0, x = i / n, y = i % n; k < n && ok; k++)
            {
                int c = (x / rows * rows + k / cols) * n + y / cols * cols + k % cols;
                ok = (x * n + k == i || g[x * n + k] != g[i]) && (k * n + y == i || g[k * n + y] != g[i]) && (c == i || g[c] != g[i]);
            }
            if (ok && SolveGrid(g, n))
            {
                return true;
            }
        }
        g[i] = 0;
        return false;
    }
}
