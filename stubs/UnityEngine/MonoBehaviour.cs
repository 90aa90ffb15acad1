// Stand-in for the Unity engine (UnityEngine.MonoBehaviour): coroutines and Invoke; the life cycle is run by EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> m_listCoroutines = new List<Coroutine>();
        internal readonly List<InvokeCall> m_listInvokes = new List<InvokeCall>();

        internal class InvokeCall { public string strMethod; public float fTime, fRepeat; }

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (gameObject == null || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            m_listCoroutines.Add(c);
            c.Advance();
            return c;
        }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = EngineLoop.FindMethod(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            Coroutine c = StartCoroutine(routine);
            if (c != null) c.m_strMethod = methodName;
            return c;
        }
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in m_listCoroutines.ToArray()) if (c.m_strMethod == methodName) c.Stop();
        }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in m_listCoroutines.ToArray()) if (c.m_pRoutine == routine) c.Stop();
        }
        public void StopCoroutine(Coroutine routine) { routine?.Stop(); }
        public void StopAllCoroutines() { foreach (Coroutine c in m_listCoroutines.ToArray()) c.Stop(); }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            m_listInvokes.Add(new InvokeCall { strMethod = methodName, fTime = Time.time + time, fRepeat = repeatRate });
        }
        public void CancelInvoke() { m_listInvokes.Clear(); }
        public void CancelInvoke(string methodName) { m_listInvokes.RemoveAll(i => i.strMethod == methodName); }
        public bool IsInvoking() { return m_listInvokes.Count > 0; }
        public bool IsInvoking(string methodName) { return m_listInvokes.Exists(i => i.strMethod == methodName); }
    }
}
