/*
 * Level search panel with two modes chosen by a toggle group. Mode 0 checks the typed number
 * against local level data, and any other mode sends it to the server; both start a game on
 * success. The level toggle picks the modeInfo entry used locally and the level index sent to the
 * server. OnDisplay resets both toggles and clears the input each time the panel opens.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelSearch : UIPanel
{
	public RectTransform top;
	public RectTransform center;
	public Button btn_mode;
	public Button btn_level;

	public UIToggleRoot tr_mode;
	public UIToggleRoot tr_level;

	public Button btn_search;
	public Button btn_back;

	public InputField input_sort;//查找编号

	public System.Collections.Generic.List<Text> toggleTexts;

	public GameObject tipsText;

	int currentModeSelect;
	public int currentLevelSelect;
	protected override void OnCreate()
	{
		base.OnCreate();

		tr_mode.SetToggleSelect(OnToggleModeSelect);
		tr_level.SetToggleSelect(OnToggleLevelSelect);
		///IphoneX适配
		if ((Screen.height / (float)Screen.width) > 2f)
		{
			// Reached when height over width exceeds 2. The float cast keeps the ratio fractional:
			// 2436/1125 gives 2.17, where integer division would give 2 and skip this.
			top.anchoredPosition = new Vector2(0, -140);
			top.sizeDelta = new Vector2(top.sizeDelta.x, 281);
		}
		btn_search.onClick.AddListener(
			() =>
			{
				if (this.currentModeSelect == 0)
				{
					int levelState = GameMain.Instance.HasLevel(GameMain.Instance.modeInfo[currentLevelSelect], input_sort.text);
					// A state of -1, like empty input, shows the not-found dialog, and 1 shows the
					// not-unlocked dialog. Any other value starts the game.
					if (input_sort.text == string.Empty || levelState == -1)
					{
						UIDialog.Instance.ShowDialog("不存在此关卡！");
					}
					else if(levelState==1){
						UIDialog.Instance.ShowDialog("你还没有解锁此关卡！");
					}
					else
					{
						Shut();
						HWindowManager.Instance.GetWindow("Canvas_Main_Game").Display();
						GameMain.Instance.SetGameMode(GameMain.Instance.modeInfo[currentLevelSelect]);
						// The typed number is one-based, so "5" starts level index 4.
						GameMain.Instance.StartGame(0, false, string.Empty, int.Parse(input_sort.text) - 1);
					}
				}
				else
				{
					UIDialog.Instance.ShowLoadingTips("查找中请稍后" ,true);
					BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("searchwholelevel"), (b) => {
						UIDialog.Instance.ShowLoadingTips("加载中请稍后",false);
						var levelcode = MessageData.CreateMessage(b).GetInt();
						Debug.Log("-------------" + levelcode);
						if (levelcode == -1)
						{
							UIDialog.Instance.ShowDialog("不存在此关卡！");
						}
						else
						{
							Shut();
							HWindowManager.Instance.GetWindow("Canvas_Main_Game").Display();
							// Here the mode is the level index as text, so 2 becomes "2", and the
							// map is generated from the returned code.
							GameMain.Instance.SetGameMode(currentLevelSelect + string.Empty);
							string randommap = GameCore.Instance.CreateRandomMap(levelcode, currentLevelSelect);
							GameMain.Instance.StartGame(0, false, randommap, levelcode);
						}

					}, (e) =>
					{
						UIDialog.Instance.TipsWarning();
					}, () =>
					{
						MessageData data = new MessageData();
						data.AddString(SystemInfo.deviceUniqueIdentifier);
						data.AddInt(currentLevelSelect);
						data.AddString(input_sort.text);
						return data;
					}) ;
					Debug.Log("mode:" + currentModeSelect + " level:" + currentLevelSelect + " sort:" + input_sort.text);
				}
			}
		);
	}

	void OnToggleModeSelect(int index)
	{
		// Only index 1 shows the tip; other indices leave it as it is, but the index is stored
		// either way.
		switch (index)
		{
			case 0:
				tipsText.SetActive(false);
				break;
			case 1:
				tipsText.SetActive(true);
				break;
		}
		this.currentModeSelect = index;
	}

	void OnToggleLevelSelect(int index)
	{
		currentLevelSelect = index;
	}

	protected override void OnDisplay()
	{
		base.OnDisplay();
		tr_mode.SelectToggle(0);
		tr_level.SelectToggle(0);
		OnToggleModeSelect(0);
		input_sort.text = string.Empty;
	}

}
