// Stand-in for Unity's UnityEngine.MonoBehaviour (engine code, not available here): coroutines, Invoke by name, print.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public bool useGUILayout { get; set; } = true;

        // Per-instance calls of the frame messages, built on first use by the engine loop.
        internal bool callsBuilt;
        internal System.Action updateCall;
        internal System.Action lateUpdateCall;
        internal System.Action fixedUpdateCall;

        // ---- coroutines ----

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return CoroutineRunner.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return CoroutineRunner.StartByName(this, methodName, null, false);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            return CoroutineRunner.StartByName(this, methodName, value, true);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            CoroutineRunner.StopRoutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            CoroutineRunner.StopCoroutine(this, routine);
        }

        public void StopCoroutine(string methodName)
        {
            CoroutineRunner.StopByName(this, methodName);
        }

        public void StopAllCoroutines()
        {
            CoroutineRunner.StopAll(this);
        }

        // ---- Invoke ----

        public void Invoke(string methodName, float time)
        {
            InvokeTimers.Add(this, methodName, time, -1f);
        }

        /// <summary>
        /// A negative repeatRate makes one call here, while Unity throws a UnityException for any
        /// rate that is neither zero nor above 0.00001.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            InvokeTimers.Add(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            InvokeTimers.Cancel(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            InvokeTimers.Cancel(this, methodName);
        }

        public bool IsInvoking()
        {
            return InvokeTimers.IsInvoking(this, null);
        }

        public bool IsInvoking(string methodName)
        {
            return InvokeTimers.IsInvoking(this, methodName);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
