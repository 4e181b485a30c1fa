/*
 * Init resets the playback state and reads the points again from the PathDefinition's children,
 * while Play restarts from the first point and reads the points only when none are loaded yet.
 * Each Update then spends one frame's travel distance across as many points as it reaches. Once
 * the index passes the last point, Update stops playback and raises FinishFollowPathEvents a
 * single time. Pause and Resume only toggle a flag, so the position and the point index are kept.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CommonFramework
{
    /// <summary>
    /// Moves its object through the points of a PathDefinition, from the first to the last, at its
    /// speed (world units a second, scaled time) while enabled and playing; then calls
    /// FinishFollowPathEvents.
    /// </summary>
    public class FollowPath : MonoBehaviour
    {
        public delegate void OnFinishFollowPath();

        #region Variables
        /// <summary>
        /// Being a multicast delegate, every handler added with += is called once when the path is
        /// finished.
        /// </summary>
        public OnFinishFollowPath FinishFollowPathEvents;

        [SerializeField]
        private PathDefinition m_pathDefinition;
        [SerializeField]
        private float m_moveSpeed = 1f;

        private int m_pointIndex;
        private bool m_isPlaying;
        private bool m_isPaused;
        #endregion

        #region Properties
        public PathDefinition PathDefinition
        {
            get { return m_pathDefinition; }
        }
        #endregion

        #region Unity_Methods
        private void Update()
        {
            if (m_isPlaying == false || m_isPaused || m_pathDefinition == null)
            {
                return;
            }

            List<Vector3> points = m_pathDefinition.PathPointList;
            // This is the distance budget for the frame: for example, a speed of 2 and a deltaTime
            // of 0.5 give 1 world unit.
            float distance = m_moveSpeed * Time.deltaTime;
            // Leftover distance carries on to the next point, so closely spaced points do not slow
            // the object down. For example, with a budget of 1 and the next point 0.4 away, the
            // object snaps onto that point and moves 0.6 toward the following one.
            while (distance > 0f && m_pointIndex < points.Count)
            {
                Vector3 target = points[m_pointIndex];
                float toTarget = Vector3.Distance(transform.position, target);
                if (toTarget > distance)
                {
                    transform.position = Vector3.MoveTowards(transform.position, target, distance);
                    // The object has not passed the last point, so the check for the end of the
                    // path is skipped this frame.
                    return;
                }

                transform.position = target;
                distance -= toTarget;
                m_pointIndex++;
            }

            // This also holds for a path with no child points, so Play on such a path finishes on
            // the first Update.
            if (m_pointIndex >= points.Count)
            {
                // Playback is cleared before the handlers run, so a handler may call Play to run
                // the path again.
                m_isPlaying = false;
                if (FinishFollowPathEvents != null)
                {
                    FinishFollowPathEvents();
                }
            }
        }
        #endregion

        #region Functions
        /// <summary>
        /// Stops and reads the path's points anew.
        /// </summary>
        public void Init()
        {
            m_isPlaying = false;
            m_isPaused = false;
            m_pointIndex = 0;
            if (m_pathDefinition != null)
            {
                m_pathDefinition.LoadPathPointList();
            }
        }

        /// <summary>
        /// Starts the path from its first point (the object heads there from where it is).
        /// </summary>
        public void Play()
        {
            // Points that are already loaded are kept; call Init to pick up children that have
            // moved.
            if (m_pathDefinition != null && m_pathDefinition.PathPointList == null)
            {
                m_pathDefinition.LoadPathPointList();
            }
            m_pointIndex = 0;
            m_isPaused = false;
            m_isPlaying = true;
        }

        public void Pause()
        {
            m_isPaused = true;
        }

        public void Resume()
        {
            m_isPaused = false;
        }

        public void SetPathDefinition(PathDefinition pathDefinition)
        {
            // This does not reset the point index or load the new path's points; Init or Play do
            // that.
            m_pathDefinition = pathDefinition;
        }

        public void SetMoveSpeed(float moveSpeed)
        {
            m_moveSpeed = moveSpeed;
        }
        #endregion
    }
}
