using System;

namespace UniRx
{
	// must require Dispose() action
	public interface ICancelable : IDisposable
	{
		/// <summary>
		/// Lets callers test for disposal without calling Dispose again.
		/// </summary>
		bool IsDisposed { get; }
	}
}
