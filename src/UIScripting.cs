/*
 * Plays a scripted dialogue one line at a time with a typewriter effect and an optional picture
 * per line. SetScript queues the lines and shows the first at once; each time typing ends,
 * OnFinishTyper waits 1 s and shows the next, and after the last it waits 1 s and dispatches
 * CLOSE_SCRIPTING. Pausing is disabled while the screen is open.
 */
using System.Collections;
using System.Collections.Generic;
using RedBlueGames.Tools.TextTyper;
using UnityEngine;
using UnityEngine.UI;
using CommonFramework;

public sealed class UIScripting : BaseUI<E_UI_TYPE>
{
    [SerializeField] Image m_scriptImage;
    [SerializeField] Text m_text;
    [SerializeField] TextTyper m_textTyper;

    public bool m_hasTypeFinished;
    
    private Queue<Dialogue> m_textList;

    protected override void InitProcess()
    {
    }

    protected override void OpenProcess()
    {
        if (PlayManager.Instance != null)
        {
            PlayManager.Instance.SetPauseAble(false);
        }
    }

    protected override void CloseProcess()
    {
        if(PlayManager.Instance != null)
        {
            PlayManager.Instance.SetPauseAble(true);
        }
    }

    public void SetScript(E_DIALOGUE_TYPE dialogueType)
    {
        m_textList = new Queue<Dialogue>(DialogueTbl.Instance.GetDialogueList(0, dialogueType));
        m_text.text = string.Empty;

        StartCoroutine(WaitForNextDialogue(0f));
    }

    private void DisplayNextDialogue()
    {
        Dialogue dialogue = m_textList.Dequeue();
        m_textTyper.TypeText(dialogue.LocalText);

        // The image is hidden for lines without a picture and resized to the sprite's own
        // dimensions when one is shown.
        m_scriptImage.enabled = dialogue.hasImage;

        if (dialogue.hasImage)
        {
            m_scriptImage.sprite = dialogue.DialogueSprite;
            m_scriptImage.SetNativeSize();
        }
    }

    private IEnumerator WaitForNextDialogue(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        DisplayNextDialogue();
    }


    #region EVENT_CLICK
    /// <summary>
    /// A tap only finishes the current line's typing early and never advances; the next line still
    /// waits for OnFinishTyper. Nothing happens while isDialogSkipAble is false.
    /// </summary>
    public void OnClickNextButton()
    {
        if (!SystemManager.Instance.isDialogSkipAble)
        {
            return;
        }

        if (m_textTyper.IsSkippable())
        {
            m_textTyper.Skip();
            return;
        }
    }
    #endregion

    #region TEXT_TYPER
    public void OnFinishTyper()
    {
        if (m_textList.Count > 0)
        {
            StartCoroutine(WaitForNextDialogue(1f));
        }
        else
        {
            TKInGameTimer.Delay(1.0f, () =>
            {
                BaseEvent<E_GAME_EVENT> evt = new BaseEvent<E_GAME_EVENT>(E_GAME_EVENT.CLOSE_SCRIPTING);
                EventManager.Instance.DispatchEvent(evt);
            });
        }
    }

    #endregion
}
