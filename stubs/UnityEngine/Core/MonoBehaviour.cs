// Stand-in for the Unity engine: UnityEngine.MonoBehaviour (messages are found by name, public or private).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Sends Unity messages by reflection, caching each type and name lookup. It runs coroutines
    /// and Invoke calls through EngineHost's shared list, where stopping one only flags it done.
    /// Live tells whether a script is awake, enabled and in an active scene object.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;

        internal bool Live => !destroyed && enabled && awoken && !owner.asset && owner.activeInHierarchy;

        /// <summary>Runs the routine to its first yield at once; as in Unity, not on an inactive object.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (owner.asset || !owner.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Run(new Coroutine(this, routine, null));
        }

        public void StopCoroutine(IEnumerator routine) => Stop(c => c.invokeName == null && c.routine == routine);

        public void StopCoroutine(Coroutine routine) => Stop(c => c == routine);

        /// <summary>As in Unity, this stops only coroutines started by name, and none are.</summary>
        public void StopCoroutine(string methodName)
        {
        }

        public void StopAllCoroutines() => Stop(c => c.invokeName == null);

        public void Invoke(string methodName, float time) => Run(new Coroutine(this, InvokeLater(methodName, time), methodName));

        public void CancelInvoke(string methodName) => Stop(c => c.invokeName == methodName);

        public bool IsInvoking(string methodName) => EngineHost.coroutines.Any(c => ReferenceEquals(c.owner, this) && c.invokeName == methodName && !c.done);

        private Coroutine Run(Coroutine coroutine)
        {
            EngineHost.coroutines.Add(coroutine);
            coroutine.Resume();
            return coroutine;
        }

        private void Stop(Func<Coroutine, bool> match)
        {
            foreach (Coroutine c in EngineHost.coroutines.Where(c => ReferenceEquals(c.owner, this) && match(c)))
            {
                c.done = true;
            }
        }

        private IEnumerator InvokeLater(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            if (Method(GetType(), methodName) == null)
            {
                Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
            }
            Message(methodName);
        }

        /// <summary>Awake the first time the object is active in the hierarchy, then OnEnable if enabled.</summary>
        internal void Activated()
        {
            if (!awoken)
            {
                awoken = true;
                Message("Awake");
            }
            if (enabled && !destroyed && owner.activeInHierarchy)
            {
                Message("OnEnable");
            }
        }

        /// <summary>Calls the named method if the script has one; as in Unity, an exception is logged.</summary>
        internal object Message(string methodName, object arg = null)
        {
            MethodInfo method = Method(GetType(), methodName);
            try
            {
                return method?.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static MethodInfo Method(Type type, string methodName)
        {
            if (!methods.TryGetValue((type, methodName), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length <= 1);
                }
                methods[(type, methodName)] = method;
            }
            return method;
        }
    }
}
