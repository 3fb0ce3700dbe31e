// Stand-in for UnityEngine (the Unity engine is not on this machine): yield instructions and
// Coroutine. A coroutine runs its first step inside StartCoroutine and then one step per frame
// (Engine.Frame), waiting on what it yields.
using System;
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

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;

        private readonly List<IEnumerator> stack = new List<IEnumerator>();

        private object waitingOn;

        private double waitUntil;

        private int resumeFrame;

        internal bool finished;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Add(routine);
        }

        internal void Stop()
        {
            finished = true;
            Engine.coroutines.Remove(this);
        }

        // Whether what the coroutine last yielded lets it go on in this frame.
        internal bool Ready()
        {
            if (finished || Engine.frameCount < resumeFrame)
            {
                return false;
            }
            if (waitingOn is WaitForSeconds || waitingOn is WaitForSecondsRealtime)
            {
                double now = waitingOn is WaitForSeconds ? Engine.time : Engine.realtime;
                return now >= waitUntil - 1e-6;
            }
            if (waitingOn is Coroutine)
            {
                return ((Coroutine)waitingOn).finished;
            }
            if (waitingOn is WWW)
            {
                return ((WWW)waitingOn).isDone;
            }
            return true;
        }

        // Runs the coroutine up to its next yield (a yielded IEnumerator runs inline as a nested
        // coroutine). An exception is printed and ends the coroutine, as Unity logs it.
        internal void Step()
        {
            while (!finished)
            {
                IEnumerator top = stack[stack.Count - 1];
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                    Stop();
                    return;
                }
                if (finished)
                {
                    return;
                }
                if (!moved)
                {
                    stack.RemoveAt(stack.Count - 1);
                    if (stack.Count == 0)
                    {
                        Stop();
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator)
                {
                    stack.Add((IEnumerator)current);
                    continue;
                }
                waitingOn = current;
                resumeFrame = Engine.frameCount + 1;
                if (current is WaitForSeconds)
                {
                    waitUntil = Engine.time + ((WaitForSeconds)current).seconds;
                }
                else if (current is WaitForSecondsRealtime)
                {
                    waitUntil = Engine.realtime + ((WaitForSecondsRealtime)current).seconds;
                }
                return;
            }
        }
    }
}
