/*
 * Result panel for a head-to-head match. Each of the four Win methods shows the panel, closes the
 * main game window and fills both sides' completed-cell counts. Each puts the finish time under
 * one side, toggles the win logo and tips, shows the score and loads both avatars from joinInfo.
 * Win1 and Win4 give the time and logo to the local side and flip the opponent image; Win2 and
 * Win3 do the reverse.
 */
using BerryNet;
using UnityEngine;
using UnityEngine.UI;

public class UIPanelDuizhanFinish : UIPanel
{

    public Image img_self1;
    public Image img_outher1;
    public Image imgSelfAvatar;
    public Image imgOtherAvatar;
    public Image imgWinLogo;

    public GameObject img_self2;
    public GameObject img_outher2;

    public Text text_self1;
    public Text text_self2;
    public Text text_self3;
    public Text text_outher1;
    public Text text_outher2;
    public Text text_outher3;
    public Text text_tips1;
    public Text text_tips2;
    public Text text_score;

    public Button btn_goon;
    public Button btn_share;
    public Color colorOrange;
    public Color colorPink;

    protected override void OnCreate()
    {
        base.OnCreate();
    }
    void Update()
    {

    }

    /// <summary>
    /// The empty override means the base class's escape handling doesn't run while this panel is
    /// shown.
    /// </summary>
    public override void Escape()
    {

    }

    /// <summary>
    /// 玩家获胜
    /// </summary>
    public void Win1(int finishCount, string finishtimer, string outherName, int outherCount, int score, JoinRoomResponse joinInfo)
    {
        Display();
        // A 180-degree turn about X turns the opponent's image upside down while the local one
        // stays upright.
        img_outher2.transform.rotation = Quaternion.Euler(180, 0, 0);
        img_self2.transform.rotation = Quaternion.Euler(0, 0, 0);
        HWindowManager.Instance.GetWindow("Canvas_Main_Game").Shut();

        text_self1.text = string.Empty;
        // The count is put inside the label text, so 30 gives "完成30格".
        text_self2.text = "完成" + finishCount + "格";
        text_self3.text = "用时" + finishtimer;
        text_outher1.text = outherName;
        text_outher2.text = "完成" + outherCount + "格";
        text_outher3.text = string.Empty;
        imgWinLogo.gameObject.SetActive(true);
        text_tips1.text = string.Empty;
        text_tips2.text = string.Empty;
        text_score.text = "" + score;
        // playerInfo needs at least two entries: index 0 is always drawn as the local player and
        // index 1 as the opponent, without checking uids.
        imgSelfAvatar.sprite = Resources.Load<Sprite>("Texture/Avatar/" + joinInfo.playerInfo[0].playerAvatar);
        imgOtherAvatar.sprite = Resources.Load<Sprite>("Texture/Avatar/" + joinInfo.playerInfo[1].playerAvatar);
        DataPoint();
    }


    /// <summary>
    /// 玩家失败
    /// </summary>
    public void Win2(int finishCount, string finishtimer, string outherName, int outherCount, int score, JoinRoomResponse joinInfo)
    {
        // Losing layout: the local image is flipped, the time goes under the opponent, the logo is
        // hidden and the encouragement tip is shown.
        Display();
        img_outher2.transform.rotation = Quaternion.Euler(0, 0, 0);
        img_self2.transform.rotation = Quaternion.Euler(180, 0, 0);
        HWindowManager.Instance.GetWindow("Canvas_Main_Game").Shut();

        text_self1.text = string.Empty;
        text_self2.text = "完成" + finishCount + "格";
        text_self3.text = string.Empty;
        text_outher1.text = outherName;
        text_outher2.text = "完成" + outherCount + "格";
        text_outher3.text = "用时" + finishtimer;
        imgWinLogo.gameObject.SetActive(false);
        text_tips1.text = "再接再厉！";
        text_tips2.text = string.Empty;
        text_score.text = "" + score;
        imgSelfAvatar.sprite = Resources.Load<Sprite>("Texture/Avatar/" + joinInfo.playerInfo[0].playerAvatar);
        imgOtherAvatar.sprite = Resources.Load<Sprite>("Texture/Avatar/" + joinInfo.playerInfo[1].playerAvatar);
        DataPoint();

    }



    /// <summary>
    /// 平局
    /// </summary>
    public void Win3(int finishCount, string finishtimer, string outherName, int outherCount,int score, JoinRoomResponse joinInfo)
    {
        // Same flips, time placement, hidden logo and tip as Win2.
        Display();
        img_outher2.transform.rotation = Quaternion.Euler(0, 0, 0);
        img_self2.transform.rotation = Quaternion.Euler(180, 0, 0);
        HWindowManager.Instance.GetWindow("Canvas_Main_Game").Shut();

        text_self1.text = string.Empty;
        text_self2.text = "完成" + finishCount + "格";
        text_self3.text = string.Empty;
        text_outher1.text = outherName;
        text_outher2.text = "完成" + outherCount + "格";
        text_outher3.text = "用时"+ finishtimer;
        text_tips1.text = "再接再厉！";
        imgWinLogo.gameObject.SetActive(false);
        text_score.text = "" + score;
        imgSelfAvatar.sprite = Resources.Load<Sprite>("Texture/Avatar/" + joinInfo.playerInfo[0].playerAvatar);
        imgOtherAvatar.sprite = Resources.Load<Sprite>("Texture/Avatar/" + joinInfo.playerInfo[1].playerAvatar);
        DataPoint();
    }

    /// <summary>
    /// Same winning layout as Win1: the local side gets the time and logo, and the opponent image
    /// is flipped.
    /// </summary>
    public void Win4(int finishCount, string finishtimer, string outherName, int outherCount, int score, JoinRoomResponse joinInfo)
    {
        Display();
        img_outher2.transform.rotation = Quaternion.Euler(180, 0, 0);
        img_self2.transform.rotation = Quaternion.Euler(0, 0, 0);
        HWindowManager.Instance.GetWindow("Canvas_Main_Game").Shut();

        text_self1.text = string.Empty;
        text_self2.text = "完成" + finishCount + "格";
        text_self3.text = "用时" + finishtimer;
        text_outher1.text = outherName;
        text_outher2.text = "完成" + outherCount + "格";
        text_outher3.text = string.Empty;
        imgWinLogo.gameObject.SetActive(true);
        text_tips1.text = string.Empty;
        text_score.text = "" + score;
        imgSelfAvatar.sprite = Resources.Load<Sprite>("Texture/Avatar/" + joinInfo.playerInfo[0].playerAvatar);
        imgOtherAvatar.sprite = Resources.Load<Sprite>("Texture/Avatar/" + joinInfo.playerInfo[1].playerAvatar);
        DataPoint();
    }

    /// <summary>
    /// Ends the "event_onDuizhan" event on the SDK singleton once, on every result screen.
    /// </summary>
    private void DataPoint()
    {
        CocoSdk.Instance.OnEventEnd("event_onDuizhan");
    }


}
