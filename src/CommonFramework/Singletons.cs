using UnityEngine;

namespace CommonFramework
{
    /// <summary>
    /// Plain singleton: ClassSingleton&lt;T&gt;.Instance and T.Instance give the same lazily made object.
    /// </summary>
    public abstract class ClassSingleton<T> : ASingleton<T> where T : class
    {
        public static T Instance
        {
            get { return instance; }
        }
    }

    /// <summary>
    /// Component singleton that lives in one scene and goes with it.
    /// </summary>
    public abstract class GameObjectSingleton<T> : MonoSingletonForOneScene<T> where T : GameObjectSingleton<T>
    {
        public static T Instance
        {
            get { return ins; }
        }
    }

    /// <summary>
    /// Component singleton that persists across scene loads.
    /// </summary>
    public abstract class DontDestroyGameObjectSingleton<T> : MonoSingleton<T> where T : DontDestroyGameObjectSingleton<T>
    {
        public static T Instance
        {
            get { return instance; }
        }
    }
}
