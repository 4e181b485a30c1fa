using UnityEngine;

namespace CommonFramework
{
    /// <summary>
    /// The application's root object: it persists across scenes and sets the game up once, when it
    /// first wakes. A later copy (a scene holding one loaded again) removes itself.
    /// </summary>
    public abstract class BaseSystemManager : MonoBehaviour
    {
        #region Variables
        [SerializeField]
        protected bool m_isTestScene;

        private static BaseSystemManager s_current;
        #endregion

        #region Unity_Methods
        protected virtual void Awake()
        {
            if (s_current != null && s_current != this)
            {
                Destroy(gameObject);
                return;
            }

            s_current = this;
            DontDestroyOnLoad(gameObject);
            InitSetting();
        }
        #endregion

        #region Functions
        protected abstract void InitSetting();
        #endregion
    }
}
