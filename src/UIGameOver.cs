/*
 * Waits 1.5 seconds after opening, then dispatches GAME_OVER so that listeners can run the
 * game-over flow.
 */
using System.Collections;
using UnityEngine;
using CommonFramework;

public sealed class UIGameOver : BaseUI<E_UI_TYPE>
{
    protected override void InitProcess()
    {
    }

    protected override void OpenProcess()
    {
        StartCoroutine(Wait());
    }

    protected override void CloseProcess()
    {
    }

    IEnumerator Wait()
    {
        yield return new WaitForSeconds(1.5f);
        EventManager.Instance.DispatchEvent(E_GAME_EVENT.GAME_OVER);
    }
}
