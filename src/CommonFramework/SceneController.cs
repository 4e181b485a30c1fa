using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CommonFramework
{
    /// <summary>
    /// Changes scenes by build index (an enum value such as E_SCENE_INDEX).
    /// </summary>
    public sealed class SceneController : GameObjectSingleton<SceneController>
    {
        #region Properties
        /// <summary>
        /// The build index of the active scene (the last scene loaded alone).
        /// </summary>
        public int CurrentSceneIndex
        {
            get { return SceneManager.GetActiveScene().buildIndex; }
        }
        #endregion

        #region Functions
        /// <summary>
        /// Exits every loaded scene's main, then replaces all scenes by this one.
        /// </summary>
        public void ChangeScene<T>(T sceneIndex) where T : struct, Enum
        {
            foreach (BaseSceneMain sceneMain in FindObjectsOfType<BaseSceneMain>())
            {
                sceneMain.ExitScene();
            }
            SceneManager.LoadScene(Convert.ToInt32(sceneIndex));
        }

        /// <summary>
        /// Loads this scene beside the loaded ones.
        /// </summary>
        public void AddScene<T>(T sceneIndex) where T : struct, Enum
        {
            SceneManager.LoadScene(Convert.ToInt32(sceneIndex), LoadSceneMode.Additive);
        }
        #endregion
    }
}
