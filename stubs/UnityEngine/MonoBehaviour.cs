// Stand-in for Unity's MonoBehaviour: messages called by name, InvokeRepeating and coroutines run on game time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        class Timer
        {
            public string method;
            public IEnumerator routine;
            public float time;
            public float repeatRate;
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        readonly List<Timer> timers = new List<Timer>();
        internal bool started;

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            timers.Add(new Timer { method = methodName, time = Time.time + time, repeatRate = repeatRate });
        }

        public void CancelInvoke(string methodName)
        {
            timers.RemoveAll(t => t.routine == null && t.method == methodName);
        }

        public void StartCoroutine(string methodName)
        {
            Resume(new Timer { method = methodName, routine = (IEnumerator)Call(methodName) });
        }

        void Resume(Timer timer)
        {
            timers.Remove(timer);
            if (!timer.routine.MoveNext()) return;
            // Any yield but WaitForSeconds resumes on a later pass with no wait in this stub,
            // whereas Unity, for instance, waits for a yielded nested coroutine to finish.
            timer.time = Time.time + (timer.routine.Current is WaitForSeconds wait ? wait.seconds : 0);
            timers.Add(timer);
        }

        internal void RunTimers()
        {
            foreach (Timer timer in timers.ToArray())
            {
                if (!timers.Contains(timer) || timer.time > Time.time) continue;
                if (timer.routine != null) Resume(timer);
                else
                {
                    timer.time += timer.repeatRate;
                    Call(timer.method);
                }
            }
        }

        // Calls a method of this script by name, as Unity sends its messages, whatever its access.
        internal object Call(string name)
        {
            if (!methods.TryGetValue((GetType(), name), out MethodInfo method))
            {
                for (Type type = GetType(); method == null && type != null; type = type.BaseType)
                    method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(GetType(), name)] = method;
            }
            return method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
