// Stand-in for UnityEngine.Events (UnityEvent<T>, UnityAction<T>) and the UnityEngine.UI namespace (Unity is not to be had here).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0_);

    /// <summary>Listeners added at run time are not serialized: a copy made by Instantiate starts without them.</summary>
    [Serializable]
    public class UnityEvent<T0>
    {
        [NonSerialized] private List<UnityAction<T0>> _listeners;

        public void AddListener(UnityAction<T0> call_) => (_listeners ??= new List<UnityAction<T0>>()).Add(call_);
        public void RemoveListener(UnityAction<T0> call_) => _listeners?.RemoveAll(l_ => l_.Equals(call_));

        /// <summary>Calls the listeners there are when it starts, in the order they were added.</summary>
        public void Invoke(T0 arg0_)
        {
            foreach (var call in _listeners?.ToArray() ?? new UnityAction<T0>[0]) { call(arg0_); }
        }
    }
}

namespace UnityEngine.UI
{
    // The scripts only name this namespace.
    internal static class _Namespace { }
}
