using System.Collections.Generic;
using UnityEngine;

namespace CommonFramework
{
    /// <summary>
    /// Items made from one prefab under a scroll view's content; items handed back are reused, in
    /// the order they were made.
    /// </summary>
    public class ScrollViewItemPool : MonoBehaviour
    {
        #region Variables
        [SerializeField]
        private GameObject m_itemPrefab;
        [SerializeField]
        private Transform m_content;

        private List<BaseGridItem> m_itemList = new List<BaseGridItem>();
        private HashSet<BaseGridItem> m_usedItemSet = new HashSet<BaseGridItem>();
        #endregion

        #region Functions
        /// <summary>
        /// A free item (made if there is none), shown and marked used.
        /// </summary>
        public T GetItem<T>() where T : BaseGridItem
        {
            BaseGridItem item = m_itemList.Find(e => e != null && m_usedItemSet.Contains(e) == false);
            if (item == null)
            {
                GameObject go = Instantiate(m_itemPrefab, m_content);
                item = go.GetComponent<BaseGridItem>();
                m_itemList.Add(item);
            }

            item.gameObject.SetActive(true);
            m_usedItemSet.Add(item);
            return item as T;
        }

        /// <summary>
        /// Closes every used item and frees it for GetItem.
        /// </summary>
        public void ReturnPoolAllItem()
        {
            foreach (BaseGridItem item in m_itemList)
            {
                if (item != null && m_usedItemSet.Contains(item))
                {
                    item.Close();
                }
            }
            m_usedItemSet.Clear();
        }
        #endregion
    }
}
