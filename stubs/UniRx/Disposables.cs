// Stand-in for the UniRx library written for this project: Disposable, CompositeDisposable and AddTo.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UniRx
{
	public static class Disposable
	{
		public static readonly IDisposable Empty = new AnonymousDisposable(null);

		/// <summary>The action runs at most once, on the first Dispose.</summary>
		public static IDisposable Create(Action disposeAction)
		{
			if (disposeAction == null) throw new ArgumentNullException("disposeAction");
			return new AnonymousDisposable(disposeAction);
		}

		sealed class AnonymousDisposable : IDisposable
		{
			Action action;

			public AnonymousDisposable(Action action) { this.action = action; }

			public void Dispose()
			{
				var a = action;
				action = null;
				if (a != null) a();
			}
		}
	}

	/// <summary>
	/// Dispose disposes every item and marks the group disposed (a later Add disposes its item at
	/// once); Clear disposes and removes the items without marking it.
	/// </summary>
	public sealed class CompositeDisposable : ICollection<IDisposable>, ICancelable
	{
		readonly List<IDisposable> items = new List<IDisposable>();

		public bool IsDisposed { get; private set; }
		public int Count { get { return items.Count; } }
		public bool IsReadOnly { get { return false; } }

		public void Add(IDisposable item)
		{
			if (item == null) throw new ArgumentNullException("item");
			if (IsDisposed) item.Dispose();
			else items.Add(item);
		}

		public bool Remove(IDisposable item)
		{
			if (!items.Remove(item)) return false;
			item.Dispose();
			return true;
		}

		public void Clear()
		{
			var old = items.ToArray();
			items.Clear();
			foreach (var d in old) d.Dispose();
		}

		public void Dispose()
		{
			if (IsDisposed) return;
			IsDisposed = true;
			Clear();
		}

		public bool Contains(IDisposable item) { return items.Contains(item); }
		public void CopyTo(IDisposable[] array, int arrayIndex) { items.CopyTo(array, arrayIndex); }
		public IEnumerator<IDisposable> GetEnumerator() { return ((IEnumerable<IDisposable>)items.ToArray()).GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public static class DisposableExtensions
	{
		public static T AddTo<T>(this T disposable, ICollection<IDisposable> container) where T : IDisposable
		{
			container.Add(disposable);
			return disposable;
		}
	}
}
