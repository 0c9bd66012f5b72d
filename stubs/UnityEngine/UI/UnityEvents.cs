// Stand-in for UnityEngine.Events: a one-argument UnityEvent with its listener delegate (used by
// ScrollRect.onValueChanged).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> m_Listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { m_Listeners.Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> l in m_Listeners.ToArray()) l(arg0); }
    }
}
