/*
 * A single window instance shows either a modal dialog with optional OK and cancel buttons or a
 * short text tip. It toggles dialogRoot and TipsRoot so that only one of them is visible. The
 * dialog, the timed tip and the loading tip share shutCoroutine. Each mode stops a pending timed
 * close first, so an older tip's timer cannot shut a newer message.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIDialog : HWindowBase {
    public GameObject dialogRoot;
    public GameObject TipsRoot;

    public Text textTips;
    public Text textTitle;
    public Text textContent;
    public Transform btnContent;


    private Coroutine shutCoroutine;
    /// <summary>
    /// Set in Awake; other code reaches the dialog through it.
    /// </summary>
    public static UIDialog Instance;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }
    void Start() { }
    void Update() { }

    public override void Escape()
    {

    }

    #region 提示框
    /// <summary>
    /// An empty title falls back to the default title. Old buttons are destroyed before new ones
    /// are made, and a button is created only for each non-null callback, cancel first, then OK.
    /// With neither callback, the dialog has no button and no timed close.
    /// </summary>
    public void ShowDialog(string title, string msg, Action Okey = null, Action cancel = null)
    {
        TipsRoot.SetActive(false);
        dialogRoot.SetActive(true);
        // A tip's pending close would shut this dialog.
        if (shutCoroutine != null)
        {
            StopCoroutine(shutCoroutine);
        }
        if (title == string.Empty)
        {
            this.textTitle.text = "提示";
        }
        else
        {
            this.textTitle.text = title;
        }

        this.textContent.text = msg;
        Display();
        ClearButtons();
        if (cancel!=null)
        {
            var cancelButton = GameObject.Instantiate(AssetManager.Instance.LoadGameObject("Button_Cancel", string.Empty)).GetComponent<Button>();
            cancelButton.transform.SetParent(btnContent);
            cancelButton.transform.localScale = Vector3.one;
            cancelButton.transform.localPosition = Vector3.zero;
            // Runs the callback, then closes the dialog.
            cancelButton.onClick.AddListener(() =>
            {
                if (cancel!=null)
                {
                    cancel();
                    Shut();
                }
            });
        }
        if (Okey!=null)
        {
            var okeyButton = GameObject.Instantiate(AssetManager.Instance.LoadGameObject("Button_Okey", string.Empty)).GetComponent<Button>();
            okeyButton.transform.SetParent(btnContent);
            okeyButton.transform.localScale = Vector3.one;
            okeyButton.transform.localPosition = Vector3.zero;
            okeyButton.onClick.AddListener(() =>
            {
                if (Okey!=null)
                {
                    Okey();
                    Shut();
                }
            });
        }
        
    }
    private void ClearButtons()
    {
        // Destroy takes effect at the end of the frame, so the old buttons still exist while the
        // new ones are added.
        var btns = btnContent.GetComponentsInChildren<Button>();
        for (int i = 0; i < btns.Length; i++)
        {
            Destroy(btns[i].gameObject);
        }
    }

    public void ShowDialog(string msg)
    {
        TipsRoot.SetActive(true);
        dialogRoot.SetActive(false);
        if (shutCoroutine != null)
        {
            StopCoroutine(shutCoroutine);
        }
        Display();
        textTips.text = msg;
        // The tip closes itself through HTimer.Timing(2, ...); the coroutine is kept so a later
        // call can cancel it.
        this.shutCoroutine = StartCoroutine(HTimer.Timing(2, () =>
        {
            Shut();
        }));
    }
    /// <summary>
    /// The loading tip has no timer: it stays until this is called again with isShow false, which
    /// shuts the window.
    /// </summary>
    public void ShowLoadingTips(string msg,bool isShow)
    {
        TipsRoot.SetActive(true);
        dialogRoot.SetActive(false);
        if (shutCoroutine != null)
        {
            StopCoroutine(shutCoroutine);
        }
        if (isShow)
        {
            Display();
            textTips.text = msg;
        }
        else
        {
            Shut();
        }
    }

    public void TipsWarning()
    {
        // The empty OK callback gives the warning a single button that only closes it.
        UIDialog.Instance.ShowDialog("提示", "本功能需要在联网时进行，请保证当前网络环境正常", () => { });
    }
    #endregion
}
