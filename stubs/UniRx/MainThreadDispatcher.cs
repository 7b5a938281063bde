// Stand-in for the UniRx library written for this project: MainThreadDispatcher, the kept object that runs UniRx's coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
	/// <summary>
	/// Made on demand on a kept GameObject, and made again once destroyed (a destroyed one ends
	/// its coroutines and fixed-update actions with it).
	/// </summary>
	public sealed class MainThreadDispatcher : MonoBehaviour
	{
		static MainThreadDispatcher instance;
		readonly List<Action> fixedUpdateActions = new List<Action>();

		static MainThreadDispatcher Instance
		{
			get
			{
				if (instance == null)
				{
					var go = new GameObject("MainThreadDispatcher");
					DontDestroyOnLoad(go);
					instance = go.AddComponent<MainThreadDispatcher>();
				}
				return instance;
			}
		}

		public static new Coroutine StartCoroutine(IEnumerator routine)
		{
			return ((MonoBehaviour)Instance).StartCoroutine(routine);
		}

		/// <summary>Starts the routine; disposing the result stops it.</summary>
		internal static IDisposable Run(IEnumerator routine)
		{
			var owner = Instance;
			var c = ((MonoBehaviour)owner).StartCoroutine(routine);
			return Disposable.Create(() => {
				if (owner != null) owner.StopCoroutine(c);
			});
		}

		/// <summary>Calls the action on each FixedUpdate until the result is disposed.</summary>
		internal static IDisposable OnFixedUpdate(Action action)
		{
			var owner = Instance;
			owner.fixedUpdateActions.Add(action);
			return Disposable.Create(() => owner.fixedUpdateActions.Remove(action));
		}

		void FixedUpdate()
		{
			foreach (var a in fixedUpdateActions.ToArray()) a();
		}
	}
}
