// Stand-in for Unity's coroutine scheduler and Invoke timers (engine code, not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class CoroutineRunner
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (owner.isDestroyed || owner.go.isAsset || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c.owner = owner;
            c.routine = routine;
            c.methodName = methodName;
            c.stack.Push(routine);
            running.Add(c);
            Advance(c);
            return c;
        }

        internal static Coroutine StartByName(MonoBehaviour owner, string methodName, object value, bool hasValue)
        {
            MessageMethod m = StandInWorld.FindMessage(owner.GetType(), methodName);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.method.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator routine = StandInWorld.InvokeMethod(owner, m, value) as IEnumerator;
            if (routine == null)
            {
                return null;
            }
            return Start(owner, routine, methodName);
        }

        // Runs the coroutine until its next wait.
        static void Advance(Coroutine c)
        {
            while (c.stack.Count > 0)
            {
                IEnumerator top = c.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(c);
                    return;
                }
                if (c.done)
                {
                    return;
                }
                if (!moved)
                {
                    c.stack.Pop();
                    continue;
                }
                object y = top.Current;
                IEnumerator nested = y as IEnumerator;
                if (nested != null)
                {
                    c.stack.Push(nested);
                    continue;
                }
                SetWait(c, y);
                return;
            }
            Finish(c);
        }

        static void SetWait(Coroutine c, object y)
        {
            c.yieldFrame = Time.frameCount;
            c.waitTarget = null;
            if (y is WaitForSeconds)
            {
                c.waitKind = CoroutineWait.Seconds;
                c.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
            }
            else if (y is WaitForEndOfFrame)
            {
                c.waitKind = CoroutineWait.EndOfFrame;
            }
            else if (y is WaitForFixedUpdate)
            {
                c.waitKind = CoroutineWait.FixedUpdate;
            }
            else if (y is Coroutine)
            {
                c.waitKind = CoroutineWait.OtherCoroutine;
                c.waitTarget = y;
            }
            else if (y is AsyncOperation)
            {
                c.waitKind = CoroutineWait.Operation;
                c.waitTarget = y;
            }
            else
            {
                c.waitKind = CoroutineWait.NextFrame;
            }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            c.stack.Clear();
            running.Remove(c);
        }

        internal enum Phase
        {
            AfterUpdate,
            AfterFixedUpdate,
            EndOfFrame
        }

        internal static void Tick(Phase phase)
        {
            if (running.Count == 0)
            {
                return;
            }
            foreach (Coroutine c in running.ToArray())
            {
                if (c.done)
                {
                    continue;
                }
                if (c.owner.isDestroyed || !c.owner.go.activeInHierarchy)
                {
                    Finish(c);
                    continue;
                }
                if (Ready(c, phase))
                {
                    Advance(c);
                }
            }
        }

        static bool Ready(Coroutine c, Phase phase)
        {
            switch (c.waitKind)
            {
                case CoroutineWait.EndOfFrame:
                    return phase == Phase.EndOfFrame;
                case CoroutineWait.FixedUpdate:
                    return phase == Phase.AfterFixedUpdate;
                case CoroutineWait.NextFrame:
                    return phase == Phase.AfterUpdate && c.yieldFrame < Time.frameCount;
                case CoroutineWait.Seconds:
                    return phase == Phase.AfterUpdate && c.yieldFrame < Time.frameCount && Time.time >= c.resumeAt;
                case CoroutineWait.OtherCoroutine:
                    return phase == Phase.AfterUpdate && ((Coroutine)c.waitTarget).done;
                case CoroutineWait.Operation:
                    return phase == Phase.AfterUpdate && ((AsyncOperation)c.waitTarget).isDone;
            }
            return false;
        }

        internal static void StopRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.owner == owner && ReferenceEquals(c.routine, routine))
                {
                    Finish(c);
                }
            }
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && ReferenceEquals(routine.owner, owner))
            {
                Finish(routine);
            }
        }

        internal static void StopByName(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (ReferenceEquals(c.owner, owner) && c.methodName == methodName)
                {
                    Finish(c);
                }
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            if (running.Count == 0)
            {
                return;
            }
            foreach (Coroutine c in running.ToArray())
            {
                if (ReferenceEquals(c.owner, owner))
                {
                    Finish(c);
                }
            }
        }

        internal static void ResetAll()
        {
            foreach (Coroutine c in running)
            {
                c.done = true;
            }
            running.Clear();
        }
    }

    internal static class InvokeTimers
    {
        sealed class Entry
        {
            internal MonoBehaviour owner;
            internal string methodName;
            internal MessageMethod method;
            internal float due;
            internal float repeat;
            internal bool cancelled;
        }

        static readonly List<Entry> entries = new List<Entry>();

        internal static void Add(MonoBehaviour owner, string methodName, float time, float repeatRate)
        {
            MessageMethod m = StandInWorld.FindMessage(owner.GetType(), methodName);
            if (m == null || m.paramCount != 0)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            entries.Add(new Entry { owner = owner, methodName = methodName, method = m, due = Time.time + time, repeat = repeatRate });
        }

        internal static void Cancel(MonoBehaviour owner, string methodName)
        {
            for (int i = entries.Count - 1; i >= 0; i--)
            {
                Entry e = entries[i];
                if (ReferenceEquals(e.owner, owner) && (methodName == null || e.methodName == methodName))
                {
                    e.cancelled = true;
                    entries.RemoveAt(i);
                }
            }
        }

        internal static bool IsInvoking(MonoBehaviour owner, string methodName)
        {
            foreach (Entry e in entries)
            {
                if (ReferenceEquals(e.owner, owner) && (methodName == null || e.methodName == methodName))
                {
                    return true;
                }
            }
            return false;
        }

        internal static void Tick()
        {
            if (entries.Count == 0)
            {
                return;
            }
            foreach (Entry e in entries.ToArray())
            {
                if (e.cancelled)
                {
                    continue;
                }
                if (e.owner.isDestroyed)
                {
                    e.cancelled = true;
                    entries.Remove(e);
                    continue;
                }
                if (Time.time < e.due)
                {
                    continue;
                }
                if (e.repeat > 0f)
                {
                    e.due += e.repeat;
                    if (e.due < Time.time)
                    {
                        e.due = Time.time + e.repeat;
                    }
                }
                else
                {
                    e.cancelled = true;
                    entries.Remove(e);
                }
                StandInWorld.InvokeMethod(e.owner, e.method, null);
            }
        }

        internal static void ResetAll()
        {
            entries.Clear();
        }
    }
}
