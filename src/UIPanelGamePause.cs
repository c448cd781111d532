/*
 * Switches between two content objects each time it is displayed: netContent in Net mode,
 * defaultContent otherwise.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIPanelGamePause : UIPanel {
    public GameObject defaultContent;
    public GameObject netContent;
	public UIPanelGamePause()
	{
		
	}
	protected override void OnDisplay()
	{
		base.OnDisplay();
        if (GameMain.Instance.gameMode == GameMode.Net)
        {
            defaultContent.SetActive(false);
            netContent.SetActive(true);
        }
        else
        {
            defaultContent.SetActive(true);
            netContent.SetActive(false);
        }
	}
	/// <summary>
	/// An empty override, so the escape that UIController passes to this panel leaves it open.
	/// </summary>
	public override void Escape()
	{
	}
}
