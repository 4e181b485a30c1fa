/*
 * Shows the loading screen on entry and waits 1.5 seconds in a coroutine. It then advances
 * PlayManager to the next stage and switches to the game scene; leaving closes the loading screen.
 */
using System.Collections;
using CommonFramework;
using UnityEngine;

public sealed class LoadingSceneMain : BaseSceneMain
{
    public override void EnterScene()
    {
        Debugger.Log("[LoadingSceneMain] EnterScene");
        DontDestroyGameObjectSingleton<UIManager>.Instance.OpenUI(E_UI_TYPE.UI_LOADING_SCENE);
        StartCoroutine(ChangeScene());
    }

    public override void ExitScene()
    {
        Debugger.Log("[LoadingSceneMain] ExitScene");
        DontDestroyGameObjectSingleton<UIManager>.Instance.CloseUI(E_UI_TYPE.UI_LOADING_SCENE);
    }

    private IEnumerator ChangeScene()
    {
        yield return new WaitForSeconds(1.5f);
        // SetNextStage must come before the scene change, since GameSceneMain reads CurrentStage
        // while preloading.
        DontDestroyGameObjectSingleton<PlayManager>.Instance.SetNextStage();
        GameObjectSingleton<SceneController>.Instance.ChangeScene(E_SCENE_INDEX.GAME);
    }
}
