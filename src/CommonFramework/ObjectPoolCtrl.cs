using System.Collections.Generic;
using UnityEngine;

namespace CommonFramework
{
    /// <summary>
    /// Put on a prefab so that ResourceManager reuses its instances: ReturnObjectPool hides the
    /// object and hands it back.
    /// </summary>
    public class ObjectPoolCtrl : MonoBehaviour
    {
        #region Variables
        private Stack<ObjectPoolCtrl> m_pool;
        private bool m_isInPool;
        #endregion

        #region Functions
        public void ReturnObjectPool()
        {
            gameObject.SetActive(false);
            if (m_pool != null && m_isInPool == false)
            {
                m_isInPool = true;
                m_pool.Push(this);
            }
        }

        internal void SetPool(Stack<ObjectPoolCtrl> pool)
        {
            m_pool = pool;
        }

        internal void TakeFromPool()
        {
            m_isInPool = false;
            gameObject.SetActive(true);
        }
        #endregion
    }
}
