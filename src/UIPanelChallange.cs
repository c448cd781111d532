/*
 * Shows the player's name, gold, score and avatar, plus one "done/total" label for each level set.
 * Display and refresh both call UpDateProgress, which turns each saved progress key into a 1-based
 * count, clamps it to that set's size and writes it to a fixed slot in texts.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIPanelChallange : UIPanel
{

    public RectTransform top;
    public RectTransform center;
    public Text[] texts;

    public Image imgAvatar;
    public Text textName;
    public Text textGlod;
    public Text textScore;

    protected override void OnCreate()
    {

        base.OnCreate();

        // Same check as the online window: only screens taller than 2:1 reposition and resize the
        // top and center areas.
        if (((float)Screen.height / Screen.width) > 2.0f)//2.165517
        {
            top.anchoredPosition = new Vector2(0, -260);
            top.sizeDelta = new Vector2(top.sizeDelta.x,531.5f);
            center.sizeDelta = new Vector2(1080,-616);
            center.anchoredPosition = new Vector2(0, -182);
        }

    }


    protected override void OnDisplay()
    {
        base.OnDisplay();

        UpDateProgress();

        textName.text =PlayerData.userinfo.nikename;
        textGlod.text = $"{PlayerData.userinfo.glod}";
        textScore.text = $"{PlayerData.Scoreguoguan}";
        // A null avatar falls back to sprite "6"; otherwise the stored string is used as the
        // sprite name.
        imgAvatar.sprite = Resources.Load<Sprite>("Texture/Avatar/" + (PlayerData.userinfo.avatar == null ? "6" : PlayerData.userinfo.avatar));
    }


    public override void OnRefersh()
    {
        base.OnRefersh();

        Debug.Log("执行刷新");

        UpDateProgress();
    }




    /// <summary>
    /// An empty key means no progress and gives "0"; otherwise the stored index plus one is used,
    /// so stored "4" gives "5". A stored value that isn't an integer makes int.Parse throw.
    /// </summary>
    public void UpDateProgress()
    {
        string now4 = PlayerData.GetUserMate("4_1") == string.Empty ? "0" : $"{int.Parse(PlayerData.GetUserMate("4_1"))+1}";
        string now6 = PlayerData.GetUserMate("6_1") == string.Empty ? "0" : $"{int.Parse(PlayerData.GetUserMate("6_1"))+1}";
        string now9_1 = PlayerData.GetUserMate("9_1") == string.Empty ? "0" : $"{int.Parse(PlayerData.GetUserMate("9_1"))+1}";
        string now9_2 = PlayerData.GetUserMate("9_2") == string.Empty ? "0" : $"{int.Parse(PlayerData.GetUserMate("9_2"))+1}";
        string now9_3 = PlayerData.GetUserMate("9_3") == string.Empty ? "0" : $"{int.Parse(PlayerData.GetUserMate("9_3"))+1}";
        string now9_4 = PlayerData.GetUserMate("9_4") == string.Empty ? "0" : $"{int.Parse(PlayerData.GetUserMate("9_4"))+1}";
        string now9_5 = PlayerData.GetUserMate("9_5") == string.Empty ? "0" : $"{int.Parse(PlayerData.GetUserMate("9_5"))+1}";
        string now9_6 = PlayerData.GetUserMate("9_6") == string.Empty ? "0" : $"{int.Parse(PlayerData.GetUserMate("9_6"))+1}";


        // Clamping caps the count at the set size: in a set of 30, stored 29 and stored 30 both
        // show "30/30". texts needs at least eight entries, in the order 4, 6, 9_1 to 9_6.
        texts[0].text = Mathf.Clamp(int.Parse(now4), 0, GameMain.Instance.level4.Count) + "/" + GameMain.Instance.level4.Count;
        texts[1].text = Mathf.Clamp(int.Parse(now6), 0, GameMain.Instance.level6.Count) + "/" + GameMain.Instance.level6.Count;
        texts[2].text = Mathf.Clamp(int.Parse(now9_1), 0, GameMain.Instance.level9_1.Count) + "/" + GameMain.Instance.level9_1.Count;
        texts[3].text = Mathf.Clamp(int.Parse(now9_2), 0, GameMain.Instance.level9_2.Count) + "/" + GameMain.Instance.level9_2.Count;
        texts[4].text = Mathf.Clamp(int.Parse(now9_3), 0, GameMain.Instance.level9_3.Count) + "/" + GameMain.Instance.level9_3.Count;
        texts[5].text = Mathf.Clamp(int.Parse(now9_4), 0, GameMain.Instance.level9_4.Count) + "/" + GameMain.Instance.level9_4.Count;
        texts[6].text = Mathf.Clamp(int.Parse(now9_5), 0, GameMain.Instance.level9_5.Count) + "/" + GameMain.Instance.level9_5.Count;
        texts[7].text = Mathf.Clamp(int.Parse(now9_6), 0, GameMain.Instance.level9_6.Count) + "/" + GameMain.Instance.level9_6.Count;
    }

}
