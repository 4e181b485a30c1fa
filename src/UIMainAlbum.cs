/*
 * Lists every album as a thumbnail and opens the single-album screen for a chosen, previous or
 * next entry. Opening clears the pool, registers three event listeners and starts the open
 * animation; the thumbnails are built only in OnFinishOpen, once that animation ends. Closing
 * removes the listeners, so these events have no effect here while the screen is closed.
 */
using System.Collections.Generic;
using UnityEngine;
using CommonFramework;

public sealed class UIMainAlbum : BaseUI<E_UI_TYPE>
{
    [SerializeField] ScrollViewItemPool m_scrollViewItemPool;

    private List<AlbumThumbnailSlot> m_albumThumbnailSlotList;
    /// <summary>
    /// Full album table; its order defines which entries count as previous and next.
    /// </summary>
    private List<Album> m_albumList;

    protected override void InitProcess()
    {
    }

    protected override void OpenProcess()
    {
        // Returning all pooled items first keeps thumbnails from an earlier visit from piling up
        // before new ones are taken.
        m_scrollViewItemPool.ReturnPoolAllItem();
        m_albumThumbnailSlotList = new List<AlbumThumbnailSlot>();

        EventManager.Instance.AddEventListener(E_GAME_EVENT.SELECT_ALBUM, OnEventSelectAlbum);
        EventManager.Instance.AddEventListener(E_GAME_EVENT.PREV_ALBUM, OnEventPrevAlbum);
        EventManager.Instance.AddEventListener(E_GAME_EVENT.NEXT_ALBUM, OnEventNextAlbum);

        GetComponent<Animator>().SetTrigger("TO_OPEN");
    }

    protected override void CloseProcess()
    {
        EventManager.Instance.DelEventListener(E_GAME_EVENT.SELECT_ALBUM, OnEventSelectAlbum);
        EventManager.Instance.DelEventListener(E_GAME_EVENT.PREV_ALBUM, OnEventPrevAlbum);
        EventManager.Instance.DelEventListener(E_GAME_EVENT.NEXT_ALBUM, OnEventNextAlbum);
    }

    private void InitAlbumSlot()
    {
        m_albumList = AlbumTbl.Instance.GetAll();

        for (int i = 0; i < m_albumList.Count; i++)
        {
            AlbumThumbnailSlot slot = m_scrollViewItemPool.GetItem<AlbumThumbnailSlot>();
            m_albumThumbnailSlotList.Add(slot);
            slot.Set(m_albumList[i]);
        }
    }

    private void OpenAlbum(Album album)
    {
        UIAlbum uiAlbum = UIManager.Instance.OpenUI(E_UI_TYPE.UI_ALBUM) as UIAlbum;
        // A null album still opens the album screen, only without calling Set.
        if (album != null)
        {
            uiAlbum.Set(album);
        }
    }

    public override void DoActionBackButton()
    {
        OnClickBackButton();
    }

    #region EVENT_RECIEVE
    private void OnEventSelectAlbum(BaseEvent<E_GAME_EVENT> evt)
    {
        Album album = evt.GetData<Album>("album");

        OpenAlbum(album);
    }

    private void OnEventPrevAlbum(BaseEvent<E_GAME_EVENT> evt)
    {
        Album album = evt.GetData<Album>("album");
        // Wraps around: with 5 albums, previous from index 0 gives -1 and becomes 4.
        int index = m_albumList.IndexOf(album) - 1;
        if (index < 0)
        {
            index = m_albumList.Count - 1;
        }
        OpenAlbum(m_albumList[index]);
    }

    private void OnEventNextAlbum(BaseEvent<E_GAME_EVENT> evt)
    {
        Album album = evt.GetData<Album>("album");
        // With 5 albums, next from index 4 gives 5 and wraps to 0.
        int index = m_albumList.IndexOf(album) + 1;
        if (index >= m_albumList.Count)
        {
            index = 0;
        }
        OpenAlbum(m_albumList[index]);
    }
    #endregion

    #region EVEN_CLICK
    public void OnClickBackButton()
    {
        UIManager.Instance.CloseUI(UIType);
        UIManager.Instance.OpenUI(E_UI_TYPE.UI_MAIN_MENU);
    }

    public void OnFinishOpen()
    {
        InitAlbumSlot();
    }
    #endregion
}
