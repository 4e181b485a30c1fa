/*
 * A pickup that drifts along y while gameplay runs and disappears once it falls below the camera's
 * lower margin. When an object tagged as the player enters its trigger, it dispatches
 * CHANGE_WEAPON carrying its weapon type and then disappears.
 */
using CommonFramework;
using UnityEngine;

public class WeaponItemController : IObjectController {

	[SerializeField]
	private float m_moveDownSpeed = 0f;
	
	[SerializeField]
	private E_WEAPON_TYPE m_weaponType;

	private Transform m_transform;

	/// <summary>
	/// Never takes hits.
	/// </summary>
	override public bool EnableAttacked {
		get {return false;}
	}

	private void Start() {
		m_transform = transform;
		
		// Adds its own 0.5 by 1 trigger collider and a zero-gravity Rigidbody2D at Start, so 2D
		// trigger callbacks can reach it.
		var collider2D = gameObject.AddComponent<BoxCollider2D>();
		collider2D.isTrigger = true;
		collider2D.size = new Vector2(0.5f, 1f);
		var rigidbody = gameObject.AddComponent<Rigidbody2D>();
		rigidbody.gravityScale = 0f;
		rigidbody.mass = 0f;
	}

    private void Update() {
		if(!m_isRunning || !PlayManager.Instance.EnableGamePlaying)
			return;
        MoveDown();
    }

	override public void ResumePlay() {}
	override public void PausePlay() {}

	protected override void SetFire(bool isEnable) {}

	protected void MoveDown() {
		// The step is along positive y, so the item moves down only when the product is negative.
		// For example, m_moveDownSpeed -1 with EnemyMoveSpeed 2 moves it 2 units down per second,
		// and 0 keeps it still.
		m_transform.Translate(0, Time.deltaTime * PlayManager.Instance.EnemyMoveSpeed * m_moveDownSpeed, 0);
		
		// The threshold is 1.2 camera half-heights below world y 0, so orthographic size 5 gives y
		// < -6.
		if (m_transform.position.y < -Camera.main.orthographicSize * 1.2f ) {
            Disappear();
        }
	}

	public void OnTriggerEnter2D(Collider2D other) {
		if(other.gameObject.tag.Equals(Definition.PLAYER_TAG)) {
			var evt = new BaseEvent<E_GAME_EVENT>(E_GAME_EVENT.CHANGE_WEAPON);
			evt.SetData("weapon_type", m_weaponType);
			ClassSingleton<EventManager>.Instance.DispatchEvent(evt);
			Disappear();
		}
		else {
			return;
		}
	}
}
