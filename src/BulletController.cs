/*
 * Moves a pooled bullet, detects its hits and hands it back to the pool. Set configures its side,
 * tag, power, speed and rotation, adds a trigger collider and a gravity-free Rigidbody when they
 * are missing, and subscribes to DESTORY_BULLET. Shoot reparents the bullet, plays a scale pop and
 * starts movement. Update moves it each frame and returns it once it leaves the play area. Hits
 * and the DESTORY_BULLET event go through Explosion, which spawns an effect and then calls Return
 * to unsubscribe, disable the collider and pool the object.
 */
using UnityEngine;

using CommonFramework;


/// <summary>
/// 弾
/// </summary>
public class BulletController : ObjectPoolCtrl {
	[SerializeField]
	private E_BULLET_DIRECTION	m_direction;
	/// <summary>
	/// Chooses how Update moves the bullet: along its own rotation, toward targetPosObject, or
	/// toward targetPos.
	/// </summary>
	public E_BULLET_TARGETTYPE	eTargetType = E_BULLET_TARGETTYPE.Direction;

	[SerializeField]
	private float m_speed = 0.5f;
	[SerializeField]
	private float m_addRotate = 0f;

	[SerializeField]
	private bool m_ignoreRotation = false;

	private BoxCollider2D m_boxCollider2D = null;
	private Rigidbody2D  m_rigidbody2D   = null;
	private Transform   m_transform      = null;
	private SpriteRenderer m_renderer    = null;

	[SerializeField]
	private bool m_isRunning = false;
	public GameObject targetPosObject = null;
	public Vector3 		targetPos = Vector3.zero;

	/// <summary>
	/// Per-frame offset in local space; Set leaves it at (0, speed), so the z rotation alone
	/// decides the world direction.
	/// </summary>
	public Vector3		m_moveTranslate;
	private float		m_viewAngleZ;
	private float		m_angleZ;

	public Vector3		vecScaleOrg = Vector3.one;

	private void Awake()
	{
		// Captured before Shoot ever tweens the scale, so every shot settles back to the prefab's
		// scale.
		vecScaleOrg = transform.localScale;
	}

	public int BulletPower {
		get; private set;
	}

	public bool IsEnemy {
		get; private set;
	}

	//---------------------------------------------------------------------
	// Public method.
	//---------------------------------------------------------------------
	public void Set(bool isEnemy, E_BULLET_DIRECTION direction, int bulletPower, float inBulletSpeed = 0.5f, float inAddRot = 0f) {
		m_moveTranslate	= Vector3.zero;
		m_isRunning	= false;
		this.IsEnemy     = isEnemy;
		this.gameObject.tag = (IsEnemy == true) ? Definition.ENEMY_BULLET_TAG : Definition.PLAYER_BULLET_TAG;

		m_direction = direction;
		m_addRotate = inAddRot;
		m_speed = inBulletSpeed;

		this.m_transform = base.transform;
		this.m_renderer = GetComponentInChildren<SpriteRenderer>(true);

		this.BulletPower = bulletPower;

		SetTranslateSpeedAndRotate(IsEnemy);
		base.transform.eulerAngles = new Vector3(0f, 0f, this.m_angleZ);
		// The sprite child gets its own world angle m_viewAngleZ after the body is rotated, unless
		// m_ignoreRotation leaves it turning with the body.
		if(this.m_renderer != null && m_ignoreRotation == false) {
			this.m_renderer.gameObject.transform.eulerAngles = new Vector3(0f, 0f, this.m_viewAngleZ);
		}

		m_boxCollider2D = this.gameObject.GetComponent<BoxCollider2D>();
		if(m_boxCollider2D == null) {
			m_boxCollider2D = this.gameObject.AddComponent<BoxCollider2D>();
			m_boxCollider2D.isTrigger	= true;
			m_boxCollider2D.size = new Vector2(0.1f, 0.1f);
		} else {
			// An existing collider is re-enabled because Return disables it when the bullet goes
			// back to the pool.
			m_boxCollider2D.enabled = true;
		}

		m_rigidbody2D = this.gameObject.GetComponent<Rigidbody2D>();
		if(m_rigidbody2D == null) {
			m_rigidbody2D = this.gameObject.AddComponent<Rigidbody2D>();

			// 重力を無効にする
			m_rigidbody2D.gravityScale = 0.0f;
			m_rigidbody2D.mass         = 0.0f;
		}

		// ボスが倒されたときに「弾が消えた」イベントを受け取る
		ClassSingleton<EventManager>.Instance.AddEventListener(E_GAME_EVENT.DESTORY_BULLET, OnDestoryBullet);
	}

	public void SetMoveTranslate(Vector3 inVec) {
		m_moveTranslate	= inVec;
	}

	//---------------------------------------------------------------------
	// Private method.
	//---------------------------------------------------------------------
	private void Return() {
		if(this == null || this.gameObject == null) {
			return;
		}

		// EventManagerからリスナーを解除
		ClassSingleton<EventManager>.Instance.DelEventListener(E_GAME_EVENT.DESTORY_BULLET, OnDestoryBullet);

		m_boxCollider2D.enabled = false;
		this.m_isRunning = false;
		// Unsubscribing keeps pooled bullets from reacting to DESTORY_BULLET, and the disabled
		// collider stops triggers until the next Set.
		base.ReturnObjectPool();
	}

	//---------------------------------------------------------------------
	// MonoBehaviour method.
	//---------------------------------------------------------------------
	private void Update() {
		if(this.m_isRunning == false || PlayManager.Instance.EnableGamePlaying == false) {
			return;
		}
		// Returned without an explosion when x leaves -3..3, y leaves -6..6, or the sprite is seen
		// by no camera.
		if (this.m_transform.position.x < -3f || this.m_transform.position.x > 3f || this.m_transform.position.y < -6 || this.m_transform.position.y > 6.0 || this.m_renderer.isVisible == false) {
			Return();
			return;
		}

		if (this.eTargetType == E_BULLET_TARGETTYPE.Direction)
		{
			// Moves per frame rather than per second, e.g. speed 0.5 covers 0.5 units each frame
			// along local up.
			this.m_transform.Translate(this.m_moveTranslate);
		}
		else if (this.eTargetType == E_BULLET_TARGETTYPE.PlayerObject && targetPosObject != null)
		{
			Vector3 lVectr = targetPosObject.transform.position;
			// Homing steps at most Time.smoothDeltaTime per frame, about 1 unit per second,
			// re-reading the target's position every frame.
			this.transform.position = Vector3.MoveTowards(this.transform.position, lVectr, Time.smoothDeltaTime);
		}
		else if (this.eTargetType == E_BULLET_TARGETTYPE.Position)
		{
			Vector3 lVectr = targetPos;
			this.transform.position = Vector3.MoveTowards(this.transform.position, lVectr, Time.smoothDeltaTime);
		}
	}

	private void Update_2()
	{
		if (m_isRunning == false || PlayManager.Instance.EnableGamePlaying == false)
		{
			return;
		}

		if (this.m_transform.position.x < -3f || this.m_transform.position.x > 3f || this.m_transform.position.y < -6 || this.m_transform.position.y > 6.0 || this.m_renderer.isVisible == false)
		{
			Return();
			return;
		}

		this.m_transform.Translate(this.m_moveTranslate);
	}

	public void Shoot() {
		m_isRunning	= true;

		// ゲームプレイLayerの下位階層に配置する
		Transform parent = null;
		if(PlayManager.Instance != null && PlayManager.Instance.curGamePlayParent != null) {
			parent = PlayManager.Instance.curGamePlayParent.bulletParent;
		}
		base.transform.SetParent(parent);

		//	初期サイズにならす
		float lDuration	= 0.2f;
		
		Vector3	lVecEnd	= this.vecScaleOrg;
		Vector3	lVecStart	= lVecEnd * 1.5f;
		transform.localScale	= lVecStart;

		// Starts at 1.5x the original scale (1 becomes 1.5), eases back over 0.2 s, and 0.25 s
		// later sets the original exactly unless the bullet has been destroyed.
		iTween.ScaleTo(this.gameObject, iTween.Hash("scale", lVecEnd, "time", lDuration, "easetype", iTween.EaseType.easeOutBack));
		//  一定遅延させた処理
		TKInGameTimer.Delay(lDuration + 0.05f, delegate () {
			if (this == null || this.gameObject == null ) {
				return;
			}

			transform.localScale = lVecEnd;
		});
	}

	private void SetTranslateSpeedAndRotate(bool isEnemy) {
		switch(m_direction) {
		case E_BULLET_DIRECTION.N:
			m_moveTranslate.y = m_speed;
			m_viewAngleZ = 0f;
			m_angleZ = 0f;
			break;
		case E_BULLET_DIRECTION.NW:
			m_moveTranslate.x = -m_speed;
			m_moveTranslate.y = m_speed;
			m_viewAngleZ = 45f;
			m_angleZ = 225f;
			break;
		case E_BULLET_DIRECTION.W:
			m_moveTranslate.x = -m_speed;
			m_viewAngleZ = 90f;
			m_angleZ = 270f;
			break;
		case E_BULLET_DIRECTION.SW:
			m_moveTranslate.x = -m_speed;
			m_moveTranslate.y = -m_speed;
			m_viewAngleZ = 135f;
			m_angleZ = 315f;
			break;
		case E_BULLET_DIRECTION.S:
			m_moveTranslate.y = -m_speed;
			m_viewAngleZ = 180f;
			m_angleZ = 180f;
			break;
		case E_BULLET_DIRECTION.SE:
			m_moveTranslate.x = m_speed;
			m_moveTranslate.y = -m_speed;
			m_viewAngleZ = -135f;
			m_angleZ = 45f;
			break;
		case E_BULLET_DIRECTION.E:
			m_moveTranslate.x = m_speed;
			m_viewAngleZ = -90f;
			m_angleZ = 90f;
			break;
		case E_BULLET_DIRECTION.NE:
			m_moveTranslate.x = m_speed;
			m_moveTranslate.y = m_speed;
			m_viewAngleZ = -45f;
			m_angleZ = 135f;
			break;
		}
		// Enemy bullets mirror the sprite angle and point the body at 180, e.g. W gives view 90
		// and body 180 instead of 270; adding m_addRotate of 30 then gives 210.
		if(isEnemy == true) {
			this.m_viewAngleZ = 180f - this.m_viewAngleZ;
			this.m_angleZ = 180f;
		}

		// The per-direction x and y set above are replaced, and since Translate works in local
		// space, m_angleZ alone sets the direction.
		m_moveTranslate.x	= 0f;
		m_moveTranslate.y	= m_speed;

		this.m_angleZ += m_addRotate;
	}

	private void Explosion(Transform targetTransform) {
		if(this == null || this.gameObject == null) {
			return;
		}

		// 爆発エフェクトの生成
		GameObject explosionObj = PlayManager.Instance.CreateBulltExplosion(this.m_transform);
		if(explosionObj == null) {
			Return();
			return;
		}

		// Without an EffectController the spawned object is not played, but the bullet is still
		// returned.
		EffectController explosionCtr = explosionObj.GetComponent<EffectController>();
		if(explosionCtr != null) {
			// ゲームプレイLayerの下位階層にエフェクト配置する
			Transform parent = targetTransform;
			if(PlayManager.Instance != null && PlayManager.Instance.curGamePlayParent != null) {
				parent = PlayManager.Instance.curGamePlayParent.fxParent;
			}

			if(parent != null) {
				explosionObj.transform.SetParent(parent);
				explosionObj.transform.localScale = Vector3.one;
				if(targetTransform != null) {
					explosionObj.transform.position = targetTransform.position;
				} else {
					explosionObj.transform.position = this.transform.position;
				}
			}

			// 爆発実行
			explosionCtr.Play();
		}

		// 弾を元の位置に戻す
		Return();        
	}
	//---------------------------------------------------------------------
	// MonoBehaviour method.
	//---------------------------------------------------------------------
	public void OnTriggerEnter2D(Collider2D other) {
		// 当たった対象が敵機は、敵弾にしか当たらない
		if(this.IsEnemy == true && other.gameObject.tag.Equals(Definition.PLAYER_TAG) == true) {
			PlayerController playerCtr = other.gameObject.GetComponent<PlayerController>();
			// An enemy bullet that hits a player who cannot be attacked is simply returned.
			// BulletPower stays readable after Explosion's Return because only Set changes it.
			if(playerCtr.EnableAttacked == true) {
				// 爆発実行
				Explosion(other.gameObject.transform);

				playerCtr.OnAttacked(this.BulletPower);
			} else {
				Return();
			}
		}

		// 当たった対象が自機は、自機弾にしか当たらない
		if(this.IsEnemy == false && other.gameObject.tag.Equals(Definition.ENEMY_TAG) == true) {
			IEnemyController enemyCtr = other.gameObject.GetComponent<IEnemyController>();
			// Player bullets need an enemy that has woken up and accepts hits; the explosion
			// appears at the bullet's own position.
			if(enemyCtr.HasWokenUp == true && enemyCtr.EnableAttacked == true) {
				// 爆発実行
				Explosion(null);

				enemyCtr.OnAttacked(this.BulletPower);
			} else {
				Return();
			}
		}
	}

	//---------------------------------------------------------------------
	// Event method.
	//---------------------------------------------------------------------
	private void OnDestoryBullet(BaseEvent<E_GAME_EVENT> evt) {
		Explosion(null);
	}
}
