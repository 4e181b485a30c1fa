/*
 * Drives the player ship: each frame of a touch or mouse drag moves it by the drag delta, clamped
 * to the camera, and its weapon controllers keep firing the selected weapon type. A hit lowers the
 * shared life count in SystemManager and dispatches attacked and, at zero, dead events. Weapon
 * items reach it through the CHANGE_WEAPON event, which swaps the weapon, restarts firing and
 * plays change effects. Input is ignored unless both m_isRunning and PlayManager's gameplay flag
 * are set.
 */
using CommonFramework;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class PlayerController : IObjectController {

	[SerializeField]
	private float m_velocity = 1f;

	[SerializeField]
	private List<PlayerWeaponController> m_weaponControllerList;

	[SerializeField]
	private E_WEAPON_TYPE m_weaponType;

	[SerializeField]
	private List<GameObject> m_effectPrefabs;

	[SerializeField]
	private bool m_noAttacked = false;

	/// <summary>
	/// Can be hit only while running and while gameplay is enabled.
	/// </summary>
	override public bool EnableAttacked {
		get {return m_isRunning && PlayManager.Instance.EnableGamePlaying ; }
	}

	bool m_mouseDown;
	/// <summary>
	/// Last world point of the current drag; each move is the difference from it, after which it is
	/// updated.
	/// </summary>
	Vector3 m_touchPos = Vector3.zero;

	/// <summary>
	/// The type the controllers were last started with. Update compares it with m_weaponType to
	/// restart firing after a change.
	/// </summary>
	private E_WEAPON_TYPE m_currentWeaponType;

	/// <summary>
	/// Enabling passes the selected type to every weapon controller, and each one fires only if
	/// that type matches its own. Disabling stops all of them regardless of type and leaves
	/// m_currentWeaponType unchanged.
	/// </summary>
	protected override void SetFire(bool isEnable) {
		

		if(isEnable) {
			for (int i = 0; i < m_weaponControllerList.Count; i++)
			{
				m_weaponControllerList[i].StartFire(m_weaponType);
			}

			m_currentWeaponType = m_weaponType;

		} else {

			for (int i = 0; i < m_weaponControllerList.Count; i++)
			{
				m_weaponControllerList[i].StopFire();
			}
		}
	}
	
	void Awake() {
        Init();
    }

	// 플레이어의 무기 타입 (SystemManager에 저장되어 있다가 불러온다(캐릭터 별로 다를 수 있으니그를 대비해서)
	public void SetWeaponType( E_WEAPON_TYPE inType ) {
		m_weaponType = inType;

		SystemManager.Instance.curPlayerWeaponType = inType;
	}

    /// <summary>
    /// Stops any running move coroutine, so only the newest drag delta is applied.
    /// </summary>
    private void MoveToTarget(Vector3 deltaPos) {
        StopAllCoroutines();
        StartCoroutine(DoMoveToTarget(deltaPos));
    }
    /// <summary>
    /// Applies the whole move at once: the target is position + delta * playerCtrTouchDeltaMulity,
    /// with z forced to 0 and then clamped to the camera bounds. A delta of (0.5,0,0) with
    /// multiplier 2 moves the ship 1 unit right.
    /// </summary>
    private IEnumerator DoMoveToTarget(Vector3 deltaPos) {
        var startPos = transform.position;
        var targetPos = startPos + deltaPos * SystemManager.Instance.playerCtrTouchDeltaMulity;
        targetPos.z = 0f;


        transform.position = CameraUtility.ClampInCameraBounds(targetPos);
        yield break;
    }

    /// <summary>
    /// Variant that eases toward the target with Lerp over length / playerCtrMoveSpeed seconds; a
    /// length of 2 at speed 4 takes 0.5 s. MoveToTarget starts the instant version instead.
    /// </summary>
    private IEnumerator DoMoveToTarget_2(Vector3 deltaPos) {
        var startPos = transform.position;

         deltaPos *= SystemManager.Instance.playerCtrTouchDeltaMulity;

        var length = deltaPos.magnitude;
        var elapsedTime = 0f;

        var totalTime = length / SystemManager.Instance.playerCtrMoveSpeed;
        var ratio = 0f;
        Vector3 nextPos = Vector3.zero;
        while (ratio < 1f) {
            elapsedTime += Time.deltaTime;
            ratio = elapsedTime / totalTime;

            nextPos = Vector3.Lerp(startPos, startPos + deltaPos, ratio);
            nextPos.z = 0f;
            transform.position = CameraUtility.ClampInCameraBounds(nextPos);
            yield return null;
        }

        // Sets the end point once more at a ratio of exactly 1 after the loop exits.
        nextPos = Vector3.Lerp(startPos, startPos + deltaPos, 1f);
        nextPos.z = 0f;
        transform.position = CameraUtility.ClampInCameraBounds(nextPos);
        yield break;
    }


    private void Update() {
        // 이동 
        if (m_isRunning == false || PlayManager.Instance.EnableGamePlaying == false)
            return;


        /// 무기 변경에 따라서자동으로 변경 
        if(m_currentWeaponType != m_weaponType) {
            // Runs after SetWeaponType changes the selection, so the matching controller group
            // starts firing.
            SetFire(true);
        }

        // Touch takes precedence over the mouse: whenever a touch exists, the method returns
        // before mouse handling. Only the first touch is tracked; Began records the start point
        // and Moved moves by the difference since the last point.
        if (Input.touchCount > 0) {

            if (Input.GetTouch(0).phase == TouchPhase.Began) {
                Vector2 touchPosition = Input.GetTouch(0).position;
                m_touchPos = Camera.main.ScreenToWorldPoint(new Vector3(touchPosition.x, touchPosition.y, Camera.main.nearClipPlane));
            }

            if (Input.GetTouch(0).phase == TouchPhase.Moved) {
                Vector2 touchPosition = Input.GetTouch(0).position;
                Vector3 newTouchPos = Camera.main.ScreenToWorldPoint(new Vector3(touchPosition.x, touchPosition.y, Camera.main.nearClipPlane));
                Vector3 deltaPos = newTouchPos - m_touchPos;
                m_touchPos = newTouchPos;
                MoveToTarget(deltaPos);
            }
            return;
        }

        // 클릭할경우 위치값 받기.
        if(Input.GetMouseButtonDown(0)) {
            m_mouseDown = true;
            m_touchPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.nearClipPlane));
        }

        if (m_mouseDown && Input.GetMouseButton(0)) {
            Vector3 newTouchPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.nearClipPlane));
            Vector3 deltaPos = newTouchPos - m_touchPos;
            m_touchPos = newTouchPos;
            MoveToTarget(deltaPos);
        }

        if (Input.GetMouseButtonUp(0)) {
            m_mouseDown = false;
        }
    }

    override public void ResumePlay() {

        SetFire(true);

    }

    override public void PausePlay() {

        SetFire(false);

    }



	/// <summary>
	/// Listens for CHANGE_WEAPON only while enabled. It sets m_velocity to 7 regardless of the
	/// inspector value and re-initialises every weapon controller, which re-collects their fire
	/// controllers.
	/// </summary>
	protected override void OnEnable(){
		base.OnEnable();
		ClassSingleton<EventManager>.Instance.AddEventListener(E_GAME_EVENT.CHANGE_WEAPON, OnEventChangeWeapon);
		
		m_velocity = 7f;

		m_weaponControllerList.ForEach( e=>e.Init() );
    }

	protected override void OnDisable(){
		base.OnDisable();
		ClassSingleton<EventManager>.Instance.DelEventListener(E_GAME_EVENT.CHANGE_WEAPON, OnEventChangeWeapon);
	}

	/// <summary>
	/// Ignored once lives are at 0 or below, and damage under 1 counts as 1. Example: 3 lives and
	/// damage 0 leave 2 lives and dispatch PLAYER_ATTACKED. At 1 life, damage 2 leaves -1 and also
	/// dispatches PLAYER_DEAD.
	/// </summary>
	public void OnAttacked(int inDamage = 1) {
		
		if(SystemManager.Instance.playerCtrLifeCount <= 0) {
			return;
		}

		if( fxCtr != null ) {
            // The completion callback hides the "Attacked" effect again.
            fxCtr.DoShowEffect("Attacked", 1f, () => {
				fxCtr.DoHideEffect ("Attacked");
			} );
		}

		if (DontDestroyGameObjectSingleton<SoundManager>.Instance != null) {
            DontDestroyGameObjectSingleton<SoundManager>.Instance.PlaySFX(E_SOUND_NAME.SFX_Player_Hit);
        }

		if( inDamage <= 0) {
			inDamage = 1;
        }

		SystemManager.Instance.playerCtrLifeCount -= inDamage;

        ClassSingleton<EventManager>.Instance.DispatchEvent(E_GAME_EVENT.PLAYER_ATTACKED);

		if(SystemManager.Instance.playerCtrLifeCount <= 0) {
			ClassSingleton<EventManager>.Instance.DispatchEvent(E_GAME_EVENT.PLAYER_DEAD);
			return;
		}
    }


    protected void OnEventChangeWeapon(BaseEvent<E_GAME_EVENT> evt) {

		// Passes WEAPON_TYPE_A as the fallback for when the event carries no "weapon_type".
		var weaponType = evt.GetDataToType<E_WEAPON_TYPE>("weapon_type", E_WEAPON_TYPE.WEAPON_TYPE_A );
        SetWeaponType( weaponType );
		SetFire(true);

        // The effect prefab is chosen by the weapon enum's integer value, so m_effectPrefabs must
        // follow E_WEAPON_TYPE's order and have an entry for every type that can arrive.
        GameObject targetEffectObj = FrameworkDefinition.Instantiate(m_effectPrefabs[(int)m_weaponType]);
		targetEffectObj.transform.ResetTransform(this.transform);

		var effectCtr = targetEffectObj.GetComponent<EffectController>();
		effectCtr.Play();

        if (SoundManager.Instance != null) {
            SoundManager.Instance.PlaySFX(E_SOUND_NAME.SFX_Player_Itemchange);
        }

        // Each object listed under "WeaponChange" is cloned under the player, activated and handed
        // to TKEffectController.DoFxRemove.
        if ( fxCtr != null && fxCtr.effectObjectTable.ContainsKey ("WeaponChange") == true ) {
			var targetObj = fxCtr.effectObjectTable ["WeaponChange"];
			targetObj.effectObjectList.ForEach(x => {
				var targetFxObj = GameObject.Instantiate(x.gameObject, transform);

                if(targetFxObj != null) {
                    targetFxObj.gameObject.SetActive(true);

                    TKEffectController.DoFxRemove(targetFxObj); 
                }

                
            });
		}

	}

	/// <summary>
	/// Plays "DeadWaiting" and calls inOnFinish from its completion callback. When fxCtr is null,
	/// nothing runs, not even the callback.
	/// </summary>
	public void DoShowFxBoomWaiting(Action inOnFinish = null) {

        if (fxCtr == null)
            return;

        fxCtr.DoShowEffect("DeadWaiting", 0f, () => {
            if (inOnFinish != null) {
                inOnFinish();
            }
        });

    }

	/// <summary>
	/// Hides all effects and the ship's sprite before playing "Dead". The same null rule applies to
	/// inOnFinish.
	/// </summary>
	public void DoShowFxExplosion(Action inOnFinish = null) {

        if (fxCtr == null)
            return;

        fxCtr.DoHideEffectAll();

        var targetSpriteRenderer = GetComponent<SpriteRenderer>();
        if (targetSpriteRenderer != null)
            targetSpriteRenderer.enabled = false;

        // 효과 보여주지.. 
        fxCtr.DoShowEffect("Dead", 0f, () => {

            if (inOnFinish != null) {
                inOnFinish();
            }
        });
    }
}
