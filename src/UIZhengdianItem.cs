/*
 * One row of the challenge-level list. SetInfo shows a level's id, update time, success count,
 * average time, the player's own result and up to four ranking slots. The start button launches
 * that level with a map generated from its code and type.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class UIZhengdianItem : MonoBehaviour
{
	public Text txt_levelID;
	public Text txt_challangeNums;
	public Text txt_isComplete;
	public Text txt_FinishNums;

	public List<GameObject> ranks;

	public Button btn_start;

	Intlevel2 il2;

	public int type;
	void Start()
	{
		// Start runs once, so the button gets one listener even if SetInfo is called again.
		btn_start.onClick.AddListener(OnClickButton);
	}

	void Update()
	{

	}

	public void SetInfo(Intlevel2 il2,int leveltype)
	{
		this.il2 = il2;
		this.type = leveltype;
		txt_levelID.text = "#" + il2.intlevel.nid + "   " + il2.intlevel.ttime + "更新";
		txt_challangeNums.text = "" + il2.intlevel.usernum + "人挑战成功";
		txt_FinishNums.text = "平均用时:" + il2.intlevel.ptime;
		// State "0" means not finished; any other value is shown as the player's time.
		txt_isComplete.text = il2.state == "0" ? "未完成" : "用时:" + il2.state;
		Clear();
		// Slots 0 to 2 show a name and avatar, with the player's own uid labelled as the player's
		// result. Slot 3 shows only the entry's index plus one, so index 11 shows "12.", with a
		// fixed label. It stays hidden unless a fourth entry arrives.
		for (int i = 0;i< il2.list.Count;i ++)
		{
			// Entries past the fourth have no slot.
			if (i > 3)
				break;
			ranks[i].SetActive(true);
			if(i==3)
			{
				ranks[3].SetActive(true);
				ranks[3].transform.Find("Text_Name").GetComponent<Text>().text = (il2.list[i].index + 1) + ".               我的成绩";
			}
			else
			{
				ranks[3].SetActive(false);
				if (il2.list[i].uid == PlayerData.userinfo.uid)
				{
					ranks[i].transform.Find("Text_Name").GetComponent<Text>().text = "我的成绩";
				}
				else
				{
					ranks[i].transform.Find("Text_Name").GetComponent<Text>().text = "" + il2.list[i].nikename;
				}
				

				ranks[i].transform.Find("Image_Avatar").GetComponent<Image>().sprite = Resources.Load<Sprite>("Texture/Avatar/" + il2.list[i].avatar);
			}
			ranks[i].transform.Find("Text_Time").GetComponent<Text>().text = "" + il2.list[i].time;
		}
	}

	public void OnClickButton()
	{
		string randommap = GameCore.Instance.CreateRandomMap(il2.intlevel.levelCode,type);
		Debug.Log(randommap);
		// The chosen level is stored first: StartGame looks its save up by this nid.
		PlayerData.intlevel = il2.intlevel;
		GameMain.Instance.SetGameMode(type+string.Empty);
		GameMain.Instance.StartGame(0, false, randommap, il2.intlevel.levelCode);
		
		HWindowManager.Instance.GetWindow("Canvas_Main").GetChildPanel("Panel_zhngdianlist").Shut();
		HWindowManager.Instance.GetWindow("Canvas_Main_Game").Display();
	}

	public void Clear()
	{
		// Resets every slot to placeholder text and avatar 19 before SetInfo fills them.
		for (int i = 0; i < ranks.Count; i++)
		{
			
			ranks[i].transform.Find("Text_Name").GetComponent<Text>().text = "暂无数据";
			ranks[i].transform.Find("Text_Time").GetComponent<Text>().text = "暂无数据";
			if(ranks[i].transform.Find("Image_Avatar")!=null)
			{
				ranks[i].transform.Find("Image_Avatar").GetComponent<Image>().sprite = Resources.Load<Sprite>("Texture/Avatar/" + 19);
			}
		}
	}

}
