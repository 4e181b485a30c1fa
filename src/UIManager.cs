using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CommonFramework;
/// <summary>
/// UIManager
/// </summary>
public sealed class UIManager : BaseUIManager<UIManager, E_UI_TYPE>
{
    #region Init
    // 초기화
    public override IEnumerator Init()
    {
        // ClassSingleton.TableManager 의 UITbl 테이블 데이터를 가져온다
        var _tbl = ClassSingleton<TableManager>.Instance.GetTbl<UITbl>();
        var _tblDatas = _tbl.GetDataList();

        List<UITblData> _currentSceneUIDatas = null;
        // TestScene 인 경우 모든 UI 를 가져오고
        if (SystemManager.Instance.IsTestScene)
        {
            _currentSceneUIDatas = _tblDatas.ToList();
        }
        // TestScene 가 아닐 경우 SceneController 의 CurrentSceneIndex 을 이용하여 해당 씬의 UI 리스트를 가져오고
        else
        {
            var _sceneIndex = (E_SCENE_INDEX)GameObjectSingleton<SceneController>.Instance.CurrentSceneIndex;
            // Outside test mode, a screen is loaded only when its scene_index list holds the
            // current scene index; rows can belong to several scenes.
            _currentSceneUIDatas = _tblDatas.FindAll((obj) => obj.scene_index.Contains(_sceneIndex));
        }

        // 씬에 맞는 UI 만큼 ResourceManager 의 GetResourceAsync 을 이용하여 비동기로 리소스를 로드하고 리소스가 로드 된후 CreateUI 를 호출하도록 한다
        for (var i = 0; i < _currentSceneUIDatas.Count; ++i)
        {
            var _tblData = _currentSceneUIDatas[i];
            var _resRequest = GameObjectSingleton<ResourceManager>.Instance.GetResourceAsync(_tblData.bundle_name, _tblData.resource_name, true);
            // A null request skips that screen without registering it, and the loop moves on to
            // the next row.
            if (_resRequest != null)
            {
                // Yields one frame at a time until the asset finishes loading, so the scene keeps
                // running while screens load in turn.
                while (_resRequest.IsDone == false)
                    yield return null;

                var _go = _resRequest.GetAsset<GameObject>();
                CreateUI(_go, _tblData.ui_group, _tblData.ui_type);
            }

            // Yields a frame after each screen even when its request was null, spreading creation
            // across frames.
            yield return null;
        }
    }
    #endregion
    #region UIFunc
    /// <summary>
    /// UI를 연다
    /// </summary>
    /// <param name="uiType"></param>
    /// <returns></returns>
    public BaseUI<E_UI_TYPE> OpenUI(E_UI_TYPE uiType)
    {
        return OpenBaseUI(uiType);
    }

    /// <summary>
    /// UI를 닫는다
    /// </summary>
    /// <param name="uiType"></param>
    public BaseUI<E_UI_TYPE> CloseUI(E_UI_TYPE uiType)
    {
        return CloseBaseUI(uiType);
    }

    /// <summary>
    /// Hides the base GetUI so callers reach GetBaseUI through this type.
    /// </summary>
    public new BaseUI<E_UI_TYPE> GetUI(E_UI_TYPE uiType)
    {
        return GetBaseUI(uiType);
    }
    #endregion
}
