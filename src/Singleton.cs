/*
 * Provides three singleton bases. One is for plain classes, created through reflection even with a
 * non-public constructor. One is for MonoBehaviours that persist across scenes, adopting or
 * creating an instance on first access. The last is for scene-bound MonoBehaviours that destroy
 * duplicates in Awake.
 */
using UnityEngine;

public abstract class ASingleton<T> where T : class
{
  private static T mInstance;

  protected ASingleton()
  {
  }

  public static T instance
  {
    get
    {
      if (mInstance == null)
      {
        mInstance = System.Activator.CreateInstance(typeof(T), true) as T;
      }
      return mInstance;
    }
  }
}

public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
  private static T mInstance;

  protected MonoSingleton()
  {
  }

  public static T instance
  {
    get
    {
      if (mInstance == null)
      {
        // An instance already in a scene is adopted first. Init runs only on an instance this
        // getter creates, not on one it finds.
        mInstance = FindObjectOfType(typeof(T)) as T;
        if (mInstance == null)
        {
          GameObject go = new GameObject("Singleton of " + typeof(T).ToString(), typeof(T));
          mInstance = go.GetComponent<T>();
          mInstance.Init();
        }
      }
      return mInstance;
    }
  }

  /// <summary>
  /// Only the first instance to wake registers itself and survives scene loads; a later one stays
  /// unregistered.
  /// </summary>
  private void Awake()
  {
    if (mInstance == null)
    {
      mInstance = this as T;
      DontDestroyOnLoad(gameObject);
    }
  }

  public virtual void Init()
  {
  }

  private void OnDestroy()
  {
    mInstance = null;
  }

  private void OnApplicationQuit()
  {
    mInstance = null;
  }
}

public abstract class MonoSingletonForOneScene<T> : MonoBehaviour where T : MonoSingletonForOneScene<T>
{
  protected static T mInstance;

  protected MonoSingletonForOneScene()
  {
  }

  public static T ins
  {
    get
    {
      if (mInstance == null)
      {
        mInstance = FindObjectOfType(typeof(T)) as T;
        if (mInstance == null)
        {
          GameObject go = new GameObject(typeof(T).ToString(), typeof(T));
          mInstance = go.GetComponent<T>();
        }
      }
      return mInstance;
    }
  }

  protected virtual void Awake()
  {
    // Reading ins here may find or create an instance. When the found one is a different object,
    // this GameObject is destroyed as a duplicate.
    if (ins != null && ins != this)
    {
      Destroy(gameObject);
      return;
    }

    if (mInstance == null)
    {
      mInstance = this as T;
    }
  }

  public virtual void Init()
  {
  }

  protected virtual void OnDestroy()
  {
    mInstance = null;
  }

  protected virtual void OnApplicationQuit()
  {
    mInstance = null;
  }
}
