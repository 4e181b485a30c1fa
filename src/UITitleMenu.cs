/*
 * A title overlay whose start button closes it and opens the main menu.
 */
using UnityEngine;
using CommonFramework;

public sealed class UITitleMenu : BaseUI<E_UI_TYPE>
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


    #region EVENT_CLICK
    public void OnClickStartButton()
    {
        UIManager.Instance.CloseUI(UIType);
        UIManager.Instance.OpenUI(E_UI_TYPE.UI_MAIN_MENU);
    }

    #endregion
}
