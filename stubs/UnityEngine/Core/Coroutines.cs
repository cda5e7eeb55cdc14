// Stand-in for Unity's coroutine types (engine code, not available here): Coroutine, yield instructions, AsyncOperation.
using System;
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// Coroutine holds the runner's state for each routine (enumerator stack, wait kind and target,
    /// resume time, yield frame, done flag), and the yield instructions hold only their settings.
    /// CustomYieldInstruction subclasses are stepped as nested enumerators until keepWaiting is
    /// false, and an AsyncOperation reports done once its internal Finish sets progress to 1 and
    /// isDone.
    /// </summary>
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal readonly System.Collections.Generic.Stack<IEnumerator> stack = new System.Collections.Generic.Stack<IEnumerator>();
        internal CoroutineWait waitKind;
        internal object waitTarget;
        internal float resumeAt;
        internal int yieldFrame;
        internal bool done;

        internal Coroutine()
        {
        }
    }

    internal enum CoroutineWait
    {
        NextFrame,
        Seconds,
        EndOfFrame,
        FixedUpdate,
        OtherCoroutine,
        Operation
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float seconds;
        float until = -1f;

        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }

        public override bool keepWaiting
        {
            get
            {
                if (until < 0f)
                {
                    until = Time.realtimeSinceStartup + seconds;
                }
                if (Time.realtimeSinceStartup < until)
                {
                    return true;
                }
                until = -1f;
                return false;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !predicate(); }
        }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return predicate(); }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool isDoneField;
        internal float progressField;

        public bool isDone
        {
            get { return isDoneField; }
        }

        public float progress
        {
            get { return progressField; }
        }

        public bool allowSceneActivation { get; set; } = true;

        internal void Finish()
        {
            progressField = 1f;
            isDoneField = true;
        }
    }
}
