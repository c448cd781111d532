/*
 * Result panel shown when a level ends; it fills in progress and time text and lets the player
 * either go on to the next level or close the window, depending on GameMain's current mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelLevelFinish : UIPanel {

    public Text text_progerss;
    public Text text_time;
    public Button btn_next;
    public Button btn_share;
    public Image backImage;
    public Image headImage;

    public GameObject GlodParent;

    public override void Start()
    {
        base.Start();
        // Clearing first keeps NextLevel registered once even if Start runs again.
        btn_next.onClick.RemoveAllListeners();
        btn_next.onClick.AddListener(NextLevel);
    }

    protected override void OnDisplay()
    {
        base.OnDisplay();
		// Only TIAOZHAN and NORMAL set the gold area and next button; any other mode keeps
		// whatever visibility they had.
		if(GameMain.Instance.gameMode==GameMode.TIAOZHAN)
		{
            GlodParent.SetActive(true);
            btn_next.gameObject.SetActive(true);
        }
		if(GameMain.Instance.gameMode==GameMode.NORMAL)
		{
            GlodParent.SetActive(false);
            btn_next.gameObject.SetActive(false);
        }
        headImage.sprite = Resources.Load<Sprite>("Texture/Avatar/" + PlayerData.userinfo.avatar);
    }

    void Update()
    {
    }
    
    public override void Escape()
    {
        this.windowParent.Shut();
    }

    public void SetProgress(string progress)
    {
        this.text_progerss.text = progress;
    }

    public void SetTime(string time)
    {
        this.text_time.text = time;
    }


    public void NextLevel()
    {
		// TIAOZHAN closes just this panel before asking GameMain for the next level, while NORMAL
		// closes the whole parent window.
		if(GameMain.Instance.gameMode==GameMode.TIAOZHAN)
		{
            this.Shut();
            GameMain.Instance.NextLevel();
        }
        if (GameMain.Instance.gameMode == GameMode.NORMAL)
        {
            this.windowParent.Shut();
        }
    }
}
