/*
 * Runs one scripted enemy behaviour: it fires from a set of FireControllers and moves a target
 * along a path. Awake copies the inspector values into info. If no parents were given, it falls
 * back to child transforms named "MovePath" and "Fire". Init then reads info to collect the fire
 * controllers and load the path, so Awake must run before Init. SetTargetCtr must supply a target
 * before DoActionStart can move anything. DoActionStart starts firing and movement, and
 * DoActionStop, DoPause and DoResume stop or pause them.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class EnemyAIActionObject : MonoBehaviour
{
    public bool isUsed = true;
    public InitParams initParams = new InitParams();
    public ObjectInfo info = new ObjectInfo();

    #region - Monobehaviour Functions ---
    void Awake()
    {
        info.moveSpeed = initParams.moveSpeed;
        info.movePathParent = initParams.movePathParent;
        info.fireCtrParent = initParams.fireCtrParent;
        // Transform.Find searches only direct children by name, and only runs when the inspector
        // left the field null.
        if(info.movePathParent == null) info.movePathParent = transform.Find("MovePath");
        if(info.fireCtrParent == null) info.fireCtrParent = transform.Find("Fire");
    }

    // Use this for initialization
    void Start ()
    {

    }

    public void Init()
    {
        // Passing true also collects inactive controllers, and the default empty list is replaced
        // by this one.
        if (info.fireCtrParent != null) { info.fireCtrList = new List<FireController>(info.fireCtrParent.GetComponentsInChildren<FireController>(true)); }
        if (info.movePathParent != null) {
            info.movePath = info.movePathParent.GetComponent<CommonFramework.PathDefinition>();
            // The points are loaded once here, so every later start can pass the same
            // PathDefinition to the follower.
            if (info.movePath != null) { info.movePath.LoadPathPointList(); }
        }
    }

    #endregion ---/

    public void SetTargetCtr(IObjectController inCtr)
    {
        if (inCtr == null) return;
        info.targetCtr = inCtr;

        var tmpFollowPath = inCtr.gameObject.GetComponent<CommonFramework.FollowPath>();
        // If the new target has no FollowPath, the refFollowPath from an earlier target stays in
        // place.
        if (tmpFollowPath != null) { info.refFollowPath = tmpFollowPath; }
    }

    public void DoActionStart()
    {
        var tmpFireCtrList = info.fireCtrList;
        if (tmpFireCtrList != null && tmpFireCtrList.Count > 0)
        {
            // Init runs again on every start, which re-reads the bullet data and "Pos" children.
            // Passing -1f leaves each controller's own fire interval unchanged.
            tmpFireCtrList.ForEach(_x => { _x.Init(); _x.SetFireOnEnemy(true, -1f); });
        }

        var tmpFollowPath = info.refFollowPath;
        if (tmpFollowPath != null)
        {
            tmpFollowPath.SetMoveSpeed(info.moveSpeed);
            // Speed and path are set before Play. Without a movePath, the follower keeps the path
            // it already has.
            if (info.movePath != null) { tmpFollowPath.SetPathDefinition(info.movePath); }
            tmpFollowPath.Play();
        }
    }

    public void DoActionStop()
    {
        var tmpFireCtrList = info.fireCtrList;
        if (tmpFireCtrList != null && tmpFireCtrList.Count > 0)
        {
            tmpFireCtrList.ForEach(_x => { _x.SetFireOnEnemy(false, -1f); });
        }

        var tmpFollowPath = info.refFollowPath;
        if (tmpFollowPath != null)
        {
            // The path is paused rather than reset, so DoResume can continue from the same point.
            tmpFollowPath.Pause();
        }
    }

    public void DoPause()
    {
        var tmpFollowPath = info.refFollowPath;
        if (tmpFollowPath != null) { tmpFollowPath.Pause(); }
    }

    public void DoResume()
    {
        var tmpFollowPath = info.refFollowPath;
        if (tmpFollowPath != null) { tmpFollowPath.Resume(); }
    }

    #region - Inner Classes ---

    /// <summary>
    /// Inspector-facing values, read only once in Awake.
    /// </summary>
    [Serializable]
    public class InitParams
    {
        public float moveSpeed = 0f;

        public Transform movePathParent = null;
        public Transform fireCtrParent = null;
    }
    /// <summary>
    /// Runtime state of the action; EnemyAIController reads eventCode to choose which action to
    /// run.
    /// </summary>
    [Serializable]
    public class ObjectInfo
    {
        public string name;
        public string eventCode;

        public IObjectController targetCtr;
        public Transform movePathParent;
        public Transform fireCtrParent;
        public float moveSpeed;

        public CommonFramework.PathDefinition movePath;
        public CommonFramework.FollowPath refFollowPath;
        public Action onMovePathFinish;

        public List<FireController> fireCtrList = new List<FireController>();
    }

    #endregion ---/
}
