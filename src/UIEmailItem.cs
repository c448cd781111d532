/*
 * One mail row in a list. SetMailInfo fills the title, age text and icon from a MailMsg, and a
 * click on the row passes the row to the callback set by SetAction.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIEmailItem : MonoBehaviour,IPointerClickHandler {

    public Text textEmailTitle;
    public Text textEmailTime;
    public Image iamgeEmailIcon;
    public Sprite[] sprites;

    public MailMsg mailInfo;

    private Action<UIEmailItem> onItemClick;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (onItemClick!=null)
        {
            onItemClick(this);
        }
    }
    public void SetMailInfo(MailMsg mailInfo)
    {
        this.mailInfo = mailInfo;
        textEmailTitle.text = mailInfo.mailHead;
        string timeText = ChartManager.Instance.GetTextByID("10032");
        // Ages above 1 use text 10031 with the age substituted, e.g. exisTime 3 inserts 3; an age
        // of 1 or less uses the fixed text 10032.
        if (mailInfo.exisTime >1)
        {
            timeText = ChartManager.Instance.GetTextByID("10031");
            GameUtils.StrReplace(ref timeText, "" +mailInfo.exisTime);
        }
        textEmailTime.text = timeText;
        // sprites needs two entries: index 0 for mail with gold, index 1 otherwise.
        if (mailInfo.isIncludeGlod > 0)
        {
            iamgeEmailIcon.sprite = sprites[0];
        }
        else
        {
            iamgeEmailIcon.sprite = sprites[1];
        }
    }
    public void SetAction(Action<UIEmailItem> aciton)
    {
        this.onItemClick = aciton;
    }
}
