/*
 * Shows the splash window, shrinks its material's _Size from 3 toward 0 frame by frame, then loads
 * the main scene asynchronously. Tables are initialised in Start, right after the timer coroutine
 * is started.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using ObriDor;
using UnityEngine.SceneManagement;

public class UISplashWindow : MonoBehaviour {
    public HWindowBase splashWindow;
    public Image imgSplash;
    AsyncOperation asy;

    // Use this for initialization
    void Start()
    {
        splashWindow.Display();
        Debug.Log(imgSplash.material.GetFloat("_Size") == 0);
        imgSplash.material.SetFloat("_Size", 3);
        StartCoroutine(HTimer.FrameTiming((t) =>
        {
            // With t = 1, _Size is 3 - 1 = 2; the clamp keeps it within 0 to 3.
            imgSplash.material.SetFloat("_Size", Mathf.Clamp(3 - t, 0, 3));
            // At t ≥ 2 the scene load starts and _Size is forced to 0, so the condition below
            // turns false and the timer ends.
            if (t >= 2)
            {
                StartCoroutine(AsyncLoad());
                imgSplash.material.SetFloat("_Size", 0);
            }
        }, () =>
        {
            return imgSplash.material.GetFloat("_Size") != 0;
        }));

        ChartManager.Instance.InitTables();
    }

    /// <summary>
    /// Starts loading the scene named main and waits on the returned operation.
    /// </summary>
    IEnumerator AsyncLoad()
    {
        asy = null;
        asy = SceneManager.LoadSceneAsync("main");
        yield return asy;
    }
    // Update is called once per frame
    void Update () {
	
	}
}
