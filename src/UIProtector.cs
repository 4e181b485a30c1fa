/*
 * An empty screen with no open or close behaviour of its own.
 */
using UnityEngine;
using CommonFramework;

public sealed class UIProtector : BaseUI<E_UI_TYPE>
{
    protected override void InitProcess()
    {
    }

    protected override void OpenProcess()
    {
    }

    protected override void CloseProcess()
    {
    }
}
