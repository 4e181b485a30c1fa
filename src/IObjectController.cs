/*
 * The base for in-game objects. It keeps the running flag and the fire, pause and resume hooks.
 * SetRunnable stores the flag and then calls ResumePlay or PausePlay. While the object is enabled,
 * it listens for OBJECT_RUNNABLE events and follows PlayManager's EnableGamePlaying. Die first
 * makes the object disappear, then spawns an explosion effect at its transform.
 */
using CommonFramework;
using UnityEngine;

public abstract class IObjectController : MonoBehaviour
{
    [SerializeField]
    protected bool m_isRunning;
    public TKEffectController fxCtr;

    public abstract bool EnableAttacked { get; }


    public abstract void ResumePlay();
    public abstract void PausePlay();

    protected abstract void SetFire(bool isEnable);

    protected virtual void OnEnable()
    {
        // Listening only while enabled means inactive objects ignore the event; OnDisable removes
        // the same handler.
        ClassSingleton<EventManager>.Instance.AddEventListener(E_GAME_EVENT.OBJECT_RUNNABLE, OnObjectRunnable);
    }

    protected virtual void OnDisable()
    {
        ClassSingleton<EventManager>.Instance.DelEventListener(E_GAME_EVENT.OBJECT_RUNNABLE, OnObjectRunnable);
    }

    public virtual void SetRunnable(bool isRunnable)
    {
        // The flag is stored before the hooks run, so overrides already see the new value.
        m_isRunning = isRunnable;

        if (m_isRunning) { ResumePlay(); }
        else { PausePlay(); }
    }

    protected virtual void Init()
    {
        fxCtr = GetComponent<TKEffectController>();
    }

    protected virtual void Explosion()
    {
        // PlayManager creates the explosion at this transform. It is reparented under fxParent, or
        // the scene root, and then played.
        var fxGo = DontDestroyGameObjectSingleton<PlayManager>.Instance.CreateFlightExplosion(transform);
        EffectController effectCtr = fxGo.GetComponent<EffectController>();
        Transform tSetParent = null;
        if (DontDestroyGameObjectSingleton<PlayManager>.Instance != null && DontDestroyGameObjectSingleton<PlayManager>.Instance.curGamePlayParent != null)
        {
            tSetParent = DontDestroyGameObjectSingleton<PlayManager>.Instance.curGamePlayParent.fxParent;
        }
        fxGo.transform.SetParent(tSetParent);
        effectCtr.Play();
    }

    public virtual void Die()
    {
        // Disappear deactivates the object first, and Explosion still reads its transform
        // afterwards.
        Disappear();

        Explosion();
    }

    protected virtual void Disappear()
    {
        SetRunnable(false);

        StopAllCoroutines();
        // Deactivating also triggers OnDisable, which removes the runnable-event listener.
        gameObject.SetActive(false);
    }

    protected virtual void OnObjectRunnable(BaseEvent<E_GAME_EVENT> evt)
    {
        SetRunnable(DontDestroyGameObjectSingleton<PlayManager>.Instance.EnableGamePlaying);
    }
}
