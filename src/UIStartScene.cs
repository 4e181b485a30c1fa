/*
 * Shows the start screen for two seconds after it opens, then changes to the title scene.
 */
using System.Collections;
using UnityEngine;
using CommonFramework;

public sealed class UIStartScene : BaseUI<E_UI_TYPE>
{
    protected override void InitProcess()
    {
    }

    protected override void OpenProcess()
    {
        StartCoroutine(ProcessNextScene());
    }

    IEnumerator ProcessNextScene()
    {
        yield return new WaitForSeconds(2);
        GameObjectSingleton<SceneController>.Instance.ChangeScene(E_SCENE_INDEX.TITLE);
    }

    protected override void CloseProcess()
    {

    }
}
