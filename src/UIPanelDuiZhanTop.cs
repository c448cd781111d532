/*
 * Switches the versus header between a waiting layout and a playing layout by toggling which child
 * objects are active. InitStatus and PlayStatus set the same four objects to opposite states.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelDuiZhanTop : MonoBehaviour {
    public GameObject slider_self;
    public GameObject slider_outher;
    public GameObject back_timer;
    public Text text_gameStart;

    public Image image_self;
    public Image image_outher;
    public Text text_selfName;
    public Text text_outherName;
    public Text text_selfScore;
    public Text text_outherScore;
    public Text text_selfprogress;
    public Text text_outherProgress;
    public Text text_time;

    /// <summary>
    /// Waiting layout: both sliders and the time text are hidden, and back_timer is shown.
    /// </summary>
    public void InitStatus() {
        slider_self.SetActive(false);
        slider_outher.SetActive(false);
        text_time.gameObject.SetActive(false);
        back_timer.SetActive(true);
    }

    public void PlayStatus() {
        slider_self.SetActive(true);
        slider_outher.SetActive(true);
        text_time.gameObject.SetActive(true);
        back_timer.SetActive(false);
    }

    // Start is called before the first frame update
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

}
