/*
 * Handles the main menu: starting the game, the album, options, an external link and a quit
 * confirmation popup. Start waits 0.5 s before GoToGame, which closes the menu and then either
 * jumps to the game scene under the debug skip switch or opens the scripting screen with the
 * prologue and hides the title art. The back button toggles the quit popup instead of leaving.
 */
using System.Collections;
using UnityEngine;
using CommonFramework;

public sealed class UIMainMenu : BaseUI<E_UI_TYPE>
{
    public GameObject UIQuitPopup;

    private Animator m_animator;
    protected override void InitProcess()
    {
        m_animator = GetComponent<Animator>();
    }

    protected override void OpenProcess()
    {
        m_animator.SetTrigger("TO_OPEN");
    }

    protected override void CloseProcess()
    {

    }

    #region COROUTINE
    /// <summary>
    /// Delay helper used by the start button; doAction runs once after delay seconds.
    /// </summary>
    IEnumerator Waiting(float delay, DoAction doAction)
    {
        yield return new WaitForSeconds(delay);
        doAction();
    }
    #endregion

    #region EVENT_CLICK
    private void GoToGame()
    {
        UIManager.Instance.CloseUI(UIType);

        if (SystemManager.Instance != null && SystemManager.Instance.debugSwitch.isSkipPrologue)
        {
            GameObjectSingleton<SceneController>.Instance.ChangeScene(E_SCENE_INDEX.GAME);
        }
        else
        {
            UIScripting uiScripting = UIManager.Instance.OpenUI(E_UI_TYPE.UI_SCRIPTING) as UIScripting;
            uiScripting.SetScript(E_DIALOGUE_TYPE.PROLOGUE);

            // The title scene is looked up by type at runtime; if it is absent the prologue still
            // plays and only the title art stays visible.
            UITitleScene uiTitleScene = FindObjectOfType(typeof(UITitleScene)) as UITitleScene;
            if (uiTitleScene != null)
            {
                uiTitleScene.DoActionViewPrologue();
            }
        }
    }

    public override void DoActionBackButton()
    {
        DoToggleShowQuitPopup();
    }

    public void DoShowQuitPopup(bool inBool)
    {
        if (UIQuitPopup == null)
        {
            return;
        }
        UIQuitPopup.gameObject.SetActive(inBool);

    }
    public void DoToggleShowQuitPopup()
    {
        if (UIQuitPopup == null)
        {
            return;
        }
        
        // activeInHierarchy is read, so a popup under a hidden parent counts as closed and the
        // toggle tries to show it.
        DoShowQuitPopup(!UIQuitPopup.gameObject.activeInHierarchy);

    }
    public void OnClickStartButton()
    {
        StartCoroutine(Waiting(0.5f, GoToGame));

    }

    public void OnClickAlbumButton()
    {
        UIManager.Instance.CloseUI(UIType);
        UIManager.Instance.OpenUI(E_UI_TYPE.UI_MAIN_ALBUM);
    }

    public void OnClickOptionButton()
    {
        UIManager.Instance.OpenUI(E_UI_TYPE.UI_OPTION);
    }

    public void OnClickFaceBookButton()
    {
        Application.OpenURL("https://www.facebook.com/ExampleStudio/");
    }

    public void OnClickQuitYes()
    {
        Application.Quit();
    }

    public void OnClickQuitNo()
    {
        DoShowQuitPopup(false);
    }

    #endregion

    delegate void DoAction();
}
