using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CommonFramework
{
    /// <summary>
    /// Makes, opens and closes the UIs of type E. The manager persists; the UIs it makes are put in
    /// the active scene (under one root per E_UI_GROUP) and go with that scene.
    /// </summary>
    public abstract class BaseUIManager<TMgr, E> : DontDestroyGameObjectSingleton<TMgr>
        where TMgr : BaseUIManager<TMgr, E>
        where E : struct, Enum
    {
        #region Variables
        private Dictionary<E, BaseUI<E>> m_uiDict = new Dictionary<E, BaseUI<E>>();
        private Dictionary<E_UI_GROUP, Transform> m_groupRootDict = new Dictionary<E_UI_GROUP, Transform>();
        #endregion

        #region Functions
        /// <summary>
        /// Makes the UIs of the scene just loaded (run by its BaseSceneMain).
        /// </summary>
        public new abstract IEnumerator Init();

        /// <summary>
        /// Instantiates prefab under the root of group, hidden, and runs its InitProcess.
        /// </summary>
        public BaseUI<E> CreateUI(GameObject prefab, E_UI_GROUP group, E uiType)
        {
            if (prefab == null)
            {
                Debugger.Error("[UIManager] no prefab for {0}", uiType);
                return null;
            }

            GameObject go = Instantiate(prefab, GetGroupRoot(group));
            go.name = prefab.name;
            BaseUI<E> ui = go.GetComponent<BaseUI<E>>();
            if (ui == null)
            {
                Debugger.Error("[UIManager] {0} has no UI script", prefab.name);
                Destroy(go);
                return null;
            }

            ui.InitUI(uiType);
            m_uiDict[uiType] = ui;
            return ui;
        }

        /// <summary>
        /// Shows the UI and runs its OpenProcess (again, if it is open already).
        /// </summary>
        public BaseUI<E> OpenBaseUI(E uiType)
        {
            BaseUI<E> ui = GetBaseUI(uiType);
            if (ui == null)
            {
                Debugger.Warning("[UIManager] {0} is not loaded", uiType);
                return null;
            }
            ui.OpenUI();
            return ui;
        }

        public BaseUI<E> CloseBaseUI(E uiType)
        {
            BaseUI<E> ui = GetBaseUI(uiType);
            if (ui != null)
            {
                ui.Close();
            }
            return ui;
        }

        /// <summary>
        /// The UI of this type in the loaded scenes, or null.
        /// </summary>
        public BaseUI<E> GetBaseUI(E uiType)
        {
            BaseUI<E> ui;
            if (m_uiDict.TryGetValue(uiType, out ui) == false)
            {
                return null;
            }
            if (ui == null)
            {
                // Destroyed with its scene.
                m_uiDict.Remove(uiType);
                return null;
            }
            return ui;
        }

        public BaseUI<E> GetUI(E uiType)
        {
            return GetBaseUI(uiType);
        }

        private Transform GetGroupRoot(E_UI_GROUP group)
        {
            Transform root;
            if (m_groupRootDict.TryGetValue(group, out root) == false || root == null)
            {
                root = new GameObject("UIRoot_" + group).transform;
                m_groupRootDict[group] = root;
            }
            return root;
        }
        #endregion
    }
}
