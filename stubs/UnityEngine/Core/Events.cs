// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvents holding runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        /// <summary>
        /// Only listeners added at run time exist here, while Unity's events also call persistent
        /// listeners set up in the Inspector.
        /// </summary>
        internal readonly List<Delegate> listeners = new List<Delegate>();

        protected void Add(Delegate d) { listeners.Add(d); }
        protected void Remove(Delegate d) { listeners.Remove(d); }
        protected Delegate[] Listeners { get { return listeners.ToArray(); } }
        public void RemoveAllListeners() { listeners.Clear(); }
        internal UnityEventBase CloneWithoutListeners() { return (UnityEventBase)Activator.CreateInstance(GetType(), true); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke()
        {
            foreach (UnityAction a in Listeners)
            {
                a();
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> a in Listeners)
            {
                a(arg0);
            }
        }
    }
}
