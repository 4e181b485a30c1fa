/*
 * Shows one album entry full-screen. Set fills the picture and, for a locked entry, a progress
 * label, while the overlay buttons are either shown over the picture or hidden behind one
 * screen-wide button. Prev and Next close this screen and dispatch an event carrying the current
 * album, so a listener can pick the neighbouring entry and reopen the screen with it.
 */
using UnityEngine;
using UnityEngine.UI;
using CommonFramework;

public class UIAlbum : BaseUI<E_UI_TYPE>
{
    /// <summary>
    /// Overlay buttons, toggled together and always set opposite to m_buttonScreen.
    /// </summary>
    [SerializeField] GameObject[] m_buttonGOList;
    [SerializeField] GameObject m_buttonScreen;
    [SerializeField] Image m_albumImage;
    [SerializeField] GameObject m_albumUnlockCondition;
    [SerializeField] Text m_albumUnlockConditionText;
    [SerializeField] Sprite defaultSprite;

    private Album m_albumData;

    protected override void InitProcess()
    {
    }

    protected override void OpenProcess()
    {
        // Each open starts with the overlay buttons visible, even if they were hidden when the
        // screen last closed.
        OnClickScreenButton();
    }

    protected override void CloseProcess()
    {
    }

    public void Set(Album album)
    {
        m_albumData = album;

        if (m_albumData.IsOpened)
        {
            m_albumUnlockCondition.SetActive(false);
            m_albumImage.sprite = m_albumData.AlbumSprite;
        }
        else
        {
            m_albumUnlockCondition.SetActive(true);
            m_albumImage.sprite = defaultSprite;

            // A locked entry shows the localized condition followed by progress; with a stored
            // value of 3 and a condition value of 10 the label reads "<text> 3/10".
            Local local = LocalTbl.Instance.GetData(m_albumData.LocalId);
            AlbumUserData albumUserData = AlbumUserData.GetByType(m_albumData.Condition, m_albumData.ConditionValue);
            m_albumUnlockConditionText.text = string.Format("{0} {1}/{2}", local.Text, albumUserData.Value, m_albumData.ConditionValue);
        }
    }


    public override void DoActionBackButton()
    {
        OnClickBackButton();
    }

    #region EVENT_CLICK
    public void OnClickScreenButton()
    {
        for (int i = 0; i < m_buttonGOList.Length; i++)
        {
            m_buttonGOList[i].SetActive(true);
        }
        m_buttonScreen.SetActive(false);
    }

    public void OnClickBackButton()
    {
        UIManager.Instance.CloseUI(UIType);
    }

    public void OnClickPrevButton()
    {
        // The listener finds the neighbour from the album sent here, so Set must have run before
        // this button is used.
        UIManager.Instance.CloseUI(UIType);
        BaseEvent<E_GAME_EVENT> evt = new BaseEvent<E_GAME_EVENT>(E_GAME_EVENT.PREV_ALBUM);
        evt.SetData("album", m_albumData);
        EventManager.Instance.DispatchEvent(evt);
    }

    public void OnClickNextButton()
    {
        UIManager.Instance.CloseUI(UIType);
        BaseEvent<E_GAME_EVENT> evt = new BaseEvent<E_GAME_EVENT>(E_GAME_EVENT.NEXT_ALBUM);
        evt.SetData("album", m_albumData);
        EventManager.Instance.DispatchEvent(evt);
    }

    public void OnClickHideButton()
    {
        for (int i = 0; i < m_buttonGOList.Length; i++)
        {
            m_buttonGOList[i].SetActive(false);
        }
        m_buttonScreen.SetActive(true);
    }
    #endregion
}
