// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent, whose persistent calls
// (target and method name, as a scene wires them) are serialized, so an instantiated copy calls
// its own components.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public string argument;
    }

    [Serializable]
    public class UnityEvent
    {
        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        internal void AddPersistentListener(Object target, string methodName, string argument)
        {
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument ?? "" });
        }

        internal bool Calls(string methodName) => m_PersistentCalls.Any(c => c.methodName == methodName);

        public void Invoke()
        {
            foreach (PersistentCall call in m_PersistentCalls.ToList())
            {
                if (call.target == null)
                {
                    continue;
                }
                // The target method is the first public instance method with that name and at most
                // one parameter, and the stored string argument is converted with
                // Convert.ChangeType when the event fires; Unity instead keeps a typed argument
                // for each persistent call.
                MethodInfo m = call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).FirstOrDefault(x => x.Name == call.methodName && x.GetParameters().Length <= 1);
                if (m == null)
                {
                    Debug.LogError("Missing method " + call.methodName + " on " + call.target);
                    continue;
                }
                object arg = null;
                if (m.GetParameters().Length == 1)
                {
                    arg = Convert.ChangeType(call.argument, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture);
                }
                Engine.Call(call.target, m, arg);
            }
        }
    }
}
