using System;
using UnityEngine;

/// <summary>
/// Same status flow as TKInGameActionObject, but each step calls its virtual hook directly instead
/// of separate action objects.
/// </summary>
[System.Serializable]
public class TKInGameActionObject_2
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
    public Action onActionInitListener;
    public Action onActionStartListener;
    public Action onActionPlayingListener;
    public Action onActionFinishListener;
    public Action onActionSkipListener;
    public Action onActionPauseListener;
    public Action onActionResumeListener;

    /// <summary>
    /// This delegate type is not used by this class, and it takes TKInGameActionObject, not this
    /// type.
    /// </summary>
    public delegate void OnSetActionDelegate(TKInGameActionObject inSelf, Action inOnFinish);

    //********************************
    // Action 관련
    //********************************

    /// <summary>
    /// 작업 시작
    /// </summary>
    /// <param name="inOnFinish"></param>
    public void DoAction(Action inOnFinish = null)
    {
        // Each step moves on only when its virtual hook calls the callback it was given. The base
        // hooks never call it, so without overrides the chain stops at Start.
        if (DoActionInit()) return;
        isSkip = false;
        DoActionStart(() =>
        {
            DoActionPlaying(() =>
            {
                DoActionFinish(() =>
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
        // Clearing the status is what lets DoActionInit allow a rerun after Finish.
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
        curActionStatus = eStatus.Finish;
        OnDoActionFinish(inOnFinish);
    }

    /// <summary>
    /// 건너띄기
    /// </summary>
    /// <param name="inOnFinish"></param>
    public void DoActionSkip(Action inOnFinish = null)
    {
        // isSkipable starts false and is never set by this class, so skipping needs outside code
        // to enable it.
        if (isSkipable == false) return;
        if (isSkip) return;
        isSkip = true;
        if (onActionSkipListener != null) onActionSkipListener();
        // Skipping jumps straight to Finish and sets the status to Finish. Hooks of steps still
        // running are not cancelled.
        DoActionFinish(inOnFinish);
    }

    //********************************
    // Pause 관련
    //********************************

    /// <summary>
    /// 대화 정지
    /// </summary>
    public void DoActionPause()
    {
        if (isPauseable == false) return;
        if (isPause) return;

        // Pause
        isPause = true;
        OnDoActionPause();
        if (onActionPauseListener != null) onActionPauseListener();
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
        if (onActionResumeListener != null) onActionResumeListener();
    }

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
