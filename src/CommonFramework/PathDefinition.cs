using System.Collections.Generic;
using UnityEngine;

namespace CommonFramework
{
    /// <summary>
    /// A path made of this object's children: their world positions, in child order.
    /// </summary>
    public class PathDefinition : MonoBehaviour
    {
        #region Properties
        public List<Vector3> PathPointList { get; private set; }
        #endregion

        #region Functions
        /// <summary>
        /// Reads the points from where the children are now.
        /// </summary>
        public void LoadPathPointList()
        {
            PathPointList = new List<Vector3>(transform.childCount);
            for (int i = 0; i < transform.childCount; i++)
            {
                PathPointList.Add(transform.GetChild(i).position);
            }
        }
        #endregion
    }
}
