/*
 * Fires bullets in a repeating coroutine. Init looks up the Bullet entry for m_bulletID in
 * BulletTbl and collects spawn points from the children of a "Pos" child. SetFireOnEnemy and
 * SetFireOnPlayer restart or stop the Fire loop. Each cycle of Fire shows the Start effects,
 * waits, aims and spawns bulletFireCount bullets, then waits m_intervalFire. Fire uses m_bullet
 * without a null check, so Init must have found the bullet before firing starts.
 */
using CommonFramework;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FireController : MonoBehaviour
{
    [Header("--- InitParams")]
    public E_BULLET_TARGETTYPE eTargetType;
    [SerializeField]
    private E_BULLET_DIRECTION m_direction;
    public ePosObjSelectType posObjSelecType;
    [SerializeField]
    private float m_addRotate;

    public int bulletFireCount = 1;
    public float bulletMoveSpeed = 0.2f;
    [SerializeField]
    private GameObject m_bulletPrefab;
    [SerializeField]
    private int m_bulletID;
    [SerializeField]
    private int m_bulletPower;

    public float bulletFireDelay = 0f;
    public float bulletStartDelay = 0f;
    [SerializeField]
    private float m_intervalFire = 0f;
    public Vector3 targetPos = Vector3.zero;
    public GameObject targetPosObject;

    /// <summary>
    /// Set by Init from BulletTbl and read by both fire loops.
    /// </summary>
    private Bullet m_bullet;

    /// <summary>
    /// Selects which FxInfo group DoShowFx shows; Fire uses Start once per cycle and Fire once per
    /// bullet.
    /// </summary>
    public enum eActionType
    {
        None = 0,
        New,
        Ready,
        Start,
        Fire,
        HIt,
    }
    /// <summary>
    /// With None, curPosObj is left as it is, so a preset spawn point is still used; otherwise
    /// bullets appear at this transform.
    /// </summary>
    public enum ePosObjSelectType
    {
        None = 0,
        Order,
        Random,
    }

    [Header("--- Info")]
    public eActionType curActionType = eActionType.New;

    public List<BulletController> curBulletCtrList = new List<BulletController>();

    public List<GameObject> posObjList = new List<GameObject>();
    public GameObject curPosObj;
    public Action onFireStartListener;
    public Action onFireFinishListener;

    /// <summary>
    /// A named group of effect objects shown together for one action type; only the first group
    /// with a matching type is ever used.
    /// </summary>
    public class FxInfo
    {
        public string name;
        public eActionType actionType;
        public List<GameObject> fxObjList = new List<GameObject>();
    }

    public List<FxInfo> fxInfoList = new List<FxInfo>();
    public FxInfo curfxInfo;

    #region - Public realted functions -
    public void Init()
    {
        if (BulletTbl.Instance != null)
        {
            m_bullet = BulletTbl.Instance.Get(m_bulletID);
        }
        if (m_bullet == null)
        {
            Debugger.Error("[FireController] Bullet Not found[{0}]", m_bulletID);
            return;
        }
        // A power of zero or less in the inspector means the table's Damage value is used.
        if(m_bulletPower <= 0) m_bulletPower = m_bullet.Damage;
        //
        var tmpPosParent = transform.Find("Pos");
        if (tmpPosParent != null)
        {
            // When a "Pos" child exists, the inspector list is replaced. Child order becomes the
            // order that Order mode cycles through.
            posObjList = new List<GameObject>();
            for (int i = 0; i < tmpPosParent.childCount; i++)
            {
                Transform tPosTr = tmpPosParent.GetChild(i);
                if (tPosTr != null) { posObjList.Add(tPosTr.gameObject); }
            }
        }
    }

    public void SetFireOnEnemy(bool isRunnable, float intervalFire = -1f)
    {
        // -1f is the "keep current" marker. It is an exact float literal, so the equality test is
        // reliable.
        if (intervalFire != -1f) { m_intervalFire = intervalFire; }
        SetFire(isRunnable, true);
    }

    public void SetFireOnPlayer(bool isRunnable)
    {
        SetFire(isRunnable, false);
    }

    private void SetFire(bool isRunnable, bool isEnemy)
    {
        if (isRunnable)
        {
            // StopAllCoroutines stops every coroutine on this component, so at most one Fire loop
            // runs. A second true call restarts the loop from its start delay.
            StopAllCoroutines();
            StartCoroutine(Fire(isEnemy));
        }
        else
        {
            StopAllCoroutines();
        }
    }

    protected virtual IEnumerator Fire(bool isEnemy)
    {
        while (true)
        {
            DoShowFx(eActionType.Start, null);

            yield return new WaitForSeconds(bulletStartDelay);

            // While play is disabled, the loop waits one frame and starts over. The Start effects
            // and bulletStartDelay therefore repeat on every retry.
            if (PlayManager.Instance.EnableGamePlaying == false)
            {
                yield return null;
                continue;
            }
            
            Vector3 lVecMove = Vector3.zero;
            if(eTargetType == E_BULLET_TARGETTYPE.PlayerObject)
            {
                Vector3 tPosObj = this.transform.position;
                Vector3 tPosPlayer = PlayManager.Instance.curStageScene.m_playerController.transform.position;
                // MoveTowards gives a point at most bulletMoveSpeed from this object toward the
                // player. Subtracting the origin leaves a step vector. For example, at (0,0,0)
                // with the player at (0,-5,0) and speed 0.2, the step is (0,-0.2,0).
                lVecMove = Vector3.MoveTowards(tPosObj, tPosPlayer, bulletMoveSpeed);
                lVecMove -= tPosObj;
            }

            // Without a per-bullet delay, the start listener fires once per volley. With a delay,
            // it fires once per bullet further down instead.
            if(bulletFireDelay <= 0 && onFireStartListener != null) { onFireStartListener(); }

            for (int i = 0; i < bulletFireCount; i++)
            {
                GameObject bulletGO = ResourceManager.Instance.GetResource<GameObject>(m_bullet.ResourcePath, m_bullet.ResourceName);
                if (bulletGO == null)
                {
                    Debug.LogError("(E> bulletGO == null : " + m_bullet.ResourcePath + ", " + m_bullet.ResourceName);
                    // A missing resource skips this bullet but still uses up one of the
                    // bulletFireCount slots.
                    continue;
                }

                bulletGO.SetActive(true);

                BulletController bullet = bulletGO.GetComponent<BulletController>();
                // The bullet is always set to Direction, whatever this controller's eTargetType
                // is; its heading arrives through SetMoveTranslate.
                bullet.eTargetType = E_BULLET_TARGETTYPE.Direction; // follow directions
                bullet.Set(isEnemy, m_direction, m_bulletPower, bulletMoveSpeed, m_addRotate);

                if (eTargetType == E_BULLET_TARGETTYPE.PlayerObject)
                {
                    bullet.SetMoveTranslate(-lVecMove);
                }
                else if(eTargetType == E_BULLET_TARGETTYPE.Rot360)
                {
                    // Bullets are spread evenly around a circle, starting one step past zero. With
                    // 4 bullets and m_addRotate 0, the angles are 90, 180, 270 and 360 degrees. At
                    // speed 0.2, the first bullet moves (0, 0.2).
                    int tRotateNum = (i + 1);
                    float tRotateTerm = 360f / bulletFireCount;
                    float mathDegToRad = Mathf.Deg2Rad;
                    float realMoveSpeed = bulletMoveSpeed;
                    lVecMove.y = Mathf.Sin(mathDegToRad * (tRotateTerm * tRotateNum + m_addRotate)) * realMoveSpeed;
                    lVecMove.x = Mathf.Cos(mathDegToRad * (tRotateTerm * tRotateNum + m_addRotate)) * realMoveSpeed;

                    bullet.SetMoveTranslate(lVecMove);
                }

                // The bullet is moved to the scene root and then placed at this controller's world
                // position, unless a spawn point below overrides it.
                bulletGO.transform.SetParent(null);
                bulletGO.transform.position = this.transform.position;
                if (posObjList != null && posObjList.Count > 0)
                {
                    if (posObjSelecType == ePosObjSelectType.Order)
                    {
                        if (curPosObj == null) { curPosObj = posObjList[0]; }
                        else
                        {
                            // IndexOf returns -1 when curPosObj is not in the list, so the next
                            // index becomes 0 and the cycle restarts at the first point.
                            int tIdx = posObjList.IndexOf(curPosObj);
                            tIdx += 1;
                            if(tIdx >= posObjList.Count)
                            {
                                tIdx = 0;
                            }
                            curPosObj = posObjList[tIdx];
                        }
                    }
                    else if(posObjSelecType == ePosObjSelectType.Random)
                    {
                        // Random.Range with ints excludes the maximum, so every index it returns
                        // is valid.
                        var tRandomVal = UnityEngine.Random.Range(0, posObjList.Count);
                        curPosObj = posObjList[tRandomVal];
                    }

                    if (curPosObj != null)
                    {
                        bulletGO.transform.position = curPosObj.transform.position;
                    }
                }
                bullet.Shoot();


                curBulletCtrList.Add(bullet);
                DoShowFx(eActionType.Fire, null);

                if(bulletFireDelay > 0)
                {
                    if (onFireStartListener != null) { onFireStartListener(); }
                    // The per-bullet delay spaces the bullets of one volley apart in time.
                    yield return new WaitForSeconds(bulletFireDelay);
                }
            }
            // The interval comes after the volley, and the finish listener runs only after that
            // wait.
            yield return new WaitForSeconds(m_intervalFire);

            if (onFireFinishListener != null) { onFireFinishListener(); }
        }
    }
    #endregion

    #region - PRIVATE FUNCTIONS --------
    /// <summary>
    /// A simpler loop: it waits the interval first, then fires a single bullet per cycle aligned to
    /// this transform via ResetTransform.
    /// </summary>
    protected virtual IEnumerator Fire_2(bool isEnemy)
    {
        while (true)
        {
            yield return new WaitForSeconds(m_intervalFire);

            if (PlayManager.Instance.EnableGamePlaying == false)
            {
                yield return null;
                continue;
            }

            GameObject bulletGO = ResourceManager.Instance.GetResource<GameObject>(m_bullet.ResourcePath, m_bullet.ResourceName);
            if (bulletGO == null)
            {
                Debug.LogError("(E> bulletGO == null : " + m_bullet.ResourcePath + ", " + m_bullet.ResourceName);
                continue;
            }
            FrameworkDefinition.ResetTransform(bulletGO.transform, transform);

            bulletGO.SetActive(true);

            BulletController bullet = bulletGO.GetComponent<BulletController>();
            bullet.Set(isEnemy, m_direction, m_bulletPower, m_addRotate, 0);
            bulletGO.transform.SetParent(null);
            bullet.Shoot();
        }
    }

    public void DoShowFx(eActionType inActionType, Action inOnFinish = null)
    {
        if (fxInfoList == null || fxInfoList.Count == 0) return;
        // The group is hidden first, so showing it again restarts effects that are still active.
        DoHideFx(inActionType);

        FxInfo tFxInfo = fxInfoList.Find(x => x.actionType == inActionType);
        if (tFxInfo == null) return;

        List<GameObject> tFxObjList = tFxInfo.fxObjList;
        tFxObjList.ForEach(fFX =>
        {
            if (fFX == null) return;

            fFX.SetActive(true);
            TKEffectController.DoFxFinishDuration(fFX, 0f, () =>
            {
                fFX.SetActive(false);

                // The callback runs once for each effect object in the group, not once per group.
                if(inOnFinish != null) { inOnFinish(); }
            });
        }
        );
    }

    public void DoHideFx(eActionType inActionType)
    {
        if (fxInfoList == null || fxInfoList.Count == 0) return;

        FxInfo tFxInfo = fxInfoList.Find(x => x.actionType == inActionType);
        if (tFxInfo == null) return;

        List<GameObject> tFxObjList = tFxInfo.fxObjList;
        tFxObjList.ForEach(fFX => 
        {
            if (fFX == null) return;

            fFX.SetActive(false);
        }
        );
    }
    #endregion ---------
}
