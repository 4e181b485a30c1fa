/*
 * Shows a dialogue's portrait and slides it in from, and back out to, the side the dialogue names.
 * OnFinishOpenImage and OnFinishCloseImage report each finished open or close back to UIDialogue.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogueImageController : MonoBehaviour
{
  [SerializeField] private UIDialogue m_mainDialogue;
  [SerializeField] private Animator m_animator;
  [SerializeField] public Image m_mainImage;

  private bool m_isLeftSide = false;

  private void SetTrigger( E_DIALOGUE_IMAGE_ANIMATOR_KEY dialogueKey )
  {
    m_animator.SetTrigger( dialogueKey.ToString() );
  }

  private void PlayAnimation( string inAniName )
  {
    if( m_animator == null )
      return;

    m_animator.Play( inAniName, 0 );
  }

  public void Open()
  {
    // Clears the previous portrait and returns to IDLE, so no old image shows before the next
    // open.
    m_mainImage.sprite = null;
    PlayAnimation("IDLE");
  }

  public void OpenMainImage( Dialogue dialogue )
  {
    m_mainImage.sprite = dialogue.DialogueSprite;

    // The side is stored so that CloseMainImage slides out toward the side the image came in from.
    m_isLeftSide = dialogue.IsLeftSide;
    if( m_isLeftSide )
    {
      PlayAnimation( "OpenLeftToCenter" );
    }
    else
    {
      PlayAnimation( "OpenRightToCenter" );
    }
  }

  public void CloseMainImage()
  {
    if( m_isLeftSide )
    {
      PlayAnimation( "CloseCenterToLeft" );
    }
    else
    {
      PlayAnimation( "CloseCenterToRight" );
    }
  }

  public void OnFinishOpenImage()
  {
    m_mainDialogue.FinishOpenMainImage();
  }

  public void OnFinishCloseImage()
  {
    m_mainDialogue.FinishCloseMainImage();
  }
}
