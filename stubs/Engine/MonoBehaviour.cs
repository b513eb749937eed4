// Stand-in for Unity's MonoBehaviour and ScriptableObject: game scripts whose messages (Awake, Start, Update...) the player loop calls.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started, enableCalled;

        public bool useGUILayout { get; set; } = true;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (destroyed || go == null || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutine.Start(this, routine);
        }
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Loop.FindMethod(GetType(), methodName, 0);
            return m == null ? null : StartCoroutine((IEnumerator)m.Invoke(this, null));
        }
        public void StopCoroutine(Coroutine routine) { routine?.Stop(); }
        public void StopCoroutine(IEnumerator routine) { Coroutine.StopRoutine(this, routine); }
        public void StopAllCoroutines() { Coroutine.StopAll(this); }

        public void Invoke(string methodName, float time) { Loop.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Loop.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Loop.invokes.RemoveAll(i => i.target == this); }
        public void CancelInvoke(string methodName) { Loop.invokes.RemoveAll(i => i.target == this && i.method == methodName); }
        public bool IsInvoking() { return Loop.invokes.Exists(i => i.target == this); }
        public bool IsInvoking(string methodName) { return Loop.invokes.Exists(i => i.target == this && i.method == methodName); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Loop.RegisterAsset(so);
            return so;
        }
    }
}
