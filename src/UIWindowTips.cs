using UnityEngine;
using UnityEngine.UI;

public class UIWindowTips : MonoBehaviour
{
    public GameObject Image;
    public static UIWindowTips Instance;
    void Awake()
    {
        Instance = this;
    }
    // Use this for initialization
    void Start () {
	    // Adjusts only screens taller than 2:1, for example 2340x1080 (ratio 2.17).
	    if(((float)Screen.height)/Screen.width>2)
        {
            Debug.Log("height:"+Screen.height+"-- width:"+Screen.width);
            Image.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -260);
            Image.GetComponent<RectTransform>().sizeDelta = new Vector2(Image.GetComponent<RectTransform>().sizeDelta.x,531.5f);
        }

    }

    // Update is called once per frame
    void Update () {
	
	}

    public void ShowTips(string msg)
    {
        Image.SetActive(true);
        Image.GetComponentInChildren<Text>().text = msg;
        // Hides the tip after 5 seconds; another call cancels the earlier timer first.
        StopAllCoroutines();
        StartCoroutine(HTimer.Timing(5, () =>
        {
            Image.SetActive(false);
        }));
    }
}
