/*
 * Groups TKInGameTimer instances and GameObjects carrying iTween animations so they can be paused,
 * resumed or stopped together. Each operation walks both lists and skips null entries. Stop also
 * removes the timers from the event manager, stops the tweens and then runs onFinishListener, but
 * it leaves both lists filled.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CommonFramework;

/// <summary>
/// iTween몰아서 제어하기 위해서.
/// </summary>
[System.Serializable]
public class TKInGameTweenObject
{
    public List<TKInGameTimer> timerList = new List<TKInGameTimer>();
    public List<GameObject> iTweenObjectList = new List<GameObject>();
    public System.Action onFinishListener;
    public string name;

    public TKInGameTweenObject SetName(string inString)
    {
        name = inString;
        return this;
    }

    public void AddTimer(TKInGameTimer inTKInGameTimer)
    {
        if (inTKInGameTimer == null)
            return;

        // Duplicates are ignored, so each timer is paused, resumed or removed once per call.
        if (!timerList.Contains(inTKInGameTimer))
            timerList.Add(inTKInGameTimer);
    }

    public void AddTimer(float inFinishTime, System.Action inOnFinish)
    {
        // Delay starts the timer at once, so it is already counting before any Pause on this
        // group; no duplicate check is needed because the timer is new.
        timerList.Add(TKInGameTimer.Delay(inFinishTime, inOnFinish));
    }


    public void AddiTweenObject(GameObject inGameObject)
    {
        if (inGameObject == null)
            return;

        if(!iTweenObjectList.Contains(inGameObject))
            iTweenObjectList.Add(inGameObject);
    }

    public void SetOnFinishListener(System.Action inAction)
    {
        onFinishListener = inAction;
    }

    public void DoOnFinishListener()
    {
        if (onFinishListener != null)
            onFinishListener();
    }

    public void Pause()
    {
        for (int loopIndex = 0; loopIndex < timerList.Count; loopIndex++)
        {
            TKInGameTimer timer = timerList[loopIndex];
            if(timer != null)
                timer.Pause();
        }

        for (int loopIndex = 0; loopIndex < iTweenObjectList.Count; loopIndex++)
        {
            GameObject iTweenObject = iTweenObjectList[loopIndex];
            if (iTweenObject != null)
                iTween.Pause(iTweenObject);
        }
    }

    public void Resume()
    {
        for (int loopIndex = 0; loopIndex < timerList.Count; loopIndex++)
        {
            TKInGameTimer timer = timerList[loopIndex];
            if (timer != null)
                timer.Resume();
        }

        for (int loopIndex = 0; loopIndex < iTweenObjectList.Count; loopIndex++)
        {
            GameObject iTweenObject = iTweenObjectList[loopIndex];
            if (iTweenObject != null)
                iTween.Resume(iTweenObject);
        }
    }

    public void Stop()
    {
        for (int loopIndex = 0; loopIndex < timerList.Count; loopIndex++)
        {
            TKInGameTimer timer = timerList[loopIndex];
            if (timer != null)
                timer.Remove();
        }

        for (int loopIndex = 0; loopIndex < iTweenObjectList.Count; loopIndex++)
        {
            GameObject iTweenObject = iTweenObjectList[loopIndex];
            if (iTweenObject != null && iTweenObject.GetComponents<iTween>() != null)
                iTween.Stop(iTweenObject);
        }

        // The finish listener runs even when both lists are empty.
        DoOnFinishListener();
    }

}
