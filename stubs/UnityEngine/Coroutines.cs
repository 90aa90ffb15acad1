// Stand-in for the Unity engine: coroutines and the things they wait for.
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
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    /// <summary>A running coroutine: a stack of enumerators and what the top one waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, EndOfFrame, FixedUpdate }

        internal readonly MonoBehaviour m_pOwner;
        internal readonly IEnumerator m_pRoutine;
        internal string m_strMethod;
        readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_pWaitFor;
        internal Wait m_eWait;
        internal float m_fResumeTime;
        internal bool m_bDone;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_pOwner = owner;
            m_pRoutine = routine;
            m_stack.Push(routine);
        }

        internal void Stop()
        {
            m_bDone = true;
            m_pOwner.m_listCoroutines.Remove(this);
        }

        /// <summary>True when what the coroutine waits for is there, in the given phase of the frame.</summary>
        internal bool Ready(Wait phase)
        {
            if (m_bDone || m_eWait != phase) return false;
            switch (m_pWaitFor)
            {
                case WaitForSeconds _: return Time.time >= m_fResumeTime;
                case Coroutine c: return c.m_bDone;
                case AsyncOperation op: return op.isDone;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                default: return true;
            }
        }

        /// <summary>Runs the coroutine to its next yield.</summary>
        internal void Advance()
        {
            while (!m_bDone)
            {
                IEnumerator top = m_stack.Peek();
                bool bMore;
                try { bMore = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (m_bDone) return;
                if (!bMore)
                {
                    m_stack.Pop();
                    if (m_stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { m_stack.Push(nested); continue; }
                m_pWaitFor = y;
                m_eWait = y is WaitForEndOfFrame ? Wait.EndOfFrame : y is WaitForFixedUpdate ? Wait.FixedUpdate : Wait.Frame;
                if (y is WaitForSeconds w) m_fResumeTime = Time.time + w.m_Seconds;
                return;
            }
        }
    }
}
