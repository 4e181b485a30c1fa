/*
 * Groups effect GameObjects under string codes and shows, hides, places or destroys each group as
 * a unit. It also provides static helpers that work out how long an effect runs and call back when
 * that time is up. EffectControllerObjectStruct holds one group. TKEffectController keeps the
 * groups both in a serialized list and in a code-keyed dictionary that Awake fills from the list,
 * and the add and remove methods change both together. Showing a group with no fixed duration asks
 * DoFxFinishDuration for each part's length, which takes either the Animator path or the Animation
 * and ParticleSystem path and then hands the wait to TKInGameTimer.Delay.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One named effect group. The code is its key in TKEffectController's table, and every method here
/// skips null entries in the part list and returns early when the list is null or empty.
/// </summary>
[System.Serializable]
public class EffectControllerObjectStruct
{
    // Prefab PathName
    public string code;

    // 이펙트 파츠 리스트
    public List<GameObject> effectObjectList = new List<GameObject>();

    /// <summary>
    /// 이펙트 보여주기
    /// </summary>
    /// <param name="inDuration"></param>
    /// <param name="inOnFinish"></param>
    public void DoShow(float inDuration = 0f, Action inOnFinish = null)
    {
        if (this == null) return;
        if (effectObjectList == null || effectObjectList.Count == 0) return;

        {
            int lStackIndex = 0;
            // Counts only non-null parts, because the completion callback below is registered once
            // per non-null part; with three parts of which one is null, lStackMax is 2 and
            // inOnFinish fires when the second callback arrives.
            int lStackMax = effectObjectList.FindAll(x => x != null).Count;
            for (int i = 0; i < effectObjectList.Count; i++)
            {
                GameObject lEffectObject = effectObjectList[i];
                if (lEffectObject != null)
                {
                    {
                        // 액티브
                        lEffectObject.SetActive(true);
                        // 파티클 액션, 애니메이션 액션
                        if (inDuration <= 0)
                        {
                            // With no fixed duration each part's own length is measured and waited
                            // on, and the counter shared by these closures makes inOnFinish run
                            // once, after the last part reports.
                            TKEffectController.DoFxFinishDuration(lEffectObject, 0f, () =>
                            {
                                lStackIndex++;
                                if (lStackIndex >= lStackMax)
                                {
                                    if (inOnFinish != null) inOnFinish();
                                }
                            });
                        }
                    }
                }
            }
        }

        // With a positive duration the parts are not measured at all; a single timer of that
        // length calls inOnFinish, however many parts there are.
        if (inDuration > 0)
        {
            TKInGameTimer.Delay(inDuration, inOnFinish);
        }
    }

    /// <summary>
    /// 이펙트 감추기
    /// </summary>
    public void DoHide()
    {
        if (this == null) return;
        if (effectObjectList == null || effectObjectList.Count == 0) return;
        // Deactivates each non-null part; the parts stay in the list and can be shown again.
        for (int i = 0; i < effectObjectList.Count; i++)
        {
            GameObject lEffectObject = effectObjectList[i];
            if (lEffectObject != null)
            {
                lEffectObject.SetActive(false);
            }
        }
    }

    public void Destroy()
    {
        if (this == null) return;
        if (effectObjectList == null || effectObjectList.Count == 0) return;
        // Destroys every non-null part through Unity's Destroy, which takes effect at the end of
        // the frame; the list keeps its entries, which Unity then reports as null, so later calls
        // skip them.
        for (int i = 0; i < effectObjectList.Count; i++)
        {
            GameObject lEffectObject = effectObjectList[i];
            if (lEffectObject != null)
            {
                GameObject.Destroy(lEffectObject);
            }
        }
    }

    public void SetTransform(Vector3 inVecPos, Vector3 inVecEuler, Vector3 inVecScale, Transform inParentTransform = null)
    {
        if (this == null) return;
        if (effectObjectList == null || effectObjectList.Count == 0) return;
        // Values are written in local space, so they are relative to the new parent when one is
        // given, otherwise to whatever parent each part already has.
        for (int i = 0; i < effectObjectList.Count; i++)
        {
            GameObject lEffectObject = effectObjectList[i];
            if (lEffectObject != null)
            {
                if (inParentTransform != null)
                {
                    // Assigning parent keeps the world pose, but the three local writes below
                    // replace it at once.
                    lEffectObject.transform.parent = inParentTransform;
                }

                lEffectObject.transform.localScale = inVecScale;
                lEffectObject.transform.localEulerAngles = inVecEuler;
                lEffectObject.transform.localPosition = inVecPos;
            }
        }
    }
}

/// <summary>
/// MonoBehaviour holding named effect groups. Most public methods return early while
/// effectObjectList is empty, even if the table has entries.
/// </summary>
public class TKEffectController : MonoBehaviour
{
    // { key : value }
    public Dictionary<string, EffectControllerObjectStruct> effectObjectTable = new Dictionary<string, EffectControllerObjectStruct>();
    /// <summary>
    /// Filled in the inspector or through AddEffectObjectStruct; Awake copies it into
    /// effectObjectTable.
    /// </summary>
    public List<EffectControllerObjectStruct> effectObjectList = new List<EffectControllerObjectStruct>();

    /// <summary>
    /// Indexes the list by code. Entries with a null code are left out of the table, and a second
    /// entry whose code is already taken is logged as an error and also left out. Both kinds stay
    /// in the list, so DoHideEffectAll and OnDestroy still reach them.
    /// </summary>
    void Awake()
    {
        List<EffectControllerObjectStruct> lList = effectObjectList;
        for (int i = 0; i < lList.Count; i++)
        {
            EffectControllerObjectStruct lStruct = lList[i];
            if (lStruct != null && lStruct.code != null)
            {
                string lKey = lStruct.code;
                if (effectObjectTable.ContainsKey(lKey))
                {
                    Debug.LogError("(!> effectObjectTable.ContainsKey(" + lKey + ") == true");
                }
                else
                {
                    effectObjectTable.Add(lKey, lStruct);
                }
            }
        }
    }

    void OnDestroy()
    {
        if (this == null) return;
        if (effectObjectList == null || effectObjectList.Count == 0) return;

        // Destroys the part GameObjects of every group in the list when this component is
        // destroyed, so the groups do not outlive the controller.
        for (int i = 0; i < effectObjectList.Count; i++)
        {
            if (effectObjectList[i] != null)
            {
                effectObjectList[i].Destroy();
            }
        }
    }

    /// <summary>
    /// Replaces any group with the same code. The old one is removed from both collections first,
    /// which keeps Dictionary.Add from throwing on a duplicate key. The new group is hidden before
    /// it is registered, so it starts inactive. A null group or null code is ignored.
    /// </summary>
    public void AddEffectObjectStruct(EffectControllerObjectStruct inStruct)
    {
        if (inStruct == null || inStruct.code == null) return;

        // 삭제
        SubEffectObjectStruct(inStruct);

        // 추가
        inStruct.DoHide();
        effectObjectTable.Add(inStruct.code, inStruct);
        effectObjectList.Add(inStruct);
    }

    /// <summary>
    /// Looks up by code and removes the stored group, which may be a different instance from the
    /// argument, from both collections; that group's GameObjects are neither hidden nor destroyed.
    /// The argument must not be null, since its code is read directly.
    /// </summary>
    public void SubEffectObjectStruct(EffectControllerObjectStruct inStruct)
    {
        if (effectObjectTable.ContainsKey(inStruct.code))
        {
            EffectControllerObjectStruct lStruct = effectObjectTable[inStruct.code];
            effectObjectTable.Remove(inStruct.code);
            effectObjectList.Remove(lStruct);
        }
    }

    /// <summary>
    /// Reports the activeInHierarchy state of the first non-null part only; later parts are not
    /// checked. Returns false for an unknown code, an all-null group or an empty list.
    /// </summary>
    public bool isShowEffect(string inCode)
    {
        if (effectObjectList == null || effectObjectList.Count == 0) return false;

        if (effectObjectTable.ContainsKey(inCode) == true)
        {
            EffectControllerObjectStruct lEffectControllerObjectStruct = effectObjectTable[inCode];
            List<GameObject> lList = lEffectControllerObjectStruct.effectObjectList;
            for (int i = 0; i < lList.Count; i++)
            {
                GameObject lEffectObject = lList[i];
                if (lEffectObject != null)
                {
                    return lEffectObject.activeInHierarchy;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Hides the group and then shows it, so every part goes from inactive to active even when it
    /// was already visible. Returns the group that was shown, or null when the list is empty, the
    /// code is unknown (logged as an error) or the stored group is null.
    /// </summary>
    public EffectControllerObjectStruct DoShowEffect(string inCode, float inDuration = 0f, Action inOnFinish = null)
    {
        EffectControllerObjectStruct lEffectControllerObjectStruct = null;

        if (effectObjectList == null || effectObjectList.Count == 0) return lEffectControllerObjectStruct;

        DoHideEffect(inCode);

        if (effectObjectTable.ContainsKey(inCode) == false)
        {
            Debug.LogError("(!> effectObjectTable.ContainsKey(" + inCode + ") == false");
        }
        else
        {
            EffectControllerObjectStruct lStruct = effectObjectTable[inCode];
            if (lStruct != null)
            {
                lStruct.DoShow(inDuration, inOnFinish);
                lEffectControllerObjectStruct = lStruct;
            }
        }

        return lEffectControllerObjectStruct;
    }

    public void DoHideEffect(string inCode, Action inOnFinish = null)
    {
        if (effectObjectList == null || effectObjectList.Count == 0) return;

        // Unknown codes are ignored without logging, unlike DoShowEffect.
        if (effectObjectTable.ContainsKey(inCode) == false)
        {
        }
        else
        {
            EffectControllerObjectStruct lStruct = effectObjectTable[inCode];
            if (lStruct != null)
            {
                lStruct.DoHide();
            }
        }
    }

    public void DoHideEffectAll()
    {
        if (effectObjectList == null || effectObjectList.Count == 0) return;

        // Walks the list rather than the table, so it also hides groups that Awake left out of the
        // table.
        for (int i = 0; i < effectObjectList.Count; i++)
        {
            EffectControllerObjectStruct lStruct = effectObjectList[i];
            if (lStruct != null)
            {
                lStruct.DoHide();
            }
        }
    }

    public void SetTransform(string inCode, Vector3 inVecPos, Vector3 inVecEuler, Vector3 inVecScale, Transform inParentTransform = null)
    {
        if (effectObjectList == null || effectObjectList.Count == 0) return;

        // An unknown code does nothing; a known one forwards to the group's own SetTransform.
        if (effectObjectTable.ContainsKey(inCode) == false)
        {
        }
        else
        {
            EffectControllerObjectStruct lStruct = effectObjectTable[inCode];
            if (lStruct != null)
            {
                lStruct.SetTransform(inVecPos, inVecEuler, inVecScale, inParentTransform);
            }
        }
    }

    // ================================
    // Effect
    // ================================

    /// <summary>
    /// 이펙트 오브젝트 숨기기
    /// </summary>
    /// <param name="inGameObject"></param>
    /// <param name="inTime"></param>
    public static void DoFxHide(GameObject inGameObject, float inTime = 0f, Action inOnFinish = null)
    {
        // Waits for the object's measured length, or for inTime when it is positive, then
        // deactivates the object. inOnFinish runs only if the object still exists at that point.
        if (inGameObject == null) return;
        DoFxFinishDuration(inGameObject, inTime, () =>
        {
            if (inGameObject != null)
            {
                inGameObject.SetActive(false);
                if (inOnFinish != null) inOnFinish();
            }
        });
    }

    /// <summary>
    /// 이펙트 오브젝트 숨기기 (즉시 실행)
    /// </summary>
    /// <param name="inGameObject"></param>
    public static void HideFxObject(GameObject inGameObject)
    {
        if (inGameObject != null)
        {
            inGameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 이펙트 오브젝트 지우기
    /// </summary>
    /// <param name="inGameObject"></param>
    /// <param name="inTime"></param>
    public static void DoFxRemove(GameObject inGameObject, float inTime = 0f, Action inOnFinish = null)
    {
        // Same wait as DoFxHide, then DestroyImmediate removes the object at once rather than at
        // the end of the frame; inOnFinish is skipped if the object was already destroyed.
        if (inGameObject == null) return;
        DoFxFinishDuration(inGameObject, inTime, () =>
        {
            if (inGameObject != null)
            {
                GameObject.DestroyImmediate(inGameObject);
                if (inOnFinish != null) inOnFinish();
            }
        });
    }

    /// <summary>
    /// 완료 지점을 참조하여 Effect Reset
    /// </summary>
    /// <param name="inAni"></param>
    /// <param name="inTime"></param>
    public static void DoFxFinishDuration(Animator inAni, float inTime = 0f, Action inOnFinish = null)
    {
        Debug.Log(Time.unscaledTime + "](f> DoFxFinishDuration() : " + inAni + ", " + inTime + ", " + inOnFinish);

        bool lCheck = false;
        if (inAni == null)
        {
            lCheck = true;
        }

        // A null Animator has nothing to wait for, so the callback runs immediately.
        if (lCheck)
        {
            if (inOnFinish != null) inOnFinish();
            return;
        }

        // With no clip playing on layer 0 there is also nothing to wait for, and the callback runs
        // at once instead of going through the timer.
        if (inAni.GetCurrentAnimatorClipInfo(0).Length == 0)
        {
            if (inOnFinish != null) inOnFinish();
        }
        else
        {
            AnimatorStateInfo lAnimatorStateInfo = inAni.GetCurrentAnimatorStateInfo(0);
            AnimationClip lAnimationClip = inAni.GetCurrentAnimatorClipInfo(0)[0].clip;
            // Waits for the current layer-0 state's length, or for inTime when it is positive; a
            // 1.5 second state with inTime 0 waits 1.5 seconds, while inTime 0.4 waits 0.4.
            float lLength = lAnimatorStateInfo.length;
            if (inTime > 0f)
            {
                lLength = inTime;
            }
            Debug.Log(" lLength : " + lLength);
            TKInGameTimer.Delay(lLength, () =>
            {
                Debug.Log(Time.unscaledTime + "](!> DoFxFinishDuration() : ");
                if (inOnFinish != null) inOnFinish();
            });
        }
    }

    /// <summary>
    /// 완료 지점을 참조하여 Effect Reset
    /// </summary>
    /// <param name="inGameObject"></param>
    /// <param name="inTime"></param>
    public static void DoFxFinishDuration(GameObject inGameObject, float inTime = 0f, Action inOnFinish = null)
    {
        bool lCheck = false;

        if (inGameObject == null)
        {
            lCheck = true;
        }

        // A null object calls back immediately.
        if (lCheck)
        {
            if (inOnFinish != null) inOnFinish();
            return;
        }

        // GetComponentsInChildren includes the object itself, so any Animator on the object or
        // below sends the whole measurement to the Animator path, and Animation and ParticleSystem
        // components are then not measured.
        Animator[] lAnimatorArray = inGameObject.GetComponentsInChildren<Animator>();
        // Animator
        if (lAnimatorArray != null && lAnimatorArray.Length > 0)
        {
            DoFxFinishDurationForAnimator(inGameObject, inTime, inOnFinish); //아래의 내용과 동일함
            return;
        }

        // Animation, ParticleSystem
        {
            // 설정 시간
            float lLength = inTime;
            // A positive inTime replaces the Animation clip search, but it is still only a floor
            // for the particle check below.
            if (lLength > 0f)
            {
            }
            else
            {
                // 애니메이션 클립 길이
                {
                    // The root's Animation components are gathered twice, once by GetComponents
                    // and again by GetComponentsInChildren, which does not change a maximum.
                    List<Animation> lAnimationList = new List<Animation>(inGameObject.GetComponents<Animation>());
                    lAnimationList.AddRange(inGameObject.GetComponentsInChildren<Animation>());
                    for (int i = 0; i < lAnimationList.Count; i++)
                    {
                        Animation lAnimation = lAnimationList[i];
                        if (lAnimation != null && lAnimation.clip != null)
                        {
                            if (lLength < lAnimation.clip.length)
                            {
                                lLength = lAnimation.clip.length;
                            }
                        }
                    }
                }
            }

            // 파티클 시스템
            {
                List<ParticleSystem> lParticleSystemList = new List<ParticleSystem>(inGameObject.GetComponents<ParticleSystem>());
                lParticleSystemList.AddRange(inGameObject.GetComponentsInChildren<ParticleSystem>());
                for (int i = 0; i < lParticleSystemList.Count; i++)
                {
                    ParticleSystem lParticleSystem = lParticleSystemList[i];
                    if (lParticleSystem != null)
                    {
                        // A system's length is its duration plus its start delay. With a 1.2
                        // second clip and a system of duration 2 and start delay 0.5, lLength
                        // becomes 2.5, and the same system would also lift an inTime of 1 to 2.5.
                        float lParicleLength = lParticleSystem.duration + lParticleSystem.startDelay;
                        if (lLength < lParicleLength)
                        {
                            lLength = lParicleLength;
                        }
                    }
                }
            }

            // Delay Action
            if (lLength <= 0)
            {
                // A total of zero, for example no clips, no particle systems and inTime 0, calls
                // back immediately instead of going through the timer.
                if (inOnFinish != null) inOnFinish();
            }
            else
            {
                TKInGameTimer.Delay(lLength, () =>
                {
                    if (inOnFinish != null) inOnFinish();
                });
            }
        }
    }

    /// <summary>
    /// 완료 지점을 참조하여 Effect Reset (For Animator)
    /// </summary>
    /// <param name="inGameObject"></param>
    /// <param name="inTime"></param>
    /// <param name="inOnFinish"></param>
    public static void DoFxFinishDurationForAnimator(GameObject inGameObject, float inTime = 0f, Action inOnFinish = null)
    {
        bool lCheck = false;

        if (inGameObject == null)
        {
            lCheck = true;
        }

        // A null object calls back immediately.
        if (lCheck)
        {
            if (inOnFinish != null) inOnFinish();
            return;
        }

        // Animator
        {
            // 설정 시간
            float lLength = inTime;
            // A positive inTime is used as is; otherwise the wait is the longest current layer-0
            // state among Animators that are active and enabled and have a clip playing.
            if (lLength > 0f)
            {
            }
            else
            {
                // If no Animator qualifies, lLength stays 0 and is still handed to
                // TKInGameTimer.Delay, unlike the other overload, which calls back directly on
                // zero.
                Animator[] lAnimatorArray = inGameObject.GetComponentsInChildren<Animator>();
                if (lAnimatorArray != null && lAnimatorArray.Length > 0)
                {
                    for (int i = 0; i < lAnimatorArray.Length; i++)
                    {
                        Animator lAnimator = lAnimatorArray[i];
                        if (lAnimator != null && lAnimator.isActiveAndEnabled && lAnimator.GetCurrentAnimatorClipInfo(0).Length > 0)
                        {
                            AnimatorStateInfo lAnimatorStateInfo = lAnimator.GetCurrentAnimatorStateInfo(0);
                            AnimationClip lAnimationClip = lAnimator.GetCurrentAnimatorClipInfo(0)[0].clip;
                            float lAnimatorLength = lAnimatorStateInfo.length;

                            if (lLength < lAnimatorLength)
                            {
                                lLength = lAnimatorLength;
                            }
                        }
                    }
                }
            }

            // Delay Action
            TKInGameTimer.Delay(lLength, inOnFinish);
        }
    }

    public static void SetParticleSystemLoop(GameObject inGameObject, bool inBool = true)
    {
        if (inGameObject == null) return;
        // Sets looping on every ParticleSystem on the object and below; the root's systems are
        // listed twice and simply get the same value again.
        List<ParticleSystem> lParticleSystemList = new List<ParticleSystem>(inGameObject.GetComponents<ParticleSystem>());
        lParticleSystemList.AddRange(inGameObject.GetComponentsInChildren<ParticleSystem>());

        for (int i = 0; i < lParticleSystemList.Count; i++)
        {
            ParticleSystem lParticleSystem = lParticleSystemList[i];
            if (lParticleSystem != null)
            {
                lParticleSystem.loop = inBool;
            }
        }
    }

    public static void PlayParticleSystem(GameObject inGameObject, bool inBool = true)
    {
        if (inGameObject == null) return;
        // Restarts every particle system. Stop ends the running emission, Simulate with restart
        // rewinds it and advances it by 0.05 seconds, and Play starts it again with its children.
        // The root's systems are listed twice, so they go through this sequence twice.
        List<ParticleSystem> lParticleSystemList = new List<ParticleSystem>(inGameObject.GetComponents<ParticleSystem>());
        lParticleSystemList.AddRange(inGameObject.GetComponentsInChildren<ParticleSystem>());

        for (int i = 0; i < lParticleSystemList.Count; i++)
        {
            ParticleSystem lParticleSystem = lParticleSystemList[i];
            if (lParticleSystem != null)
            {
                lParticleSystem.Stop(true);
                lParticleSystem.Simulate(0.05f, restart: true);
                lParticleSystem.Play(withChildren: true);
            }
        }
    }

    // ================================
    // Reset Util Function
    // ================================

    public static void RecalculateBounds(GameObject inGameObject)
    {
        List<ParticleSystem> lParticleSystemList = new List<ParticleSystem>(inGameObject.GetComponents<ParticleSystem>());
        lParticleSystemList.AddRange(inGameObject.GetComponentsInChildren<ParticleSystem>());
        for (int i = 0; i < lParticleSystemList.Count; i++)
        {
            ParticleSystem lParticleSystem = lParticleSystemList[i];
            if (lParticleSystem != null)
            {
            }
        }
    }
}
