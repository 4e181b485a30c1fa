/*
 * Runs a fixed three-stage sequence of TKInGameAction steps (start, playing and finish), each
 * starting only when the previous one reports completion, with support for skipping to the finish
 * step and for pausing. The built-in actions get this object as their parent and as their delegate
 * argument, so a SetOnActionDelegate assigned to one of them receives the owner. The Do methods
 * for each stage set curActionStatus and call an overridable hook, but DoAction does not call
 * them. A Finish status, set only by DoActionFinish, blocks DoAction until DoReAction clears it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TKInGameActionObject
{
    public string name;

    // Status
    public enum eStatus
    {
        None,
        Ready,
        Start,
        Playing,
        Finish,
    }
    public eStatus curActionStatus;
    public bool isPauseable = true;
    public bool isPause;
    public bool isSkip;
    public bool isSkipable;
    public int curActionNo;
    public TKInGameAction curAction;
    public Action onActionInitListener;
    public Action onActionSkipListener;
    public Action onActionPauseListener;
    public Action onActionResumeListener;

    // Actions
    public TKInGameAction actionReady = new TKInGameAction(eStatus.Ready.ToString());
    public TKInGameAction actionStart = new TKInGameAction(eStatus.Start.ToString());
    public TKInGameAction actionPlaying = new TKInGameAction(eStatus.Playing.ToString());
    public TKInGameAction actionFinish = new TKInGameAction(eStatus.Finish.ToString());

    // Action Lists
    public List<TKInGameAction> actionAllList = new List<TKInGameAction>();
    public List<TKInGameAction> actionOrderList = new List<TKInGameAction>();

    // Tween Object
    public TKInGameTweenObject tweenObject = new TKInGameTweenObject();

    /// <summary>
    /// Replaces the field-initialized list with one holding the four built-in actions, and points
    /// their parentObject and delegate argument at this object; actions added later through
    /// AddAction keep their own values. actionReady is in the list but is not run by DoAction.
    /// </summary>
    public TKInGameActionObject()
    {
        // actionAllList
        actionAllList = new List<TKInGameAction>(3);
        actionAllList.Add(actionReady);
        actionAllList.Add(actionStart);
        actionAllList.Add(actionPlaying);
        actionAllList.Add(actionFinish);
        for (int i = 0; i < actionAllList.Count; i++)
        {
            TKInGameAction action = actionAllList[i];
            action.parentObject = this;
            action.onSetActionDelegateObject = this;
        }
    }

    public void AddAction(TKInGameAction inAction)
    {
        if (inAction == null) return;
        // Adds an action once, so the pause loop in DoActionSkip includes it; null and duplicates
        // are ignored.
        if (actionAllList.Contains(inAction) == false)
        {
            actionAllList.Add(inAction);
        }
    }

    public void SubAction(TKInGameAction inAction)
    {
        if (inAction == null) return;
        if (actionAllList.Contains(inAction) == true)
        {
            actionAllList.Remove(inAction);
        }
    }

    /// <summary>
    /// 작업 시작
    /// </summary>
    /// <param name="inOnFinish"></param>
    public void DoAction(Action inOnFinish = null)
    {
        // Returns without running anything when the status is Finish or OnDoActionInit returns
        // true; inOnFinish is not called in that case.
        if (DoActionInit()) return;
        curActionNo = 1;
        // isSkipable stays true while start and playing run and is cleared just before the finish
        // step, so DoActionSkip is accepted only before the finish step begins.
        isSkipable = true;
        isSkip = false;
        // DoActionStart
        actionStart.DoAction(() =>
        {
            // DoActionPlaying
            actionPlaying.DoAction(() =>
            {
                // Skip 불가 처리
                isSkipable = false;
                // DoActionFinish
                actionFinish.DoAction(() =>
                {
                    if (inOnFinish != null) inOnFinish();
                });
            });
        });
    }

    /// <summary>
    /// 재 작업 시작
    /// </summary>
    /// <param name="inOnFinish"></param>
    public void DoReAction(Action inOnFinish = null)
    {
        // Clearing the status lets a finished object run again. Pause and action flags are left as
        // they are.
        curActionStatus = eStatus.None;
        DoAction(inOnFinish);
    }

    public void DoActionReady(Action inOnFinish = null)
    {
        curActionStatus = eStatus.Ready;
        OnDoActionReady(inOnFinish);
    }

    public bool DoActionInit()
    {
        // Returning true blocks DoAction.
        if (curActionStatus == eStatus.Finish) return true;
        return OnDoActionInit();
    }

    /// <summary>
    /// 작업 시작중
    /// </summary>
    /// <param name="inOnFinish"></param>
    public void DoActionStart(Action inOnFinish = null)
    {
        curActionStatus = eStatus.Start;
        OnDoActionStart(inOnFinish);
    }

    /// <summary>
    /// 작업중
    /// </summary>
    /// <param name="inOnFinish"></param>
    public void DoActionPlaying(Action inOnFinish = null)
    {
        curActionStatus = eStatus.Playing;
        OnDoActionPlaying(inOnFinish);
    }

    /// <summary>
    /// 작업 완료
    /// </summary>
    /// <param name="inOnFinish"></param>
    public void DoActionFinish(Action inOnFinish = null)
    {
        Debug.Log("(f> " + name + ".DoActionFinish() : " + inOnFinish);
        curActionStatus = eStatus.Finish;
        OnDoActionFinish(inOnFinish);
    }

    /// <summary>
    /// 건너띄기
    /// </summary>
    /// <param name="inOnFinish"></param>
    public void DoActionSkip(Action inOnFinish = null)
    {
        // Accepted once per run and only before the finish step. It pauses the tween and every
        // action in actionAllList, then after 0.1 seconds through TKInGameTimer.Delay resumes the
        // finish action and runs it with this call's inOnFinish.
        if (isSkipable == false) return;
        if (isSkip) return;
        Debug.Log("(f> " + name + ".DoActionSkip() : " + inOnFinish);
        isSkip = true;
        if (onActionSkipListener != null)
            onActionSkipListener();

        // pause
        if (tweenObject != null)
        {
            tweenObject.Pause();
        }

        for (int i = 0; i < actionAllList.Count; i++)
        {
            TKInGameAction inGameAction = actionAllList[i];
            // DoPause has no effect on actions marked non-pauseable.
            inGameAction.DoPause();
        }
        TKInGameTimer.Delay(0.1f, () =>
        {
            // TriggerGroup Resume : DoActionFinish()
            actionFinish.DoResume();
            actionFinish.DoAction(inOnFinish);
        });
    }

    //********************************
    // Pause 관련
    //********************************

    /// <summary>
    /// 대화 정지
    /// </summary>
    public void DoActionPause()
    {
        // Pause and resume change only this object's flag, hook and listener; the member actions
        // and the tween are not paused here.
        if (isPauseable == false) return;
        if (isPause) return;

        // Pause
        isPause = true;
        OnDoActionPause();
        if (onActionPauseListener != null)
            onActionPauseListener();
    }

    /// <summary>
    /// 대화 재생
    /// </summary>
    public void DoActionResume()
    {
        if (isPauseable == false) return;
        if (isPause == false) return;

        // Resume
        isPause = false;
        OnDoActionResume();
        if (onActionResumeListener != null)
            onActionResumeListener();
    }

    /// <summary>
    /// The base hooks do nothing and never call inOnFinish, so a subclass that relies on the
    /// callback must call it itself.
    /// </summary>
    public virtual void OnDoActionReady(Action inOnFinish = null)
    {
    }

    public virtual bool OnDoActionInit()
    {
        return false;
    }

    /// <summary>
    /// 작업 시작중
    /// </summary>
    /// <param name="inOnFinish"></param>
    public virtual void OnDoActionStart(Action inOnFinish = null)
    {
    }

    /// <summary>
    /// 작업중
    /// </summary>
    /// <param name="inOnFinish"></param>
    public virtual void OnDoActionPlaying(Action inOnFinish = null)
    {
    }

    /// <summary>
    /// 작업 완료
    /// </summary>
    /// <param name="inOnFinish"></param>
    public virtual void OnDoActionFinish(Action inOnFinish = null)
    {
    }

    /// <summary>
    /// 건너띄기
    /// </summary>
    public virtual void OnDoActionSkip()
    {
    }

    //********************************
    // Event 관련
    //********************************

    /// <summary>
    /// 대화 정지
    /// </summary>
    public virtual void OnDoActionPause()
    {
    }

    /// <summary>
    /// 대화 재생
    /// </summary>
    public virtual void OnDoActionResume()
    {
    }
}
