// Stand-in for the Unity engine's coroutines and yield instructions (null, WaitForSeconds,
// WaitForEndOfFrame, nested IEnumerator or Coroutine, AsyncOperation).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal static readonly List<Coroutine> Running = new List<Coroutine>();

        readonly MonoBehaviour m_Owner;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        object m_Wait;
        float m_ResumeAt;
        int m_YieldFrame;
        bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
        }

        internal void Stop()
        {
            m_Done = true;
            Running.Remove(this);
            m_Owner.m_Coroutines.Remove(this);
        }

        // Runs to the next yield; a yielded IEnumerator runs nested at once.
        internal void Advance()
        {
            m_YieldFrame = Time.frameCount;
            try
            {
                while (!m_Done)
                {
                    IEnumerator top = m_Stack.Peek();
                    if (!top.MoveNext())
                    {
                        m_Stack.Pop();
                        if (m_Stack.Count == 0)
                        {
                            Stop();
                        }
                        continue;
                    }
                    if (top.Current is IEnumerator nested)
                    {
                        m_Stack.Push(nested);
                        continue;
                    }
                    m_Wait = top.Current;
                    if (m_Wait is WaitForSeconds w)
                    {
                        m_ResumeAt = Time.time + w.m_Seconds;
                    }
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Stop();
            }
        }

        bool Ready()
        {
            switch (m_Wait)
            {
                case WaitForSeconds _: return Time.time >= m_ResumeAt;
                case Coroutine c: return c.m_Done;
                case AsyncOperation op: return op.isDone;
                // Any other yielded value, WaitForFixedUpdate included, resumes after the next
                // frame's Update here, while Unity resumes WaitForFixedUpdate after FixedUpdate.
                default: return true;
            }
        }

        // After Update: those due (never in the frame they yielded); at end of frame: WaitForEndOfFrame.
        internal static void ResumeAll(bool endOfFrame)
        {
            foreach (Coroutine c in Running.ToArray())
            {
                if (c.m_Done)
                {
                    continue;
                }
                bool atEnd = c.m_Wait is WaitForEndOfFrame;
                if (endOfFrame ? atEnd : !atEnd && c.m_YieldFrame < Time.frameCount && c.Ready())
                {
                    c.Advance();
                }
            }
        }
    }
}
