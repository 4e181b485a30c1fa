/*
 * Scrolls this object's transform downward each frame until it reaches a stop height derived from
 * the bound background's size. Each frame it also asks every active enemy whether it can wake up
 * at the current map height. Init must run first: it hands the explosion prefabs and the child
 * enemy list to PlayManager, sizes the scroll distance and subscribes to the pause, resume and
 * game-over events. StartPlay then begins scrolling. Pause and game-over stop both scrolling and
 * enemy wake-ups until a resume event arrives.
 */
using CommonFramework;
using System.Linq;
using UnityEngine;

/// <summary>
/// 배경 스크롤을 담당 
/// </summary>
public class MapController : MonoBehaviour {

    [SerializeField]
    private GameObject m_boundBgGO = null;

	[SerializeField]
	public float m_mapMoveSpeed = 1f ;

    [SerializeField]
    private GameObject m_bulletExplosionPrefab = null;

    [SerializeField]
    private GameObject m_flightExplosionPrefab = null;


    private Transform m_mapTransform = null;

    /// <summary>
    /// Background world height minus the camera half-height. The map stops scrolling at y =
    /// -m_finishTotalHeight.
    /// </summary>
    public float m_finishTotalHeight = 0;

    private bool m_isEnemyActivePaused = false;

    // 맵 스크롤링 진행 체크
    private bool m_isMapStopScrolling = true;

    public BGCameraController bgCameraCtr;
    public void Init() {
        m_mapTransform = transform;

        PlayManager.Instance.BulletExplosionPrefab = m_bulletExplosionPrefab;
        PlayManager.Instance.FlightExplosionPrefab = m_flightExplosionPrefab;



        // Passing true includes inactive children, so enemies disabled in the hierarchy still
        // enter the list.
        PlayManager.Instance.SetEnemyList(GetComponentsInChildren<IEnemyController>(true).ToList() );
       

        var bgSpriteRenderer = m_boundBgGO.GetComponent<SpriteRenderer>();

        var bgSprite = bgSpriteRenderer.sprite;
        var cameraHalfHeight = Camera.main.orthographicSize;
        // Worked example: a lossy scale y of 2 and a sprite height of 10 give totalHeight 20. With
        // orthographic size 5 the finish height is 15, and the background is placed at local y =
        // 20*0.5-5 = 5, so its bottom edge lies 5 below the map origin.
        var totalHeight = m_boundBgGO.transform.lossyScale.y * bgSprite.bounds.size.y;
        m_finishTotalHeight = totalHeight - cameraHalfHeight;
        var newPosY = totalHeight * 0.5f - Camera.main.orthographicSize;
        m_boundBgGO.transform.localPosition = new Vector3(0f, newPosY, 0f);
        



        // Clears the "InvisibleGuide" layer bit from the main camera's culling mask, so objects on
        // that layer are not drawn.
        Camera.main.cullingMask &= ~(1 << LayerMask.NameToLayer("InvisibleGuide"));

        // 적 비행기 멈추고 다시 움직이기
        ClassSingleton<EventManager>.Instance.AddEventListener(E_GAME_EVENT.PLAY_PAUSE, OnEventPauseEnemy);
        ClassSingleton<EventManager>.Instance.AddEventListener(E_GAME_EVENT.PLAY_RESUME, OnEventResumeEnemy);

        // game over
        ClassSingleton<EventManager>.Instance.AddEventListener(E_GAME_EVENT.SHOW_GAME_OVER, OnEventPauseEnemy);


    }

    /// <summary>
    /// Removes the same three handlers that Init adds.
    /// </summary>
    private void OnDisable() {
        ClassSingleton<EventManager>.Instance.DelEventListener(E_GAME_EVENT.PLAY_PAUSE, OnEventPauseEnemy);
        ClassSingleton<EventManager>.Instance.DelEventListener(E_GAME_EVENT.PLAY_RESUME, OnEventResumeEnemy);
        ClassSingleton<EventManager>.Instance.DelEventListener(E_GAME_EVENT.SHOW_GAME_OVER, OnEventPauseEnemy);

    }

    public void StartPlay() {
        m_isMapStopScrolling = false;
    }

    private void Update() {

        if(!PlayManager.Instance.EnableGamePlaying)
            return;
        

        // 맵 이동 
        if(m_isMapStopScrolling == false) {

            // While above the stop height, the map moves down by speed times deltaTime. On the
            // first frame at or below it, any overshoot is undone. Example: at -14.9 with a finish
            // of 15, speed 1 and dt 0.2, it moves to -15.1; the next frame shifts it by 0.1 back
            // to -15 and stops scrolling.
            if(m_mapTransform.position.y > -m_finishTotalHeight) {
                m_mapTransform.Translate( 0f, -Time.deltaTime * m_mapMoveSpeed , 0);
            } else if(m_isMapStopScrolling == false) {
                var diffValue = -m_finishTotalHeight - m_mapTransform.position.y;
                m_mapTransform.Translate( 0f, diffValue, 0);
                m_isMapStopScrolling = true; 
            }
        }

        // 적 행동 활성화 
        if (m_isEnemyActivePaused == false)
            CheckEnemyActive();
    }

    /// <summary>
    /// Skips null and inactive enemies, and gives each remaining one the map's current world y.
    /// </summary>
    private void CheckEnemyActive() {
        if (PlayManager.Instance.EnemyList != null) {
            for (int i = 0; i < PlayManager.Instance.EnemyList.Count; i++) {
                var eachEnemy = PlayManager.Instance.EnemyList[i];
                if (eachEnemy == null || !eachEnemy.gameObject.activeInHierarchy)
                    continue;

                if(eachEnemy.CanWakeUp(m_mapTransform.position.y))
                    eachEnemy.WakeUp();
            }
        }
    }

    public void DoActionEnemyDestroyAll() {
        if (PlayManager.Instance.EnemyList != null) {
            // Backwards, because Die removes the enemy from this list.
            for (int i = PlayManager.Instance.EnemyList.Count - 1; i >= 0; i--) {
                var eachEnemy = PlayManager.Instance.EnemyList[i];
                // The current boss of the stage scene is spared.
                if(eachEnemy != null && eachEnemy != PlayManager.Instance.curStageScene.curBossCtr )
                    eachEnemy.Die();
                
            }
        }
    }

    /// <summary>
    /// Can be run from the inspector context menu to rerun Init and so re-place the background.
    /// </summary>
    [ContextMenu("RepositionBG")]
    public virtual void RepositionBG() {

        Init();
    }


    /// <summary>
    /// Resume clears the stop flag even when scrolling had already finished. Update's else branch
    /// then snaps the map by zero and sets the flag again on the next frame.
    /// </summary>
    private void OnEventResumeEnemy(BaseEvent<E_GAME_EVENT> evt) {
        m_isEnemyActivePaused = false;
        m_isMapStopScrolling = false;

    }
    /// <summary>
    /// Also bound to SHOW_GAME_OVER, so game over freezes the map and enemy wake-ups the same way a
    /// pause does.
    /// </summary>
    private void OnEventPauseEnemy(BaseEvent<E_GAME_EVENT> evt) {
        m_isEnemyActivePaused = true;
        m_isMapStopScrolling = true;
    }
}
