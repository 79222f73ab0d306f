// Stand-in for the Unity engine: yield instructions, Coroutine and AsyncOperation.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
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

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { None, Frame, Seconds, EndOfFrame, Routine, Operation }

        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        internal Wait wait;
        internal int frame;
        internal double until;
        internal AsyncOperation operation;
        internal Coroutine child;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }
    }

    /// <summary>
    /// Unlike Unity's AsyncOperation, this stub has no completed event or priority property, and
    /// isDone and progress only report the internal done and progressValue fields.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        internal float progressValue;
        internal string sceneName;

        internal AsyncOperation(bool done)
        {
            this.done = done;
            progressValue = done ? 1f : 0f;
        }

        public bool isDone { get { return done; } }

        public float progress { get { return progressValue; } }

        /// <summary>While false a scene load holds at progress 0.9 and does not finish.</summary>
        public bool allowSceneActivation { get; set; } = true;
    }
}
