using System;
using UnityEngine;

namespace CommonFramework
{
    /// <summary>
    /// Where a UI is put: each group has its own root in the scene.
    /// </summary>
    public enum E_UI_GROUP
    {
        NORMAL,
        POPUP,
    }

    /// <summary>
    /// A screen made by BaseUIManager: hidden when made (InitProcess runs once), shown by opening
    /// (OpenProcess runs on each open), hidden by closing (CloseProcess runs if it was open).
    /// </summary>
    public abstract class BaseUI<E> : MonoBehaviour where E : struct, Enum
    {
        #region Properties
        public E UIType { get; private set; }
        #endregion

        #region Functions
        protected abstract void InitProcess();
        protected abstract void OpenProcess();
        protected abstract void CloseProcess();

        /// <summary>
        /// The back key on this screen: closes it unless the screen does something else.
        /// </summary>
        public virtual void DoActionBackButton()
        {
            Close();
        }

        public void Close()
        {
            if (gameObject.activeSelf == false)
            {
                return;
            }
            CloseProcess();
            gameObject.SetActive(false);
        }

        internal void InitUI(E uiType)
        {
            UIType = uiType;
            gameObject.SetActive(false);
            InitProcess();
        }

        internal void OpenUI()
        {
            gameObject.SetActive(true);
            transform.SetAsLastSibling();
            OpenProcess();
        }
        #endregion
    }
}
