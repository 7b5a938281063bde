// Stand-in for the UniRx library written for this project: Subject and AsyncSubject.
using System;
using System.Collections.Generic;

namespace UniRx
{
	/// <summary>Passes each call on to the observers subscribed at that moment.</summary>
	public sealed class Subject<T> : IObservable<T>, IObserver<T>
	{
		readonly List<Sink<T>> observers = new List<Sink<T>>();
		bool completed;
		Exception error;

		public IDisposable Subscribe(IObserver<T> observer)
		{
			if (error != null) observer.OnError(error);
			else if (completed) observer.OnCompleted();
			else return Subjects.Add(observers, observer);
			return Disposable.Empty;
		}

		public void OnNext(T value)
		{
			if (completed || error != null) return;
			foreach (var o in observers.ToArray()) o.OnNext(value);
		}

		public void OnError(Exception error)
		{
			if (completed || this.error != null) return;
			this.error = error;
			foreach (var o in observers.ToArray()) o.OnError(error);
		}

		public void OnCompleted()
		{
			if (completed || error != null) return;
			completed = true;
			foreach (var o in observers.ToArray()) o.OnCompleted();
		}
	}

	/// <summary>
	/// Keeps the last OnNext; OnCompleted gives it and OnCompleted to every observer, now and to
	/// the ones that subscribe later. After OnError, later observers get the error.
	/// </summary>
	public sealed class AsyncSubject<T> : IObservable<T>, IObserver<T>
	{
		readonly List<Sink<T>> observers = new List<Sink<T>>();
		T value;
		bool hasValue, completed;
		Exception error;

		public IDisposable Subscribe(IObserver<T> observer)
		{
			if (error != null) observer.OnError(error);
			else if (completed) Replay(observer);
			else return Subjects.Add(observers, observer);
			return Disposable.Empty;
		}

		public void OnNext(T value)
		{
			if (completed || error != null) return;
			this.value = value;
			hasValue = true;
		}

		public void OnError(Exception error)
		{
			if (completed || this.error != null) return;
			this.error = error;
			foreach (var o in observers.ToArray()) o.OnError(error);
		}

		public void OnCompleted()
		{
			if (completed || error != null) return;
			completed = true;
			foreach (var o in observers.ToArray()) Replay(o);
		}

		void Replay(IObserver<T> observer)
		{
			if (hasValue) observer.OnNext(value);
			observer.OnCompleted();
		}
	}

	static class Subjects
	{
		/// <summary>Adds the observer; disposing the result stops calls to it and removes it.</summary>
		internal static IDisposable Add<T>(List<Sink<T>> observers, IObserver<T> observer)
		{
			var sink = new Sink<T>(observer);
			observers.Add(sink);
			sink.SetUpstream(Disposable.Create(() => observers.Remove(sink)));
			return sink;
		}
	}
}
