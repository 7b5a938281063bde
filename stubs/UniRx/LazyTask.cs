// Stand-in for the UniRx library written for this project: LazyTask, an observable waited on from a coroutine.
using System;
using System.Collections;
using UnityEngine;

namespace UniRx
{
	/// <summary>
	/// Start subscribes and gives a Coroutine that ends when the source completes or fails; a
	/// failure is kept in Exception rather than thrown.
	/// </summary>
	public sealed class LazyTask<T>
	{
		readonly IObservable<T> source;
		bool started, done;

		public LazyTask(IObservable<T> source) { this.source = source; }

		public Exception Exception { get; private set; }

		public Coroutine Start()
		{
			if (started) throw new InvalidOperationException("The task has already been started.");
			started = true;
			source.Subscribe(_ => { }, e => {
				Exception = e;
				done = true;
			}, () => done = true);
			return MainThreadDispatcher.StartCoroutine(Wait());
		}

		IEnumerator Wait()
		{
			while (!done) yield return null;
		}
	}

	public static class LazyTaskExtensions
	{
		public static LazyTask<T> ToLazyTask<T>(this IObservable<T> source)
		{
			return new LazyTask<T>(source);
		}
	}
}
