// Stand-in for the NGUI UI library, written for this project: the callbacks the widgets' event lists hold.
using System;
using System.Collections.Generic;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	// Both are copied by Instantiate; a target inside the copied objects is pointed at its copy, and
	// the callback is bound to it again on next use.
	[UnityEngine.SerializeField] Callback mCallback;
	[UnityEngine.SerializeField] UnityEngine.Object mTarget;

	Callback callback
	{
		get
		{
			if ((object)mTarget != null && !ReferenceEquals(mCallback.Target, mTarget))
				mCallback = (Callback)Delegate.CreateDelegate(typeof(Callback), mTarget, mCallback.Method);
			return mCallback;
		}
	}

	/// <summary>Adds the callback unless the list holds an equal one (same method and target).</summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		foreach (var d in list)
			if (d.callback.Equals(callback)) return d;
		var added = new EventDelegate { mCallback = callback, mTarget = callback.Target as UnityEngine.Object };
		list.Add(added);
		return added;
	}

	/// <summary>Calls each callback in list order, skipping those whose target was destroyed.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (var d in list.ToArray())
			if ((object)d.mTarget == null || d.mTarget != null) d.callback();
	}
}
