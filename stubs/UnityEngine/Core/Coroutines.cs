// Stand-in for Unity's coroutine scheduler and yield instructions: resumed by the host's frame step.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_MethodName;
        internal bool m_Done;
        internal object m_Wait;        // what the routine yielded last
        internal int m_YieldFrame;     // frame of that yield
        internal float m_WaitUntil;    // WaitForSeconds deadline (scaled time)
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    // Resumed once keepWaiting turns false (checked every frame after Update). WWW derives from it.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    // Returned by Resources.UnloadUnusedAssets; already done (yielding it waits one frame).
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
    }

    internal static class Coroutines
    {
        internal static readonly List<Coroutine> s_All = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            // A null routine gives null here, with no error, while Unity's StartCoroutine throws a
            // NullReferenceException for a null routine.
            if (routine == null) return null;
            if (Object.IsNull(owner) || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + (Object.IsNull(owner) ? "null" : owner.name) + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = methodName };
            s_All.Add(co);
            Advance(co);
            return co;
        }

        // Runs the routine up to its next yield and records what it waits for.
        static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                bool more;
                try { more = co.m_Routine.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; }
                if (co.m_Done) return;
                if (!more) { Finish(co); return; }
                var y = co.m_Routine.Current;
                co.m_Wait = y;
                co.m_YieldFrame = Time.frameCount;
                if (y is WaitForSeconds w) co.m_WaitUntil = Time.time + w.m_Seconds;
                else if (y is IEnumerator e && !(y is CustomYieldInstruction))
                {
                    var child = new Coroutine { m_Owner = co.m_Owner, m_Routine = e };
                    s_All.Add(child);
                    co.m_Wait = child;
                    Advance(child);
                    if (child.m_Done) continue;
                }
                else if (y is Coroutine c && c.m_Done) continue;
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.m_Done = true;
            s_All.Remove(co);
            foreach (var w in s_All.ToArray())
                if (!w.m_Done && ReferenceEquals(w.m_Wait, co)) Advance(w);
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (var c in s_All.ToArray())
                if (c.m_Owner == (object)owner && match(c)) { c.m_Done = true; s_All.Remove(c); }
        }

        internal static void StopAll(MonoBehaviour owner) { Stop(owner, c => true); }

        static bool Ready(Coroutine co)
        {
            var y = co.m_Wait;
            if (y is WaitForEndOfFrame) return false;
            if (y is Coroutine c) return c.m_Done;
            if (Time.frameCount <= co.m_YieldFrame) return false;
            if (y is WaitForSeconds) return Time.time >= co.m_WaitUntil;
            if (y is CustomYieldInstruction cy) return !cy.keepWaiting;
            return true;
        }

        // After Update: null, WaitForSeconds, custom instructions, finished coroutines.
        internal static void RunFramePass()
        {
            foreach (var co in s_All.ToArray())
            {
                if (co.m_Done) continue;
                if (Object.IsNull(co.m_Owner) || !co.m_Owner.gameObject.activeInHierarchy) { co.m_Done = true; s_All.Remove(co); continue; }
                bool ready;
                try { ready = Ready(co); }
                catch (Exception e) { Debug.LogException(e); co.m_Done = true; s_All.Remove(co); continue; }
                if (ready) Advance(co);
            }
        }

        internal static void RunEndOfFramePass()
        {
            foreach (var co in s_All.ToArray())
            {
                if (co.m_Done || !(co.m_Wait is WaitForEndOfFrame)) continue;
                if (Object.IsNull(co.m_Owner) || !co.m_Owner.gameObject.activeInHierarchy) { co.m_Done = true; s_All.Remove(co); continue; }
                Advance(co);
            }
        }
    }
}
