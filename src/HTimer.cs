/*
 * Offers three ways of timing. An HTimer instance is a one-shot timer the caller drives: construct
 * it with a trigger time, subscribe to tick, call Start, then pass each frame's delta to Update
 * until tick fires. Timing and Timing_t count down in whole seconds on a background thread and
 * call their callback there. The static IEnumerator methods build coroutines to run with
 * StartCoroutine. They step either per frame using Time.deltaTime or every fixed interval, and end
 * after a duration, on a condition, or never.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using Object = UnityEngine.Object;
/// <summary>
/// 计时器类
/// </summary>
public class HTimer
{
    public delegate void EventHandler();//委托 有一个无返回值的无参数方法
    public event EventHandler tick;
    private bool isTricking;
    /// <summary>
    /// 记时
    /// </summary>
    private float currentTime;
    /// <summary>
    /// 时间间隔，固定的时间步，常为1秒
    /// </summary>
    private float intervalTime;

    /// <summary>
    /// Seconds that currentTime must exceed before tick fires. The parameterless constructor leaves
    /// it at 0, so the first Update with a positive delta fires.
    /// </summary>
    private float triggerTime;

    public bool isEnd;

    private bool isRestart;
    /// <summary>
    /// 计时器
    /// </summary>
    /// <param name="second">计时时间</param>
    public HTimer(float second)
    {
        currentTime = 0;
        triggerTime = second;
    }

    public HTimer()
    {
        isEnd = false;
    }
    public void Start()
    {
        isTricking = true;
    }
    /// <summary>
    /// 计时器执行函数
    /// </summary>
    /// <param name="deltaTime"></param>
    public void Update(float deltaTime)
    {
        if (isTricking)
        {
            currentTime += deltaTime;

            // The comparison is strict: with triggerTime 1 and steps of 0.5, tick comes on the
            // third Update, at 1.5. The timer stops itself, so it fires once until restarted. tick
            // needs a subscriber or this call throws.
            if (currentTime > triggerTime)
            {
                isTricking = false;
                tick();
            }
        }
    }
    /// <summary>
    /// 停止
    /// </summary>
    public void Stop()
    {
        isTricking = false;
    }
    /// <summary>
    /// 继续
    /// </summary>
    public void Continue()
    {
        // Without resetting currentTime, continuing after a fire triggers again on the next
        // Update, since the time is still past the trigger.
        isTricking = true;
    }
    /// <summary>
    /// 重新开始
    /// </summary>
    public void Restart()
    {
        // Resets the elapsed time as well, so a full triggerTime must pass again.
        isTricking = true;
        currentTime = 0;
    }
    /// <summary>
    /// 重设触发时间
    /// </summary>
    /// <param name="second"></param>
    public void ResetTriggerTime(float second)
    {
        triggerTime = second;
    }

    /// <summary>
    /// 计时方法
    /// </summary>
    /// <param name="time"></param>
    public void Timing(int time)
    {
        currentTime = time;
        Thread t = new Thread(new ThreadStart(() =>
        {
            // Counts from the given value down past zero: Timing(3) sleeps four times, so tick
            // comes about four seconds later. It runs on this worker thread, not on Unity's main
            // thread. RestartTiming can change currentTime while this loop runs.
            while (currentTime >= 0)
            {
                if (isRestart) return;//重计时
                currentTime -= 1;
                Thread.Sleep(1000);
            }
            isEnd = true;
            tick();
        }));
        t.Start();
    }
    //参数说明 time 总时间 _end 定时器结束函数
    public void Timing_t(int time,Action _end)
    {
        Thread t = new Thread(new ThreadStart(() =>
        {
            // Counts down a local copy of time, so RestartTiming has no effect here; _end also
            // runs on the worker thread.
            while (time >= 0)
            {
                if (isRestart) return;//重计时
                time -= 1;
                Thread.Sleep(1000);
            }
            isEnd = true;
            _end();
            
        }));
        t.Start();
    }
    /// <summary>
    /// 重开计时器
    /// </summary>
    /// <param name="time"></param>
    public void RestartTiming(int time)
    {
        // Rewinds a running Timing countdown, because its thread reads currentTime on every pass.
        currentTime = time;
    }
    public static IEnumerator FrameNext(Action tick)
    {
        // The zero-second wait defers tick to a later frame instead of running it at once.
        yield return new WaitForSeconds(0);
        tick();
    }
    /// <summary>
    /// 计时器
    /// </summary>
    /// <param name="time">每个多少秒让程序执行一次</param>
    /// <param name="_tick">要让程序执行的方法</param>
    /// <returns></returns> 
    public static IEnumerator Timing(float time, Action _tick)
    {
        yield return new WaitForSeconds(time);
        _tick();
    }

    public static IEnumerator Timing(float _time, Action _tick, Func<bool> _endCondition)
    {
        float n_time = 0;
        // Ends on whichever comes first, the elapsed time or the condition; _tick runs in both
        // cases.
        while (n_time < _time && !_endCondition())
        {
            n_time += Time.deltaTime;
            yield return new WaitForSeconds(0);
        }
        _tick();
    }
    /// <summary>
    /// 无间隔计时器---一些数据统计可用到
    /// </summary>
    /// <param name="_time">总计时时间</param>
    /// <param name="_tick">要循环执行的方法</param>
    /// <returns></returns>
    public static IEnumerator InTiming(float _time, Action _tick)
    {
        float n_time = 0;
        while (n_time < _time)
        {
            // Elapsed time grows before each call, so _tick runs every frame up to and including
            // the frame whose sum reaches _time.
            n_time += Time.deltaTime;
            _tick();
            yield return new WaitForSeconds(0);
        }
    }
    public static IEnumerator InTimingPa(float _time, Action<float> _tick )
    {
        float n_time = 0;
        while (n_time < _time)
        {
            n_time += Time.deltaTime;
            // Passes the running elapsed time, roughly 0.017, 0.033 and so on at 60 frames per
            // second.
            _tick(n_time);
            yield return new WaitForSeconds(0);
        }
    }
    public static IEnumerator InTimingPa(float _time, Action<float> _tick,Action _end)
    {
        float n_time = 0;
        while (n_time < _time)
        {
            n_time += Time.deltaTime;
            _tick(n_time);
            yield return new WaitForSeconds(0);
        }
        _end();
    }

    public static IEnumerator InTiming(float _time, Action _tick, Action _end)
    {
        float n_time = 0;
        while (n_time < _time)
        {
            n_time += Time.deltaTime;
            _tick();
            yield return new WaitForSeconds(0);
        }
        _end();
    }

    public static IEnumerator InTiming(Action _tick ,Func<bool> _whileCondition)
    {
        // Keeps running while the condition returns true.
        while (_whileCondition())
        {
            _tick();
            yield return new WaitForSeconds(0);
        }
    }

    public static IEnumerator InTiming(Action _tick, Func<bool> _whileCondition,Action _end)
    {
        while (_whileCondition())
        {
            _tick();
            yield return new WaitForSeconds(0);
        }
        _end();
    }

    public static IEnumerator InTiming(float _time, Action _tick ,Func<bool> _whileCondition, Action _end)
    {
        float n_time = 0;
        // Runs for at least _time, then continues for as long as the condition stays true.
        while (n_time < _time|| _whileCondition())
        {
            n_time += Time.deltaTime;
            _tick();
            yield return new WaitForSeconds(0);
        }
        _end();
    }
    /// <summary>
    /// 有间隔的计时器
    /// </summary>
    /// <param name="_time"></param>
    /// <param name="_intervalTime"></param>
    /// <param name="_tick"></param>
    /// <returns></returns>
    public static IEnumerator IntervalTiming(float _time, float _intervalTime, Action _tick)
    {
        float n_time = 0;
        while (n_time < _time)
        {
            // Waits before each call, so _time 3 with interval 1 gives three ticks, at 1, 2 and 3
            // seconds. An interval of 0 never advances n_time, so the loop never ends on time.
            yield return new WaitForSeconds(_intervalTime);
            n_time += _intervalTime;
            _tick();
        }
    }
    public static IEnumerator IntervalTiming(float _intervalTime, Action _tick ,Func<bool> _whileCondition)
    {
        float n_time = 0;
        // The condition is read only before each wait, so a tick still follows a wait during which
        // the condition turned false.
        while (_whileCondition())
        {
            yield return new WaitForSeconds(_intervalTime);
            n_time += _intervalTime;
            _tick();
        }
    }
    public static IEnumerator IntervalTiming(float _intervalTime, Action _tick, Func<bool> _whileCondition,Action end)
    {
        float n_time = 0;
        while (_whileCondition())
        {
            yield return new WaitForSeconds(_intervalTime);
            n_time += _intervalTime;
            _tick();
        }
        end();
    }
   

    public static IEnumerator FrameTiming(Action<float> _tick, Func<bool> _whileCondition)
    {
        float n_time = 0;
        // Bounded only by the condition; each frame's call receives the total elapsed time.
        while (_whileCondition())
        {
            n_time += Time.deltaTime;
            _tick(n_time);
            yield return new WaitForSeconds(0);
        }
    }
    public static IEnumerator IntervalTiming(float _time, float _intervalTime,Action _tick,Action _end)
    {
        float n_time = 0;
        while (n_time < _time)
        {
            yield return new WaitForSeconds(_intervalTime);
            n_time += _intervalTime;
            _tick();
        }
        _end();
    }
    public static IEnumerator IntervalTiming(float _time, float _intervalTime, Action<float> _tick, Action _end)
    {
        float n_time = 0;
        while (n_time < _time)
        {
            yield return new WaitForSeconds(_intervalTime);
            n_time += _intervalTime;
            // Passes the time left: _time 3 and interval 1 give 2, 1 and then 0, followed by _end.
            _tick(_time-n_time);
        }
        _end();
    }

    public static IEnumerator IntervalTiming(float _intervalTime, Action _tick)
    {
        // Never ends by itself; it runs until the coroutine is stopped or its owning object is
        // destroyed.
        while (true)
        {
            yield return new WaitForSeconds(_intervalTime);
            _tick();
        }
    }


}
