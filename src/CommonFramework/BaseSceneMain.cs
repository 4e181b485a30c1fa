using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CommonFramework
{
    /// <summary>
    /// The script that runs a scene. When its scene has loaded: PreloadScene, then (for a scene
    /// loaded alone, not added) the UIManager makes that scene's UIs, then EnterScene. The flow runs
    /// as a coroutine of this object, so it stops if the scene goes. SceneController calls ExitScene
    /// before the scene is replaced.
    /// </summary>
    public abstract class BaseSceneMain : MonoBehaviour
    {
        #region Unity_Methods
        protected virtual void Awake()
        {
            // Awake runs once the scene's objects exist, before sceneLoaded is raised for it (the
            // first scene, loaded by the engine, included).
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        protected virtual void OnDestroy()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
        }
        #endregion

        #region Functions
        public virtual IEnumerator PreloadScene()
        {
            yield break;
        }

        public abstract void EnterScene();

        public abstract void ExitScene();

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (scene != gameObject.scene)
            {
                return;
            }

            SceneManager.sceneLoaded -= OnSceneLoaded;
            StartCoroutine(RunScene(mode == LoadSceneMode.Single));
        }

        private IEnumerator RunScene(bool isLoadedAlone)
        {
            yield return PreloadScene();
            if (isLoadedAlone)
            {
                yield return UIManager.Instance.Init();
            }
            EnterScene();
        }
        #endregion
    }
}
