// Stand-in for UnityEngine (Unity engine): coroutines and the yield instructions they wait on.
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    // Counts unscaled time, which EngineLoop.Step advances by its dt whatever Time.timeScale is.
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float m_Until;
        public WaitForSecondsRealtime(float time) { m_Until = Time.unscaledTime + time; }
        public override bool keepWaiting { get { return Time.unscaledTime < m_Until; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        internal bool m_Done;
        object m_Wait;
        Coroutine m_Waiter;
        float m_ResumeAt;
        int m_YieldFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
        }

        internal void Stop()
        {
            m_Done = true;
            m_Owner.m_Coroutines.Remove(this);
        }

        // Whether what the coroutine last yielded lets it go on in this frame's coroutine phase.
        internal bool Ready()
        {
            if (m_Done || m_YieldFrame == Time.frameCount) return false;
            if (m_Wait is WaitForSeconds) return Time.time >= m_ResumeAt;
            if (m_Wait is Coroutine c) return c.m_Done;
            if (m_Wait is IEnumerator e) return !e.MoveNext();
            return true;
        }

        // Runs the routine up to its next yield.
        internal void Advance()
        {
            if (m_Done) return;
            bool more;
            try
            {
                more = m_Routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (m_Done) return;
            if (!more)
            {
                Stop();
                // A coroutine waiting on this one goes on at once, as in Unity.
                if (m_Waiter != null && m_Waiter.m_Wait == this && !m_Waiter.m_Done) m_Waiter.Advance();
                return;
            }
            m_YieldFrame = Time.frameCount;
            m_Wait = m_Routine.Current;
            if (m_Wait is WaitForSeconds ws) m_ResumeAt = Time.time + ws.m_Seconds;
            // A yielded IEnumerator runs as a nested coroutine of the same behaviour (a custom yield instruction is polled instead).
            else if (m_Wait is IEnumerator nested && !(m_Wait is CustomYieldInstruction)) m_Wait = m_Owner.StartCoroutine(nested);
            if (m_Wait is Coroutine c)
            {
                // One that has already finished lets this one go on at once, as in Unity.
                if (c.m_Done) Advance();
                else c.m_Waiter = this;
            }
        }
    }
}
