/*
 * Sets up a stage scene's map and player, registers the scene with PlayManager, and drives play
 * from game events. When StartSceneMain has set IsApplication, setup waits for PLAY_READY and play
 * begins on PLAY_START; otherwise Start does both at once. Entering the boss switches the music
 * and clears enemies, and clearing the boss on the final stage starts the ending music.
 */
using System.Collections.Generic;
using System.Linq;
using CommonFramework;
using UnityEngine;
using UnityEngine.SceneManagement;


public class StageSceneMain  : BaseSceneMain
{
    public MapController m_mapController;
    public PlayerController m_playerController;

    public BossController curBossCtr;
    public InGameGamePlayParent parentObj;
    public InGameCameraCtr cameraCtr;

    private void Init()
    {
        if (parentObj != null)
        {
            parentObj.DoCreate();
        }

        // Looks in the scene named after the current stage for root objects named exactly Map and
        // Player. If either is missing, its controller field stays unset, and later calls on it
        // throw NullReferenceException.
        List<GameObject> l_rootObjList = SceneManager.GetSceneByName(DontDestroyGameObjectSingleton<PlayManager>.Instance.CurrentStage.Name).GetRootGameObjects().ToList();

        GameObject l_mapObj = l_rootObjList.Find(e => e.name == "Map");
        if (l_mapObj != null)
        {
            m_mapController = l_mapObj.GetComponent<MapController>();
        }

        GameObject l_playerObj = l_rootObjList.Find(e => e.name == "Player");
        if (l_playerObj != null)
        {
            m_playerController = l_playerObj.GetComponent<PlayerController>();
            if (parentObj != null) {
                // Reparents the player under parentObj.playerParent, after DoCreate above has run.
                l_playerObj.transform.SetParent(parentObj.playerParent);
            }
        }

        if (DontDestroyGameObjectSingleton<PlayManager>.Instance != null)
        {
            // Registration with PlayManager comes last, after the map and player fields are set.
            DontDestroyGameObjectSingleton<PlayManager>.Instance.SetCurrentStage(this);
        }
    }

    void Start()
    {
        // When IsApplication is true, setup is left to the PLAY_READY and PLAY_START handlers;
        // otherwise the scene sets itself up and starts play here.
        if (DontDestroyGameObjectSingleton<PlayManager>.Instance.IsApplication == true)
        {
            return;
        }

        Init();
        m_mapController.Init();
        m_mapController.StartPlay();
        m_playerController.gameObject.SetActive(true);
        m_playerController.SetRunnable(true);

        Camera.main.GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
    }

    public override void EnterScene()
    {
        ClassSingleton<EventManager>.Instance.AddEventListener(E_GAME_EVENT.PLAY_READY, OnEventPlayReady);
        ClassSingleton<EventManager>.Instance.AddEventListener(E_GAME_EVENT.PLAY_START, OnEventPlayStart);
        ClassSingleton<EventManager>.Instance.AddEventListener(E_GAME_EVENT.ENTER_BOSS, OnEventEnterBoss);
        ClassSingleton<EventManager>.Instance.AddEventListener(E_GAME_EVENT.CLEAR_BOSS, OnEventClearBoss);

        DontDestroyGameObjectSingleton<UIManager>.Instance.OpenUI(E_UI_TYPE.UI_GAME_SCENE);
    }

    public override void ExitScene()
    {
        ClassSingleton<EventManager>.Instance.DelEventListener(E_GAME_EVENT.PLAY_READY, OnEventPlayReady);
        ClassSingleton<EventManager>.Instance.DelEventListener(E_GAME_EVENT.PLAY_START, OnEventPlayStart);
        ClassSingleton<EventManager>.Instance.DelEventListener(E_GAME_EVENT.ENTER_BOSS, OnEventEnterBoss);
        ClassSingleton<EventManager>.Instance.DelEventListener(E_GAME_EVENT.CLEAR_BOSS, OnEventClearBoss);

        // Clearing the references makes the next Init look the controllers up again.
        m_mapController = null;
        m_playerController = null;
    }


    private void OnEventPlayReady(BaseEvent<E_GAME_EVENT> evt)
    {
        Init();
        m_mapController.Init();

        if (SystemManager.Instance != null) {
            // The weapon type comes from SystemManager when one exists; otherwise this handler
            // does not change it.
            m_playerController.SetWeaponType(SystemManager.Instance.curPlayerWeaponType);
        }
        
        m_playerController.gameObject.SetActive(true);
        m_playerController.SetRunnable(true);
    }

    private void OnEventPlayStart(BaseEvent<E_GAME_EVENT> evt)
    {
        m_mapController.StartPlay();

        // Debug path: with isForceBossStart on, the boss is moved to y 5 one second after start
        // and woken one second later, two seconds in total.
        TKInGameTimer.Delay(1f, delegate {
            if (SystemManager.Instance.debugSwitch.isForceBossStart && curBossCtr != null) {
                Vector3 curBossPos = curBossCtr.transform.position;
                curBossPos.y = 5f;
                curBossCtr.transform.position = curBossPos;

                TKInGameTimer.Delay(1f, delegate {
                    curBossCtr.WakeUp();                         
                });
            }
        });
    }

    private void OnEventEnterBoss(BaseEvent<E_GAME_EVENT> evt)
    {
        // Normal stages use BGM_BOSS. The final stage, where there is no next stage, uses
        // BGM_FINAL_BOSS.
        E_SOUND_NAME l_sound = DontDestroyGameObjectSingleton<PlayManager>.Instance.HasNextStage ? E_SOUND_NAME.BGM_BOSS : E_SOUND_NAME.BGM_FINAL_BOSS;
        DontDestroyGameObjectSingleton<SoundManager>.Instance.PlayBGM(l_sound);

        if (m_mapController != null)
        {
            // Asks the map to destroy all enemies when the boss appears; this is skipped if no map
            // was found.
            m_mapController.DoActionEnemyDestroyAll();
        }
    }

    private void OnEventClearBoss(BaseEvent<E_GAME_EVENT> evt)
    {
        // A stage that has a next stage keeps the boss music after the boss falls; the final stage
        // switches to BGM_ENDING.
        E_SOUND_NAME l_sound = DontDestroyGameObjectSingleton<PlayManager>.Instance.HasNextStage ? E_SOUND_NAME.NONE : E_SOUND_NAME.BGM_ENDING;
        if (l_sound != E_SOUND_NAME.NONE) {
            DontDestroyGameObjectSingleton<SoundManager>.Instance.PlayBGM(l_sound);
        }
    }
}
