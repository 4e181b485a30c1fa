/*
 * Plays a stage's dialogue list one line at a time, switching between a main picture and a text
 * box. OpenDialgoue loads the list at index -1, and OpenNextDialogue either advances at once when
 * the picture stays the same or first closes the picture when it changes. The flow then continues
 * through FinishOpenMainImage, FinishCloseMainImage and FinishCloseDialogueBox; after the last
 * line the screen closes, pausing is re-enabled and the finish event is dispatched. DoShowFx plays
 * the effect named by a line.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using CommonFramework;

public class UIDialogue : BaseUI<E_UI_TYPE>
{
    [SerializeField] DialogueImageController m_dialogueImageController;
    [SerializeField] DialogueBoxController m_dialogueBoxController;

    /// <summary>
    /// Event dispatched once the last line's box closes; NONE dispatches nothing.
    /// </summary>
    private E_GAME_EVENT m_finishEventType = E_GAME_EVENT.NONE;

    private Dialogue m_currentDialogue;
    private List<Dialogue> m_currentDialogueTextList;
    /// <summary>
    /// Index of the line on screen: -1 before the first, and Count - 1 while the last line is
    /// showing.
    /// </summary>
    private int m_currentDialogueIndex;

    /// <summary>
    /// True when the line about to show is the first or uses a different picture from the previous
    /// one; decides between opening the picture and typing into the open box.
    /// </summary>
    private bool m_isNewDialogueImage;

    private bool IsBeforeFirstDialogue
    {
        get { return m_currentDialogueIndex == -1; }
    }

    private bool IsLastDialogue
    {
        get { return m_currentDialogueIndex == m_currentDialogueTextList.Count - 1; }
    }

    protected override void InitProcess()
    {
    }

    protected override void OpenProcess()
    {
        m_dialogueImageController.Open();
        m_dialogueBoxController.Open();

        m_currentDialogue = null;
    }

    protected override void CloseProcess()
    {
        m_currentDialogue = null;
    }

    public void OpenDialgoue(E_DIALOGUE_TYPE dialogueType, E_GAME_EVENT eventType = E_GAME_EVENT.NONE)
    {
        if (PlayManager.Instance != null)
        {
            PlayManager.Instance.SetPauseAble(false);
        }

        m_currentDialogueTextList = PlayManager.Instance.GetStageDialogue(dialogueType);

        m_currentDialogueIndex = -1;
        m_finishEventType = eventType;

        if (SystemManager.Instance != null && SystemManager.Instance.debugSwitch.isSkipDialog)
        {
            // With the debug skip the index already points at the last line, so OpenNextDialogue
            // goes straight to the closing path and the finish event still fires without any line
            // being shown.
            m_currentDialogueIndex = (m_currentDialogueTextList.Count - 1);
        }

        OpenNextDialogue();
    }

    public void OpenNextDialogue()
    {
        if (IsLastDialogue)
        {
            m_dialogueImageController.CloseMainImage();
            return;
        }

        m_isNewDialogueImage = true;
        Dialogue nextDialogue = m_currentDialogueTextList[m_currentDialogueIndex + 1];
        if (m_currentDialogue != null)
        {
            m_isNewDialogueImage = !m_currentDialogue.Image.Equals(nextDialogue.Image);
            // At index -1 there is no picture on screen to close, so a changed picture starts
            // directly.
            if (!IsBeforeFirstDialogue && m_isNewDialogueImage)
            {
                m_dialogueImageController.CloseMainImage();
                return;
            }
        }

        ProcessNextDialogue();
    }

    private void ProcessNextDialogue()
    {
        m_currentDialogueIndex++;
        m_currentDialogue = m_currentDialogueTextList[m_currentDialogueIndex];

        // A new picture opens first and FinishOpenMainImage then shows the box; an unchanged
        // picture gets its text at once.
        if (m_isNewDialogueImage)
        {
            m_dialogueImageController.OpenMainImage(m_currentDialogue);
        }
        else
        {
            OpenDialogueBox();
        }

        // FxType is a string; only text matching an E_FX_TYPE member name triggers an effect, and
        // other text is ignored.
        if (System.Enum.IsDefined(typeof(E_FX_TYPE), m_currentDialogue.FxType))
        {
            E_FX_TYPE fxType = (E_FX_TYPE)System.Enum.Parse(typeof(E_FX_TYPE), m_currentDialogue.FxType);
            DoShowFx(fxType);
        }
        
    }

    #region EVENT_RECIEVE
    public void FinishOpenMainImage()
    {
        OpenDialogueBox();
    }

    public void FinishCloseMainImage()
    {
        m_dialogueBoxController.CloseDialogueBox();
    }

    #endregion

    #region PRIVATE_METHOD
    /// <summary>
    /// A new picture gets a fresh script in the box, while a kept picture has the next line typed
    /// into the box already open.
    /// </summary>
    public void OpenDialogueBox()
    {
        if (m_isNewDialogueImage)
        {
            m_dialogueBoxController.OpenNewScript(m_currentDialogue);
        }
        else
        {
            m_dialogueBoxController.TypeScript(m_currentDialogue);
        }
    }

    public void FinishCloseDialogueBox()
    {
        // Before the last line, a box closing means a picture change is pending, so the next line
        // is processed instead of closing the screen.
        if (IsLastDialogue)
        {
            UIManager.Instance.CloseUI(E_UI_TYPE.UI_DIALOGUE);

            if (PlayManager.Instance != null)
            {
                PlayManager.Instance.SetPauseAble(true);
            }

            if (m_finishEventType != E_GAME_EVENT.NONE)
            {
                EventManager.Instance.DispatchEvent(m_finishEventType);
            }

            return;
        }

        ProcessNextDialogue();
    }

    /// <summary>
    /// Controllers come from the current stage scene, and a missing one makes its effect skip that
    /// part. inOnFinish runs at once for the shake and PLAYER_BOOM effects, is handed to the player
    /// controller for PLAYER_BOOM_WAITING, waits for the boss explosion for BOSS_OBJ_EXPLOSION, and
    /// is not called for a type with no branch below.
    /// </summary>
    public void DoShowFx(E_FX_TYPE inType, System.Action inOnFinish = null)
    {
        if (inType == E_FX_TYPE.NONE)
        {
            if (inOnFinish != null) inOnFinish();
            return;
        }

        InGameCameraCtr lCameraCtr = null;
        if (PlayManager.Instance && PlayManager.Instance.curStageScene != null)
        {
            lCameraCtr = PlayManager.Instance.curStageScene.cameraCtr;
        }
        PlayerController lPlayerCtr = null;
        if (PlayManager.Instance && PlayManager.Instance.curStageScene != null)
        {
            lPlayerCtr = PlayManager.Instance.curStageScene.m_playerController;
        }
        BossController lBossCtr = null;
        if (PlayManager.Instance && PlayManager.Instance.curStageScene != null)
        {
            lBossCtr = PlayManager.Instance.curStageScene.curBossCtr;
        }
        MapController lMapCtr = null;
        if (PlayManager.Instance && PlayManager.Instance.curStageScene != null)
        {
            lMapCtr = PlayManager.Instance.curStageScene.m_mapController;
        }


        if (inType == E_FX_TYPE.ATTACKED)
        {
            if (lCameraCtr != null) lCameraCtr.DoShake(new Vector3(0.05f, 0.1f, 0f), 0.5f);

            if (inOnFinish != null) inOnFinish();
            return;
        }


        if (inType == E_FX_TYPE.DEAD)
        {
            if (lCameraCtr != null) lCameraCtr.DoShake(new Vector3(0.05f, 0.2f, 0f), 1f);

            if (inOnFinish != null) inOnFinish();
            return;
        }

        if (inType == E_FX_TYPE.PLAYER_BOOM_WAITING)
        {
            if (lPlayerCtr == null)
            {
                if (inOnFinish != null) inOnFinish();
                return;
            }

            lPlayerCtr.DoShowFxBoomWaiting(inOnFinish);
            return;
        }

        if (inType == E_FX_TYPE.PLAYER_BOOM)
        {
            if (lCameraCtr != null) lCameraCtr.DoShake(new Vector3(0.05f, 0.2f, 0f), 1f);
            if (lPlayerCtr == null)
            {
            }
            else
            {
                lPlayerCtr.DoShowFxExplosion(delegate ()
                {
                });
            }
            if (lMapCtr != null && lMapCtr.bgCameraCtr != null)
            {
                lMapCtr.bgCameraCtr.DoShowBG(false);
                lMapCtr.DoActionEnemyDestroyAll();
            }
            Image lImage = null;
            GameObject lImageGO = null;
            if (m_dialogueImageController != null && m_dialogueImageController.m_mainImage != null)
            {
                lImage = m_dialogueImageController.m_mainImage;
                lImageGO = lImage.gameObject;
            }
            if (SoundManager.Instance != null) SoundManager.Instance.PlaySFX(E_SOUND_NAME.SFX_Boss_Explosion);
            // 0.3 s later a copy of the main picture, parented to it, grows to twice its size over
            // 0.5 s and from 0.2 s slides to local x -50; it is destroyed at 0.55 s while the
            // original shakes for 0.3 s.
            TKInGameTimer.Delay(0.3f, delegate ()
            {
                if (lImage != null)
                {
                    Image lNewImg = GameObject.Instantiate(lImage, lImage.transform);
                    float lTweenTime = 0.5f;
                    lNewImg.color = new Color(255f, 255f, 255f, 0.3f);
                    Vector3 lS = new Vector3(2f, 2f, 1);
                    iTween.ScaleTo(lNewImg.gameObject, iTween.Hash("scale", lS, "time", lTweenTime, "easetype", iTween.EaseType.easeInBack));
                    Vector3 lP = new Vector3(-50f, 0f, 0f);
                    iTween.MoveTo(lNewImg.gameObject, iTween.Hash("position", lP, "time", lTweenTime - 0.2f, "delay", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeInBack));
                    TKInGameTimer.Delay(lTweenTime + 0.05f, delegate ()
                    {
                        if (lNewImg != null) GameObject.DestroyImmediate(lNewImg.gameObject);
                    });
                    float lShakeTime = 0.3f;
                    iTween.ShakePosition(lImage.gameObject, new Vector3(0.2f, 0f, 0f), lShakeTime);
                }
            });

            // The callback fires now, not after the delayed picture effect above.
            if (inOnFinish != null) inOnFinish();
            return;
        }

        if (inType == E_FX_TYPE.BOSS_OBJ_EXPLOSION)
        {
            if (lBossCtr == null)
            {
                if (inOnFinish != null) inOnFinish();

                return;
            }

            // Here the callback waits for the boss explosion to end, after which the player is
            // also sent toward the boss's position over 5 s.
            lBossCtr.DoActionExplotion(delegate ()
            {
                if (lPlayerCtr != null)
                {
                    iTween.MoveTo(lPlayerCtr.gameObject, iTween.Hash("position", lBossCtr.transform.position, "time", 5.0f, "easetype", iTween.EaseType.easeInElastic));
                }
                if (inOnFinish != null) inOnFinish();
            });
        }

    }
    #endregion
}
