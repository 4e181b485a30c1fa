/*
 * Counts elapsed time for a timer registered with the scene's TKInGameEventManager and fires
 * start, tick, finish and loop callbacks. Start copies finishTime, tickTime and loop into the
 * apply fields, resets the counters and installs an onCheckListener closure. Each time that check
 * runs, it adds the frame's delta time to currentDuration, updates percent and fires any due tick.
 * At the end of a loop it either schedules the next loop or calls Remove, which clears isStart so
 * later checks return false.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using CommonFramework;

[System.Serializable]
public class TKInGameTimer : TKInGameEventBase
{
    public TKInGameTimer()
    {
        EventType = "TimeEvent";
    }

    public bool isIgnoreTimeScale;
    public bool isStart;

    public float startTime;
    public float finishTime;
    public float tickTime;

    public float applyTickTime;
    public float applyFinishTime;

    /// <summary>
    /// Number of loops to run; 0 never ends, because the finish check only stops when currentLoop
    /// reaches a nonzero applyFinishLoop.
    /// </summary>
    public int loop = 1;
    public int currentLoop;
    public int applyFinishLoop = 1;

    public float currentTime;
    public float currentDuration;
    public float percent;

    public System.Action onStartTimeListener;
    public System.Action onTickTimeListener;
    public System.Action onFinishTimeListener;

    public System.Action onStartLoopListener;
    public System.Action onChangeLoopListener;
    public System.Action onFinishLoopListener;


    /// <summary>
    /// Sets the loop length and the finish callback, then starts, returning the timer for chaining.
    /// </summary>
    public TKInGameTimer Start(float inTime, System.Action inOnFinish = null)
    {
        finishTime = inTime;
        onFinishTimeListener = inOnFinish;
        Start();
        return this;
    }

    /// <summary>
    /// Calling Start again rebuilds the closure, resets the counters and calls AddEvent again.
    /// </summary>
    public void Start()
    {
        applyFinishTime = finishTime;
        applyTickTime = tickTime;
        currentLoop = 0;
        applyFinishLoop = loop;
        currentDuration = 0;
        // startTime only offsets currentTime; currentDuration, which drives ticks and finishes,
        // always restarts from zero.
        currentTime = Time.time + startTime;

        onCheckListener = (TKInGameEventBase inEventInfo) =>
        {
            if (isPause)
                return false;

            if (!isStart)
                return false;

            // Scaled time stops advancing while Time.timeScale is 0; isIgnoreTimeScale keeps
            // counting with unscaled time.
            if (!isIgnoreTimeScale)
            {
                currentTime = Time.time + startTime;
                currentDuration += Time.deltaTime;
            }
            else
            {
                currentTime = Time.unscaledTime + startTime;
                currentDuration += Time.unscaledDeltaTime;
            }

            percent = 0.0f;
            // This is progress within the current loop: finishTime 4, applyFinishTime 4 and
            // currentDuration 1 give 75, which the inversion below turns into 25.
            percent = ((applyFinishTime - currentDuration) / finishTime) * 100.0f;
            if (percent > 100)
                percent = 100f;
            percent = 100f - percent;

            if (applyTickTime > 0 && currentDuration >= applyTickTime && onTickTimeListener != null)
            {
                onTickTimeListener();
                // The next tick is scheduled from the current duration, so with tickTime 1 a late
                // check at 1.3 moves the next tick to 2.3.
                applyTickTime = currentDuration + tickTime;
            }

            if (currentDuration >= applyFinishTime)
            {
                percent = 100.0f;
                if (onFinishTimeListener != null)
                    onFinishTimeListener();

                // onFinishTimeListener fires at the end of every loop, before the count is
                // checked; with loop 3 the timer is removed after the third end.
                currentLoop++;
                if (applyFinishLoop == 0 || currentLoop < applyFinishLoop)
                {
                    applyFinishTime = currentDuration + finishTime;
                    percent = 0.0f;
                    if (onStartLoopListener != null)
                        onStartLoopListener();

                    if (onChangeLoopListener != null)
                        onChangeLoopListener();
                }
                else
                {
                    if (onFinishLoopListener != null)
                        onFinishLoopListener();
                    Remove();
                    return true;
                }
            }

            return false;
        };

        // isStart is set only when the manager exists; without it the closure always returns
        // false, but the start listeners below still fire.
        if (MonoSingletonForOneScene<TKInGameEventManager>.ins != null)
        {
            isStart = true;
            MonoSingletonForOneScene<TKInGameEventManager>.ins.AddEvent(this);
        }

        if (onStartTimeListener != null)
            onStartTimeListener();

        if (onStartLoopListener != null)
            onStartLoopListener();
    }

    public void Remove()
    {
        isStart = false;
        MonoSingletonForOneScene<TKInGameEventManager>.ins.SubEvent(this);
    }

    public void AddTime(float inTime)
    {
        finishTime += inTime;
        // Both values grow, so the running loop ends later and every later loop uses the longer
        // length too.
        applyFinishTime += inTime;
    }

    /// <summary>
    /// Does the same as the instance Start overload, but on a newly created timer.
    /// </summary>
    public static TKInGameTimer Delay(float inTime, System.Action inOnFinish = null)
    {
        TKInGameTimer timer = new TKInGameTimer();
        timer.finishTime = inTime;
        timer.onFinishTimeListener = inOnFinish;
        timer.Start();
        return timer;
    }

}
