// Plain stand-in for Unity's UnityEngine.Events (UnityEvent, UnityAction): runtime listeners only.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> mCalls = new List<UnityAction>();
        public void AddListener(UnityAction call) { mCalls.Add(call); }
        /// <summary>
        /// Removes only the first match; Unity removes every runtime listener with that target and
        /// method.
        /// </summary>
        public void RemoveListener(UnityAction call) { mCalls.Remove(call); }
        public void RemoveAllListeners() { mCalls.Clear(); }
        public void Invoke() { foreach (UnityAction c in mCalls.ToArray()) c(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> mCalls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { mCalls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { mCalls.Remove(call); }
        public void RemoveAllListeners() { mCalls.Clear(); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in mCalls.ToArray()) c(arg0); }
    }
}
