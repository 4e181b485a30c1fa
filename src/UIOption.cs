/*
 * Shows the sound and music settings as on/off toggle pairs and writes changes back to
 * PlayManager. Closing plays a close animation first, and the screen is removed in OnFinishClose
 * only if the open animation had completed.
 */
using UnityEngine;
using UnityEngine.UI;
using CommonFramework;

public sealed class UIOption : BaseUI<E_UI_TYPE>
{
    [SerializeField] Toggle[] m_soundToggles;
    [SerializeField] Toggle[] m_bgmToggles;

    private Animator m_animator;
    private bool m_hasFinishedOpen;

    protected override void InitProcess()
    {
        m_animator = GetComponent<Animator>();
    }

    protected override void OpenProcess()
    {
        m_hasFinishedOpen = false;

        // Index 0 is the "on" toggle and index 1 the "off" toggle of each pair, so exactly one of
        // them reflects the stored value.
        m_soundToggles[0].isOn = PlayManager.Instance.SoundEnable;
        m_soundToggles[1].isOn = !PlayManager.Instance.SoundEnable;

        m_bgmToggles[0].isOn = PlayManager.Instance.BGMEnable;
        m_bgmToggles[1].isOn = !PlayManager.Instance.BGMEnable;
    }

    protected override void CloseProcess()
    {
    }

    public override void DoActionBackButton()
    {
        OnClickCloseBtn();
    }

    #region EVENT_CALLBACK
    public void OnClickCloseBtn()
    {
        m_animator.SetTrigger("TO_CLOSE");
    }

    public void OnSoundChange(bool isOn)
    {
        // Setting isOn in OpenProcess raises the toggle's change callback; this early return keeps
        // those calls from saving options again when nothing changed.
        if (PlayManager.Instance.SoundEnable == isOn)
        {
            return;
        }
        PlayManager.Instance.SoundEnable = isOn;
        PlayManager.Instance.LoadOptions();
    }

    public void OnBGMChange(bool isOn)
    {
        if (PlayManager.Instance.BGMEnable == isOn)
        {
            return;
        }
        PlayManager.Instance.BGMEnable = isOn;
        PlayManager.Instance.LoadOptions();

        if (PlayManager.Instance.BGMEnable)
        {
            SoundManager.Instance.PlayBGM(E_SOUND_NAME.BGM_TITLE);
        }
    }


    public void OnFinishOpen()
    {
        m_hasFinishedOpen = true;
    }


    public void OnFinishClose()
    {
        if (m_hasFinishedOpen)
        {
            UIManager.Instance.CloseUI(E_UI_TYPE.UI_OPTION);
        }
    }
    #endregion
}
