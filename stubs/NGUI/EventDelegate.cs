// Replaces the NGUI plug-in (EventDelegate): a call kept in a list (a button's onClick, a toggle's onChange, a tween's
// onFinished...). Either a code delegate, or a target and a method name (public or not), with the objects to pass when
// the method takes some (or a field or property of one, such as a button's name), which a prefab holds and Instantiate
// carries over.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] string mMethodName;
    [SerializeField] UnityEngine.Object[] mParameters;
    [SerializeField] string[] mParameterMembers;
    [NonSerialized] Callback mCallback;

    public EventDelegate() { }
    public EventDelegate(Callback call) { mCallback = call; }
    public EventDelegate(MonoBehaviour target, string methodName, params UnityEngine.Object[] parameters)
    {
        mTarget = target;
        mMethodName = methodName;
        mParameters = parameters;
    }

    /// <summary>Passes the member (a field or property) of the parameter object rather than the object.</summary>
    public EventDelegate(MonoBehaviour target, string methodName, UnityEngine.Object parameter, string parameterMember)
        : this(target, methodName, parameter)
    {
        mParameterMembers = new[] { parameterMember };
    }

    /// <summary>Calls it; false when there is nothing to call (no delegate, a destroyed target or no such method).</summary>
    public bool Execute()
    {
        if (mCallback != null)
        {
            if (mCallback.Target is UnityEngine.Object o && o == null) return false;
            mCallback();
            return true;
        }
        if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
        MethodInfo m = FindMethod(mTarget.GetType(), mMethodName, mParameters == null ? 0 : mParameters.Length);
        if (m == null)
        {
            Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType());
            return false;
        }
        object[] args = mParameters == null || mParameters.Length == 0 ? null : mParameters.Select(Value).ToArray();
        try { m.Invoke(mTarget, args); }
        catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        return true;
    }

    object Value(UnityEngine.Object p, int i)
    {
        string member = mParameterMembers != null && i < mParameterMembers.Length ? mParameterMembers[i] : null;
        if (p == null) return null;
        if (string.IsNullOrEmpty(member)) return p;
        PropertyInfo prop = p.GetType().GetProperty(member);
        return prop != null ? prop.GetValue(p) : p.GetType().GetField(member).GetValue(p);
    }

    static MethodInfo FindMethod(Type type, string name, int nArgs)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == nArgs);
            if (m != null) return m;
        }
        return null;
    }

    /// <summary>Calls each delegate of the list; the list may change while it runs.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        // Unlike NGUI, no delegate here is oneShot, so every one stays in the list after it runs.
        foreach (EventDelegate d in list.ToArray()) d?.Execute();
    }

    /// <summary>Makes the callback the list's only delegate.</summary>
    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        var d = new EventDelegate(callback);
        list.Clear();
        list.Add(d);
        return d;
    }
}
