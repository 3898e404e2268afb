// Stands in for NGUI's EventDelegate: a callback, or a target component and a method name, that
// Execute calls; the static Execute runs a list of them (as NGUI's onClick/onFinished lists do).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[NonSerialized] Callback mCallback;

	public EventDelegate() { }
	public EventDelegate(Callback call) { mCallback = call; }
	public EventDelegate(MonoBehaviour target, string methodName) { mTarget = target; mMethodName = methodName; }

	public bool Execute()
	{
		if (mCallback != null)
		{
			// A callback on a destroyed component is skipped, as NGUI does.
			var owner = mCallback.Target as UnityEngine.Object;
			if (!ReferenceEquals(owner, null) && owner == null) return false;
			mCallback();
			return true;
		}
		if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
		for (Type t = mTarget.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo m = t.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			if (m == null) continue;
			m.Invoke(mTarget, BindingFlags.DoNotWrapExceptions, null, null, null);
			return true;
		}
		Debug.LogError("EventDelegate: " + mTarget.GetType() + " has no method " + mMethodName + "()");
		return false;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		// A copy, so a callback may change the list it runs from.
		foreach (EventDelegate d in list.ToArray())
			if (d != null) d.Execute();
	}
}
