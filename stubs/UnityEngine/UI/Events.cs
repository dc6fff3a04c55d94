// Stand-in for the Unity engine's UnityEngine.Events: UnityAction delegates and UnityEvent
// (runtime listeners added, removed and invoked in order).
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> _calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { _calls.Add(call); }
        public void RemoveAllListeners() { _calls.Clear(); }

        // Listeners added while invoking wait for the next Invoke.
        public void Invoke()
        {
            foreach (var call in _calls.ToArray()) call();
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> _calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { _calls.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (var call in _calls.ToArray()) call(arg0);
        }
    }
}
