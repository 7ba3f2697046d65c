// Stand-in for Unity's coroutine scheduler and Invoke timers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Runs coroutines and Invoke timers for MonoBehaviours: Start steps a routine at once up to
    /// its first wait, and Tick resumes each routine whose wait is over. Nested enumerators run on
    /// a stack kept per coroutine. The frame loop calls Tick twice: the pass with endOfFrame true
    /// resumes only WaitForEndOfFrame waits, and the other pass also fires Invoke timers that are
    /// due. The Stop methods mark routines done and drop them.
    /// </summary>
    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();
        static readonly List<Timer> timers = new List<Timer>();
        static readonly object NextFrame = new object();

        class Timer
        {
            public MonoBehaviour owner;
            public string name;
            public float at;
            public int frame;
            public bool gone;
        }

        internal static void Clear() { running.Clear(); timers.Clear(); }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (owner.destroyed || owner.go == null || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine };
            c.stack.Push(routine);
            running.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                if (c.owner.destroyed) { c.done = true; break; }
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.done = true; break; }
                if (c.done) break;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                var cur = top.Current;
                var sub = cur as Coroutine;
                if (sub != null) { if (sub.done) continue; c.waitFor = sub; return; }
                var op = cur as AsyncOperation;
                if (op != null) { if (op.isDone) continue; c.waitFor = op; return; }
                var nested = cur as IEnumerator;
                if (nested != null) { c.stack.Push(nested); continue; }
                var ws = cur as WaitForSeconds;
                if (ws != null) { c.waitFor = ws; c.waitUntil = Time.time + ws.m_Seconds; c.waitFrame = Time.frameCount; return; }
                if (cur is WaitForEndOfFrame) { c.waitFor = cur; return; }
                c.waitFor = NextFrame;
                c.waitFrame = Time.frameCount;
                return;
            }
            running.Remove(c);
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            var w = c.waitFor;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w == NextFrame) return Time.frameCount > c.waitFrame;
            if (w is WaitForSeconds) return Time.frameCount > c.waitFrame && Time.time + 1e-5f >= c.waitUntil;
            var sub = w as Coroutine;
            if (sub != null) return sub.done;
            var op = w as AsyncOperation;
            if (op != null) return op.isDone;
            return true;
        }

        internal static void Tick(bool endOfFrame)
        {
            foreach (var c in running.ToArray())
            {
                if (c.done || c.owner.destroyed) { c.done = true; running.Remove(c); continue; }
                if (!Ready(c, endOfFrame)) continue;
                c.waitFor = null;
                Advance(c);
            }
            if (endOfFrame) return;
            foreach (var t in timers.ToArray())
            {
                if (t.gone || t.owner.destroyed) { timers.Remove(t); continue; }
                if (Time.frameCount <= t.frame || Time.time + 1e-5f < t.at) continue;
                t.gone = true;
                timers.Remove(t);
                if (t.owner.go.activeInHierarchy) Messages.Call(t.owner, t.name);
            }
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var c in running.ToArray())
                if (c.owner == (object)owner && (c.routine == routine || c.stack.Contains(routine))) { c.done = true; running.Remove(c); }
        }
        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine == null) return;
            routine.done = true;
            running.Remove(routine);
        }
        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (var c in running.ToArray())
                if (c.owner == (object)owner && c.methodName == methodName) { c.done = true; running.Remove(c); }
        }
        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var c in running.ToArray())
                if (c.owner == (object)owner) { c.done = true; running.Remove(c); }
        }

        internal static void CancelInvoke(MonoBehaviour owner, string name)
        {
            foreach (var t in timers) if (t.owner == owner && t.name == name) t.gone = true;
        }

        internal static void AddInvoke(MonoBehaviour owner, string name, float time)
        {
            timers.Add(new Timer { owner = owner, name = name, at = Time.time + Math.Max(0f, time), frame = Time.frameCount });
        }
    }
}
