// Plain stand-in for the iTween plug-in (not the real plug-in): each tween is an iTween component on
// its object that waits its delay, then runs over scaled time (EngineUpdate), ends exactly on its
// target and destroys itself. A shake jitters around its start position, less and less, and returns
// to it. A tween that starts replaces a running one of the same kind on the same object.
// Hash keys (case-insensitive): position, scale, time, delay, easetype, islocal.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// This stub has only eight of iTween's ease types. A string naming another one, such as
    /// easeInQuad, makes Enum.Parse throw here, whereas the real iTween accepts it.
    /// </summary>
    public enum EaseType
    {
        linear,
        easeOutExpo,
        easeInCirc,
        easeOutCirc,
        easeInBack,
        easeOutBack,
        easeInOutBack,
        easeInElastic,
    }

    public string id;
    public string type;
    public string method;

    [NonSerialized] private Hashtable m_args;
    [NonSerialized] private float m_time;
    [NonSerialized] private float m_delay;
    [NonSerialized] private float m_elapsed;
    [NonSerialized] private EaseType m_easeType;
    [NonSerialized] private bool m_isLocal;
    [NonSerialized] private bool m_isRunning;
    [NonSerialized] private bool m_isPaused;
    [NonSerialized] private bool m_isDone;
    [NonSerialized] private Vector3 m_from;
    [NonSerialized] private Vector3 m_to;

    #region Launching
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(StringComparer.OrdinalIgnoreCase);
        // An odd last argument is silently dropped in this stub, whereas iTween logs an error and
        // returns null for an odd count.
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[(string)args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, args, "move", "to");
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, args, "scale", "to");
    }

    public static void ShakePosition(GameObject target, Vector3 amount, float time)
    {
        Launch(target, Hash("amount", amount, "time", time), "shake", "position");
    }

    private static void Launch(GameObject target, Hashtable args, string type, string method)
    {
        if (target == null)
            return;
        iTween tween = target.AddComponent<iTween>();
        tween.id = Guid.NewGuid().ToString("N");
        tween.type = type;
        tween.method = method;
        tween.m_args = args;
        // Only time, delay, islocal and easetype are read here. Keys that iTween also honours,
        // such as speed or the oncomplete and onupdate callbacks, are ignored by this stub. The
        // defaults of one second and easeOutExpo match iTween's.
        tween.m_time = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
        tween.m_delay = args.Contains("delay") ? Convert.ToSingle(args["delay"]) : 0f;
        tween.m_isLocal = args.Contains("islocal") && (bool)args["islocal"];
        object ease = args["easetype"];
        tween.m_easeType = ease is EaseType ? (EaseType)ease
            : ease is string ? (EaseType)Enum.Parse(typeof(EaseType), (string)ease, true) : EaseType.easeOutExpo;
    }
    #endregion

    #region Control
    public static void Pause(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
            tween.m_isPaused = true;
    }

    public static void Resume(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
            tween.m_isPaused = false;
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
            tween.Dispose();
    }

    /// <summary>Stops the tweens whose type+method starts with type ("move", "scaleto", ...).</summary>
    public static void Stop(GameObject target, string type)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
            if ((tween.type + tween.method).StartsWith(type, StringComparison.OrdinalIgnoreCase))
                tween.Dispose();
    }
    #endregion

    #region Running
    internal override void EngineUpdate()
    {
        if (m_isDone)
            return;
        if (m_args == null)
        {
            // A copy made by Instantiate: its tween stays with the original.
            Dispose();
            return;
        }
        if (m_isPaused)
            return;

        float dt = Time.deltaTime;
        if (!m_isRunning)
        {
            m_delay -= dt;
            if (m_delay > 0f)
                return;
            Begin();
        }
        m_elapsed += dt;
        if (m_elapsed >= m_time)
        {
            Apply(1f, true);
            Dispose();
        }
        else
        {
            Apply(m_elapsed / m_time, false);
        }
    }

    private void Begin()
    {
        m_isRunning = true;
        foreach (iTween other in GetComponents<iTween>())
        {
            if (other == this || !other.m_isRunning || other.m_isDone || other.type != type || other.method != method)
                continue;
            if (type == "shake")
                other.Apply(1f, true);
            other.Dispose();
        }
        switch (type)
        {
            case "move":
                m_from = m_isLocal ? transform.localPosition : transform.position;
                m_to = (Vector3)m_args["position"];
                break;
            case "scale":
                m_from = transform.localScale;
                m_to = (Vector3)m_args["scale"];
                break;
            case "shake":
                m_from = m_isLocal ? transform.localPosition : transform.position;
                m_to = (Vector3)m_args["amount"];
                break;
        }
    }

    private void Apply(float percent, bool end)
    {
        Vector3 value;
        if (type == "shake")
        {
            float left = end ? 0f : 1f - percent;
            value = m_from + new Vector3(Jitter(m_to.x * left), Jitter(m_to.y * left), Jitter(m_to.z * left));
        }
        else
        {
            value = end ? m_to : m_from + (m_to - m_from) * Ease(m_easeType, percent);
        }
        if (type == "scale")
            transform.localScale = value;
        else if (m_isLocal)
            transform.localPosition = value;
        else
            transform.position = value;
    }

    private void Dispose()
    {
        m_isDone = true;
        Destroy(this);
    }

    private static float Jitter(float amount)
    {
        return amount == 0f ? 0f : UnityEngine.Random.Range(-amount, amount);
    }

    /// <summary>Eased progress for t in 0..1 (back and elastic curves overshoot).</summary>
    private static float Ease(EaseType ease, float t)
    {
        const float back = 1.70158f;
        switch (ease)
        {
            case EaseType.easeOutExpo:
                return 1f - (float)Math.Pow(2, -10 * t);
            case EaseType.easeInCirc:
                return 1f - (float)Math.Sqrt(1 - t * t);
            case EaseType.easeOutCirc:
                return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
            case EaseType.easeInBack:
                return t * t * ((back + 1) * t - back);
            case EaseType.easeOutBack:
                {
                    float u = t - 1;
                    return u * u * ((back + 1) * u + back) + 1;
                }
            case EaseType.easeInOutBack:
                {
                    const float s = back * 1.525f;
                    float u = t * 2;
                    if (u < 1)
                        return 0.5f * (u * u * ((s + 1) * u - s));
                    u -= 2;
                    return 0.5f * (u * u * ((s + 1) * u + s) + 2);
                }
            case EaseType.easeInElastic:
                {
                    if (t <= 0f)
                        return 0f;
                    const float p = 0.3f;
                    float u = t - 1;
                    return -(float)(Math.Pow(2, 10 * u) * Math.Sin((u - p / 4) * (2 * Math.PI) / p));
                }
            default:
                return t;
        }
    }
    #endregion
}
