using UnityEngine;

namespace CommonFramework
{
    /// <summary>
    /// An item of a ScrollViewItemPool.
    /// </summary>
    public class BaseGridItem : MonoBehaviour
    {
        /// <summary>
        /// Called when the pool takes the item back: hides it.
        /// </summary>
        public virtual void Close()
        {
            gameObject.SetActive(false);
        }
    }
}
