/*
 * Fills rank rows when its UIPanel is displayed. Awake registers this component as the panel's
 * listener. OnPanelDisplay posts to the verRank URL, unpacks the reply bytes into a list of
 * VerRank and writes each entry into the matching item's two Text children. The other listener
 * callbacks are empty.
 */
using UnityEngine;
using ObriDor;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIPanelRankReward : MonoBehaviour, IUIPanelListener {
    public GameObject[] items;

    void Awake()
    {
        // Registration in Awake makes the panel's display callbacks reach this component.
        GetComponent<UIPanel>().SetPanelListener(this);
    }
    // Use this for initialization
    void Start()
    {
      
    }

    // Update is called once per frame
    void Update()
    {

    }

    #region IUIPanelListener implementation

    public void OnPanelDisplay()
    {
        // The third delegate supplies the device's unique identifier to HttpPostBytes alongside
        // the request.
        BerryNetObj.Instance.HttpPostBytes(HttpUrls.GetURL("verRank"), (bytes) =>
        {
            List<VerRank> list=new List<VerRank>();
            MessageData.CreateMessage(bytes).Pakcet2Object(list);
            // The list count bounds the loop, and each entry writes into items[i]; more entries
            // than items throws IndexOutOfRangeException.
            for (int i = 0; i < list.Count; i++)
            {
                // A rank of 0 shows the table texts 10073 and 10074 instead of the rank and num
                // numbers.
                if (list[i].rank != 0)
                {
                    items[i].transform.Find("Text").GetComponent<Text>().text =string.Empty + list[i].rank;
                    items[i].transform.Find("Text (1)").GetComponent<Text>().text = string.Empty + list[i].num;
                }
                else
                {
                    items[i].transform.Find("Text").GetComponent<Text>().text=ChartManager.Instance.GetTextByID("10073");
                    items[i].transform.Find("Text (1)").GetComponent<Text>().text = ChartManager.Instance.GetTextByID("10074");
                }
            }
        }, (error) =>
        {
            
        }, () =>
        {
            return UnityEngine.SystemInfo.deviceUniqueIdentifier;
        });
    }
    public void OnPanelDisplay(object data)
    {

    }
    public void OnPanelShut()
    {
        
    }

    public void OnPanelRefersh()
    {

    }
    #endregion

    
}
