/*
 * The base for enemies. It handles health, camera-based wake-up, firing through child
 * FireControllers, optional downward movement, an item drop on death, and removal from
 * PlayManager. Init caches components and initializes each fire controller. It also adds a trigger
 * BoxCollider2D and a zero-gravity Rigidbody2D when they are missing. CanWakeUp is checked against
 * a position, and WakeUp then resets HP, makes the enemy runnable and reparents it under the play
 * area's enemy parent.
 */
using UnityEngine;
using CommonFramework;
using System.Linq;

public abstract class IEnemyController : IObjectController
{
    [SerializeField]
    public int m_hp;

    [SerializeField]
    protected FireController[] m_fireControllerList;

    [SerializeField]
    protected bool m_isMovingDown;

    [SerializeField]
    [Range(0f, 10f)]
    protected float m_moveDownSpeed = 1f;

    [SerializeField]
    protected E_ENEMY_APPEAR_TYPE m_enemyAppearType;

    [SerializeField]
    private GameObject m_itemPrefab;

    /// <summary>
    /// Reset from m_hp on every WakeUp.
    /// </summary>
    [SerializeField]
    public int m_currentHP = 0;

    protected Transform m_transform;
    protected SpriteRenderer m_spriteRenderer;
    protected Vector3 m_startPos;
    protected Animator m_animator;

    public override bool EnableAttacked
    {
        get { return m_isRunning && gameObject.activeInHierarchy; }
    }

    public bool HasWokenUp { get; protected set; }

    protected override void Init()
    {
        base.Init();
        m_transform = transform;
        m_startPos = m_transform.position;
        m_spriteRenderer = GetComponent<SpriteRenderer>();
        m_animator = GetComponent<Animator>();
        m_fireControllerList = GetComponentsInChildren<FireController>(true);
        // ToList copies the array so List.ForEach can run Init on each controller.
        m_fireControllerList.ToList().ForEach(e => { e.Init(); });

        // 충돌체크 관련.
        if (gameObject.GetComponent<BoxCollider2D>() == null)
        {
            BoxCollider2D col = gameObject.AddComponent<BoxCollider2D>();
            // A trigger collider, so hits are reported as trigger events rather than physical
            // collisions.
            col.isTrigger = true;
        }
        if (gameObject.GetComponent<Rigidbody2D>() == null)
        {
            Rigidbody2D rigidbody = gameObject.AddComponent<Rigidbody2D>();
            rigidbody.gravityScale = 0.0f;
            rigidbody.mass = 0.0f;
        }
    }

    protected override void SetFire(bool isEnable)
    {
        // Firing changes only while the enemy is both running and woken up, so calls before WakeUp
        // have no effect.
        if (m_isRunning && HasWokenUp && m_fireControllerList != null)
        {
            for(int i = 0; i < m_fireControllerList.Length; i++)
            {
                m_fireControllerList[i].SetFireOnEnemy(isEnable, -1f);
            }
        }
    }

    protected virtual void MoveDown()
    {
        if (m_isMovingDown)
        {
            // Each frame moves deltaTime × EnemyMoveSpeed × m_moveDownSpeed along local y.
            m_transform.Translate(0, Time.deltaTime * PlayManager.Instance.EnemyMoveSpeed * m_moveDownSpeed, 0);
            // With an orthographic size of 5, the enemy disappears once its world y drops below
            // -6.
            if (m_transform.position.y < -Camera.main.orthographicSize * 1.2f)
            {
                Disappear();
            }
        }
    }

    public virtual bool CanWakeUp(float posY)
    {
        if (!HasWokenUp)
        {
            float fPecent = 0f;

            switch (m_enemyAppearType)
            {
                case E_ENEMY_APPEAR_TYPE.CAMERA_AT_TOP: fPecent = 1.03f; break;
                case E_ENEMY_APPEAR_TYPE.CAMERA_AT_CENTER: fPecent = 0.03f; break;
                case E_ENEMY_APPEAR_TYPE.CAMERA_AT_BOTTOM: fPecent = -1.03f; break;
            }

            // Absolute y values are compared. For example, with startPos.y 12, size 5 and
            // CAMERA_AT_TOP (1.03), posY 7 gives 5 < 5.15, which is true, while posY 5 gives 7,
            // which is false. Appear types not listed keep a factor of 0.
            return Mathf.Abs(m_startPos.y) - Mathf.Abs(posY) < Camera.main.orthographicSize * fPecent;
        }
        return false;
    }

    public virtual void WakeUp()
    {
        m_currentHP = m_hp;
        SetRunnable(true);
        HasWokenUp = true;

        // Only the local x is kept across reparenting. SetParent keeps the world position, so y
        // and z come from the new parent's frame.
        Vector3 tTargetPos = m_transform.localPosition;
        Transform tSetParent = null;
        if (DontDestroyGameObjectSingleton<PlayManager>.Instance != null && DontDestroyGameObjectSingleton<PlayManager>.Instance.curGamePlayParent != null)
        {
            tSetParent = DontDestroyGameObjectSingleton<PlayManager>.Instance.curGamePlayParent.enemyParent;
        }
        m_transform.SetParent(tSetParent);
        Vector3 tVecLocalPos = m_transform.localPosition;
        tVecLocalPos.x = tTargetPos.x;
        m_transform.localPosition = tVecLocalPos;
    }

    public virtual void OnAttacked(int bulletPower)
    {
        // Damage is applied while HP is zero or more, and death needs HP strictly below zero. With
        // 10 HP, a power-10 hit leaves 0 and the enemy survives.
        if(m_currentHP < 0)
        {
            return;
        }

        m_currentHP -= bulletPower;
        if(m_currentHP < 0)
        {
            Die();
        }
    }

    #region - Die / Disappear / Reset -------
    public override void Die()
    {
        base.Die();

        DontDestroyGameObjectSingleton<PlayManager>.Instance.RemoveEnemy(this);
        if (m_itemPrefab != null)
        {
            // The item is placed at the enemy's transform, made runnable, and moved under
            // itemParent, or the scene root when there is none.
            GameObject itemGO = FrameworkDefinition.Instantiate(m_itemPrefab);
            FrameworkDefinition.ResetTransform(itemGO.transform, m_transform);

            WeaponItemController item = itemGO.GetComponent<WeaponItemController>();
            item.SetRunnable(true);
            Transform tSetParent = null;
            if(DontDestroyGameObjectSingleton<PlayManager>.Instance != null && DontDestroyGameObjectSingleton<PlayManager>.Instance.curGamePlayParent != null)
            {
                tSetParent = DontDestroyGameObjectSingleton<PlayManager>.Instance.curGamePlayParent.itemParent;
            }
            itemGO.transform.SetParent(tSetParent);
        }
    }

    protected override void Disappear()
    {
        base.Disappear();

        DontDestroyGameObjectSingleton<PlayManager>.Instance.RemoveEnemy(this);
    }
    #endregion ---/

    public override void ResumePlay()
    {
        // Resume and pause here only switch firing, which is still subject to the running and
        // wake-up checks in SetFire.
        SetFire(true);
    }

    public override void PausePlay()
    {
        SetFire(false);
    }
}
