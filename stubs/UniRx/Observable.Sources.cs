// Stand-in for the UniRx library written for this project: the sources of Observable, ticking off the MainThreadDispatcher.
using System;
using System.Collections;
using UnityEngine;

namespace UniRx
{
	public static partial class Observable
	{
		internal static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe)
		{
			return new AnonymousObservable<T>(subscribe);
		}

		/// <summary>0, 1, 2... once a frame, after the Updates; the first on the frame after Subscribe.</summary>
		public static IObservable<long> EveryUpdate()
		{
			return Create<long>(o => MainThreadDispatcher.Run(EveryFrame(o)));
		}

		static IEnumerator EveryFrame(IObserver<long> observer)
		{
			for (long i = 0; ; i++)
			{
				yield return null;
				observer.OnNext(i);
			}
		}

		/// <summary>0, 1, 2... on each FixedUpdate, from the frame after Subscribe.</summary>
		public static IObservable<long> EveryFixedUpdate()
		{
			return Create<long>(o => {
				var frame = Time.frameCount;
				long i = 0;
				return MainThreadDispatcher.OnFixedUpdate(() => {
					if (Time.frameCount != frame) o.OnNext(i++);
				});
			});
		}

		/// <summary>
		/// Starts the routine on Subscribe; at its end one Unit, then OnCompleted. Disposing stops it
		/// and disposes its enumerators.
		/// </summary>
		public static IObservable<Unit> FromCoroutine(Func<IEnumerator> coroutine, bool publishEveryYield = false)
		{
			return Create<Unit>(o => new CoroutineRunner(coroutine(), o, publishEveryYield).Start());
		}

		public static IObservable<Unit> ToObservable(this IEnumerator coroutine, bool publishEveryYield = false)
		{
			return FromCoroutine(() => coroutine, publishEveryYield);
		}

		/// <summary>0 after the due time in scaled game time, then OnCompleted.</summary>
		public static IObservable<long> Timer(TimeSpan dueTime)
		{
			return Create<long>(o => MainThreadDispatcher.Run(TimerRoutine((float)dueTime.TotalSeconds, o)));
		}

		static IEnumerator TimerRoutine(float seconds, IObserver<long> observer)
		{
			yield return new WaitForSeconds(seconds);
			observer.OnNext(0L);
			observer.OnCompleted();
		}

		public static IObservable<T> Return<T>(T value)
		{
			return Create<T>(o => {
				o.OnNext(value);
				o.OnCompleted();
				return Disposable.Empty;
			});
		}
	}
}
