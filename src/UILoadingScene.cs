/*
 * Loading-screen UI whose init, open and close steps add nothing to BaseUI.
 */
using UnityEngine;
using CommonFramework;

public sealed class UILoadingScene : BaseUI<E_UI_TYPE>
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
