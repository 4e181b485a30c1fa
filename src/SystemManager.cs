/*
 * Acts as the global settings component: debug switches, start stage, player tuning values and a
 * debug GUI. InitSetting publishes the static Instance, loads every data table, then starts
 * PlayManager and SoundManager in dependency order. OnGUI handles debug hotkeys and optional
 * on-screen tuning of player speed values.
 */
using System;
using CommonFramework;
using UnityEngine;

public sealed class SystemManager : CommonFramework.BaseSystemManager
{
  #region Class
  [Serializable]
  public class DebugSwitch
  {
    public bool isTestFastPlay = false;
    public bool isForceBossStart = false;
    public bool isSkipPrologue = false;
    public bool isSkipStageCountdown = false;
    public bool isSkipDialog = false;
    public bool isAutoDialogNext = false;
    public bool isForceBossClearDialog = false;
    public bool isShowTestGUI = false;
  }
  #endregion // Class

  #region Variables
  [HeaderAttribute("- Debug Switch")]
  public DebugSwitch debugSwitch = new DebugSwitch();

  [SerializeField]
  private int m_startStageIndex = 0;

  public int playerCtrLifeCountMax = 1;
  public int playerCtrLifeCount = 1;
  public float playerCtrMoveSpeed = 10.0f;
  public float playerCtrTouchDeltaMulity = 1.0f;
  public float mapBGMoveSpeed = 1.0f;
  public float endingWaittingDelay = 10f;
  public E_WEAPON_TYPE curPlayerWeaponType;
  public bool isDialogSkipAble = true;
  #endregion // Variables

  #region Properties
  public static SystemManager Instance
  {
    get; private set;
  }

  public bool IsTestScene
  {
    get
    {
      return m_isTestScene;
    }
  }

  public int StartStageIndex
  {
    get
    {
      return m_startStageIndex;
    }
  }
  #endregion

  #region Functions
  /// <summary>
  /// Order matters here. Instance is set before PlayManager.Init reads StartStageIndex, tables load
  /// before Init reads StageTbl, and options are applied after SoundManager.Init.
  /// </summary>
  protected override void InitSetting()
  {
    Instance = this;
    Debugger.Log("Unity Version:{0}", Application.unityVersion);
    Debugger.Log("Mono Version:{0}", Environment.Version);

    FrameworkDefinition.ResetTransform(PlayManager.Instance.transform, this.transform);

    LoadTables();
    PlayManager.Instance.Init();
    SoundManager.Instance.Init();
    PlayManager.Instance.LoadOptions();

    // Runs after PlayManager.Init has read the serialized value. With 2 set in the inspector, play
    // first starts at stage 2, but ResetStage later returns to 0.
    m_startStageIndex = 0;
  }

  public static void LoadTables()
  {
    TableManager.Instance.LoadTbl(typeof(AlbumTbl), "table", "Album", false);
    TableManager.Instance.LoadTbl(typeof(BulletTbl), "table", "Bullet", false);
    TableManager.Instance.LoadTbl(typeof(DialogueTbl), "table", "Dialogue", false);
    TableManager.Instance.LoadTbl(typeof(LocalTbl), "table", "Local", false);
    TableManager.Instance.LoadTbl(typeof(StageTbl), "table", "Stage", false);
    TableManager.Instance.LoadTbl(typeof(SoundTbl), "table", "Sound", false);
    TableManager.Instance.LoadTbl(typeof(UITbl), "table", "UI", false);
  }

  private void OnGUI()
  {
    // Input is read inside OnGUI, which can run more than once per frame. Backquote pauses the
    // editor, and 1 drops the current boss's HP to 0.
    if (Input.GetKeyUp(KeyCode.BackQuote))
    {
      Debug.Break();
    }
    else if (Input.GetKeyUp(KeyCode.Alpha1))
    {
      if (PlayManager.Instance != null && PlayManager.Instance.curStageScene != null && PlayManager.Instance.curStageScene.curBossCtr != null)
      {
        BossController bossCtr = PlayManager.Instance.curStageScene.curBossCtr;
        bossCtr.m_currentHP = 0;
      }
    }

    if (debugSwitch.isShowTestGUI)
    {
      // The round trip through "N2" rounds to two decimals, so 10.004999 becomes 10. The label
      // stays short and float drift from repeated 0.01 steps is removed.
      playerCtrMoveSpeed = float.Parse(playerCtrMoveSpeed.ToString("N2"));
      GUI.Label(new Rect(10, 10, 120, 20), "MoveSpeed : " + playerCtrMoveSpeed);

      if (GUI.Button(new Rect(150, 10, 20, 20), "▲"))
      {
        playerCtrMoveSpeed = playerCtrMoveSpeed + 0.01f;
      }

      if (GUI.Button(new Rect(180, 10, 20, 20), "▼"))
      {
        playerCtrMoveSpeed = playerCtrMoveSpeed - 0.01f;
      }

      playerCtrTouchDeltaMulity = float.Parse(playerCtrTouchDeltaMulity.ToString("N2"));
      GUI.Label(new Rect(10, 40, 120, 20), "TouchDelta : " + playerCtrTouchDeltaMulity);

      if (GUI.Button(new Rect(150, 40, 20, 20), "▲"))
      {
        playerCtrTouchDeltaMulity = playerCtrTouchDeltaMulity + 0.01f;
      }

      if (GUI.Button(new Rect(180, 40, 20, 20), "▼"))
      {
        playerCtrTouchDeltaMulity = playerCtrTouchDeltaMulity - 0.01f;
      }
    }
  }
  #endregion // Functions
}
