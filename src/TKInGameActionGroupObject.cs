/*
 * Drives timed in-game sequences. A group runs a list of actions either all at once or one after
 * another, and counts their callbacks. Two counters and an experience bar interpolate values over
 * a timer, and an animator controller plays named states and reports when each one ends.
 * TKInGameEventManager polls its registered events every frame: each unpaused event gets its
 * update callback and then its check, and it is removed once the check returns true or when it has
 * no check. The animator controller registers such an event to wait for the requested state before
 * timing the clip, and every step reports completion through a System.Action, so sequences chain
 * inside finish callbacks.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Holds an ordered list of actions and runs them either together, counting completion callbacks,
/// or in sequence through curActionNo. Its status field blocks reruns once the group is finished,
/// and the pause and skip flags make each listener fire only on a real state change.
/// </summary>
[Serializable]
public class TKInGameActionGroupObject
{
    public string name;
    /// <summary>
    /// DoActionFinish sets this to Finish. While it is Finish, DoActionInit returns true, so
    /// DoActionReady, DoAction and DoActionOrder leave the children alone until DoReset or
    /// DoReAction clears it.
    /// </summary>
    public eStatus curActionStatus;
    public bool isStart;
    public bool isFinish;
    /// <summary>
    /// When false, DoActionPause and DoActionResume return at once and change nothing.
    /// </summary>
    public bool isPauseable = true;
    public bool isPause;
    public bool isSkip;
    /// <summary>
    /// Set only by SetSkipable: DoActionOrder turns it on when an ordered run starts and off in
    /// that run's finish callback, and the same value is copied onto every child.
    /// </summary>
    public bool isSkipable;
    /// <summary>
    /// Index of the next child DoActionOrderNext will start; it is advanced before that child runs.
    /// </summary>
    public int curActionNo = 0;
    public TKInGameActionObject curAction;
    public List<TKInGameActionObject> actionAllList = new List<TKInGameActionObject>();
    public System.Action onActionInitListener;
    public System.Action onActionSkipListener;
    public System.Action onActionPauseListener;
    public System.Action onActionResumeListener;

    /// <summary>
    /// Rewinds sequential playback and clears the status, so the Finish guard in DoActionInit no
    /// longer blocks; isSkip and isPause keep their values.
    /// </summary>
    public void DoReset()
    {
        curActionNo = 0;
        curActionStatus = eStatus.None;
    }

    // 리스트 처리
    public void AddAction(TKInGameActionObject inAction)
    {
        // Null and already-added actions are ignored, so the list holds each action once. An
        // unnamed action gets the group name plus the list count after adding, e.g. a second
        // action in group "intro" becomes "intro_2"; after a SubAction, a later name can repeat an
        // earlier one.
        if (inAction == null) return;
        if (!this.actionAllList.Contains(inAction))
        {
            this.actionAllList.Add(inAction);
            if (inAction.name == null)
            {
                inAction.name = this.name + "_" + this.actionAllList.Count;
            }
        }
    }

    /// <summary>
    /// Removing an action that is not in the list does nothing; a removal shifts the indices that
    /// DoActionOrderNext and DoActionListitem use for later children.
    /// </summary>
    public void SubAction(TKInGameActionObject inAction)
    {
        if (inAction == null) return;
        if (this.actionAllList.Contains(inAction))
        {
            this.actionAllList.Remove(inAction);
        }
    }

    public void DoActionReady(System.Action inOnFinish = null)
    {
        // Returns without calling inOnFinish when the group is finished, when OnDoActionInit
        // returns true, or when the list is empty, so a caller waiting on it gets no callback in
        // those cases.
        if (this.DoActionInit()) return;
        if (this.actionAllList == null || this.actionAllList.Count == 0) return;

        // The total is taken before any child starts, and inOnFinish fires once the counter
        // reaches it; with three children it runs after the third ready callback, in whatever
        // order they arrive.
        int lActionCount = this.actionAllList.Count;
        int lCheckActionCount = 0;
        for (int i = 0; i < this.actionAllList.Count; i++)
        {
            TKInGameActionObject lAction = this.actionAllList[i];
            if (lAction != null)
            {
                // Each child's actionReady member is run here, not the child's own DoAction.
                lAction.actionReady.DoAction(() =>
                {
                    lCheckActionCount++;
                    if (lCheckActionCount >= lActionCount)
                    {
                        if (inOnFinish != null) inOnFinish();
                    }
                });
            }
        }
    }

    public void DoAction(System.Action inOnFinish = null)
    {
        if (this.DoActionInit()) return;
        if (this.actionAllList == null || this.actionAllList.Count == 0) return;

        // Starts every child at once with the same counting as DoActionReady, so inOnFinish waits
        // for the slowest child.
        int lActionCount = this.actionAllList.Count;
        int lCheckActionCount = 0;
        for (int i = 0; i < this.actionAllList.Count; i++)
        {
            TKInGameActionObject lAction = this.actionAllList[i];
            if (lAction != null)
            {
                lAction.DoAction(() =>
                {
                    lCheckActionCount++;
                    if (lCheckActionCount >= lActionCount)
                    {
                        if (inOnFinish != null) inOnFinish();
                    }
                });
            }
        }
    }

    public void DoActionOrder(System.Action inOnFinish = null)
    {
        // Unlike the parallel methods, a blocked or empty group still calls inOnFinish at once, so
        // a sequence chained after it keeps going.
        bool lIsPass = false;
        if (this.DoActionInit()) lIsPass = true;
        else if (this.actionAllList == null || this.actionAllList.Count == 0) lIsPass = true;

        if (lIsPass)
        {
            if (inOnFinish != null) inOnFinish();
            return;
        }

        // Restarting at index 0 and clearing isSkip allows one skip per ordered run, and skipping
        // is switched on for the group and its children only for the length of the run.
        this.curActionNo = 0;
        this.isSkip = false;
        this.SetSkipable(true);
        this.DoActionOrderNext(() =>
        {
            this.SetSkipable(false);
            if (inOnFinish != null) inOnFinish();
        });
    }
    /// <summary>
    /// Recursive: each child's completion callback starts the next child, so children run strictly
    /// one at a time. With three children, calls start indices 0, 1 and 2; the fourth call sees
    /// curActionNo 3, which equals the count, and calls inOnFinish.
    /// </summary>
    public void DoActionOrderNext(System.Action inOnFinish = null)
    {
        if (this.curActionNo >= this.actionAllList.Count)
        {
            if (inOnFinish != null) inOnFinish();
        }
        else
        {
            // The post-increment moves curActionNo before the child runs, so a child that finishes
            // synchronously re-enters with the next index already set.
            this.actionAllList[this.curActionNo++].DoAction(() =>
            {
                this.DoActionOrderNext(inOnFinish);
            });
        }
    }

    /// <summary>
    /// Runs one child by index, outside the group's status and counters. An empty list, or an index
    /// at or past the count, returns without calling inOnFinish.
    /// </summary>
    public void DoActionListitem(int inIndex, System.Action inOnFinish = null)
    {
        if (this.actionAllList == null || this.actionAllList.Count == 0) return;
        if (this.actionAllList.Count <= inIndex) return;

        this.actionAllList[inIndex].DoAction(inOnFinish);
    }

    public void DoReAction(System.Action inOnFinish = null)
    {
        // Clearing the status first lets a finished group play again; otherwise DoActionInit would
        // return true and DoAction would do nothing.
        this.curActionStatus = eStatus.None;
        this.DoAction(inOnFinish);
    }

    /// <summary>
    /// True means do not run: either the group is finished or the subclass hook vetoes the run. The
    /// base hook returns false.
    /// </summary>
    public bool DoActionInit()
    {
        if (this.curActionStatus == eStatus.Finish) return true;
        return this.OnDoActionInit();
    }
    /// <summary>
    /// Start and Playing only record the status and forward to their hooks, which are empty in this
    /// class; they do not touch the children.
    /// </summary>
    public void DoActionStart(System.Action inOnFinish = null)
    {
        this.curActionStatus = eStatus.Start;
        this.OnDoActionStart(inOnFinish);
    }
    public void DoActionPlaying(System.Action inOnFinish = null)
    {
        this.curActionStatus = eStatus.Playing;
        this.OnDoActionPlaying(inOnFinish);
    }
    public void DoActionFinish(System.Action inOnFinish = null)
    {
        // Marks the group finished before the children are told, which also blocks later DoAction
        // calls. inOnFinish runs once every child's finish callback has been counted.
        this.curActionStatus = eStatus.Finish;

        Debug.Log("(f> " + this.name + ".DoActionFinish() : " + inOnFinish);
        Debug.Log(" this.actionAllList.Count : " + this.actionAllList.Count);
        int lActionCount = this.actionAllList.Count;
        int lCheckActionCount = 0;
        for (int i = 0; i < this.actionAllList.Count; i++)
        {
            Debug.Log(" idx : " + i);
            Debug.Log(" lCheckActionCount : " + lCheckActionCount);
            TKInGameActionObject lAction = this.actionAllList[i];
            if (lAction != null)
            {
                lAction.DoActionFinish(() =>
                {
                    lCheckActionCount++;
                    if (lCheckActionCount >= lActionCount)
                    {
                        if (inOnFinish != null) inOnFinish();
                    }
                });
            }
        }
    }

    public void DoActionSkip(System.Action inOnFinish = null)
    {
        // Works only while isSkipable is set and the group has not been skipped yet, so repeated
        // calls within one ordered run reach the children once. The listener runs before the
        // children are skipped, and inOnFinish waits for all of their skip callbacks.
        if (!this.isSkipable || this.isSkip) return;
        Debug.Log("(f> " + this.name + ".DoActionSkip() : " + inOnFinish);
        this.isSkip = true;

        if (this.onActionSkipListener != null)
        {
            this.onActionSkipListener();
        }

        int lActionCount = this.actionAllList.Count;
        int lCheckActionCount = 0;
        for (int i = 0; i < this.actionAllList.Count; i++)
        {
            TKInGameActionObject lAction = this.actionAllList[i];
            if (lAction != null)
            {
                lAction.DoActionSkip(() =>
                {
                    lCheckActionCount++;
                    if (lCheckActionCount >= lActionCount)
                    {
                        if (inOnFinish != null) inOnFinish();
                    }
                });
            }
        }
    }

    /// <summary>
    /// Writes the flag to the group and to each non-null child, so a child's own skip check follows
    /// the group's skip window.
    /// </summary>
    public void SetSkipable(bool inBool)
    {
        this.isSkipable = inBool;
        for (int i = 0; i < this.actionAllList.Count; i++)
        {
            TKInGameActionObject lAction = this.actionAllList[i];
            if (lAction != null)
            {
                lAction.isSkipable = inBool;
            }
        }
    }

    public void DoActionPause()
    {
        // Pause and resume change isPause only on a real transition and run the hook before the
        // listener. The base hooks are empty, so children are not paused by this class.
        if (!this.isPauseable || this.isPause) return;
        this.isPause = true;

        this.OnDoActionPause();

        if (this.onActionPauseListener != null)
        {
            this.onActionPauseListener();
        }
    }
    public void DoActionResume()
    {
        if (!this.isPauseable || !this.isPause) return;
        this.isPause = false;

        this.OnDoActionResume();

        if (this.onActionResumeListener != null)
        {
            this.onActionResumeListener();
        }
    }

    /// <summary>
    /// Within this class only Finish is tested, and it gates DoActionInit.
    /// </summary>
    public enum eStatus
    {
        None,
        Ready,
        Start,
        Playing,
        Finish,
    }

    /// <summary>
    /// Overridable hooks, all empty here; OnDoActionInit returns false, so the base group never
    /// vetoes a run.
    /// </summary>
    public virtual void OnDoActionReady(System.Action inOnFinish = null) { }
    public virtual bool OnDoActionInit() { return false; }
    public virtual void OnDoActionStart(System.Action inOnFinish = null) { }
    public virtual void OnDoActionPlaying(System.Action inOnFinish = null) { }
    public virtual void OnDoActionFinish(System.Action inOnFinish = null) { }
    public virtual void OnDoActionSkip() { }
    public virtual void OnDoActionPause() { }
    public virtual void OnDoActionResume() { }
}

/// <summary>
/// Moves an integer from startValue to finishValue over a TKInGameTimer whose finishTime is time.
/// Changes are reported through onChangeListener, and completion through onFinishListener and then
/// the action's own callback.
/// </summary>
[Serializable]
public class TKInGameCountingOfInt : TKInGameAction
{
    public int startValue;
    public int finishValue;
    public int curValue;
    public float time;

    public TKInGameTimer timerObject;

    public System.Action onUpdateListener;
    public OnChangeDelegate onChangeListener;
    public System.Action onFinishListener;

    public override void OnDoAction(System.Action inOnFninish = null)
    {
        // Each run makes a new timer, so a rerun replaces the timer that Pause and Resume act on.
        this.timerObject = new TKInGameTimer();
        this.timerObject.finishTime = this.time;
        this.timerObject.onUpdateListener = () =>
        {
            // percent is scaled by 0.01, so it is read as 0 to 100. The cast truncates toward
            // zero: counting 0 to 10 at percent 55 gives 5.5, which becomes 5, and counting 10 to
            // 0 at 55 gives 4.5, which becomes 4. LerpUnclamped does not clamp, so a percent past
            // 100 would overshoot.
            int lApplyNumber = (int)Mathf.LerpUnclamped(this.startValue, this.finishValue, this.timerObject.percent * 0.01f);
            // onChangeListener fires only when the whole number changes, while onUpdateListener
            // fires on every timer update.
            if (lApplyNumber != this.curValue)
            {
                this.curValue = lApplyNumber;
                if (this.onChangeListener != null)
                {
                    this.onChangeListener(this);
                }
            }
            if (this.onUpdateListener != null)
            {
                this.onUpdateListener();
            }
        };
        this.timerObject.onFinishTimeListener = () =>
        {
            // Forces the exact end value, since truncation can stop one short, e.g. at 9 instead
            // of 10; no change event is raised for this last step.
            this.curValue = this.finishValue;
            if (this.onFinishListener != null)
            {
                this.onFinishListener();
            }
            if (inOnFninish != null) inOnFninish();
        };
        this.timerObject.Start();
    }

    /// <summary>
    /// Pause and resume forward to the timer and do nothing before the first run has created one.
    /// </summary>
    public override void OnDoPause()
    {
        if (this.timerObject != null)
        {
            this.timerObject.Pause();
        }
    }
    public override void OnDoResume()
    {
        if (this.timerObject != null)
        {
            this.timerObject.Resume();
        }
    }

    public delegate void OnChangeDelegate(TKInGameCountingOfInt inObject);
    /// <summary>
    /// Factory that fills in the values and listeners and starts the counter at once through
    /// DoAction. The returned object exposes curValue and pause and resume, and inOnFinish is
    /// stored as onFinishListener rather than passed as the DoAction callback.
    /// </summary>
    public static TKInGameCountingOfInt DoPlay(int inStartValue, int inFinishValue, float inTime, OnChangeDelegate inOnChangeListener, System.Action inOnFinish = null)
    {
        Debug.Log("(f> TKInGameCountingOfInt.DoPlay()");
        TKInGameCountingOfInt lobject = new TKInGameCountingOfInt();
        lobject.startValue = inStartValue;
        lobject.finishValue = inFinishValue;
        lobject.time = inTime;

        lobject.onChangeListener = inOnChangeListener;
        lobject.onFinishListener = inOnFinish;

        lobject.DoAction();
        return lobject;
    }
}

/// <summary>
/// The same timer-driven interpolation as the int counter, but the fractional value is kept.
/// </summary>
[Serializable]
public class TKInGameCountingOfFloat : TKInGameAction
{
    public float startValue;
    public float finishValue;
    public float curValue;

    public float time;

    public TKInGameTimer timerObject;

    public System.Action onUpdateListener;
    public OnChangeDelegate onChangeListener;
    public System.Action onFinishListener;

    public override void OnDoAction(System.Action inOnFninish = null)
    {
        this.timerObject = new TKInGameTimer();
        this.timerObject.finishTime = this.time;
        this.timerObject.onUpdateListener = () =>
        {
            // Without truncation, onChangeListener fires on almost every update in which the timer
            // percent moved; going from 0 to 2 at percent 25 gives 0.5.
            float lApplyNumber = Mathf.LerpUnclamped(this.startValue, this.finishValue, this.timerObject.percent * 0.01f);
            if (lApplyNumber != this.curValue)
            {
                this.curValue = lApplyNumber;
                if (this.onChangeListener != null)
                {
                    this.onChangeListener(this);
                }
            }
            if (this.onUpdateListener != null)
            {
                this.onUpdateListener();
            }
        };
        this.timerObject.onFinishTimeListener = () =>
        {
            // Sets the exact end value, which the last update may not have reached; no change
            // event is raised for it.
            this.curValue = this.finishValue;
            if (this.onFinishListener != null)
            {
                this.onFinishListener();
            }
            if (inOnFninish != null) inOnFninish();
        };
        this.timerObject.Start();
    }

    public override void OnDoPause()
    {
        if (this.timerObject != null)
        {
            this.timerObject.Pause();
        }
    }
    public override void OnDoResume()
    {
        if (this.timerObject != null)
        {
            this.timerObject.Resume();
        }
    }

    public delegate void OnChangeDelegate(TKInGameCountingOfFloat inObject);
    public static TKInGameCountingOfFloat DoPlay(float inStartValue, float inFinishValue, float inTime, OnChangeDelegate inOnChangeListener, System.Action inOnFinish = null)
    {
        Debug.Log("(f> TKInGameCountingOfInt.DoPlay()");
        TKInGameCountingOfFloat lobject = new TKInGameCountingOfFloat();
        lobject.startValue = inStartValue;
        lobject.finishValue = inFinishValue;
        lobject.time = inTime;

        lobject.onChangeListener = inOnChangeListener;
        lobject.onFinishListener = inOnFinish;

        lobject.DoAction();
        return lobject;
    }
}

/// <summary>
/// Animates an experience bar from beginExpData to finishExpData. It updates curExpData's percent
/// as the timer runs and, when the level changes, steps its level once per timer loop.
/// </summary>
[Serializable]
public class TKInGameLevelExpProgressBarAction : TKInGameAction
{
    /// <summary>
    /// curExpData is the live value that listeners read; it starts as a copy of beginExpData and
    /// ends as a copy of finishExpData.
    /// </summary>
    public ExpStruct curExpData = new ExpStruct();
    public ExpStruct beginExpData = new ExpStruct();
    public ExpStruct finishExpData = new ExpStruct();

    public float time;

    public TKInGameTimer timerObject;

    public System.Action onUpdateListener;

    public System.Action onChangeLoopListener;
    public OnChangeDelegate onChangeListener;
    public System.Action onFinishListener;

    public override void OnDoAction(System.Action inOnFninish = null)
    {
        Debug.Log("(f> " + this.name + ".DoAction() : " + inOnFninish);

        bool lIsPass = false;
        // Missing begin or finish data ends the action at once without a timer, so a chain waiting
        // on it still moves on.
        if (this.beginExpData == null) lIsPass = true;
        else if (this.finishExpData == null) lIsPass = true;

        if (lIsPass)
        {
            if (inOnFninish != null) inOnFninish();
            return;
        }

        // Both endpoints have their percent recomputed from their exp fields, so callers only need
        // to fill in level and exp values.
        this.beginExpData.UpdatePercent();
        this.finishExpData.UpdatePercent();
        this.curExpData.SetInfo(this.beginExpData);

        // Same level: one timer pass lerps the percent between the two endpoints, e.g. from 0.2 to
        // 0.7.
        if (this.beginExpData.level == this.finishExpData.level)
        {
            TKInGameTimer lTimer = new TKInGameTimer();
            this.timerObject = lTimer;
            lTimer.finishTime = this.time;
            lTimer.onFinishTimeListener = () =>
            {
                this.curExpData.SetInfo(this.finishExpData);
                if (this.onFinishListener != null)
                {
                    this.onFinishListener();
                }
                if (inOnFninish != null) inOnFninish();
            };
            lTimer.onUpdateListener = () =>
            {
                // percent*0.01 maps the timer's 0 to 100 range onto the 0 to 1 lerp factor.
                float lCheckCurExpPercent = Mathf.LerpUnclamped(this.beginExpData.curExpPercent, this.finishExpData.curExpPercent, this.timerObject.percent * 0.01f);
                if (lCheckCurExpPercent != this.curExpData.curExpPercent)
                {
                    this.curExpData.curExpPercent = lCheckCurExpPercent;
                    if (this.onChangeListener != null)
                    {
                        this.onChangeListener(this);
                    }
                }
                if (this.onUpdateListener != null)
                {
                    this.onUpdateListener();
                }
            };
            lTimer.Start();
        }
        else
        {
            TKInGameTimer lTimer = new TKInGameTimer();
            // Different levels but equal percent: one pass moves the bar from the begin percent to
            // 1 without changing curExpData.level. The end level and percent are copied only in
            // the finish callback.
            if (this.beginExpData.curExpPercent == this.finishExpData.curExpPercent)
            {
                this.timerObject = lTimer;
                lTimer.finishTime = this.time;
                lTimer.onFinishTimeListener = () =>
                {
                    this.curExpData.SetInfo(this.finishExpData);
                    if (this.onFinishListener != null)
                    {
                        this.onFinishListener();
                    }
                    if (inOnFninish != null) inOnFninish();
                };
                lTimer.onUpdateListener = () =>
                {
                    float lCheckCurExpPercent = Mathf.LerpUnclamped(this.beginExpData.curExpPercent, 1, this.timerObject.percent * 0.01f);
                    if (lCheckCurExpPercent != this.curExpData.curExpPercent)
                    {
                        this.curExpData.curExpPercent = lCheckCurExpPercent;
                        if (this.onChangeListener != null)
                        {
                            this.onChangeListener(this);
                        }
                    }
                    if (this.onUpdateListener != null)
                    {
                        this.onUpdateListener();
                    }
                };
                lTimer.Start();
            }
            else
            {
                // Rising levels fill each loop upward from 0 to 1 and add one level at each loop
                // change; falling levels drain from 1 to 0 and subtract one.
                int lApplyLoopChangeLevel = 1;
                float lApplyLoopChangePercentStart = 0;
                float lApplyLoopChangePercentFinish = 1;
                if (this.finishExpData.level < this.beginExpData.level)
                {
                    lApplyLoopChangePercentStart = 1;
                    lApplyLoopChangePercentFinish = 0;
                    lApplyLoopChangeLevel = -1;
                }
                this.timerObject = lTimer;
                // One loop per level touched, both ends included, each lasting an equal share of
                // time. For example, level 3 at 0.4 to level 5 at 0.2 with time 3 gives 3 loops of
                // 1 each: 0.4 to 1, then 0 to 1 at level 4, then 0 to 0.2 at level 5.
                lTimer.loop = Mathf.Abs(this.finishExpData.level - this.beginExpData.level) + 1;
                lTimer.finishTime = this.time / lTimer.loop;
                // This branch sets onFinishLoopListener rather than onFinishTimeListener; it
                // copies the end data into curExpData before notifying.
                lTimer.onFinishLoopListener = () =>
                {
                    this.curExpData.SetInfo(this.finishExpData);

                    if (this.onFinishListener != null)
                    {
                        this.onFinishListener();
                    }
                    if (inOnFninish != null) inOnFninish();
                };
                // At each loop change the level steps and the percent is pinned at the loop's end
                // value, 1 when rising and 0 when falling, before the next loop's updates restart
                // from the opposite end.
                lTimer.onChangeLoopListener = () =>
                {
                    this.curExpData.level += lApplyLoopChangeLevel;
                    this.curExpData.curExpPercent = lApplyLoopChangePercentFinish;
                    if (this.onChangeLoopListener != null)
                    {
                        this.onChangeLoopListener();
                    }
                };
                lTimer.onUpdateListener = () =>
                {
                    float lStartPercent = 0;
                    float lFinishPercent = 0;
                    // The first loop starts from the begin percent, the last loop ends at the
                    // finish percent, and loops in between run the full range; with two loops only
                    // the first and last cases occur.
                    if (lTimer.currentLoop == 0)
                    {
                        lStartPercent = this.beginExpData.curExpPercent;
                        lFinishPercent = lApplyLoopChangePercentFinish;
                    }
                    else if (lTimer.currentLoop == lTimer.loop - 1)
                    {
                        lStartPercent = lApplyLoopChangePercentStart;
                        lFinishPercent = this.finishExpData.curExpPercent;
                    }
                    else
                    {
                        lStartPercent = lApplyLoopChangePercentStart;
                        lFinishPercent = lApplyLoopChangePercentFinish;
                    }

                    float lCheckCurExpPercent = Mathf.LerpUnclamped(lStartPercent, lFinishPercent, this.timerObject.percent * 0.01f);
                    if (lCheckCurExpPercent != this.curExpData.curExpPercent)
                    {
                        this.curExpData.curExpPercent = lCheckCurExpPercent;
                        if (this.onChangeListener != null)
                        {
                            this.onChangeListener(this);
                        }
                    }
                    if (this.onUpdateListener != null)
                    {
                        this.onUpdateListener();
                    }
                };
                lTimer.Start();
            }
        }
    }

    public override void OnDoPause()
    {
        if (this.timerObject != null)
        {
            this.timerObject.Pause();
        }
    }
    public override void OnDoResume()
    {
        if (this.timerObject != null)
        {
            this.timerObject.Resume();
        }
    }

    /// <summary>
    /// Level and raw exp values for one bar state. curExpPercent is a derived ratio stored in a
    /// field, so it goes stale whenever the exp fields change until UpdatePercent runs.
    /// </summary>
    [Serializable]
    public class ExpStruct
    {
        public int level;
        public float curExp;
        public float startExp;
        public float endExp;

        public float curExpPercent;
        public ExpStruct()
        {
            this.UpdatePercent();
        }
        public ExpStruct(int inLevel, float inCurExp, float inStartExp, float inFinishExp)
        {
            this.level = inLevel;
            this.curExp = inCurExp;
            this.startExp = inStartExp;
            this.endExp = inFinishExp;

            this.UpdatePercent();
        }

        /// <summary>
        /// Copies the stored percent as it is rather than recomputing it, so the copy shows exactly
        /// what the source shows.
        /// </summary>
        public void SetInfo(ExpStruct inStruct)
        {
            this.level = inStruct.level;
            this.curExp = inStruct.curExp;
            this.startExp = inStruct.startExp;
            this.endExp = inStruct.endExp;
            this.curExpPercent = inStruct.curExpPercent;
        }

        /// <summary>
        /// The percent is the share of the level's exp span reached: start 100, end 200 and cur 150
        /// give 0.5. Exp at or below start, or an end not above start, gives 0. The result is not
        /// capped, so cur 250 gives 1.5, and the default constructor's call gives 0 for all-zero
        /// fields.
        /// </summary>
        public void UpdatePercent()
        {
            float lCurExp = this.curExp - this.startExp;
            float lCurExpEnd = this.endExp - this.startExp;
            if (lCurExp <= 0 || lCurExpEnd <= 0)
            {
                this.curExpPercent = 0;
            }
            else
            {
                this.curExpPercent = lCurExp / lCurExpEnd;
            }
        }
    }

    public delegate void OnChangeDelegate(TKInGameLevelExpProgressBarAction inObject);
}

/// <summary>
/// One step of an animation list: a state name and an optional duration. A duration of 0 or less
/// makes DoPlayCharAnimation use the state's own length.
/// </summary>
[Serializable]
public class TKAnimatorPlayStruct
{
    public string aniName;
    public float aniTime;
    public TKAnimatorPlayStruct()
    {
    }
    public TKAnimatorPlayStruct(string inAniName, float inAniTime = 0)
    {
        this.aniName = inAniName;
        this.aniTime = inAniTime;
    }
}

/// <summary>
/// Plays named Animator states on layer 0 and reports completion once the state is active and its
/// duration has passed, timed through TKInGameEventManager and a TKInGameTweenObject. A new request
/// stops the previous tween, and a previous request still waiting for its state drops out without
/// calling its finish callback.
/// </summary>
public class TKInGameAnimatorController : MonoBehaviour
{
    public int curAniPlayIndex;
    public string curAniName;
    public Animator ani;
    public bool isAnimation;

    public GameObject aniObject;

    protected TKInGameTweenObject curAniTweenObject;

    public void Init()
    {
        this.SetAnimator(this.gameObject);
    }

    public void SetAnimator(GameObject inGameObject)
    {
        if (inGameObject == null) return;
        // The GetComponent result replaces ani even when it is null, so an object without an
        // Animator clears the current one; aniObject changes only when an Animator is found.
        this.ani = inGameObject.GetComponent<Animator>();
        if (this.ani != null)
        {
            this.ani.enabled = true;
            this.aniObject = inGameObject;
        }
    }

    public void SetAnimator(Animator inAni)
    {
        if (inAni == null) return;
        this.ani = inAni;
        this.ani.enabled = true;
        this.aniObject = inAni.gameObject;
    }

    public void DoPlayCharAnimation(string inAniName, float inAniTime = 0, System.Action inOnFinish = null)
    {
        Debug.Log("(f> " + this.name + ".DoPlayCharAnimation() : " + inAniName + ", " + inAniTime + ", " + inOnFinish);
        // Without an animator the request returns without calling inOnFinish.
        if (this.ani == null) return;

        // Stops the previous request's tween. Clearing the field also makes that request's waiting
        // event see a mismatch and remove itself.
        if (this.curAniTweenObject != null) {
            this.curAniTweenObject.Stop();
            this.curAniTweenObject = null;
        }

        // Resetting every trigger clears any transition requested before this call, so an old
        // trigger does not move the animator out of the state forced by Play.
        for (int i = 0; i < this.ani.parameters.Length; i++)
        {
            AnimatorControllerParameter lParameter = this.ani.parameters[i];
            this.ani.ResetTrigger(lParameter.nameHash);
        }
        this.curAniName = inAniName;
        // Plays on layer 0 from normalized time 0, so asking for the current state restarts it
        // from its beginning.
        this.ani.Play(inAniName, 0, 0);
        string lCheckAniName = inAniName;

        // This tween marks the request: the check compares the field with lTweenObject to tell
        // whether a newer request has replaced it.
        this.curAniTweenObject = new TKInGameTweenObject();
        TKInGameTweenObject lTweenObject = this.curAniTweenObject;
        TKInGameEventBase lEventInfo = new TKInGameEventBase();
        // The event is registered before its listeners are assigned; the shown manager calls them
        // only from its Update.
        MonoSingletonForOneScene<TKInGameEventManager>.ins.AddEvent(lEventInfo);
        // The event waits each frame until layer 0 is in the requested state. If a newer request
        // replaced this one, the event removes itself. If the animator is gone or has no clip, the
        // event removes itself and calls finish right away. Otherwise it returns false, so the
        // manager keeps it.
        lEventInfo.onCheckListener = (TKInGameEventBase inStruct) =>
        {
            if (this.curAniTweenObject != lTweenObject)
            {
                MonoSingletonForOneScene<TKInGameEventManager>.ins.SubEvent(lEventInfo);
            }
            else if (this.ani == null || this.ani.GetCurrentAnimatorClipInfo(0) == null || this.ani.GetCurrentAnimatorClipInfo(0).Length == 0)
            {
                MonoSingletonForOneScene<TKInGameEventManager>.ins.SubEvent(lEventInfo);
                if (inOnFinish != null)
                {
                    inOnFinish();
                }
            }
            else if (this.ani.GetCurrentAnimatorStateInfo(0).IsName(lCheckAniName)) return true;
            return false;
        };

        // Runs in the same frame in which the check returned true, so curAniTweenObject is still
        // this request's tween. The duration is the state's length unless inAniTime is positive,
        // e.g. a 2-second state with inAniTime 0.5 finishes after 0.5.
        lEventInfo.onEventListener = () =>
        {
            if (this.ani.GetCurrentAnimatorClipInfo(0).Length == 0)
            {
                if (inOnFinish != null)
                {
                    inOnFinish();
                }
            }
            else
            {
                AnimatorStateInfo lAni = this.ani.GetCurrentAnimatorStateInfo(0);
                AnimationClip lAniClip = this.ani.GetCurrentAnimatorClipInfo(0)[0].clip;
                float lTime = lAni.length;
                if (inAniTime > 0)
                {
                    lTime = inAniTime;
                }

                this.curAniTweenObject.AddTimer(lTime, () =>
                {
                    if (inOnFinish != null)
                    {
                        inOnFinish();
                    }
                });
            }
        };
    }

    /// <summary>
    /// 연속 애니메이션 실행
    /// </summary>
    /// <param name="inList"></param>
    /// <param name="inOnFinish"></param>
    public void DoPlayCharAnimationList(List<TKAnimatorPlayStruct> inList, System.Action inOnFinish = null)
    {
        // A null or empty list returns without calling inOnFinish, unlike reaching the end of a
        // list.
        if (inList == null || inList.Count == 0) return;

        this.curAniPlayIndex = 0;
        this.DoPlayCharAnimationList(inList, this.curAniPlayIndex, inOnFinish);
    }
    /// <summary>
    /// Recursive: each step's finish callback plays the next index, and curAniPlayIndex records the
    /// step in progress. With two entries, index 2 ends the chain and calls inOnFinish.
    /// </summary>
    public void DoPlayCharAnimationList(List<TKAnimatorPlayStruct> inList, int inPlayIndex, System.Action inOnFinish = null)
    {
        if (inList == null || inList.Count == 0) return;

        this.curAniPlayIndex = inPlayIndex;
        if (inPlayIndex >= inList.Count)
        {
            if (inOnFinish != null)
            {
                inOnFinish();
            }
        }
        else
        {
            this.DoPlayCharAnimation(inList[inPlayIndex], () =>
            {
                this.DoPlayCharAnimationList(inList, inPlayIndex + 1, inOnFinish);
            });
        }
    }

    public void DoPlayCharAnimation(TKAnimatorPlayStruct inInfo, System.Action inOnFinish = null)
    {
        // Null info returns without calling inOnFinish.
        if (inInfo == null) return;
        this.DoPlayCharAnimation(inInfo.aniName, inInfo.aniTime, inOnFinish);
    }

    public void DoPlayCharAniWinning(System.Action inOnFinish = null)
    {
        string lAniName = "winning_1";
        // Random.Range with int arguments excludes the maximum, so lAniPlayIndex is 0 or 1 and
        // each name is picked half the time.
        int lAniPlayIndex = UnityEngine.Random.Range(0, 2);
        if (lAniPlayIndex == 0)
        {
            lAniName = "winning_2";
        }

        List<TKAnimatorPlayStruct> lAniList = new List<TKAnimatorPlayStruct>();
        lAniList.Add(new TKAnimatorPlayStruct(lAniName));
        // The chosen state is followed by "idel", so inOnFinish runs only after that second entry
        // finishes.
        lAniList.Add(new TKAnimatorPlayStruct("idel"));
        this.DoPlayCharAnimationList(lAniList, inOnFinish);
    }

    /// <summary>
    /// Reuses the controller already on the object or adds one, then binds the object's Animator;
    /// null input returns null.
    /// </summary>
    public static TKInGameAnimatorController AddComponent(GameObject inCharObject)
    {
        TKInGameAnimatorController lmonoObject = null;
        if (inCharObject == null) return lmonoObject;
        lmonoObject = inCharObject.GetComponent<TKInGameAnimatorController>();
        if (lmonoObject == null)
        {
            lmonoObject = inCharObject.AddComponent<TKInGameAnimatorController>();
        }

        if (lmonoObject != null)
        {
            lmonoObject.SetAnimator(inCharObject);
        }
        return lmonoObject;
    }
}

/// <summary>
/// timeEventInfoList holds timers registered through the timer overload of AddEvent. Those timers
/// also sit in eventInfoList, which is the only list that Update walks.
/// </summary>
[Serializable]
public class TKInGameEventManagerStruct
{
    public List<TKInGameEventBase> eventInfoList = new List<TKInGameEventBase>();
    public List<TKInGameTimer> timeEventInfoList = new List<TKInGameTimer>();
}

/// <summary>
/// Per-scene singleton that polls registered events every frame.
/// </summary>
public class TKInGameEventManager : MonoSingletonForOneScene<TKInGameEventManager>
{
    public TKInGameEventManagerStruct managerInfo = new TKInGameEventManagerStruct();

    /// <summary>
    /// Finished events are collected first and removed after the loop, and the loop walks a copy,
    /// since a finishing timer removes itself from the list.
    /// </summary>
    private void Update()
    {
        List<TKInGameEventBase> lRemoveEventInfoList = new List<TKInGameEventBase>();
        List<TKInGameEventBase> lEventInfoList = this.managerInfo.eventInfoList;
        if (lEventInfoList == null || lEventInfoList.Count == 0) return;
        lEventInfoList = new List<TKInGameEventBase>(lEventInfoList);
        for (int i = 0; i < lEventInfoList.Count; i++)
        {
            TKInGameEventBase lEventInfo = lEventInfoList[i];
            // Paused and null entries are skipped entirely: they get no update and no check, and
            // they stay registered.
            if (lEventInfo == null || lEventInfo.isPause) continue;

            if (lEventInfo.onUpdateListener != null)
            {
                lEventInfo.onUpdateListener();
            }

            // An event with no check runs its update once and is then removed, so it lasts one
            // frame.
            if (lEventInfo.onCheckListener == null)
            {
                lRemoveEventInfoList.Add(lEventInfo);
            }
            else
            {
                // A true check fires onEventListener and removes the event in the same frame;
                // false keeps the event for the next frame.
                if (lEventInfo.onCheckListener(lEventInfo))
                {
                    if (lEventInfo.onEventListener != null)
                    {
                        lEventInfo.onEventListener();
                    }
                    lRemoveEventInfoList.Add(lEventInfo);
                }
            }
        }

        for (int i = 0; i < lRemoveEventInfoList.Count; i++)
        {
            TKInGameEventBase lRemoveEventInfo = lRemoveEventInfoList[i];
            this.SubEvent(lRemoveEventInfo);
        }
        lRemoveEventInfoList = null;
    }

    public override void Init()
    {
        base.Init();
    }

    public virtual void AddEvent(TKInGameEventBase inEventInfo)
    {
        // Duplicates are not checked, so an event added twice runs twice per frame until each copy
        // is removed.
        this.managerInfo.eventInfoList.Add(inEventInfo);
    }

    public virtual void SubEvent(TKInGameEventBase inEventInfo)
    {
        if (inEventInfo == null) return;
        // List.Remove takes only the first matching entry and does nothing for an event that is
        // not registered.
        this.managerInfo.eventInfoList.Remove(inEventInfo);
    }

    public virtual void AddEvent(TKInGameTimer inEventInfo)
    {
        this.managerInfo.timeEventInfoList.Add(inEventInfo);
        // The cast selects the base overload; without it the call would resolve to this method and
        // recurse.
        this.AddEvent((TKInGameEventBase)inEventInfo);
    }

    public virtual void SubEvent(TKInGameTimer inEventInfo)
    {
        if (inEventInfo == null) return;
        this.managerInfo.timeEventInfoList.Remove(inEventInfo);
        // The cast is needed for the same reason as in AddEvent: without it this overload would
        // call itself.
        this.SubEvent((TKInGameEventBase)inEventInfo);
    }
}

/// <summary>
/// Base for polled events. The manager calls onUpdateListener each frame, then onCheckListener, and
/// onEventListener once the check passes; isPause suspends all three.
/// </summary>
[Serializable]
public class TKInGameEventBase
{
    public string name;

    public bool isPause;

    public int id;
    public string EventType;

    public GameObject sender;
    public string callerName;

    public onCheckDelegate onCheckListener;
    public System.Action onEventListener;

    public System.Action onUpdateListener;
    public System.Action onPauseListener;
    public System.Action onResumeListener;

    public void Pause()
    {
        // Pause and Resume fire their listener only when isPause actually changes, so repeated
        // calls do nothing.
        if (this == null) return;
        if (this.isPause) return;
        this.isPause = true;

        if (this.onPauseListener != null)
        {
            this.onPauseListener();
        }
    }
    public void Resume()
    {
        if (this == null) return;
        if (!this.isPause) return;
        this.isPause = false;

        if (this.onResumeListener != null)
        {
            this.onResumeListener();
        }
    }

    /// <summary>
    /// The manager passes the event being checked as the argument.
    /// </summary>
    public delegate bool onCheckDelegate(TKInGameEventBase inEventInfo = null);
}
