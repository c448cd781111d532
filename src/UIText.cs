/*
 * A Text that, from Start on, shows the string ChartManager returns for textID, and keeps its own
 * text when textID is empty.
 */
using UnityEngine.UI;


public class UIText : Text
{

    public string textID;

    protected override void Start()
    {
        base.Start();
        UpdateContent();
    }

    public void UpdateContent()
    {
        if (!string.IsNullOrEmpty(textID))
        {
            base.text = ChartManager.Instance.GetTextByID(textID);
        }
    }
}
