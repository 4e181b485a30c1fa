/*
 * Chooses and runs one EnemyAIActionObject at a time, keyed by an event code. Awake gathers the
 * actions under a child named "AIAction", and Init initializes each one. DoActionStart stops the
 * current action, passes the stored target to the new one and starts it.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class EnemyAIController : MonoBehaviour
{
    public InitParams initParams = new InitParams();
    public Info info = new Info();

    #region - Monobehaviour Functions ---
    void Awake()
    {
        info.aiActionParent = initParams.aiActionParent;
        if(info.aiActionParent == null) info.aiActionParent = transform.Find("AIAction");
        // Without includeInactive, inactive action objects are skipped. If no parent is found, the
        // list stays the empty default.
        if(info.aiActionParent != null) info.aiActionList = new List<EnemyAIActionObject>(info.aiActionParent.GetComponentsInChildren<EnemyAIActionObject>());
    }

    // Use this for initialization
    void Start ()
    {

    }

    public void Init()
    {
        if (info.aiActionList != null) info.aiActionList.ForEach(_x => _x.Init());
    }

    #endregion ---/

    public void SetTargetCtr(IObjectController inCtr) { info.targetCtr = inCtr; }

    public void DoActionStart(string inEventCode)
    {
        // Returns before curEventCode is recorded, so the last code is kept when there are no
        // actions.
        if (info.aiActionList == null || info.aiActionList.Count == 0) return;

        info.curEventCode = inEventCode;
        EnemyAIActionObject tmpPrevAction = info.curAiAction;
        // Find returns the first action whose code matches. An unknown code leaves the current
        // action running, even though curEventCode has already changed to it.
        EnemyAIActionObject tmpAction = info.aiActionList.Find(_x => _x.info.eventCode == inEventCode);
        if (tmpAction != null)
        {
            // The old action is stopped before the new one starts. Choosing the same code again
            // stops and then restarts that action.
            if(tmpPrevAction != null) tmpPrevAction.DoActionStop();

            // The target is passed on every switch, so each action moves whichever FollowPath the
            // current target carries.
            tmpAction.SetTargetCtr(info.targetCtr);
            tmpAction.DoActionStart();

            info.curAiAction = tmpAction;
        }
    }

    public void DoActionStop()
    {
        if (info.curAiAction == null) return;

        // curAiAction is not cleared here, so the next DoActionStart stops this action again
        // before switching.
        info.curAiAction.DoActionStop();
    }

    #region - Inner Classes ---

    [Serializable]
    public class InitParams
    {
        public Transform aiActionParent = null;
    }

    [Serializable]
    public class Info
    {
        public IObjectController targetCtr;
        public Transform aiActionParent = null;
        public List<EnemyAIActionObject> aiActionList = new List<EnemyAIActionObject>();

        public string curEventCode;
        public EnemyAIActionObject curAiAction;
    }

    #endregion ---/
}
