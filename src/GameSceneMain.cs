/*
 * Runs the gameplay scene. It sets up the stage and preloads its music, then plays it, listens for
 * game over and stage clear, and adds the stage's own scene. A game over records album progress
 * and returns to the title. A stage clear records progress, then either opens the ending script on
 * the last stage or plays the exit effect and reloads this scene with the next stage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CommonFramework;
using UnityEngine;

public sealed class GameSceneMain : BaseSceneMain
{
    public override IEnumerator PreloadScene()
    {
        // InitStageInfo must run first, since the BGM preload reads CurrentStage.
        DontDestroyGameObjectSingleton<PlayManager>.Instance.InitStageInfo();
        yield return DontDestroyGameObjectSingleton<SoundManager>.Instance.PreloadBGM(DontDestroyGameObjectSingleton<PlayManager>.Instance.CurrentStage.BackgroundSound.SoundName);
    }

    public override void EnterScene()
    {
        Debugger.Log("[GameSceneMain] EnterScene");
        DontDestroyGameObjectSingleton<SoundManager>.Instance.PlayBGM(DontDestroyGameObjectSingleton<PlayManager>.Instance.CurrentStage.BackgroundSound.SoundName);

        ClassSingleton<EventManager>.Instance.AddEventListener(E_GAME_EVENT.GAME_OVER, OnEventGameOver);
        ClassSingleton<EventManager>.Instance.AddEventListener(E_GAME_EVENT.CLEAR_STAGE, OnEventClearStage);

        GameObjectSingleton<SceneController>.Instance.AddScene(DontDestroyGameObjectSingleton<PlayManager>.Instance.CurrentStage.SceneIndex);
    }

    public override void ExitScene()
    {
        Debugger.Log("[GameSceneMain] ExitScene");

        ClassSingleton<EventManager>.Instance.DelEventListener(E_GAME_EVENT.GAME_OVER, OnEventGameOver);
        ClassSingleton<EventManager>.Instance.DelEventListener(E_GAME_EVENT.CLEAR_STAGE, OnEventClearStage);
        // CLOSE_SCRIPTING is registered only by OnEventClearStage, so removing it here covers an
        // exit after a stage clear.
        ClassSingleton<EventManager>.Instance.DelEventListener(E_GAME_EVENT.CLOSE_SCRIPTING, OnEventCloseScripting);
    }

    private void OnEventClearStage(BaseEvent<E_GAME_EVENT> evt)
    {
        Stage l_currentStage = DontDestroyGameObjectSingleton<PlayManager>.Instance.CurrentStage;

        if (l_currentStage.IsLastStage)
        {
            // The last stage counts toward CLEAR_ALL_STAGE and also toward its own per-stage key
            // below.
            AlbumUserData.IncreaseAlbumData(E_ALBUM_CONDITION_TYPE.CLEAR_ALL_STAGE);
        }

        // The key is an enum name built from the stage id, so stage 3 gives CLEAR_STAGE3. A stage
        // id with no matching E_ALBUM_CONDITION_TYPE member makes Enum.Parse throw.
        string l_stageClearKey = string.Format("CLEAR_STAGE{0}", l_currentStage.Id);
        AlbumUserData.IncreaseAlbumData(l_stageClearKey);

        // All listeners are cleared first, so only CLOSE_SCRIPTING, added after the clear, stays
        // active; swapping these two lines would drop it.
        ClassSingleton<EventManager>.Instance.DeleteAllEvent();
        ClassSingleton<EventManager>.Instance.AddEventListener(E_GAME_EVENT.CLOSE_SCRIPTING, OnEventCloseScripting);

        if (l_currentStage.IsLastStage)
        {
            // Turns off dialog skipping before opening the ending script; when the script closes,
            // OnEventCloseScripting leads to the title.
            SystemManager.Instance.isDialogSkipAble = false;

            UIScripting l_uiScripting = DontDestroyGameObjectSingleton<UIManager>.Instance.OpenUI(E_UI_TYPE.UI_SCRIPTING) as UIScripting;
            l_uiScripting.SetScript(E_DIALOGUE_TYPE.ENDING);
        }
        else
        {
            DoActionFxStageClear(delegate
            {
                DontDestroyGameObjectSingleton<PlayManager>.Instance.SetNextStage();
                GameObjectSingleton<SceneController>.Instance.ChangeScene(E_SCENE_INDEX.GAME);
            });
        }
    }

    private void OnEventGameOver(BaseEvent<E_GAME_EVENT> evt)
    {
        // Clears all listeners and switches to the title, then counts the game over toward every
        // GAME_OVER album.
        ClassSingleton<EventManager>.Instance.DeleteAllEvent();
        GameObjectSingleton<SceneController>.Instance.ChangeScene(E_SCENE_INDEX.TITLE);
        AlbumUserData.IncreaseAlbumData(E_ALBUM_CONDITION_TYPE.GAME_OVER);
    }

    private void OnEventCloseScripting(BaseEvent<E_GAME_EVENT> evt)
    {
        BossController l_bossController = null;
        // Guards against a missing PlayManager or stage scene; the change to the title below still
        // happens in that case.
        if (DontDestroyGameObjectSingleton<PlayManager>.Instance != null && DontDestroyGameObjectSingleton<PlayManager>.Instance.curStageScene != null) {
            l_bossController = DontDestroyGameObjectSingleton<PlayManager>.Instance.curStageScene.curBossCtr;
        }
        if (l_bossController != null) {
            l_bossController.DoActionEnding(null);
        }

        TKInGameTimer.Delay(SystemManager.Instance.endingWaittingDelay, delegate {
            GameObjectSingleton<SceneController>.Instance.ChangeScene(E_SCENE_INDEX.TITLE);
        });
    }

    /// <summary>
    /// Stage exit effect: the boss explodes, then the player ship dips down and flies off the top
    /// of the screen while a portal effect spawns. Without PlayManager or its current stage scene
    /// inOnFinish is called at once; otherwise only if the player exists.
    /// </summary>
    public void DoActionFxStageClear(System.Action inOnFinish = null)
    {
        bool l_isError = false;
        if (DontDestroyGameObjectSingleton<PlayManager>.Instance == null) {
            l_isError = true;
        }
        else if (DontDestroyGameObjectSingleton<PlayManager>.Instance.curStageScene == null) {
            l_isError = true;
        }

        if (l_isError) {
            if (inOnFinish != null) inOnFinish();
            return;
        }
        StageSceneMain l_curStageScene = DontDestroyGameObjectSingleton<PlayManager>.Instance.curStageScene;
        BossController l_bossController = l_curStageScene.curBossCtr;
        PlayerController l_playerController = l_curStageScene.m_playerController;

        if (l_bossController != null)
        {
            l_bossController.DoActionExplotion(delegate { });
        }
        if (l_playerController != null)
        {
            {
                // Turning off the box collider keeps the ship out of 2D collisions while it flies
                // off.
                BoxCollider2D l_c2D = l_playerController.GetComponent<BoxCollider2D>();
                if (l_c2D != null) {
                    l_c2D.enabled = false;
                }
            }

            // The targets are world positions: a dip to y -4 over 1 second, then a climb to y 10
            // over 1.5 seconds.
            Vector3 l_vecPosHi = new Vector3(0f, -4f, 0f);
            Vector3 l_vecPosEnd = new Vector3(0f, 10f, 0f);
            float l_fTime = 1f;

            iTween.MoveTo(l_playerController.gameObject, iTween.Hash("position", l_vecPosHi, "time", l_fTime, "easetype", iTween.EaseType.easeInCirc));
            // Phase two starts 0.1 seconds after the dip ends, at 1.1 seconds; the scale to a
            // thin, tall shape starts 0.5 seconds later and lasts 0.5 seconds.
            TKInGameTimer.Delay(l_fTime + 0.1f, delegate {
                l_fTime = 1.5f;
                iTween.MoveTo(l_playerController.gameObject, iTween.Hash("position", l_vecPosEnd, "time", l_fTime, "easetype", iTween.EaseType.easeInBack));
                iTween.ScaleTo(l_playerController.gameObject, iTween.Hash("scale", new Vector3(0.1f,2f,1f), "time", 0.5f, "delay", 0.5f, "easetype", iTween.EaseType.easeInBack));

                // l_fTime now holds 1.5, so inOnFinish runs 1.6 seconds into phase two, about 2.7
                // seconds after the effect began.
                TKInGameTimer.Delay(l_fTime + 0.1f, delegate {
                    if (inOnFinish != null) {
                        inOnFinish();
                    }
                });

                {
                    // The portal effect spawns at the world origin under the stage's fx parent,
                    // and it is skipped when the resource is not found.
                    GameObject l_fxObj = (GameObject)Resources.Load("FX/Fx_Potal");
                    if (l_fxObj != null)
                    {
                        GameObject l_instFxObj = GameObject.Instantiate(l_fxObj, DontDestroyGameObjectSingleton<PlayManager>.Instance.curStageScene.parentObj.fxParent);
                        l_instFxObj.transform.position = Vector3.zero;
                    }
                }
            });
        }
    }
}
