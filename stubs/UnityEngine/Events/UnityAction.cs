// Plain stand-in for UnityEngine.Events.UnityAction (not the real engine): the listener delegates.
namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);
}
