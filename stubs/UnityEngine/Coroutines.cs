// Stand-in for Unity's coroutine scheduler and yield instructions (no Unity engine here): waits are tracked per yield, on the simulated clock.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSecondsRealtime(float time) { m_Seconds = time; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal Coroutines.Wait m_Wait;
        internal double m_Until;
        internal int m_YieldFrame;
        internal long m_YieldTick;
        internal List<Coroutine> m_Waiters;

        internal Coroutine() { }
    }

    /// <summary>The running coroutines; Engine.Frame resumes them in its phases.</summary>
    internal static class Coroutines
    {
        internal enum Wait { Null, Seconds, Realtime, FixedUpdate, EndOfFrame, Coroutine }

        static readonly List<Coroutine> s_All = new List<Coroutine>();

        internal static void Clear() => s_All.Clear();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (owner.m_Destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { m_Owner = owner };
            c.m_Stack.Push(routine);
            owner.m_Coroutines.Add(c);
            s_All.Add(c);
            Step(c);
            return c;
        }

        internal static void Stop(Coroutine c)
        {
            if (c.m_Done) return;
            c.m_Done = true;
            c.m_Owner.m_Coroutines.Remove(c);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            if (owner.m_Coroutines.Count == 0) return;
            foreach (Coroutine c in owner.m_Coroutines.ToArray()) c.m_Done = true;
            owner.m_Coroutines.Clear();
        }

        static void Finish(Coroutine c)
        {
            Stop(c);
            if (c.m_Waiters == null) return;
            foreach (Coroutine w in c.m_Waiters)
                if (!w.m_Done && w.m_Wait == Wait.Coroutine) Step(w);
        }

        static void Step(Coroutine c)
        {
            while (true)
            {
                if (c.m_Done) return;
                if (c.m_Stack.Count == 0) { Finish(c); return; }
                IEnumerator top = c.m_Stack.Peek();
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
                if (c.m_Done) return;
                if (!moved) { c.m_Stack.Pop(); continue; }

                object y = top.Current;
                c.m_YieldFrame = Time.frameCount;
                c.m_YieldTick = Engine.s_Tick;
                switch (y)
                {
                    case WaitForSeconds w:
                        c.m_Wait = Wait.Seconds;
                        c.m_Until = Engine.s_Time + w.m_Seconds;
                        return;
                    case WaitForSecondsRealtime r:
                        c.m_Wait = Wait.Realtime;
                        c.m_Until = Engine.s_Realtime + r.m_Seconds;
                        return;
                    case WaitForFixedUpdate _:
                        c.m_Wait = Wait.FixedUpdate;
                        return;
                    case WaitForEndOfFrame _:
                        c.m_Wait = Wait.EndOfFrame;
                        return;
                    case Coroutine other:
                        if (other.m_Done) { c.m_Wait = Wait.Null; return; }
                        c.m_Wait = Wait.Coroutine;
                        (other.m_Waiters ??= new List<Coroutine>()).Add(c);
                        return;
                    case IEnumerator nested:
                        c.m_Stack.Push(nested);
                        continue;
                    default:
                        c.m_Wait = Wait.Null;
                        return;
                }
            }
        }

        const double Epsilon = 1e-5;

        /// <summary>Resumes every coroutine whose wait of that phase is over; phaseTick is the tick at which the phase began.</summary>
        internal static void Resume(Wait phase, long phaseTick)
        {
            int n = s_All.Count;
            int frame = Time.frameCount;
            for (int i = 0; i < n; i++)
            {
                Coroutine c = s_All[i];
                if (c.m_Done || c.m_YieldTick >= phaseTick) continue;
                bool ready;
                switch (c.m_Wait)
                {
                    case Wait.Null: ready = phase == Wait.Null && frame > c.m_YieldFrame; break;
                    case Wait.Seconds: ready = phase == Wait.Null && frame > c.m_YieldFrame && Engine.s_Time >= c.m_Until - Epsilon; break;
                    case Wait.Realtime: ready = phase == Wait.Null && frame > c.m_YieldFrame && Engine.s_Realtime >= c.m_Until - Epsilon; break;
                    // A fixed-update wait resumes at the frame's one fixed phase, because
                    // Engine.Frame runs exactly one fixed step per frame; in Unity it resumes
                    // after each fixed step, and a frame may have none or several.
                    case Wait.FixedUpdate: ready = phase == Wait.FixedUpdate; break;
                    case Wait.EndOfFrame: ready = phase == Wait.EndOfFrame; break;
                    default: ready = false; break;
                }
                if (ready) Step(c);
            }
        }

        internal static void Compact() => s_All.RemoveAll(c => c.m_Done);
    }
}
