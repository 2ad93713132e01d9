// Stand-in for Unity's engine (coroutines, yield instructions, Invoke): part of the stand-in, not Unity's code.
// A coroutine runs at once up to its first yield, then resumes in the frame phase its yield asks for:
// null / WaitForFixedUpdate / unknown values -> next frame after Update; WaitForSeconds -> scaled time;
// WaitForEndOfFrame -> end of the frame; a Coroutine or nested IEnumerator -> when it finishes;
// CustomYieldInstruction (WWW, WaitForSecondsRealtime, ...) and AsyncOperation -> once done.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { None, NextFrame, Seconds, EndOfFrame, Routine, Custom }

        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_MethodName;
        internal bool m_Done;
        internal Wait m_Wait;
        internal int m_WaitFrame;
        internal long m_WaitTick;
        internal float m_ResumeAt;
        internal object m_WaitObject;
        internal List<Coroutine> m_Waiters;

        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
        public WaitForEndOfFrame() { }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
        public WaitForFixedUpdate() { }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float m_WaitUntil;
        public WaitForSecondsRealtime(float time) { m_WaitUntil = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < m_WaitUntil; } }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return m_Predicate(); } }
    }

    /// <summary>A background operation; done at once unless its maker says otherwise.</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone = true;

        /// <summary>
        /// Only isDone is offered here; Unity's AsyncOperation also has progress, priority,
        /// allowSceneActivation and a completed event.
        /// </summary>
        public bool isDone { get { return m_IsDone; } }
    }

    internal static class Scheduler
    {
        static readonly List<Coroutine> s_Routines = new List<Coroutine>();
        static long s_Tick;

        sealed class Invocation
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float due;
            internal float repeat;
        }

        static readonly List<Invocation> s_Invokes = new List<Invocation>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine c = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = methodName };
            s_Routines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            if (c.m_Done) return;
            if (Object.IsNull(c.m_Owner)) { Drop(c); return; }
            bool moved;
            try
            {
                moved = c.m_Routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Drop(c);
                return;
            }
            if (c.m_Done) return;
            if (!moved) { Finish(c); return; }
            SetWait(c, c.m_Routine.Current);
        }

        static void SetWait(Coroutine c, object y)
        {
            c.m_WaitFrame = Time.frameCount;
            c.m_WaitTick = s_Tick;
            c.m_WaitObject = null;
            // WaitForFixedUpdate is handled like null here and resumes after the next frame's
            // Update, whereas Unity resumes it after the next FixedUpdate physics step.
            if (y == null || y is WaitForFixedUpdate) { c.m_Wait = Coroutine.Wait.NextFrame; return; }
            WaitForSeconds ws = y as WaitForSeconds;
            if (ws != null) { c.m_Wait = Coroutine.Wait.Seconds; c.m_ResumeAt = Time.time + ws.m_Seconds; return; }
            if (y is WaitForEndOfFrame) { c.m_Wait = Coroutine.Wait.EndOfFrame; return; }
            Coroutine other = y as Coroutine;
            if (other == null)
            {
                IEnumerator nested = y as IEnumerator;
                if (nested != null && !(y is CustomYieldInstruction)) other = Start(c.m_Owner, nested, null);
            }
            if (other != null)
            {
                if (other.m_Done) { c.m_Wait = Coroutine.Wait.NextFrame; return; }
                c.m_Wait = Coroutine.Wait.Routine;
                c.m_WaitObject = other;
                if (other.m_Waiters == null) other.m_Waiters = new List<Coroutine>();
                other.m_Waiters.Add(c);
                return;
            }
            if (y is CustomYieldInstruction || y is AsyncOperation) { c.m_Wait = Coroutine.Wait.Custom; c.m_WaitObject = y; return; }
            c.m_Wait = Coroutine.Wait.NextFrame;
        }

        static void Drop(Coroutine c)
        {
            c.m_Done = true;
            s_Routines.Remove(c);
        }

        static void Finish(Coroutine c)
        {
            Drop(c);
            if (c.m_Waiters == null) return;
            foreach (Coroutine w in c.m_Waiters.ToArray())
                if (!w.m_Done && ReferenceEquals(w.m_WaitObject, c)) Step(w);
        }

        static bool Ready(Coroutine c, bool endOfFrame, long phaseTick)
        {
            if (c.m_Done) return false;
            if (endOfFrame) return c.m_Wait == Coroutine.Wait.EndOfFrame && c.m_WaitTick < phaseTick;
            if (c.m_WaitFrame >= Time.frameCount) return false;
            switch (c.m_Wait)
            {
                case Coroutine.Wait.NextFrame: return true;
                case Coroutine.Wait.Seconds: return Time.time >= c.m_ResumeAt;
                case Coroutine.Wait.Custom:
                    CustomYieldInstruction cy = c.m_WaitObject as CustomYieldInstruction;
                    if (cy != null) return !cy.keepWaiting;
                    return ((AsyncOperation)c.m_WaitObject).isDone;
                default: return false;
            }
        }

        /// <summary>Resumes the coroutines due in this phase (after Update, or at the end of the frame).</summary>
        internal static void Resume(bool endOfFrame)
        {
            long phaseTick = ++s_Tick;
            foreach (Coroutine c in s_Routines.ToArray())
                if (Ready(c, endOfFrame, phaseTick)) Step(c);
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine == null || !ReferenceEquals(routine.m_Owner, owner)) return;
            Drop(routine);
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in s_Routines.ToArray())
                if (ReferenceEquals(c.m_Owner, owner) && ReferenceEquals(c.m_Routine, routine)) Drop(c);
        }

        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine c in s_Routines.ToArray())
                if (ReferenceEquals(c.m_Owner, owner) && c.m_MethodName == methodName) Drop(c);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_Routines.ToArray())
                if (ReferenceEquals(c.m_Owner, owner)) Drop(c);
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            s_Invokes.Add(new Invocation { owner = owner, method = method, due = Time.time + Mathf.Max(0f, delay), repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            s_Invokes.RemoveAll(i => ReferenceEquals(i.owner, owner) && (method == null || i.method == method));
        }

        internal static void RunInvokes()
        {
            foreach (Invocation i in s_Invokes.ToArray())
            {
                if (i.due > Time.time || !s_Invokes.Contains(i)) continue;
                if (Object.IsNull(i.owner)) { s_Invokes.Remove(i); continue; }
                if (i.repeat > 0f) i.due += i.repeat;
                else s_Invokes.Remove(i);
                if (!i.owner.m_GameObject.activeInHierarchy) continue;
                object ignored;
                if (!Engine.TryInvoke(i.owner, i.method, Engine.NoArg, true, out ignored))
                    Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
            }
        }

        internal static void Clear()
        {
            s_Routines.Clear();
            s_Invokes.Clear();
        }
    }
}
