using System.Collections.Generic;
using System.Linq;

namespace UniLinq {
	/// <summary>
	/// Represents a collection of objects that have a common key.
	/// </summary>
	/// <typeparam name="TKey">The type of the key of the IGrouping<TKey,TElement>.</typeparam>
	/// <typeparam name="TElement">The type of the values in the IGrouping<TKey,TElement>.</typeparam>
	public interface IGrouping<TKey, TElement> : System.Collections.IEnumerable, System.Collections.Generic.IEnumerable<TElement> {
		/// <summary>
		/// Gets the key of the IGrouping<TKey,TElement>.
		/// </summary>
		TKey Key            { get; }
	}
}
