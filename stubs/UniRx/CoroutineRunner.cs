// Stand-in for the UniRx library written for this project: the runner behind FromCoroutine and ToObservable.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
	/// <summary>
	/// Runs a routine on the MainThreadDispatcher. A yielded IEnumerator is run in place, so an
	/// exception anywhere in it becomes OnError and Dispose reaches it; anything else yielded goes
	/// to the engine to wait on. Dispose during the routine's own step takes effect when the step
	/// returns.
	/// </summary>
	internal sealed class CoroutineRunner : IDisposable
	{
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		readonly IObserver<Unit> observer;
		readonly bool publishEveryYield;
		IDisposable coroutine;
		bool running, stopped;

		public CoroutineRunner(IEnumerator routine, IObserver<Unit> observer, bool publishEveryYield)
		{
			stack.Push(routine);
			this.observer = observer;
			this.publishEveryYield = publishEveryYield;
		}

		public IDisposable Start()
		{
			var c = MainThreadDispatcher.Run(Run());
			if (stopped) c.Dispose();
			else coroutine = c;
			return this;
		}

		IEnumerator Run()
		{
			while (!stopped)
			{
				var e = stack.Peek();
				bool more;
				running = true;
				try
				{
					more = e.MoveNext();
				}
				catch (Exception ex)
				{
					running = false;
					stopped = true;
					DisposeRoutines();
					observer.OnError(ex);
					yield break;
				}
				running = false;
				if (stopped)
				{
					DisposeRoutines();
					yield break;
				}
				if (!more)
				{
					Dispose(stack.Pop());
					if (stack.Count > 0) continue;
					stopped = true;
					observer.OnNext(Unit.Default);
					observer.OnCompleted();
					yield break;
				}
				var nested = e.Current as IEnumerator;
				if (nested != null)
				{
					stack.Push(nested);
					continue;
				}
				if (publishEveryYield) observer.OnNext(Unit.Default);
				if (!stopped) yield return e.Current;
			}
		}

		public void Dispose()
		{
			if (stopped) return;
			stopped = true;
			if (!running) DisposeRoutines();
			if (coroutine != null) coroutine.Dispose();
		}

		void DisposeRoutines()
		{
			while (stack.Count > 0) Dispose(stack.Pop());
		}

		static void Dispose(IEnumerator e)
		{
			var d = e as IDisposable;
			if (d != null) d.Dispose();
		}
	}
}
