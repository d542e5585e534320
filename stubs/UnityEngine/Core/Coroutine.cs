// Stand-in for the Unity engine: UnityEngine.Coroutine (also carries Invoke timers).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly string invokeName;
        internal bool done;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private object waitingFor;
        private long waitFrame;
        private long resumeTicks;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string invokeName)
        {
            this.owner = owner;
            this.routine = routine;
            this.invokeName = invokeName;
            stack.Push(routine);
        }

        /// <summary>Not in the frame it yielded; then after its seconds, or once what it waits for is done.</summary>
        internal bool Ready => EngineHost.Frame > waitFrame && EngineHost.Ticks >= resumeTicks
            && !(waitingFor is Coroutine c && !c.done) && !(waitingFor is AsyncOperation op && !op.isDone);

        /// <summary>Runs to the next yield; a yielded IEnumerator runs nested, and its end resumes the outer one.</summary>
        internal void Resume()
        {
            while (!done && stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    break;
                }
                if (!more)
                {
                    stack.Pop();
                }
                else if (top.Current is IEnumerator nested)
                {
                    stack.Push(nested);
                }
                else
                {
                    waitingFor = top.Current;
                    waitFrame = EngineHost.Frame;
                    resumeTicks = waitingFor is WaitForSeconds w ? EngineHost.Ticks + EngineHost.ToTicks(w.seconds) : 0;
                    return;
                }
            }
            done = true;
        }
    }
}
