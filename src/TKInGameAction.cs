/*
 * Models one step of a staged sequence that records start, finish and pause flags. It hands its
 * work either to an assigned SetOnActionDelegate or to the overridable OnDoAction, and marks
 * itself finished when that work calls back. Listeners are notified after each reset, start, pause
 * and resume.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TKInGameAction
{
    public string name;
    public bool isPauseable = true;
    public bool isPause;
    public bool isStart;
    public bool isFinish;
    public object parentObject;
    public object onSetActionDelegateObject;
    public SetOnActionDelegate setOnAction;
    public Action onResetListener;
    public Action onActionListener;
    public Action onPauseListener;
    public Action onResumeListener;

    /// <summary>
    /// This constructor makes the action its own delegate argument; the named constructor leaves
    /// onSetActionDelegateObject null, so an owner such as TKInGameActionObject sets it.
    /// </summary>
    public TKInGameAction()
    {
        onSetActionDelegateObject = this;
    }

    public TKInGameAction(string inName)
    {
        name = inName;
    }

    public void SetOnAction(SetOnActionDelegate inAction)
    {
        setOnAction = inAction;
    }

    public void Reset()
    {
        isStart = false;
        isFinish = false;
        isPause = false;
        // Reset also makes the action pauseable again.
        isPauseable = true;
        OnReset();
        if (onResetListener != null) onResetListener();
    }

    public delegate void SetOnActionDelegate(object inSelf, Action inOnFinish);
    public void DoAction(Action inOnFinish = null)
    {
        // isFinish is set only inside the wrapped callback, so it stays false until the work
        // reports completion.
        isStart = true;

        if (setOnAction != null)
        {
            setOnAction(onSetActionDelegateObject, () =>
            {
                isFinish = true;
                if (inOnFinish != null) inOnFinish();
            });
        }
        else
        {
            OnDoAction(() =>
            {
                isFinish = true;
                if (inOnFinish != null) inOnFinish();
            });
        }
        // Runs after the work has started; with the base OnDoAction, which calls back at once, the
        // action is already finished by then.
        if (onActionListener != null) onActionListener();
    }

    public void DoPause()
    {
        // Pause and resume are ignored for non-pauseable actions and when the action is already in
        // the requested state, so the hooks and listeners run once per change.
        if (isPauseable == false) return;
        if (isPause) return;
        isPause = true;
        OnDoPause();
        if (onPauseListener != null) onPauseListener();
    }

    public void DoResume()
    {
        if (isPauseable == false) return;
        if (isPause == false) return;
        isPause = false;
        OnDoResume();
        if (onResumeListener != null) onResumeListener();
    }

    public virtual void OnReset()
    {

    }

    public virtual void OnDoAction(Action inOnFinish = null)
    {
        if (inOnFinish != null) inOnFinish();
    }

    public virtual void OnDoPause()
    {

    }

    public virtual void OnDoResume()
    {

    }
}
