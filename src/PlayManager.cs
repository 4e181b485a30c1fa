/*
 * Runs the play session as a persistent singleton. It holds the stage list and current stage
 * index, loads the current stage's dialogue lists, and tracks the gameplay and pause flags. Game
 * events registered in InitStageInfo switch those flags as play starts, pauses, enters or clears a
 * boss, or the player dies. DoActionGamePause pairs Time.timeScale with the game-scene UI's pause
 * view, saving the scale on pause and restoring it on resume. Init must run after the tables are
 * loaded and before CurrentStage, HasNextStage or InitStageInfo is used.
 */
using System;
using System.Collections.Generic;
using CommonFramework;
using UnityEngine;

public class PlayManager : DontDestroyGameObjectSingleton<PlayManager>
{
  #region Class
  /// <summary>
  /// Pause state shared by the event handlers and DoActionGamePause. isGamePauseAble gates every
  /// pause or resume request, and curTimeScale keeps the Time.timeScale that a resume puts back.
  /// </summary>
  [Serializable]
  public class ManagerInfo
  {
    public PlayerController playerCtr;
    public StageSceneMain stageScene;

    public bool isGamePause;
    public bool isGamePauseAble;
    public float orgTimeScale = 1.0f;
    public float curTimeScale = 1.0f;
  }
  #endregion // Class

  #region Variables
  public int m_currentStageIndex = 0;
  public List<Stage> m_stageList;
  private Dictionary<E_DIALOGUE_TYPE, List<Dialogue>> m_stageDialogueTextDict;
  public float MapMoveSpeed;
  public float EnemyMoveSpeed;
  public ManagerInfo info = new ManagerInfo();
  public List<IEnemyController> EnemyList;
  /// <summary>
  /// EnableGamePlaying says whether play is running now. EnableGamePlayingAble says whether a
  /// resume may switch it back on, so resuming during a boss entrance or after a boss clear leaves
  /// play stopped.
  /// </summary>
  public bool EnableGamePlaying = false;
  public bool EnableGamePlayingAble = false;
  /// <summary>
  /// Escape goes to the first UI in this order that is active in the hierarchy, so the game scene
  /// takes precedence over option, album and menu views that are open at the same time.
  /// </summary>
  protected List<E_UI_TYPE> backButtonEventViewList = new List<E_UI_TYPE> { E_UI_TYPE.UI_GAME_SCENE, E_UI_TYPE.UI_OPTION, E_UI_TYPE.UI_ALBUM, E_UI_TYPE.UI_MAIN_ALBUM, E_UI_TYPE.UI_MAIN_MENU };
  #endregion // Variables

  private PlayManager()
  {
  }

  #region Properties
  /// <summary>
  /// With 3 stages, index 1 gives 2 &lt; 3, so true; index 2 gives 3 &lt; 3, so false.
  /// </summary>
  public bool HasNextStage
  {
    get
    {
      return m_currentStageIndex + 1 < m_stageList.Count;
    }
  }

  public Stage CurrentStage
  {
    get { return m_stageList[m_currentStageIndex]; }
  }

  public StageSceneMain curStageScene
  {
    get { return info.stageScene; }
  }

  public InGameGamePlayParent curGamePlayParent
  {
    get { return info.stageScene != null ? info.stageScene.parentObj : null; }
  }

  public GameObject BulletExplosionPrefab { get; set; }
  public GameObject FlightExplosionPrefab { get; set; }

  public bool IsApplication { get; set; }

  /// <summary>
  /// A missing key is written back as "True" and read as enabled. A stored value that Boolean.Parse
  /// cannot read throws.
  /// </summary>
  public bool SoundEnable
  {
    get
    {
      string value = PlayerPrefsManager.Instance.GetValue("sound_onoff");
      if (string.IsNullOrEmpty(value))
      {
        PlayerPrefsManager.Instance.SetValue("sound_onoff", true.ToString());
        return true;
      }

      return Boolean.Parse(value);
    }

    set { PlayerPrefsManager.Instance.SetValue("sound_onoff", value.ToString()); }
  }

  public bool BGMEnable
  {
    get
    {
      string value = PlayerPrefsManager.Instance.GetValue("bgm_onoff");
      if (string.IsNullOrEmpty(value))
      {
        PlayerPrefsManager.Instance.SetValue("bgm_onoff", true.ToString());
        return true;
      }

      return Boolean.Parse(value);
    }

    set { PlayerPrefsManager.Instance.SetValue("bgm_onoff", value.ToString()); }
  }
  #endregion // Properties

  #region Unity_Methods
  void Start()
  {
  }

  /// <summary>
  /// Only one UI handles each Escape release, because the loop breaks after the first match.
  /// </summary>
  void Update()
  {
    if (Input.GetKeyUp(KeyCode.Escape))
    {
      for (int i = 0; i < backButtonEventViewList.Count; i++)
      {
        E_UI_TYPE uiType = backButtonEventViewList[i];

        BaseUI<E_UI_TYPE> ui = UIManager.Instance.GetUI(uiType);
        if (ui != null && ui.gameObject.activeInHierarchy)
        {
          ui.DoActionBackButton();
          break;
        }
      }
    }
  }
  #endregion // Unity_Methods

  #region Functions
  /// <summary>
  /// Reads SystemManager.Instance and StageTbl, so both must be ready first;
  /// SystemManager.InitSetting sets that up before calling this.
  /// </summary>
  public void Init()
  {
    m_currentStageIndex = SystemManager.Instance.StartStageIndex;
    m_stageList = StageTbl.Instance.GetDataList();
  }

  /// <summary>
  /// Returns to the configured start stage, refills lives to the maximum and clears the scene
  /// reference and pause permission, so no pause request takes effect until play starts again.
  /// </summary>
  public void ResetStage()
  {
    m_currentStageIndex = SystemManager.Instance.StartStageIndex;
    SystemManager.Instance.playerCtrLifeCount = SystemManager.Instance.playerCtrLifeCountMax;
    SystemManager.Instance.isDialogSkipAble = true;
    info.stageScene = null;
    info.isGamePauseAble = false;
  }

  public void SetStage(List<Stage> stageList)
  {
    m_stageList = stageList;
  }

  public void SetNextStage()
  {
    ++m_currentStageIndex;
  }

  public void SetCurrentStage(int stageIndex)
  {
    Debug.Log("(f> " + name + ".SetCurrentStage() : " + stageIndex);
    m_currentStageIndex = stageIndex;
  }

  /// <summary>
  /// inStage must be non-null. The speeds are copied only when the scene has a map controller, and
  /// the map controller is given EnemyMoveSpeed.
  /// </summary>
  public void SetCurrentStage(StageSceneMain inStage)
  {
    info.stageScene = inStage;

    if (info.stageScene.m_mapController != null && CurrentStage != null)
    {
      MapMoveSpeed = CurrentStage.MapMoveSpeed;
      EnemyMoveSpeed = CurrentStage.EnemyMoveSpeed;
      info.stageScene.m_mapController.m_mapMoveSpeed = EnemyMoveSpeed;
    }
  }

  /// <summary>
  /// Must run after CurrentStage is valid. It rebuilds the dialogue lookup for the current stage's
  /// Id and resubscribes the game-event handlers.
  /// </summary>
  public void InitStageInfo()
  {
    // Removing the handlers before adding them keeps a single registration for each handler when
    // this runs again for a later stage.
    DelEvents();
    AddEvents();

    m_stageDialogueTextDict = new Dictionary<E_DIALOGUE_TYPE, List<Dialogue>>();
    m_stageDialogueTextDict.Add(E_DIALOGUE_TYPE.ENTER_STAGE, DialogueTbl.Instance.GetDialogueList(CurrentStage.Id, E_DIALOGUE_TYPE.ENTER_STAGE));
    m_stageDialogueTextDict.Add(E_DIALOGUE_TYPE.ENTER_BOSS, DialogueTbl.Instance.GetDialogueList(CurrentStage.Id, E_DIALOGUE_TYPE.ENTER_BOSS));
    m_stageDialogueTextDict.Add(E_DIALOGUE_TYPE.CLEAR_BOSS, DialogueTbl.Instance.GetDialogueList(CurrentStage.Id, E_DIALOGUE_TYPE.CLEAR_BOSS));
    m_stageDialogueTextDict.Add(E_DIALOGUE_TYPE.BOSS_HP_70, DialogueTbl.Instance.GetDialogueList(CurrentStage.Id, E_DIALOGUE_TYPE.BOSS_HP_70));
    m_stageDialogueTextDict.Add(E_DIALOGUE_TYPE.BOSS_HP_30, DialogueTbl.Instance.GetDialogueList(CurrentStage.Id, E_DIALOGUE_TYPE.BOSS_HP_30));
    // PLAYER_DEAD is looked up with id 0 instead of the stage Id, so every stage gets the same
    // list.
    m_stageDialogueTextDict.Add(E_DIALOGUE_TYPE.PLAYER_DEAD, DialogueTbl.Instance.GetDialogueList(0, E_DIALOGUE_TYPE.PLAYER_DEAD));
  }

  /// <summary>
  /// Only the six types added in InitStageInfo are keys. Any other type throws
  /// KeyNotFoundException, and calling this before InitStageInfo throws NullReferenceException.
  /// </summary>
  public List<Dialogue> GetStageDialogue(E_DIALOGUE_TYPE dialogueType)
  {
    return m_stageDialogueTextDict[dialogueType];
  }

  /// <summary>
  /// The old list is emptied before it is replaced, so passing back the list already held leaves it
  /// empty.
  /// </summary>
  public void SetEnemyList(List<IEnemyController> list)
  {
    if (EnemyList != null)
      EnemyList.Clear();

    EnemyList = list;
  }

  public void RemoveEnemy(IEnemyController enemy)
  {
    EnemyList.Remove(enemy);
  }

  /// <summary>
  /// The instance is created at the framework spawn position and then reparented through
  /// ResetTransform. It throws if FlightExplosionPrefab was never assigned.
  /// </summary>
  public GameObject CreateFlightExplosion(Transform parent)
  {
    var flightExplosion = Instantiate(FlightExplosionPrefab, FrameworkDefinition.INSTANTIATE_POS, Quaternion.identity) as GameObject;
    FrameworkDefinition.ResetTransform(flightExplosion.transform, parent);
    return flightExplosion;
  }

  public GameObject CreateBulltExplosion(Transform parent)
  {
    var bulletExplosion = Instantiate(BulletExplosionPrefab, FrameworkDefinition.INSTANTIATE_POS, Quaternion.identity) as GameObject;
    FrameworkDefinition.ResetTransform(bulletExplosion.transform, parent);
    return bulletExplosion;
  }

  public void LoadOptions()
  {
    SoundManager.Instance.SetSoundEnable(SoundEnable);
    SoundManager.Instance.SetBGMEnable(BGMEnable);
  }

  protected void AddEvents()
  {
    EventManager.Instance.AddEventListener(E_GAME_EVENT.PLAY_START, OnEventStartPlay);
    EventManager.Instance.AddEventListener(E_GAME_EVENT.PLAY_PAUSE, OnEventPausePlay);
    EventManager.Instance.AddEventListener(E_GAME_EVENT.PLAY_RESUME, OnEventResumePlay);
    EventManager.Instance.AddEventListener(E_GAME_EVENT.ENTER_BOSS, OnEventEnterBoss);
    EventManager.Instance.AddEventListener(E_GAME_EVENT.PLAY_BOSS, OnEventPlayBoss);
    EventManager.Instance.AddEventListener(E_GAME_EVENT.CLEAR_BOSS, OnEventClearBoss);
    EventManager.Instance.AddEventListener(E_GAME_EVENT.PLAYER_ATTACKED, OnEventPlayerAttacked);
    EventManager.Instance.AddEventListener(E_GAME_EVENT.PLAYER_DEAD, OnEventPlayerDead);
    EventManager.Instance.AddEventListener(E_GAME_EVENT.BOSS_ATTACKED, OnEventBossAttacked);
  }

  protected void DelEvents()
  {
    EventManager.Instance.DelEventListener(E_GAME_EVENT.PLAY_START, OnEventStartPlay);
    EventManager.Instance.DelEventListener(E_GAME_EVENT.PLAY_PAUSE, OnEventPausePlay);
    EventManager.Instance.DelEventListener(E_GAME_EVENT.PLAY_RESUME, OnEventResumePlay);
    EventManager.Instance.DelEventListener(E_GAME_EVENT.ENTER_BOSS, OnEventEnterBoss);
    EventManager.Instance.DelEventListener(E_GAME_EVENT.PLAY_BOSS, OnEventPlayBoss);
    EventManager.Instance.DelEventListener(E_GAME_EVENT.CLEAR_BOSS, OnEventClearBoss);
    EventManager.Instance.DelEventListener(E_GAME_EVENT.PLAYER_ATTACKED, OnEventPlayerAttacked);
    EventManager.Instance.DelEventListener(E_GAME_EVENT.PLAYER_DEAD, OnEventPlayerDead);
    EventManager.Instance.DelEventListener(E_GAME_EVENT.BOSS_ATTACKED, OnEventBossAttacked);
  }

  public void DestoryBullets()
  {
    EventManager.Instance.DispatchEvent(E_GAME_EVENT.DESTORY_BULLET);
  }

  protected void OnEventStartPlay(BaseEvent<E_GAME_EVENT> evt)
  {
    EnableGamePlayingAble = true;
    EnableGamePlaying = true;
    info.isGamePauseAble = true;
  }

  protected void OnEventResumePlay(BaseEvent<E_GAME_EVENT> evt)
  {
    EnableGamePlayingAble = true;
    EnableGamePlaying = true;
    info.isGamePauseAble = true;
  }

  /// <summary>
  /// Entering and clearing a boss both freeze play and block resuming it. DESTORY_BULLET is
  /// broadcast so bullets on screen are removed.
  /// </summary>
  protected void OnEventEnterBoss(BaseEvent<E_GAME_EVENT> evt)
  {
    EnableGamePlayingAble = false;
    EnableGamePlaying = false;
    DestoryBullets();
  }

  protected void OnEventPlayBoss(BaseEvent<E_GAME_EVENT> evt)
  {
    EnableGamePlayingAble = true;
    EnableGamePlaying = true;
  }

  protected void OnEventClearBoss(BaseEvent<E_GAME_EVENT> evt)
  {
    EnableGamePlayingAble = false;
    EnableGamePlaying = false;
    DestoryBullets();
  }

  /// <summary>
  /// Turning off isGamePauseAble here makes DoActionGamePause ignore requests until a start or
  /// resume event turns it back on.
  /// </summary>
  protected void OnEventPausePlay(BaseEvent<E_GAME_EVENT> evt)
  {
    EnableGamePlayingAble = true;
    EnableGamePlaying = false;
    info.isGamePauseAble = false;
  }

  protected void OnEventPlayerAttacked(BaseEvent<E_GAME_EVENT> evt)
  {
    if (curStageScene.cameraCtr != null) curStageScene.cameraCtr.DoShake(new Vector3(0.05f, 0.2f, 0f), 1f);
  }

  /// <summary>
  /// Stops play without touching EnableGamePlayingAble, broadcasts OBJECT_RUNNABLE, clears bullets
  /// and shakes the camera when one is present.
  /// </summary>
  protected void OnEventPlayerDead(BaseEvent<E_GAME_EVENT> evt)
  {
    EnableGamePlaying = false;
    EventManager.Instance.DispatchEvent(E_GAME_EVENT.OBJECT_RUNNABLE);
    DestoryBullets();

    if (curStageScene.cameraCtr != null) curStageScene.cameraCtr.DoShake(new Vector3(0.05f, 0.2f, 0f), 1f);
  }

  /// <summary>
  /// A missing "boss_progress" reads as -1 and is ignored, as is 0. A value of 3, for example,
  /// stops play and clears bullets.
  /// </summary>
  protected void OnEventBossAttacked(BaseEvent<E_GAME_EVENT> evt)
  {
    int bossProgress = evt.GetDataToType<int>("boss_progress", -1);
    if (bossProgress <= 0) return;

    EnableGamePlaying = false;
    DestoryBullets();
  }

  public void SetPauseAble(bool inBool)
  {
    info.isGamePauseAble = inBool;
  }

  /// <summary>
  /// Losing focus (false) or being paused by the OS (true) both request a pause. Regaining focus or
  /// unpausing does not resume on its own.
  /// </summary>
  protected virtual void OnApplicationFocus(bool inBool)
  {
    if (inBool) return;

    DoActionGamePause(true);
  }

  protected virtual void OnApplicationPause(bool inBool)
  {
    if (!inBool) return;
    
    DoActionGamePause(true);
  }

  /// <summary>
  /// Nothing happens unless isGamePauseAble is true. On resume, play restarts only if
  /// EnableGamePlayingAble allows it. inOnFinish runs only when a request was carried out, not when
  /// a guard returns early.
  /// </summary>
  public virtual void DoActionGamePause(bool inBool, Action inOnFinish = null)
  {
    if (info.isGamePauseAble == false)
      return;

    if (inBool == false)
    {
      info.isGamePause = false;
      if (EnableGamePlayingAble)
      {
        EnableGamePlaying = true;
      }
      // For example, pausing at scale 1.5 saves 1.5, and this line puts back 1.5 instead of a
      // fixed 1.
      Time.timeScale = info.curTimeScale;

      if (UIManager.Instance != null)
      {
        var uiGameScene = UIManager.Instance.GetUI(E_UI_TYPE.UI_GAME_SCENE);
        if (uiGameScene != null)
        {
          // The cast throws InvalidCastException if the UI registered under UI_GAME_SCENE is not a
          // UIGameScene.
          var mui = (UIGameScene)uiGameScene;
          mui.DoActionGamePause(false);
        }
      }

      if (inOnFinish != null)
      {
        inOnFinish();
      }
    }
    else
    {
      // Without this guard a second pause would store the current scale of 0 in curTimeScale, and
      // resuming would leave time stopped.
      if (info.isGamePause == true)
        return;

      info.isGamePause = true;
      EnableGamePlaying = false;

      if (UIManager.Instance != null)
      {
        var uiGameScene = UIManager.Instance.GetUI(E_UI_TYPE.UI_GAME_SCENE);
        if (uiGameScene != null)
        {
          var mui = (UIGameScene)uiGameScene;
          mui.DoActionGamePause(true);
        }
      }

      // The scale is saved before it is zeroed so the resume branch can restore it.
      info.curTimeScale = Time.timeScale;
      Time.timeScale = 0f;

      if (inOnFinish != null)
      {
        inOnFinish();
      }
    }
  }
  #endregion
};
