// Stand-in for the UniRx library written for this project: the operators of Observable that the game uses.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UniRx
{
	public static partial class Observable
	{
		/// <summary>An exception from the predicate becomes OnError.</summary>
		public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
		{
			return Create<T>(o => source.Subscribe(new AnonymousObserver<T>(x => {
				bool pass;
				try { pass = predicate(x); }
				catch (Exception e) { o.OnError(e); return; }
				if (pass) o.OnNext(x);
			}, o.OnError, o.OnCompleted)));
		}

		/// <summary>An exception from the selector becomes OnError.</summary>
		public static IObservable<TR> Select<T, TR>(this IObservable<T> source, Func<T, TR> selector)
		{
			return Create<TR>(o => source.Subscribe(new AnonymousObserver<T>(x => {
				TR v;
				try { v = selector(x); }
				catch (Exception e) { o.OnError(e); return; }
				o.OnNext(v);
			}, o.OnError, o.OnCompleted)));
		}

		/// <summary>The first count values, OnCompleted right after the last of them, then unsubscribes.</summary>
		public static IObservable<T> Take<T>(this IObservable<T> source, int count)
		{
			return Create<T>(o => {
				var left = count;
				return source.Subscribe(new AnonymousObserver<T>(x => {
					if (left <= 0) return;
					left--;
					o.OnNext(x);
					if (left == 0) o.OnCompleted();
				}, o.OnError, o.OnCompleted));
			});
		}

		public static IObservable<T> Skip<T>(this IObservable<T> source, int count)
		{
			return Create<T>(o => {
				var left = count;
				return source.Subscribe(new AnonymousObserver<T>(x => {
					if (left > 0) left--;
					else o.OnNext(x);
				}, o.OnError, o.OnCompleted));
			});
		}

		/// <summary>Drops values while the predicate holds, then passes all.</summary>
		public static IObservable<T> SkipWhile<T>(this IObservable<T> source, Func<T, bool> predicate)
		{
			return Create<T>(o => {
				var skipping = true;
				return source.Subscribe(new AnonymousObserver<T>(x => {
					if (skipping)
					{
						try { skipping = predicate(x); }
						catch (Exception e) { o.OnError(e); return; }
						if (skipping) return;
					}
					o.OnNext(x);
				}, o.OnError, o.OnCompleted));
			});
		}

		/// <summary>The final value when the source completes; an empty source is an InvalidOperationException.</summary>
		public static IObservable<T> Last<T>(this IObservable<T> source)
		{
			return Create<T>(o => {
				var has = false;
				var last = default(T);
				return source.Subscribe(new AnonymousObserver<T>(x => {
					has = true;
					last = x;
				}, o.OnError, () => {
					if (!has)
					{
						o.OnError(new InvalidOperationException("Sequence contains no elements."));
						return;
					}
					o.OnNext(last);
					o.OnCompleted();
				}));
			});
		}

		public static IObservable<T> DistinctUntilChanged<T>(this IObservable<T> source)
		{
			return Create<T>(o => {
				var has = false;
				var prev = default(T);
				return source.Subscribe(new AnonymousObserver<T>(x => {
					if (has && EqualityComparer<T>.Default.Equals(prev, x)) return;
					has = true;
					prev = x;
					o.OnNext(x);
				}, o.OnError, o.OnCompleted));
			});
		}

		/// <summary>Runs the action, then passes the value on; an exception from the action becomes OnError.</summary>
		public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext)
		{
			return Create<T>(o => source.Subscribe(new AnonymousObserver<T>(x => {
				try { onNext(x); }
				catch (Exception e) { o.OnError(e); return; }
				o.OnNext(x);
			}, o.OnError, o.OnCompleted)));
		}

		/// <summary>
		/// An error of type TException calls the action and then completes; other errors pass on.
		/// </summary>
		public static IObservable<T> CatchIgnore<T, TException>(this IObservable<T> source, Action<TException> errorAction)
			where TException : Exception
		{
			return Create<T>(o => source.Subscribe(new AnonymousObserver<T>(o.OnNext, e => {
				var caught = e as TException;
				if (caught == null)
				{
					o.OnError(e);
					return;
				}
				try { errorAction(caught); }
				catch (Exception e2) { o.OnError(e2); return; }
				o.OnCompleted();
			}, o.OnCompleted)));
		}

		/// <summary>
		/// The action runs once: after the downstream got OnError or OnCompleted, or on Dispose,
		/// whichever comes first.
		/// </summary>
		public static IObservable<T> Finally<T>(this IObservable<T> source, Action finallyAction)
		{
			return Create<T>(o => {
				var done = false;
				Action once = () => {
					if (done) return;
					done = true;
					finallyAction();
				};
				var subscription = source.Subscribe(new AnonymousObserver<T>(o.OnNext, e => {
					try { o.OnError(e); }
					finally { once(); }
				}, () => {
					try { o.OnCompleted(); }
					finally { once(); }
				}));
				return Disposable.Create(() => {
					try { subscription.Dispose(); }
					finally { once(); }
				});
			});
		}

		/// <summary>
		/// Each OnNext and the OnCompleted come frameCount frames later; OnError at once. After a
		/// Dispose the delayed calls are dropped.
		/// </summary>
		public static IObservable<T> DelayFrame<T>(this IObservable<T> source, int frameCount)
		{
			return Create<T>(o => source.Subscribe(new AnonymousObserver<T>(
				x => MainThreadDispatcher.Run(Delay(frameCount, () => o.OnNext(x))),
				o.OnError,
				() => MainThreadDispatcher.Run(Delay(frameCount, o.OnCompleted)))));
		}

		static IEnumerator Delay(int frameCount, Action action)
		{
			for (var i = 0; i < frameCount; i++) yield return null;
			action();
		}
	}
}
