/*
 * Runs the in-game HUD as an event-driven flow. OpenProcess hides the HUD, opens the stage-entry
 * dialogue with PLAY_READY as its follow-up event, and subscribes the handlers. PLAY_READY starts
 * a countdown that ends by dispatching PLAY_START, which shows the HP and pause controls. Boss
 * events show boss HP and open dialogues whose follow-up events continue play. Player death leads
 * through a dialogue to the game-over screen. The pause itself lives in PlayManager; this class
 * only mirrors it in the toggle and panel.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using CommonFramework;

public sealed class UIGameScene : BaseUI<E_UI_TYPE>
{
  [SerializeField] Text m_countDown;
  [SerializeField] Text m_bossHP;
  public Text playerHP;

  /// <summary>
  /// Last toggle state passed on to PlayManager; OnChangeToggleBtn acts only when the toggle
  /// differs from it.
  /// </summary>
  public bool isPauseToggleOn = false;
  public Toggle pauseToggleBtn;
  public GameObject UIPauesParent;

  public Slider playerHpSlider;

  protected override void InitProcess()
  {
  }

  /// <summary>
  /// Every HUD reference is optional and null-checked, and all of them start hidden until
  /// PLAY_START.
  /// </summary>
  protected override void OpenProcess()
  {
    if( m_countDown != null )
      m_countDown.gameObject.SetActive( false );
    if( m_bossHP != null )
      m_bossHP.gameObject.SetActive( false );
    if( playerHP != null )
      playerHP.gameObject.SetActive( false );
    if( playerHpSlider != null )
      playerHpSlider.gameObject.SetActive( false );
    if( pauseToggleBtn != null )
    {
      pauseToggleBtn.gameObject.SetActive( false );
      // Seeds the tracked state from the toggle, so only a real change later triggers a pause.
      isPauseToggleOn = pauseToggleBtn.isOn;
    }
    if( UIPauesParent != null )
      UIPauesParent.gameObject.SetActive( false );


    var dialogue = (UIDialogue) DontDestroyGameObjectSingleton<UIManager>.Instance.OpenUI( E_UI_TYPE.UI_DIALOGUE );
    // The debug switch jumps straight to the boss-clear dialogue, followed by CLEAR_STAGE instead
    // of PLAY_READY.
    if( SystemManager.Instance != null 
      && SystemManager.Instance.debugSwitch.isForceBossClearDialog )
    {
      dialogue.OpenDialgoue( E_DIALOGUE_TYPE.CLEAR_BOSS, E_GAME_EVENT.CLEAR_STAGE );
    }
    else
    {
      dialogue.OpenDialgoue( E_DIALOGUE_TYPE.ENTER_STAGE, E_GAME_EVENT.PLAY_READY );
    }

    // Each listener added here is removed in CloseProcess; any new handler needs a matching entry
    // in both places.
    ClassSingleton<EventManager>.Instance.AddEventListener( E_GAME_EVENT.PLAY_READY           , OnEventPlayReady           );
    ClassSingleton<EventManager>.Instance.AddEventListener( E_GAME_EVENT.PLAY_START           , OnEventPlayStart           );
    ClassSingleton<EventManager>.Instance.AddEventListener( E_GAME_EVENT.ENTER_BOSS           , OnEventEnterBoss           );
    ClassSingleton<EventManager>.Instance.AddEventListener( E_GAME_EVENT.SHOW_BOSS_DIALOGUE   , OnEventShowBossDialogue   );
    ClassSingleton<EventManager>.Instance.AddEventListener( E_GAME_EVENT.PLAY_BOSS            , OnEventPlayBoss            );
    ClassSingleton<EventManager>.Instance.AddEventListener( E_GAME_EVENT.BOSS_ATTACKED        , OnEventBossAttacked        );
    ClassSingleton<EventManager>.Instance.AddEventListener( E_GAME_EVENT.CLEAR_BOSS           , OnEventClearBoss           );
    ClassSingleton<EventManager>.Instance.AddEventListener( E_GAME_EVENT.SHOW_GAME_OVER       , OnEventShowGameOver        );
    ClassSingleton<EventManager>.Instance.AddEventListener( E_GAME_EVENT.PLAYER_ATTACKED      , OnEventPlayerAttacked      );
    ClassSingleton<EventManager>.Instance.AddEventListener( E_GAME_EVENT.PLAYER_DEAD          , OnEventPlayerDead          );
    ClassSingleton<EventManager>.Instance.AddEventListener( E_GAME_EVENT.CLEAR_STAGE          , OnEventClearStage          );
  }

  protected override void CloseProcess()
  {
    ClassSingleton<EventManager>.Instance.DelEventListener( E_GAME_EVENT.PLAY_READY           , OnEventPlayReady           );
    ClassSingleton<EventManager>.Instance.DelEventListener( E_GAME_EVENT.PLAY_START           , OnEventPlayStart           );
    ClassSingleton<EventManager>.Instance.DelEventListener( E_GAME_EVENT.ENTER_BOSS           , OnEventEnterBoss           );
    ClassSingleton<EventManager>.Instance.DelEventListener( E_GAME_EVENT.SHOW_BOSS_DIALOGUE   , OnEventShowBossDialogue   );
    ClassSingleton<EventManager>.Instance.DelEventListener( E_GAME_EVENT.PLAY_BOSS            , OnEventPlayBoss            );
    ClassSingleton<EventManager>.Instance.DelEventListener( E_GAME_EVENT.BOSS_ATTACKED        , OnEventBossAttacked        );
    ClassSingleton<EventManager>.Instance.DelEventListener( E_GAME_EVENT.CLEAR_BOSS           , OnEventClearBoss           );
    ClassSingleton<EventManager>.Instance.DelEventListener( E_GAME_EVENT.SHOW_GAME_OVER       , OnEventShowGameOver        );
    ClassSingleton<EventManager>.Instance.DelEventListener( E_GAME_EVENT.PLAYER_ATTACKED      , OnEventPlayerAttacked      );
    ClassSingleton<EventManager>.Instance.DelEventListener( E_GAME_EVENT.PLAYER_DEAD          , OnEventPlayerDead          );
    ClassSingleton<EventManager>.Instance.DelEventListener( E_GAME_EVENT.CLEAR_STAGE          , OnEventClearStage          );
  }

  /// <summary>
  /// Timeline: the stage name shows for 1 s, then 3, 2 and 1 appear one per second, each starting
  /// at 3× scale and shrinking to 1× over 0.3 s. After that, START! squashes to (2, 0, 1) from 0.6
  /// s to 0.9 s and is hidden at 1 s, about 5 s in total before PLAY_START.
  /// </summary>
  IEnumerator StartCountDown()
  {
    var sizeStart = Vector3.one * 3;
    var sizeEnd = Vector3.one;

    m_countDown.gameObject.SetActive( true );
    // Resets the scale, because a previous countdown left the label squashed flat.
    m_countDown.gameObject.transform.localScale = sizeEnd;
    m_countDown.text = DontDestroyGameObjectSingleton<PlayManager>.Instance.CurrentStage.StageName;
    yield return new WaitForSeconds( 1f );
    for( int i = 0; i < 3; ++i )
    {
      m_countDown.text = ( 3 - i ).ToString();
      m_countDown.transform.localScale = sizeStart;

      iTween.ScaleTo( m_countDown.gameObject, iTween.Hash(
            "scale", sizeEnd,
            "time", .3f,
            "easetype", iTween.EaseType.easeOutCirc ) );
      yield return new WaitForSeconds( 1f );
    }

    m_countDown.text = "START!";
    iTween.ScaleTo( m_countDown.gameObject, iTween.Hash(
          "scale", new Vector3(2f,0f,1f),
          "time", .3f,
          "delay", .6f,
          "easetype", iTween.EaseType.easeInBack
          ) );

    yield return new WaitForSeconds( 1f );

    m_countDown.gameObject.SetActive( false );
    // PLAY_START is dispatched only after the label is hidden, and OnEventPlayStart reveals the HP
    // and pause controls.
    ClassSingleton<EventManager>.Instance.DispatchEvent( E_GAME_EVENT.PLAY_START );
  }

  /// <summary>
  /// Updates only the toggle and the pause panel; it does not pause anything itself.
  /// </summary>
  public void DoActionGamePause( bool inBool )
  {
    if( pauseToggleBtn != null )
      pauseToggleBtn.isOn = inBool;
    if( UIPauesParent != null )
      UIPauesParent.gameObject.SetActive( inBool );
  }

  public override void DoActionBackButton()
  {
    DoActionTogglePauseButton();
  }

  public void DoActionTogglePauseButton()
  {
    // Flips PlayManager's own isGamePause, not the toggle's state, so the back button and the
    // pause button stay consistent.
    DontDestroyGameObjectSingleton<PlayManager>.Instance.DoActionGamePause( !DontDestroyGameObjectSingleton<PlayManager>.Instance.info.isGamePause, null );
  }

  private void OnEventPlayReady( BaseEvent<E_GAME_EVENT> evt )
  {
    m_countDown.text = "READY";

    // The debug skip dispatches PLAY_START at once, and no countdown coroutine runs.
    if( SystemManager.Instance != null && SystemManager.Instance.debugSwitch.isSkipStageCountdown )
    {
      ClassSingleton<EventManager>.Instance.DispatchEvent( E_GAME_EVENT.PLAY_START );
      return;
    }
    StartCoroutine( StartCountDown() );
  }

  private void OnEventPlayStart( BaseEvent<E_GAME_EVENT> evt )
  {
    if( playerHP != null )
    {
      playerHP.gameObject.SetActive( true );
      playerHP.text = "HP:" + SystemManager.Instance.playerCtrLifeCount;
    }
    if( playerHpSlider != null )
    {
      playerHpSlider.gameObject.SetActive( true );
      // The float casts avoid integer division; for example, 3 of 5 lives gives 0.6 rather than 0.
      float sliderValue = (float)SystemManager.Instance.playerCtrLifeCount / (float)SystemManager.Instance.playerCtrLifeCountMax;
      playerHpSlider.value = sliderValue;
    }
    if( pauseToggleBtn != null )
    {
      pauseToggleBtn.gameObject.SetActive( true );
    }
  }

  private void OnEventEnterBoss( BaseEvent<E_GAME_EVENT> evt )
  {
    // Falls back to 0 when the event carries no "boss_hp".
    var bossHP = evt.GetDataToType<int>( "boss_hp", 0 );
    m_bossHP.gameObject.SetActive( true );
    m_bossHP.text = bossHP.ToString();

  }

  private void OnEventShowBossDialogue( BaseEvent<E_GAME_EVENT> evt )
  {
    // Bullets are cleared before each story dialogue opens; boss clear, player death and game over
    // do the same.
    ClassSingleton<EventManager>.Instance.DispatchEvent( E_GAME_EVENT.DESTORY_BULLET );
    var dialogue = (UIDialogue) DontDestroyGameObjectSingleton<UIManager>.Instance.OpenUI( E_UI_TYPE.UI_DIALOGUE );
    dialogue.OpenDialgoue( E_DIALOGUE_TYPE.ENTER_BOSS, E_GAME_EVENT.PLAY_BOSS );
  }

  private void OnEventPlayBoss( BaseEvent<E_GAME_EVENT> evt )
  {

  }

  private void OnEventBossAttacked( BaseEvent<E_GAME_EVENT> evt )
  {
    var bossHP = evt.GetDataToType<int>( "boss_hp", 0 );
    m_bossHP.text = bossHP.ToString();

    // A missing "boss_progress" defaults to -1, and -1 or 0 only update the HP text.
    var bossProgress = evt.GetDataToType<int>( "boss_progress", -1 );

    if( bossProgress <= 0 )
      return;

    E_DIALOGUE_TYPE dialogueType = E_DIALOGUE_TYPE.NONE;

    // Progress 1 opens BOSS_HP_70 and progress 2 opens BOSS_HP_30, both followed by PLAY_RESUME;
    // any other positive value opens nothing.
    switch ( bossProgress )
    {
      case 1:
        dialogueType = E_DIALOGUE_TYPE.BOSS_HP_70;
        break;
      case 2:
        dialogueType = E_DIALOGUE_TYPE.BOSS_HP_30;
        break;
    }

    if( dialogueType != E_DIALOGUE_TYPE.NONE )
    {
      var dialogue = DontDestroyGameObjectSingleton<UIManager>.Instance.OpenUI( E_UI_TYPE.UI_DIALOGUE ) as UIDialogue;
      dialogue.OpenDialgoue( dialogueType, E_GAME_EVENT.PLAY_RESUME );
    }
  }

  private void OnEventClearBoss( BaseEvent<E_GAME_EVENT> evt )
  {
    // Boss HP is hidden here, while the player HUD is hidden later in OnEventClearStage.
    m_bossHP.gameObject.SetActive( false );
    ClassSingleton<EventManager>.Instance.DispatchEvent( E_GAME_EVENT.DESTORY_BULLET );
    var dialogue = DontDestroyGameObjectSingleton<UIManager>.Instance.OpenUI( E_UI_TYPE.UI_DIALOGUE ) as UIDialogue;
    dialogue.OpenDialgoue( E_DIALOGUE_TYPE.CLEAR_BOSS, E_GAME_EVENT.CLEAR_STAGE );
  }

  private void OnEventPlayerAttacked( BaseEvent<E_GAME_EVENT> evt )
  {
    if( playerHP != null )
    {
      playerHP.text = "HP:" + SystemManager.Instance.playerCtrLifeCount;
    }
    if( playerHpSlider != null )
    {
      playerHpSlider.gameObject.SetActive( true );
      // Same ratio as in OnEventPlayStart, for example 2 of 5 lives gives 0.4.
      float sliderValue = (float)SystemManager.Instance.playerCtrLifeCount / (float)SystemManager.Instance.playerCtrLifeCountMax;
      playerHpSlider.value = sliderValue;
    }
  }

  private void OnEventPlayerDead( BaseEvent<E_GAME_EVENT> evt )
  {
    ClassSingleton<EventManager>.Instance.DispatchEvent( E_GAME_EVENT.DESTORY_BULLET );
    // Play is paused before the death dialogue, and SHOW_GAME_OVER is its follow-up.
    ClassSingleton<EventManager>.Instance.DispatchEvent( E_GAME_EVENT.PLAY_PAUSE );
    var dialogue = DontDestroyGameObjectSingleton<UIManager>.Instance.OpenUI( E_UI_TYPE.UI_DIALOGUE ) as UIDialogue;
    dialogue.OpenDialgoue( E_DIALOGUE_TYPE.PLAYER_DEAD, E_GAME_EVENT.SHOW_GAME_OVER );
  }

  private void OnEventShowGameOver( BaseEvent<E_GAME_EVENT> evt )
  {
    ClassSingleton<EventManager>.Instance.DispatchEvent( E_GAME_EVENT.DESTORY_BULLET );
    DontDestroyGameObjectSingleton<UIManager>.Instance.OpenUI( E_UI_TYPE.UI_GAME_OVER );
  }

  private void OnEventStageStart( BaseEvent<E_GAME_EVENT> evt )
  {
    if( playerHP != null )
    {
      playerHP.gameObject.SetActive( true );
    }
    if( playerHpSlider != null )
    {
      playerHpSlider.gameObject.SetActive( true );
    }
    if( pauseToggleBtn != null )
    {
      pauseToggleBtn.gameObject.SetActive( true );
    }
  }

  private void OnEventClearStage( BaseEvent<E_GAME_EVENT> evt )
  {
    if( playerHP != null )
    {
      playerHP.gameObject.SetActive( false );
    }
    if( playerHpSlider != null )
    {
      playerHpSlider.gameObject.SetActive( false );
    }
    if( pauseToggleBtn != null )
    {
      pauseToggleBtn.gameObject.SetActive( false );
    }
  }

  public void OnChangeToggleBtn()
  {
    if( pauseToggleBtn == null )
    {
      Debug.LogError( "(E> this.pauseToggleBtn == null" );
      return;
    }

    // Returns when the toggle already matches the last handled state, so one state is never sent
    // twice.
    if( isPauseToggleOn == pauseToggleBtn.isOn ) return;

    // Stores the new state before calling PlayManager, so that if the same value comes back it
    // hits the early return.
    isPauseToggleOn = pauseToggleBtn.isOn;
    DontDestroyGameObjectSingleton<PlayManager>.Instance.DoActionGamePause( isPauseToggleOn, null );
  }

  public void OnClickPauseButton( bool inBool )
  {
    DontDestroyGameObjectSingleton<PlayManager>.Instance.DoActionGamePause( inBool, null );
  }

  public void OnClickTitleButton()
  {
    // Pause is released before leaving, and DeleteAllEvent runs before ChangeScene.
    DontDestroyGameObjectSingleton<PlayManager>.Instance.DoActionGamePause( false, null );
    ClassSingleton<EventManager>.Instance.DeleteAllEvent();
    GameObjectSingleton<SceneController>.Instance.ChangeScene<E_SCENE_INDEX>( E_SCENE_INDEX.TITLE );
  }

  public void OnClickQuitButton()
  {
    DontDestroyGameObjectSingleton<PlayManager>.Instance.DoActionGamePause( false, null );
    // Unpauses first; Application.Quit has no effect when running in the Unity Editor.
    Application.Quit();
  }
}
