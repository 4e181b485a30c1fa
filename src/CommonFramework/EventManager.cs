using System;
using System.Collections.Generic;

namespace CommonFramework
{
    /// <summary>
    /// Game-wide events keyed by an enum value. A handler added twice is called twice; handlers may
    /// add, remove or clear listeners while an event is dispatched (the listeners of that dispatch
    /// are those registered when it began).
    /// </summary>
    public sealed class EventManager : ClassSingleton<EventManager>
    {
        #region Variables
        private Dictionary<object, List<Delegate>> m_listenerDict = new Dictionary<object, List<Delegate>>();
        #endregion

        private EventManager()
        {
        }

        #region Functions
        public void AddEventListener<T>(T eventType, Action<BaseEvent<T>> handler) where T : struct, Enum
        {
            List<Delegate> listeners;
            if (m_listenerDict.TryGetValue(eventType, out listeners) == false)
            {
                listeners = new List<Delegate>();
                m_listenerDict.Add(eventType, listeners);
            }
            listeners.Add(handler);
        }

        /// <summary>
        /// Removes one registration of handler (delegates of the same method and target are equal).
        /// </summary>
        public void DelEventListener<T>(T eventType, Action<BaseEvent<T>> handler) where T : struct, Enum
        {
            List<Delegate> listeners;
            if (m_listenerDict.TryGetValue(eventType, out listeners))
            {
                listeners.Remove(handler);
            }
        }

        public void DispatchEvent<T>(T eventType) where T : struct, Enum
        {
            DispatchEvent(new BaseEvent<T>(eventType));
        }

        public void DispatchEvent<T>(BaseEvent<T> evt) where T : struct, Enum
        {
            List<Delegate> listeners;
            if (m_listenerDict.TryGetValue(evt.EventType, out listeners) == false)
            {
                return;
            }

            foreach (Delegate handler in listeners.ToArray())
            {
                ((Action<BaseEvent<T>>)handler)(evt);
            }
        }

        public void DeleteAllEvent()
        {
            m_listenerDict.Clear();
        }
        #endregion
    }

    /// <summary>
    /// An event of type T with named data.
    /// </summary>
    public class BaseEvent<T> where T : struct, Enum
    {
        #region Variables
        private Dictionary<string, object> m_dataDict = new Dictionary<string, object>();
        #endregion

        public BaseEvent(T eventType)
        {
            EventType = eventType;
        }

        #region Properties
        public T EventType { get; private set; }
        #endregion

        #region Functions
        public void SetData(string key, object value)
        {
            m_dataDict[key] = value;
        }

        /// <summary>
        /// The value stored under key as a TData, or TData's default when the key is missing.
        /// </summary>
        public TData GetData<TData>(string key)
        {
            object value;
            return m_dataDict.TryGetValue(key, out value) ? (TData)value : default(TData);
        }

        /// <summary>
        /// The value stored under key converted to TData (numbers, enums from their value or name),
        /// or defaultValue when the key is missing.
        /// </summary>
        public TData GetDataToType<TData>(string key, TData defaultValue)
        {
            object value;
            if (m_dataDict.TryGetValue(key, out value) == false || value == null)
            {
                return defaultValue;
            }
            if (value is TData)
            {
                return (TData)value;
            }
            if (typeof(TData).IsEnum)
            {
                return (TData)(value is string ? Enum.Parse(typeof(TData), (string)value) : Enum.ToObject(typeof(TData), value));
            }
            return (TData)Convert.ChangeType(value, typeof(TData), System.Globalization.CultureInfo.InvariantCulture);
        }
        #endregion
    }
}
