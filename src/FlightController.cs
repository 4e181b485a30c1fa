/*
 * An enemy that enters along m_enterFollowPath, waits m_durationBeforeExit, and then leaves. If an
 * exit path is set, it follows that path and disappears at its end; otherwise it moves down until
 * it leaves the screen. Start prepares and disables the follower. WakeUp enables it, loads the
 * exit points, starts firing and begins the enter path a frame later. Completion handlers chain
 * enter, wait, exit and Disappear together.
 */
using CommonFramework;
using System.Collections;
using UnityEngine;

public class FlightController : IEnemyController
{
    [SerializeField]
    protected float m_durationBeforeExit;
    [SerializeField]
    private FollowPath m_enterFollowPath;
    [SerializeField]
    private PathDefinition m_exitPathDefinition;

    [SerializeField]
    private bool m_forceRun = false;

    private FollowPath m_currentFollowPath;

    #region - Monobehaviour Functions ---
    void Start()
    {
        Init();

        // Plain assignment replaces any handlers that were already on the event.
        m_enterFollowPath.FinishFollowPathEvents = new FollowPath.OnFinishFollowPath(OnFinishEnterFollowPath);
        // The follower is disabled so it does not move before WakeUp turns it on.
        m_enterFollowPath.enabled = false;

        m_currentFollowPath = m_enterFollowPath;
    }

    void Update()
    {
        if (!m_isRunning) { return; }

        MoveDown();
    }
    #endregion ---/

    #region - UNITY CALLBACKS ---

    public override void WakeUp()
    {
        base.WakeUp();
        m_currentFollowPath.enabled = true;
        if (m_exitPathDefinition != null)
        {
            m_exitPathDefinition.LoadPathPointList();
        }
        // This call is what starts firing. Inside base.WakeUp, SetRunnable reaches SetFire while
        // HasWokenUp is still false, so that earlier call does nothing.
        SetFire(true);
        StartCoroutine(StartEnter());
    }

    private IEnumerator StartEnter()
    {
        // Init and Play are deferred by one frame after WakeUp.
        yield return null;
        m_currentFollowPath.Init();
        m_currentFollowPath.Play();
    }

    private IEnumerator WaitExit()
    {
        yield return new WaitForSeconds(m_durationBeforeExit);
        if (m_exitPathDefinition != null)
        {
            m_currentFollowPath.SetPathDefinition(m_exitPathDefinition);
            // The exit handler is added with += because the enter handler has already been
            // removed.
            m_currentFollowPath.FinishFollowPathEvents += new FollowPath.OnFinishFollowPath(OnFinishExitFollowPath);
            yield return null;
            m_currentFollowPath.Play();
        }
        else
        {
            // With no exit path, Update's MoveDown carries the enemy off the bottom of the screen,
            // where it disappears.
            m_isMovingDown = true;
        }
    }

    public void OnFinishEnterFollowPath()
    {
        // Removing with a new delegate works because delegates compare equal when their target and
        // method match.
        m_currentFollowPath.FinishFollowPathEvents -= new FollowPath.OnFinishFollowPath(OnFinishEnterFollowPath);
        StartCoroutine(WaitExit());
    }

    public void OnFinishExitFollowPath()
    {
        m_currentFollowPath.FinishFollowPathEvents -= new FollowPath.OnFinishFollowPath(OnFinishExitFollowPath);
        Disappear();
    }

    public override void ResumePlay()
    {
        base.ResumePlay();
        
        // m_currentFollowPath is null until Start has run.
        if (m_currentFollowPath != null)
        {
            m_currentFollowPath.Resume();
        }
    }

    public override void PausePlay()
    {
        base.PausePlay();
        if (m_currentFollowPath != null)
        {
            m_currentFollowPath.Pause();
        }
    }
    #endregion ---/

    #region - CONTEXT MENU -----

    [ContextMenu("RepositionAtFirstPointInPath")]
    public virtual void RepositionAtFirstPointInPath()
    {
        // This runs from the inspector's context menu. An empty point list would make the index 0
        // access throw.
        m_enterFollowPath.PathDefinition.LoadPathPointList();

        transform.position = m_enterFollowPath.PathDefinition.PathPointList[0];
    }
    #endregion-----/
}
