/*
 * Drives the dialogue box's name label, typed text and box animation for UIDialogue. OpenNewScript
 * stores a dialogue and plays OPEN, and OnFinishOpenBox then types the stored dialogue. A next
 * click skips unfinished typing or asks UIDialogue for the next dialogue. CloseDialogueBox clears
 * the text and plays CLOSE, and OnFinishCloseBox reports the close back to UIDialogue.
 * m_hasTypeFinished and onSkipTimer are shared by the next-button handlers to decide whether a
 * click skips, advances or is ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using CommonFramework;
using RedBlueGames.Tools.TextTyper;

public class DialogueBoxController : MonoBehaviour
{
  [SerializeField] private UIDialogue m_mainDialogue;
  [SerializeField] private Animator m_animator;
  [SerializeField] private Text m_dialogueName;
  [SerializeField] private TextTyper m_dialogueTextTyper;

  private Dialogue m_currentDialogue = null;

  private bool m_isFinishedType = false;

  private bool m_hasTypeFinished = false;


  protected TKInGameTimer onSkipTimer = null;

  private void SetTrigger( E_DIALOGUE_BOX_ANIMATOR_KEY dialogueKey )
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
    m_hasTypeFinished = false;
    m_dialogueName.text = string.Empty;
    m_dialogueTextTyper.TypeText( string.Empty, -1 );
    PlayAnimation("IDLE");
  }

  public void OpenNewScript( Dialogue dialogue )
  {
    m_hasTypeFinished = false;
    m_currentDialogue = dialogue;
    PlayAnimation( "OPEN" );
  }

  public void CloseDialogueBox()
  {
    m_hasTypeFinished = false;
    m_dialogueName.text = string.Empty;
    m_dialogueTextTyper.TypeText( string.Empty, -1 );
    PlayAnimation("CLOSE");
  }

  public void TypeScript( Dialogue dialogue )
  {
    // Set before typing starts, so a click that finds nothing left to skip goes on to advance.
    m_hasTypeFinished = true;
    m_dialogueName.text = dialogue.LocalName;
    m_dialogueTextTyper.TypeText( dialogue.LocalText, -1 );

    // With the auto-next debug switch, the first call skips the typing, and the second call 0.1 s
    // later schedules the advance.
    if( SystemManager.Instance != null && SystemManager.Instance.debugSwitch.isAutoDialogNext )
    {
      OnClickNextButton();
      TKInGameTimer.Delay( 0.1f, () =>
        {
          OnClickNextButton();
        });
    }
  }

  public void OnFinishOpenBox()
  {
    TypeScript( m_currentDialogue );
  }

  public void OnFinishCloseBox()
  {
    m_mainDialogue.FinishCloseDialogueBox();
  }

  public void OnClickNextButton()
  {
    if( m_animator != null )
    {
      // Ignores clicks until the current state on layer 0 has played through once, so the box
      // can't advance mid-animation.
      if( m_animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f )
        return;
    }

    if( m_dialogueTextTyper.IsSkippable() )
    {
      m_dialogueTextTyper.Skip();
      m_hasTypeFinished = true;
      return;
    }

    if( m_hasTypeFinished )
    {
      // A pending timer means an advance is already scheduled; repeated clicks within the 0.5 s
      // must not queue a second one.
      if( onSkipTimer != null ) return;

      onSkipTimer = TKInGameTimer.Delay( 0.5f, () => {

        m_hasTypeFinished = false;

        onSkipTimer = null;
        m_mainDialogue.OpenNextDialogue();

      } );
    }
  }

  public void OnClickNextButton_1()
  {
    // Any click while a delayed advance is pending is ignored; a non-skippable typer advances at
    // once.
    if( onSkipTimer != null ) return;

    if( !m_dialogueTextTyper.IsSkippable() )
    {
      m_mainDialogue.OpenNextDialogue();
    }
    else
    {
      m_dialogueTextTyper.Skip();
      m_hasTypeFinished = true;
      onSkipTimer = TKInGameTimer.Delay( 0.5f, () => {

        m_mainDialogue.OpenNextDialogue();
        onSkipTimer = null;

      } );
    }
  }

  public void OnClickNextButton_2()
  {
    // Unlike OnClickNextButton, this variant has no animation or timer guard and advances on the
    // very next click after a skip.
    if( m_dialogueTextTyper.IsSkippable() )
    {
      m_dialogueTextTyper.Skip();
      m_hasTypeFinished = true;
      return;
    }

    if( m_hasTypeFinished )
    {
      m_hasTypeFinished = false;
      m_mainDialogue.OpenNextDialogue();
    }
  }
}
