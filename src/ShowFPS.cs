/*
 * Shows a frames-per-second readout by counting frames over each interval of real time. For
 * example, 30 frames in 0.5 seconds gives 60.00. The label is rewritten every frame with the last
 * computed value.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowFPS : MonoBehaviour
{
    public Text text;

    //刷新间隔  
    public float updateInterval = 0.5F;

    //上一次刷新的时间  
    private double lastInterval;

    //桢数  
    private int frames;

    //当前FPS  
    private float currFPS;

    void Start()
    {
        //获取启动时的时间（从游戏开始到现在经历的时间）  
        lastInterval = Time.realtimeSinceStartup;

        //从启动到现在，走了0帧  
        frames = 0;
    }

    // Update is called once per frame  
    void Update()
    {
        //每次刷新计数，桢数都要+1  
        ++frames;

        //获取刷新时的时间  
        float timeNow = Time.realtimeSinceStartup;

        //如果距离上次刷新的时间大于我们设置的刷新间隔  
        if (timeNow > lastInterval + updateInterval)
        {


            //用桢数除以时间，得到FPS，由于FPS是整数，所以需装换为float，然后除  
            currFPS = (float)(frames / (timeNow - lastInterval));

            //更新上一次的刷新时间，等于当前时间  
            lastInterval = timeNow;

            //FPS记录完成，桢数重置为0帧  
            frames = 0;
        }

        // Until the first interval ends, this shows FPS:0.00.
        text.text = "FPS:" + currFPS.ToString("f2");


    }
}
