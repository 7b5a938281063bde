using System;

namespace UniRx
{
	/// <summary>
	/// Event represents by convension C# style event method signature.
	/// (sender, EventArgs) => void
	/// </summary>
	public interface IEventPattern<TSender, TEventArgs>
	{
		/// <summary>
		/// Bundles one event's sender and arguments into a single value.
		/// </summary>
		TSender Sender { get; }
		TEventArgs EventArgs { get; }
	}
}
