/*
 * A selectable album cell in a grid. Set fills in the album, shows its thumbnail if opened and
 * schedules an open animation; a click dispatches SELECT_ALBUM carrying the album.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using CommonFramework;

public class AlbumThumbnailSlot : BaseGridItem
{
  [SerializeField] private Image m_thumbnailImage;

  private Album m_albumData;

  private Animator m_animator;

  public override void Close()
  {
    m_animator.SetTrigger("TO_CLOSE");
  }

  public void SetLock()
  {

  }

  public void Set( Album albumData )
  {
    // The Animator is fetched on first Set only, so Close fails if it is called before any Set.
    if( m_animator == null )
      m_animator = GetComponent<Animator>();

    m_albumData = albumData;
    // An album that is not opened keeps whatever sprite the image already shows.
    if( albumData.IsOpened )
      m_thumbnailImage.sprite = m_albumData.ThumbnailSprite;
    StartCoroutine( StartOpen() );
  }

  IEnumerator StartOpen()
  {
    // Staggers the slots by album Id; for example, Id 4 waits 4 × 0.05 = 0.2 s before opening.
    float waitTime = m_albumData.Id * 0.05f;
    yield return new WaitForSeconds( waitTime );

    m_animator.SetTrigger("TO_OPEN");
  }

  public void OnSelectSlot()
  {
    var evt = new BaseEvent<E_GAME_EVENT>( E_GAME_EVENT.SELECT_ALBUM );
    evt.SetData( "album", m_albumData );
    ClassSingleton<EventManager>.Instance.DispatchEvent( evt );

  }
}
