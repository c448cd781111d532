/*
 * Lists the player's unfinished games from PlayerData and rebuilds the list on every display.
 * Picking one shuts the panel and continues that game. Deleting one removes it from player data
 * and from the list.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 未完成对弈
/// </summary>
public class UIPanelwwcdyx : UIPanel
{
	public RectTransform top;
	public RectTransform center;

	public UIListView listView;

	protected override void OnCreate()
	{
		base.OnCreate();
		///IphoneX适配
		if ((Screen.height / (float)Screen.width) > 2f)
		{
			top.anchoredPosition = new Vector2(0, -140);
			top.sizeDelta = new Vector2(top.sizeDelta.x, 281);

			center.sizeDelta = new Vector2(1080, -300);
			center.anchoredPosition = new Vector2(0, -150);
		}
		// Content height is the canvas height minus the top bar: 1920 minus 281 leaves 1639.
		listView.contentRect.sizeDelta = new Vector2(1080, 
			transform.GetComponentInParent<Canvas>().GetComponent<RectTransform>().sizeDelta.y
			- Mathf.Abs(top.sizeDelta.y));
		listView.Init();
		
	}

	protected override void OnDisplay()
	{
		base.OnDisplay();
		listView.ClearItems();
		// A null list leaves the view empty.
		if (PlayerData.gameConfig.dontCompletes != null)
		{
			for (int i = 0; i < PlayerData.gameConfig.dontCompletes.Count; i++)
			{
				UIDontListItem item = listView.AddItem().GetComponent<UIDontListItem>();
				item.SetEvent(OnSelect);
				item.InitItem(PlayerData.gameConfig.dontCompletes[i]);
				item.SetDeleteEvent(OnDelete);
			}
		}
	}

	void OnSelect(DontComplete dc)
	{
		Shut();
		GameMain.Instance.ContinueGame(dc);
		windowParent.StartUpWindow("Canvas_Main_Game");
	}

	void OnDelete(UIDontListItem udli)
	{
		// The stored record is keyed by game mode and level number.
		PlayerData.RemoveDontCompleteLevel(udli.dontComplete.gameMode, udli.dontComplete.levelInfo.levelNum);
		listView.RemoveItem(udli.gameObject);
	}

}
