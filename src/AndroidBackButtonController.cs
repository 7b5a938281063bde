/*
 * Sends each Escape key press, which is the Android back key, to the most recently added callback.
 * The constructor attaches a nested receiver component that polls the key every frame and calls
 * back into this controller. Each AddCallback returns a disposable that removes that entry from
 * the stack.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;

public class AndroidBackButtonController
{
	AndroidBackButtonReceiver mReceiver;
	List<Action> mCallbackStack;
	
	public AndroidBackButtonController(GameObject target)
	{
		mReceiver = target.AddComponent<AndroidBackButtonReceiver>();
		mReceiver.controller = this;
		mCallbackStack = new List<Action>();
	}
	
	void OnPressBackButton()
	{
		var callback = mCallbackStack.LastOrDefault();
		if (callback != null)
			callback();
	}
	
	public IDisposable AddCallback(Action callback, bool once = true)
	{
		if (callback == null)
			callback = () => {};
		
		if (once)
		{
			var original = callback;
			// With once set, the wrapper removes itself from the stack before running the
			// original, so a single press uses it up. The lambda captures the reassigned callback
			// variable, so Remove finds the wrapper that was pushed.
			callback = () => {
				mCallbackStack.Remove(callback);
				original();
			};
		}
		
		mCallbackStack.Add(callback);
		
		return UniRx.Disposable.Create(() => mCallbackStack.Remove(callback));
	}
	
	public void ClearCallbacks()
	{
		mCallbackStack.Clear();
	}
	
	class AndroidBackButtonReceiver : MonoBehaviour
	{
		public AndroidBackButtonController controller;
		
		void Update ()
		{
			if (Input.GetKeyDown(KeyCode.Escape))
				controller.OnPressBackButton();
		}
	}
}
