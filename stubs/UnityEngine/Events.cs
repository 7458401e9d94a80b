// Stand-in for UnityEngine.Events: UnityEvent and UnityAction. An event keeps the listeners added in
// code and the persistent calls that a scene file would hold (which the host adds by target and method
// name); persistent calls run first, follow the clone when their target is inside a cloned prefab, and
// are not removed by RemoveAllListeners.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase : ICloneableWithRemap
    {
        /// <summary>A call set in the scene: a method of a target object, with a fixed argument or the event's own.</summary>
        sealed class PersistentCall
        {
            public Object target;
            public string method;
            public object arg;
        }

        List<PersistentCall> persistent = new List<PersistentCall>();
        internal List<Delegate> runtime = new List<Delegate>();

        /// <summary>
        /// Host: a listener as the scene file would bind it: target's method by name, called by reflection with arg,
        /// or, if arg is null, with the event's argument when the method takes one, or with none.
        /// </summary>
        public void AddPersistent(Object target, string method, object arg = null)
        {
            if (target is null) throw new ArgumentNullException(nameof(target));
            var ms = Candidates(target.GetType(), method);
            if (arg != null) ms = ms.Where(m => m.GetParameters().Length == 1 && Fits(m.GetParameters()[0].ParameterType, arg, out _)).ToArray();
            if (ms.Length == 0) throw new MissingMethodException(target.GetType().Name, method);
            persistent.Add(new PersistentCall { target = target, method = method, arg = arg });
        }

        /// <summary>Removes the listeners added in code; the persistent ones stay, as in Unity.</summary>
        public void RemoveAllListeners() => runtime.Clear();

        static MethodInfo[] Candidates(Type type, string name)
        {
            var found = new List<MethodInfo>();
            for (Type t = type; t != null; t = t.BaseType)
                found.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1));
            return found.ToArray();
        }

        static bool Fits(Type p, object v, out object converted)
        {
            converted = v;
            if (v == null) return !p.IsValueType;
            if (p.IsInstanceOfType(v)) return true;
            try
            {
                if (p.IsEnum && (v is int || v is string)) { converted = v is string s ? Enum.Parse(p, s) : Enum.ToObject(p, v); return true; }
                if (p.IsPrimitive && v is IConvertible) { converted = Convert.ChangeType(v, p); return true; }
            }
            catch (Exception) { }
            return false;
        }

        void CallPersistent(PersistentCall call, object[] eventArgs)
        {
            if (!call.target) return;   // a destroyed target is skipped
            MethodInfo chosen = null; object[] args = null;
            foreach (var m in Candidates(call.target.GetType(), call.method))
            {
                var ps = m.GetParameters();
                if (call.arg != null)
                {
                    if (ps.Length == 1 && Fits(ps[0].ParameterType, call.arg, out var c)) { chosen = m; args = new[] { c }; break; }
                }
                else if (ps.Length == 1 && eventArgs.Length == 1 && Fits(ps[0].ParameterType, eventArgs[0], out var c))
                { chosen = m; args = new[] { c }; break; }
                else if (ps.Length == 0 && chosen == null) { chosen = m; args = null; }
            }
            if (chosen == null) throw new MissingMethodException(call.target.GetType().Name, call.method);
            try { chosen.Invoke(call.target, args); }
            catch (TargetInvocationException e) when (e.InnerException != null) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        /// <summary>Runs the persistent calls, then the listeners added in code, as they stood when the event was raised.</summary>
        protected void InvokeAll(object[] eventArgs, Action<Delegate> callRuntime)
        {
            var calls = persistent.ToArray();
            var listeners = runtime.ToArray();
            foreach (var c in calls) CallPersistent(c, eventArgs);
            foreach (var l in listeners) callRuntime(l);
        }

        /// <summary>A clone has the persistent calls, their targets remapped into the clone; listeners added in code are not copied.</summary>
        public object CloneWith(Func<object, object> remap)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.runtime = new List<Delegate>();
            copy.persistent = persistent.Select(p => new PersistentCall
            {
                target = (Object)remap(p.target),
                method = p.method,
                arg = p.arg is Object ? remap(p.arg) : p.arg,
            }).ToList();
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => runtime.Add(call);
        public void RemoveListener(UnityAction call) => runtime.Remove(call);
        public void Invoke() => InvokeAll(new object[0], d => ((UnityAction)d)());
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => runtime.Add(call);
        public void RemoveListener(UnityAction<T0> call) => runtime.Remove(call);
        public void Invoke(T0 arg0) => InvokeAll(new object[] { arg0 }, d => ((UnityAction<T0>)d)(arg0));
    }
}
