// Stand-in for the Unity engine (headless): UnityEngine.Events (UnityAction, UnityEvent with persistent and runtime listeners).
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    // Persistent listeners stand for what the inspector wires: invoked first, kept by RemoveAllListeners.
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> persistent = new List<UnityAction>(), runtime = new List<UnityAction>();
        public void AddListener(UnityAction call) => runtime.Add(call);
        public void RemoveAllListeners() => runtime.Clear();
        public void AddPersistentListener(UnityAction call) => persistent.Add(call);
        public void Invoke()
        {
            foreach (var a in persistent.ToArray()) a();
            foreach (var a in runtime.ToArray()) a();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> runtime = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => runtime.Add(call);
        public void Invoke(T0 arg0)
        {
            foreach (var a in runtime.ToArray()) a(arg0);
        }
    }
}
