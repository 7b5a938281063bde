// Stand-in for the UniRx library written for this project: the observer plumbing and the Subscribe overloads.
using System;
using System.Runtime.ExceptionServices;

namespace UniRx
{
	/// <summary>An observer made of three actions.</summary>
	internal sealed class AnonymousObserver<T> : IObserver<T>
	{
		readonly Action<T> onNext;
		readonly Action<Exception> onError;
		readonly Action onCompleted;

		public AnonymousObserver(Action<T> onNext, Action<Exception> onError, Action onCompleted)
		{
			this.onNext = onNext;
			this.onError = onError;
			this.onCompleted = onCompleted;
		}

		public void OnNext(T value) { onNext(value); }
		public void OnError(Exception error) { onError(error); }
		public void OnCompleted() { onCompleted(); }
	}

	/// <summary>
	/// One subscription: passes calls on to the observer until Dispose or the first OnError or
	/// OnCompleted, and then disposes what it is subscribed to (after the terminal call).
	/// </summary>
	internal sealed class Sink<T> : IObserver<T>, IDisposable
	{
		readonly IObserver<T> observer;
		IDisposable upstream;
		bool stopped;

		public Sink(IObserver<T> observer) { this.observer = observer; }

		/// <summary>Disposed at once when the subscription already ended while subscribing.</summary>
		public void SetUpstream(IDisposable d)
		{
			upstream = d;
			if (stopped) DisposeUpstream();
		}

		public void OnNext(T value)
		{
			if (!stopped) observer.OnNext(value);
		}

		public void OnError(Exception error)
		{
			if (stopped) return;
			stopped = true;
			try { observer.OnError(error); }
			finally { DisposeUpstream(); }
		}

		public void OnCompleted()
		{
			if (stopped) return;
			stopped = true;
			try { observer.OnCompleted(); }
			finally { DisposeUpstream(); }
		}

		public void Dispose()
		{
			stopped = true;
			DisposeUpstream();
		}

		void DisposeUpstream()
		{
			var d = upstream;
			upstream = null;
			if (d != null) d.Dispose();
		}
	}

	/// <summary>An observable whose Subscribe runs a function on a fresh Sink.</summary>
	internal sealed class AnonymousObservable<T> : IObservable<T>
	{
		readonly Func<IObserver<T>, IDisposable> subscribe;

		public AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe) { this.subscribe = subscribe; }

		public IDisposable Subscribe(IObserver<T> observer)
		{
			var sink = new Sink<T>(observer);
			sink.SetUpstream(subscribe(sink));
			return sink;
		}
	}

	/// <summary>A missing onError rethrows the error; a missing onCompleted does nothing.</summary>
	public static class ObservableExtensions
	{
		static void Ignore<T>(T value) { }
		static void Nop() { }
		static void Throw(Exception error) { ExceptionDispatchInfo.Capture(error).Throw(); }

		public static IDisposable Subscribe<T>(this IObservable<T> source)
		{
			return source.Subscribe(new AnonymousObserver<T>(Ignore, Throw, Nop));
		}

		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
		{
			return source.Subscribe(new AnonymousObserver<T>(onNext, Throw, Nop));
		}

		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError)
		{
			return source.Subscribe(new AnonymousObserver<T>(onNext, onError, Nop));
		}

		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action onCompleted)
		{
			return source.Subscribe(new AnonymousObserver<T>(onNext, Throw, onCompleted));
		}

		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError, Action onCompleted)
		{
			return source.Subscribe(new AnonymousObserver<T>(onNext, onError, onCompleted));
		}
	}
}
