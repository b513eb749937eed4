// Stand-in for Unity's UnityEvent and UnityAction (UnityEngine.Events): listener lists invoked in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        internal List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke()
        {
            foreach (UnityAction a in listeners.ToArray())
                try { a(); } catch (Exception e) { Debug.LogException(e); }
        }
    }
}
