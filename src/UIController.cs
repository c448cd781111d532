/*
 * Handles the back input and the menu buttons of the game UI. Each frame, Update checks the Escape
 * key and joystick button 1: the top panel of the top window handles it if that window has an
 * active child, otherwise the window itself does. The button methods start normal, test or
 * random-map games through GameMain and show the game window. The help methods clear the window's
 * Panel_Help and refill it with titles, texts and images. BackMainUI goes the other way: it resets
 * the game state and returns to the main window. Helper lazily creates an Android Java helper
 * class and initialises it with the current activity.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.UI;

public class UIController : MonoBehaviour {
	/// <summary>
	/// Shown and hidden by NightMode, following isNight.
	/// </summary>
	public GameObject nightMask;
	AndroidJavaClass helper;
	/// <summary>
	/// The first access creates the helper class and calls its static init with UnityPlayer's
	/// currentActivity; later accesses return the cached instance without calling init again.
	/// </summary>
	public AndroidJavaClass Helper
	{
		get
		{
			if (helper != null)
			{
				return helper;
			}
			helper = new AndroidJavaClass("com.berry.helper.UnityHelper");
			// The using block disposes only the UnityPlayer class wrapper; the activity object
			// fetched from it is handed to init.
			using (AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				AndroidJavaObject _activity = unity.GetStatic<AndroidJavaObject>("currentActivity");
				helper.CallStatic("init", _activity);
			}
			return helper;
		}
	}

    void Start()
    {
        // A sleep timeout of -1 is Unity's SleepTimeout.NeverSleep, so the screen does not dim or
        // lock while the app runs.
        Screen.sleepTimeout = -1;
    }

    void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape)||Input.GetKeyDown(KeyCode.Joystick1Button1))
		{
			// PeekWindow gives the top window, which may be null when no window is open.
			HWindowBase window = HWindowManager.Instance.PeekWindow();
			if (window != null)
				Debug.Log(">>>>>>>>>>>>>"+window.name + "  " + window.GetExistChildCount());
			// A window with at least one active child panel passes the escape to its top panel;
			// only when it has none does the window itself get the escape.
			if (window!=null && window.GetActiveChildCount()>=1)
			{
				UIPanel panel = window.PeekPanel();
                Debug.Log(panel.name);
                panel.Escape();
			}
			else if (HWindowManager.Instance.GetActiveWindowCount() >= 1)
			{
				window.Escape();
			}
		}
	}
    /// <summary>
    /// isNight starts false, so the first call shows the mask, the second hides it, and so on.
    /// </summary>
    public void NightMode()
    {
        isNight = !isNight;
        nightMask.SetActive(isNight);
    }
    bool isNight = false;

    public void CommentApp()
    {
        CocoSdk.Instance.CommentApp();
    }
    public void ExitGame()
    {
        Application.Quit();
    }
    /// <summary>
    /// The game window is displayed before the mode string is applied and level 0 is started.
    /// </summary>
    public void StartGame(string mode)
    {
        HWindowManager.Instance.GetWindow("Canvas_Main_Game").Display();
        GameMain.Instance.SetGameMode(mode);
        GameMain.Instance.StartGame(0);
    }
    public void StartTestGame(string mode)
    {
        // mode must have the form "name.number", for example "3.5", which sets mode "3" and passes
        // 5 as the last StartGame argument. A string without a dot throws
        // IndexOutOfRangeException, and a non-integer after the dot throws FormatException.
        string[] parts = mode.Split('.');
        GameMain.Instance.SetGameMode(parts[0]);
        // Assigned after SetGameMode, so gameMode is Test when StartGame is called.
        GameMain.Instance.gameMode = GameMode.Test;
        GameMain.Instance.StartGame(0,false,string.Empty, int.Parse(parts[1]));

        HWindowManager.Instance.GetWindow("Canvas_Main_Game").Display();

        // Starts true so the timer runs its first tick.
        bool inputAccepted = true;
        // Every 0.001 s this takes an empty cell, enters its solution value and records whether
        // the input was accepted. The second delegate feeds that flag back to the timer, which
        // keeps going while it holds.
        StartCoroutine(HTimer.IntervalTiming(0.001f, () =>
        {

            UISelectItem item = GameController.Instance.GetEmptySelectItem();
            // The value is looked up by the empty cell's index and entered into that same cell.
            string value = GameController.Instance.GetResultValue(item.index);

            // The flag holds the negation of ValueInput's result. The timer therefore keeps
            // running while ValueInput returns false and stops after the first true.
            inputAccepted=!GameController.Instance.ValueInput(item, value);
        }, () =>
        {
            return inputAccepted;
        }));
    }
    /// <summary>
    /// Every help method follows the same order: find Panel_Help in the named window, display it,
    /// clear it, set the title, then append entries in reading order. The numeric arguments are
    /// text IDs. The second argument of AddText is 60 or 45 per entry.
    /// </summary>
    public void ShuDuAbout(string window)
    {
        // If the child is not a UIPanelHelp, the as cast yields null and the next line throws a
        // NullReferenceException.
        UIPanelHelp panelHelp = HWindowManager.Instance.GetWindow(window).GetChildPanel("Panel_Help") as UIPanelHelp;
        panelHelp.Display();
        panelHelp.ClearContent();
        panelHelp.SetTitle(10065);

        panelHelp.AddText(20016, 45);
        panelHelp.AddText(20017, 60);

        panelHelp.AddText(20018, 45);
        panelHelp.AddText(20019, 60);
        panelHelp.AddText(20020, 45);
        panelHelp.AddText(20021, 60);
        panelHelp.AddText(20022, 45);
        panelHelp.AddText(20023, 60);
        panelHelp.AddText(20024, 45);

        // The trailing line breaks add empty space after the last entry.
        panelHelp.AddText("\n\n\n", 45);
    }
    /// <summary>
    /// Same steps as ShuDuAbout, with title ID 20075 and text IDs 20063 to 20074.
    /// </summary>
    public void ShuduDUIZHAN(string window)
    {
        UIPanelHelp panelHelp = HWindowManager.Instance.GetWindow(window).GetChildPanel("Panel_Help") as UIPanelHelp;
        panelHelp.Display();
        panelHelp.ClearContent();
        panelHelp.SetTitle(20075);

        panelHelp.AddText(20063, 60);
        panelHelp.AddText(20064, 45);
        panelHelp.AddText(20065, 60);
        panelHelp.AddText(20066, 45);
        panelHelp.AddText(20067, 45);
        panelHelp.AddText(20068, 60);
        panelHelp.AddText(20069, 45);
        panelHelp.AddText(20070, 60);
        panelHelp.AddText(20071, 45);
        panelHelp.AddText(20072, 45);
        panelHelp.AddText(20073, 60);
        panelHelp.AddText(20074, 45);
        panelHelp.AddText("\n\n\n", 45);
    }
    /// <summary>
    /// Unlike the ID-based pages, this page uses literal Chinese strings and sprites loaded by
    /// name; AddImage gets 2 as its second argument.
    /// </summary>
    public void ShuduGZ(string window)
    {
        UIPanelHelp panelHelp = HWindowManager.Instance.GetWindow(window).GetChildPanel("Panel_Help") as UIPanelHelp;
        panelHelp.Display();
        panelHelp.ClearContent();
        panelHelp.SetTitle("数独规则");

        panelHelp.AddText("数独的规则", 60);
        panelHelp.AddText("在空格内填入数字1-9，使得每行、每列和每个宫内数字都不重复。", 45);

        panelHelp.AddImage(AssetManager.Instance.LoadSprite("sdgz1"), 2);

        panelHelp.AddText("注意：数独题目满足条件的答案是唯一的。", 45);





        panelHelp.AddText("数独的元素", 60);
        panelHelp.AddText("数独的元素主要包括行、列和宫。这三者划分出数独有三种不同形态的区域，而数独规则就是要求在这些区域内出现的数字都为1~9。", 45);
        panelHelp.AddText("元素坐标图：", 45);

        panelHelp.AddImage(AssetManager.Instance.LoadSprite("sdgz2"), 2);

        panelHelp.AddText("行：数独盘面内横向一组九格的区域，用字母表示其位置；", 45);
        panelHelp.AddText("列：数独盘面内纵向一组九格的区域，用数字表示其位置；", 45);
        panelHelp.AddText("宫：数独盘面内3×3格被粗线划分的区域，用中文数字表示其位置。", 45);
        panelHelp.AddText("格的坐标：利用表示行位置的字母和表示列位置的数字定位数独盘面内每个格子的具体位置，如A3格，F8格等。", 45);

        panelHelp.AddText("\n\n\n", 45);
    }
    /// <summary>
    /// Ten numbered techniques, each added as a heading, an explanation, an image sdgz3 through
    /// sdgz12 and a caption that refers to that image.
    /// </summary>
    public void ShuduJQ(string window)
    {
        UIPanelHelp panelHelp = HWindowManager.Instance.GetWindow(window).GetChildPanel("Panel_Help") as UIPanelHelp;
        panelHelp.Display();
        panelHelp.ClearContent();
        panelHelp.SetTitle("数独技巧");

        panelHelp.AddText("1. 宫内排除法",60);
        panelHelp.AddText("排除法就是利用数独中行、列和宫内不能填入相同数字的规则，利用已出现的数字对同行、同列和同宫内其他格进行排斥相同数字的方法。",45);
        panelHelp.AddText("宫内排除法就是将一个宫作为目标，用某个数字对它进行排除，最终得到这个宫内只有一格出现该数字的方法。技巧示意图：",45);
        panelHelp.AddImage(AssetManager.Instance.LoadSprite("sdgz3"), 2);
        panelHelp.AddText("如上图所示，A2、B4和F7三格内的1都对三宫进行排除，这时三宫内只有C9格可以填入1，本图例就是对三宫运用的排除法。", 45);

        panelHelp.AddText("2. 行列排除法", 60);
        panelHelp.AddText("行列排除法就是将一行或一列作为目标，用某个数字对它进行排除，最终得到这个行列内只有一格出现该数字的方法。技巧示意图：", 45);
        panelHelp.AddImage(AssetManager.Instance.LoadSprite("sdgz4"), 2);
        panelHelp.AddText("如上图所示，D2和B8两格内的6都对F行进行排除，这时F行内只有F5格可以填入6，本图例就是对F行运用的排除法。", 45);

        panelHelp.AddText("3. 区块排除法", 60);
        panelHelp.AddText("区块排除法就是先利用宫内排除法在某个宫内形成一个区块，利用该区块的排除再结合其他已知数共同确定某宫内只有一格出现该数字的方法。技巧示意图：", 45);
        panelHelp.AddImage(AssetManager.Instance.LoadSprite("sdgz5"), 2);
        panelHelp.AddText("如上图所示，B4格的7对五宫进行排除，在五宫内形成了一个含数字7的区块。无论该区块中F5格是7还是F6格是7，都可以对F行其他格的7进行排除。再结合H7格的7同时对六宫进行排除，得到六宫内只有D8格可以填7。", 45);

        panelHelp.AddText("4. 宫内数对占位法", 60);
        panelHelp.AddText("数对占位法指的是在某个区域中使得某两数只能出现在某两格内，这时虽然无法判断这两个数字的位置，但可以利用两数的占位排斥掉其他数字出现在这两格，再结合排除法就可以间接填出下个数字。技巧示意图：", 45);
        panelHelp.AddImage(AssetManager.Instance.LoadSprite("sdgz6"), 2);
        panelHelp.AddText("如图所示，利用D行和7列中的已知数3、5对六宫排除，得到在E8和F8两格形成了一个数对，该数对排斥其他数字填入这两格。这时再利用D4和F1两格中的7对六宫进行排除，得到六宫中只有E7格可以填入7。", 45);

        panelHelp.AddText("5. 唯余解法", 60);
        panelHelp.AddText("唯余法就是利用数独中每格内都只有9种数字的可能性，如果某格中有8种数字都不能填，只能填入唯一未出现数字的方法。技巧示意图：", 45);
        panelHelp.AddImage(AssetManager.Instance.LoadSprite("sdgz7"), 2);
        panelHelp.AddText("如上图所示，C行有已知数1、2；三宫有已知数3、4、5；9列有已知数5、6、7、8，上述8种不同的数字，同时对C9格产生影响，使得C9格不能填入这8种数字，得到C9格内只能填入数字9，否则就出现同行、同列或同宫中数字相同的情况。", 45);

        panelHelp.AddText("6. 行列区块法", 60);
        panelHelp.AddText("行列区块法指的是利用行列排除，在某行或列内制造出一个区块，利用该区块对该区块所在宫的其他格进行删除的方法。技巧示意图：", 45);
        panelHelp.AddImage(AssetManager.Instance.LoadSprite("sdgz8"), 2);
        panelHelp.AddText("如上图所示，A9和I2两格的1对5列进行排除，使得5列的1只能在D5、E5和F5三格之中，这时在5列内制造了一个含5的区块，该区块同时也存在于五宫中，所以可以排除掉五宫其它格中的1。这时再结合D行和6列的已知数字，可以唯余得到D6格内只能填入9。", 45);

        panelHelp.AddText("7. 行列内数对占位法", 60);
        panelHelp.AddText("数对占位法，在上面的宫内数对占位法中，我们已经学过数对占位法，这里讲的是数对出现行列里的情况，这时的观察难度会大大增加，本技巧也属于难度较大的技巧之一。技巧示意图：", 45);
        panelHelp.AddImage(AssetManager.Instance.LoadSprite("sdgz9"), 2);
        panelHelp.AddText("如图所示，利用四宫和8列的已知数2、7，同时对F行进行排除，在F行得到数字2、7只能填在F6和F9两格内，这时在F行的这两格内形成2、7数对。再观察A7和H8两格的8对六宫的排除，六宫内只有E9格内可以填入8。", 45);

        panelHelp.AddText("8. 数组占位法", 60);
        panelHelp.AddText("数组占位法是在数对占位法基础上，由两数占两格变为三数占三格的方法。技巧使用理论与数对占位法是相同的，但观察难度提升了很多。技巧示意图：", 45);
        panelHelp.AddImage(AssetManager.Instance.LoadSprite("sdgz10"), 2);
        panelHelp.AddText("如图所示，利用E行和5列内的已知数2、4、6同时对五宫进行排除，得到在五宫内数字2、4、6只能填在D4、F4和F6三格内。由于五宫内数组2、4、6的占位，再观察B6和I5两格内的7对五宫进行排除，得到五宫内只有E4格可以填入7。上例是在宫内形成的数组占位，同理数组也可以在行列中出现。", 45);

        panelHelp.AddText("9．显性数对", 60);
        panelHelp.AddText("显性数对是指利用对格内数字的唯余，使某两格内都只剩余相同的两个候选数，恰好这两格又在同行、同列或同宫的情况。这种情况形成的数对称为显性数对，或唯余数对。技巧示意图：", 45);
        panelHelp.AddImage(AssetManager.Instance.LoadSprite("sdgz11"), 2);
        panelHelp.AddText("如图所示，B6和F6两格由于被周围数字的影响，这两格内都只剩余候选数5、6，恰好这两格又都处于6列内。这时，6列的5和6只能在这两格内并结合G1格的5对八宫进行排除，得到八宫的5只能填在I4格内。", 45);

        panelHelp.AddText("10. 显性数组", 60);
        panelHelp.AddText("显性数组是在显性数对基础上进行提高的技巧。指利用对格内数字的唯余，使某三格内都只剩余相同的三个候选数，恰好这三格又在同行、同列或同宫的情况。技巧示意图：", 45);
        panelHelp.AddImage(AssetManager.Instance.LoadSprite("sdgz12"), 2);
        panelHelp.AddText("如图所示，E3、E7和E9三格由于被周围数字的影响，这三格内都只剩余候选数4、5、9，恰好这三格又都处于E行内。并结合B4和H6格的4对五宫进行排除，得到五宫的4只能填在F5格内。", 45);


        panelHelp.AddText("\n\n\n", 45);
    }
    /// <summary>
    /// Title ID 20000 and text IDs 20001 to 20015, appended in order.
    /// </summary>
    public void ShuduZhengdian(string window)
    {
        UIPanelHelp panelHelp = HWindowManager.Instance.GetWindow(window).GetChildPanel("Panel_Help") as UIPanelHelp;
        panelHelp.Display();
        panelHelp.ClearContent();
        panelHelp.SetTitle(20000);

        panelHelp.AddText(20001, 60);
        panelHelp.AddText(20002, 45);
        panelHelp.AddText(20003, 45);
        panelHelp.AddText(20004, 45);
        panelHelp.AddText(20005, 60);
        panelHelp.AddText(20006, 45);
        panelHelp.AddText(20007, 45);
        panelHelp.AddText(20008, 60);
        panelHelp.AddText(20009, 45);
        panelHelp.AddText(20010, 45);
        panelHelp.AddText(20011, 45);
        panelHelp.AddText(20012, 45);
        panelHelp.AddText(20013, 45);
        panelHelp.AddText(20014, 60);
        panelHelp.AddText(20015, 45);

        panelHelp.AddText("\n\n\n", 45);

    }
    /// <summary>
    /// Progress is saved first, then the status is reset to Default and GameController is cleared.
    /// After that the game window is shut and the main window refreshed.
    /// </summary>
    public void BackMainUI()
    {
        GameMain.Instance.SaveLevelProgress(false);
        GameMain.Instance.currentGameStatus = GamingStatus.Default;
        GameController.Instance.Clear();
        HWindowManager.Instance.GetWindow("Canvas_Main_Game").Shut();
        HWindowManager.Instance.GetWindow("Canvas_Main_New").DoRefresh();
    }
    public void ZhengDian(int type)
    {
        // The map comes from a fresh random seed and the type. The type also becomes the mode
        // name; for example, type 2 sets mode "2".
        string map = GameCore.Instance.CreateRandomMap(GameUtils.CreateRandomSeed(), type);
        Debug.Log(map);
        GameMain.Instance.SetGameMode(type+string.Empty);//设置默认模式
        // The generated map string is passed as StartGame's third argument. Here the window is
        // displayed after the game starts, the reverse of StartGame.
        GameMain.Instance.StartGame(0,false, map);
        HWindowManager.Instance.GetWindow("Canvas_Main_Game").Display();
    }

    public void Vibrate()
    {
    }
}
