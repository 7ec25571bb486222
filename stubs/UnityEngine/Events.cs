// Stand-in for UnityEngine.Events (Unity engine API): UnityAction and UnityEvent with runtime listeners
// and persistent (serialized, copied by Instantiate) calls. Written for this project.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    class PersistentCall
    {
        public Object target;
        public string methodName;
        public bool hasArgument;
        public object argument;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        List<PersistentCall> persistentCalls = new List<PersistentCall>();

        /// <summary>Stand-in only: a call set up in the editor (kept by Instantiate, target remapped to the copy).</summary>
        public void AddPersistentListener(Object target, string methodName)
        {
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName });
        }
        /// <summary>Stand-in only: an editor call with one fixed argument (int, float, string, bool or Object).</summary>
        public void AddPersistentListener(Object target, string methodName, object argument)
        {
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, hasArgument = true, argument = argument });
        }

        internal void InvokePersistent()
        {
            foreach (var call in persistentCalls.ToArray())
            {
                if (call.target == null) continue;
                var m = Engine.FindMethod(call.target.GetType(), call.methodName, call.hasArgument ? 1 : 0);
                if (m == null) continue;
                try { m.Invoke(call.target, call.hasArgument ? new[] { call.argument } : null); }
                catch (TargetInvocationException ex) { ExceptionDispatchInfo.Capture(ex.InnerException).Throw(); }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke()
        {
            InvokePersistent();
            foreach (var l in listeners.ToArray()) l();
        }
    }
}
