/*
 * Paged list of challenge levels for one level type, with pull-to-refresh at the top and
 * pull-to-load at the bottom. RefreshList clears the list and requests page 1. NextList appends
 * the next page; the shared page counter is raised when its request body is built and stepped back
 * on failure. Drag callbacks compare the content position at drag start with the current one to
 * choose between the two and to move the top hint image. Displaying and shutting the panel also
 * displays and shuts its parent window.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class UIPanelZhengDian : UIPanel, OnScrollChangeListener
{
	public RectTransform top;
	public RectTransform center;
	public UIListView listview;
	public RectTransform topimg;
	public RectTransform bottom;

	public int leveltype;
	public Text text_refreshTips;
	public Text text_lastUpdateTime;

	public Text text_title;

	int page = 1;
	float topDefault;
	float defaultContentY;
	protected override void OnCreate()
	{
		base.OnCreate();
		///IphoneX适配
		if ((Screen.height / (float)Screen.width) > 2f)
		{
			top.anchoredPosition = new Vector2(0, -237);
			top.sizeDelta = new Vector2(top.sizeDelta.x, 475);

			center.sizeDelta = new Vector2(1920, -476);
			center.anchoredPosition = new Vector2(0, -238);
		}
		// Resting position of the top hint image, which is later offset by the drag distance.
		topDefault = topimg.anchoredPosition.y;
		listview.Init();
		listview.SetOnScrollChangeListener(this);
		listview.SetAutoAlign(false);
	}

	public void SetLevelCode(int type)
	{
		this.leveltype = type;
		// Types 0 to 4 set a title. Any other value keeps the old title but is still stored and
		// sent with requests.
		switch(type)
		{
			case 0:
				text_title.text = "新手";
				break;
			case 1:
				text_title.text = "入门";
				break;
			case 2:
				text_title.text = "初级";
				break;
			case 3:
				text_title.text = "中级";
				break;
			case 4:
				text_title.text = "高级";
				break;
		}
	}

	protected override void OnDisplay()
	{
		base.OnDisplay();
		windowParent.Display();
		RefreshList();
	}

	public override void OnShut()
	{
		base.OnShut();
		listview.ClearItems();
		windowParent.Shut();
	}

	public void RefreshList()
	{
		listview.ClearItems();
		UIDialog.Instance.ShowLoadingTips("加载中请稍后", true);
		page = 1;
		BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("Wholechallengelevel"), (b) => {
			UIDialog.Instance.ShowLoadingTips("加载中请稍后", false);
			List<Intlevel2> list = new List<Intlevel2>();
			MessageData.CreateMessage(b).Pakcet2Object(list);
			for (int i = 0; i < list.Count; i ++)
			{
				UIZhengdianItem item = listview.AddItem().GetComponent<UIZhengdianItem>();
				item.SetInfo(list[i], leveltype);
				listview.AlignVertical();
			}
			// After all rows exist, one final alignment passes the bottom bar height.
			listview.AlignVertical(bottom.sizeDelta.y);


			// On the next frame, the large sibling index puts the bottom bar after every row; 0.05
			// s later the list moves to its end.
			StartCoroutine(HTimer.FrameNext(() =>
			{
				bottom.SetSiblingIndex(10000);
				StartCoroutine(HTimer.Timing(0.05f, () =>
				{
					listview.MoveEnd();
				}));
			}));
		}, (e) =>
		 {
			 TipsWarning();
		 }, () =>
		 {
			 MessageData data = new MessageData();
			 data.AddString(SystemInfo.deviceUniqueIdentifier);
			 data.AddInt(leveltype);
			 data.AddInt(page);
			 return data;
		 });
	}

	public void NextList()
	{
		UIDialog.Instance.ShowLoadingTips("加载中请稍后", true);
		BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("Wholechallengelevel"), (b) => {
			UIDialog.Instance.ShowLoadingTips("加载中请稍后", false);
			List<Intlevel2> list = new List<Intlevel2>();
			MessageData.CreateMessage(b).Pakcet2Object(list);
			for (int i = 0; i < list.Count; i++)
			{
				UIZhengdianItem item = listview.AddItem(-1,true).GetComponent<UIZhengdianItem>();

				AlignHeight(item.GetComponent<RectTransform>());

				item.SetInfo(list[i], leveltype);
			}
			listview.scrollRect.velocity = Vector2.zero;
			bottom.SetSiblingIndex(10000);
		}, (e) =>
		{
			// The page failed, so the next pull asks for it again.
			page--;
			UIDialog.Instance.ShowDialog(e);
		}, () =>
		{
			MessageData data = new MessageData();
			data.AddString(SystemInfo.deviceUniqueIdentifier);
			data.AddInt(leveltype);
			// Pre-increment, so after a refresh the first NextList asks for page 2.
			data.AddInt(++page);
			return data;
		});
	}

	void AlignHeight(RectTransform rect)
	{
		// Deferred one frame, so the size is read after SetInfo has filled the row; SetInfo is
		// called after AlignHeight in the same loop.
		StartCoroutine(HTimer.FrameNext(() => {
			Debug.Log(rect.sizeDelta);
			listview.scrollRect.velocity = Vector2.zero;
			listview.AlignVertical(rect.sizeDelta.y);
		}));
		
	}
	public void OnScrollDragBegin(float x, float y)
	{
		defaultContentY = listview.contentRect.anchoredPosition.y;
	}

	public void OnScrollDragEnd(float x, float y)
	{
		// Positive when the content moved down since drag start: going from 100 to -250 gives 350,
		// which refreshes if y is above 1. A value below -300 with y below 0 loads more.
		float addDis = defaultContentY - listview.contentRect.anchoredPosition.y;
		if(addDis > 300 && y > 1)
		{
			Debug.LogError("上拉刷新");
			RefreshList();
		}
		if(addDis < -300 && y < 0)
		{
			Debug.LogError("下拉加载");
			NextList();
		}
	}

	public void OnScrollChange(float x, float y)
	{
		// Same distance as on drag end, but defaultContentY is set only when a drag begins.
		float addDis = defaultContentY - listview.contentRect.anchoredPosition.y;
		if (addDis > 300)
		{
			text_refreshTips.text = "松开刷新";
		}
		else
		{
			text_refreshTips.text = "下拉刷新";
		}

		if(addDis < -300)
		{
			bottom.GetComponentInChildren<Text>().text = "松开载入更多";
		}
		else
		{
			bottom.GetComponentInChildren<Text>().text = "查看更多";
		}

		if(y>0 && y<1)
		{
			topimg.gameObject.SetActive(false);
		}
		else
		{
			topimg.gameObject.SetActive(true);
		}

		// The hint image follows the drag: a distance of 350 puts it 350 below its resting y.
		topimg.anchoredPosition = new Vector2(topimg.anchoredPosition.x, topDefault - addDis);
	}

	public void OnScrollDrag(float x, float y)
	{
	}

	void TipsWarning()
	{
		UIDialog.Instance.ShowDialog("提示", "本功能需要在联网时进行，请保证当前网络环境正常", 
			() =>
			{
				Shut();
			},null);
	}
}
