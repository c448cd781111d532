/*
 * Profile header panel that fills the name, gold, score field and avatar from PlayerData on each
 * display. On tall screens, OnCreate first moves its top and centre areas.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelZ : UIPanel
{

	public RectTransform top;
	public RectTransform center;
	public Image imgAvatar;
	public Text textName;
	public Text textGlod;
	public Text textScore;
	protected override void OnCreate()
	{
		base.OnCreate();
		///IphoneX适配
		if ((Screen.height / (float)Screen.width) > 2f)
		{
			top.anchoredPosition = new Vector2(0, -260);
			top.sizeDelta = new Vector2(top.sizeDelta.x, 531.5f);

			center.sizeDelta = new Vector2(1080, -616);
			center.anchoredPosition = new Vector2(0, -195);
		}
	}

	protected override void OnDisplay()
	{
		base.OnDisplay();

		textName.text = PlayerData.userinfo.nikename;
		textGlod.text = PlayerData.userinfo.glod + string.Empty;
		textScore.text = PlayerData.ScoreZhengdian + string.Empty;
		// A null avatar falls back to sprite "6".
		imgAvatar.sprite = Resources.Load<Sprite>("Texture/Avatar/" + (PlayerData.userinfo.avatar == null ? "6" : PlayerData.userinfo.avatar));
	}
}
