// Stand-in for NGUI's EventDelegate: a callback (delegate, or target + method name found by reflection) kept in lists.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    /// <summary>An argument handed to a method that is bound by name.</summary>
    public class Parameter
    {
        public object value;

        public Parameter(object val) { value = val; }
    }

    MonoBehaviour mTarget;
    string mMethodName;
    Callback mCachedCallback;
    MethodInfo mMethod;
    Parameter[] mParameters;

    public EventDelegate(Callback call)
    {
        mCachedCallback = call;
    }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        mTarget = target;
        mMethodName = methodName;
        Resolve();
    }

    /// <summary>Arguments of the bound method, one per declared parameter.</summary>
    public Parameter[] parameters
    {
        get
        {
            if (mParameters == null) mParameters = new Parameter[0];
            return mParameters;
        }
    }

    void Resolve()
    {
        if (ReferenceEquals(mTarget, null) || string.IsNullOrEmpty(mMethodName)) return;
        for (Type t = mTarget.GetType(); t != null && mMethod == null; t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (m.Name == mMethodName) { mMethod = m; break; }
            }
        }
        if (mMethod == null)
        {
            Debug.LogError("EventDelegate: could not find method '" + mMethodName + "' on " + mTarget.GetType());
            return;
        }
        ParameterInfo[] infos = mMethod.GetParameters();
        mParameters = new Parameter[infos.Length];
        for (int i = 0; i < infos.Length; i++) mParameters[i] = new Parameter(null);
    }

    /// <summary>False when the target object was destroyed or nothing is bound.</summary>
    bool IsValid()
    {
        if (mCachedCallback != null)
        {
            UnityEngine.Object o = mCachedCallback.Target as UnityEngine.Object;
            return ReferenceEquals(o, null) ? true : (bool)o;
        }
        return mMethod != null && (bool)mTarget;
    }

    internal bool Execute()
    {
        if (!IsValid()) return false;
        if (mCachedCallback != null)
        {
            mCachedCallback();
            return true;
        }
        ParameterInfo[] infos = mMethod.GetParameters();
        object[] args = new object[infos.Length];
        for (int i = 0; i < infos.Length; i++)
        {
            object v = (mParameters != null && i < mParameters.Length && mParameters[i] != null) ? mParameters[i].value : null;
            Type pt = infos[i].ParameterType;
            if (v == null) args[i] = pt.IsValueType ? Activator.CreateInstance(pt) : null;
            else if (pt.IsInstanceOfType(v)) args[i] = v;
            else if (pt.IsEnum) args[i] = Enum.ToObject(pt, v);
            else args[i] = Convert.ChangeType(v, pt);
        }
        try
        {
            mMethod.Invoke(mTarget, args);
        }
        catch (TargetInvocationException e) when (e.InnerException != null)
        {
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
        return true;
    }

    public override bool Equals(object obj)
    {
        if (obj == null) return mCachedCallback == null && mMethod == null && string.IsNullOrEmpty(mMethodName);
        if (obj is Callback cb) return mCachedCallback != null && mCachedCallback.Equals(cb);
        EventDelegate del = obj as EventDelegate;
        if (del == null) return false;
        if (ReferenceEquals(this, del)) return true;
        if (mCachedCallback != null || del.mCachedCallback != null)
            return mCachedCallback != null && mCachedCallback.Equals(del.mCachedCallback);
        return ReferenceEquals(mTarget, del.mTarget) && mMethodName == del.mMethodName;
    }

    public override int GetHashCode()
    {
        if (mCachedCallback != null) return mCachedCallback.GetHashCode();
        return (ReferenceEquals(mTarget, null) ? 0 : mTarget.GetHashCode()) ^ (mMethodName ?? "").GetHashCode();
    }

    /// <summary>Runs every delegate of the list (on a copy, so callbacks may change the list); an exception is logged and the rest still run.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        // This stub has no oneShot flag, so each delegate stays in the list after it runs; NGUI's
        // EventDelegate removes delegates marked oneShot once they have run.
        if (list == null) return;
        EventDelegate[] copy = list.ToArray();
        for (int i = 0; i < copy.Length; i++)
        {
            if (copy[i] == null) continue;
            try { copy[i].Execute(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    /// <summary>Adds the delegate unless an equal one is already in the list.</summary>
    public static EventDelegate Add(List<EventDelegate> list, EventDelegate ev)
    {
        if (list == null || ev == null) return null;
        foreach (EventDelegate d in list)
        {
            if (d != null && d.Equals(ev)) return d;
        }
        list.Add(ev);
        return ev;
    }

    public static bool Remove(List<EventDelegate> list, EventDelegate ev)
    {
        if (list == null) return false;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null && list[i].Equals(ev)) { list.RemoveAt(i); return true; }
        }
        return false;
    }
}
