// Stand-in for the UniRx library written for this project: UniLinq.Enumerable, handing each call on to System.Linq.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UniLinq
{
	public static class Enumerable
	{
		public static IEnumerable<TResult> Select<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, TResult> selector)
		{
			return System.Linq.Enumerable.Select(source, selector);
		}

		public static IEnumerable<TSource> Where<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate)
		{
			return System.Linq.Enumerable.Where(source, predicate);
		}

		public static int Sum(this IEnumerable<int> source)
		{
			return System.Linq.Enumerable.Sum(source);
		}

		public static TSource[] ToArray<TSource>(this IEnumerable<TSource> source)
		{
			return System.Linq.Enumerable.ToArray(source);
		}

		public static IEnumerable<TSource> Except<TSource>(this IEnumerable<TSource> first, IEnumerable<TSource> second)
		{
			return System.Linq.Enumerable.Except(first, second);
		}

		public static IEnumerable<TSource> Distinct<TSource>(this IEnumerable<TSource> source)
		{
			return System.Linq.Enumerable.Distinct(source);
		}

		/// <summary>Each key is computed once per element (random keys give a shuffle).</summary>
		public static IOrderedEnumerable<TSource> OrderBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
		{
			return System.Linq.Enumerable.OrderBy(source, keySelector);
		}

		public static int Count<TSource>(this IEnumerable<TSource> source)
		{
			return System.Linq.Enumerable.Count(source);
		}

		public static TSource First<TSource>(this IEnumerable<TSource> source)
		{
			return System.Linq.Enumerable.First(source);
		}

		public static IEnumerable<TSource> Concat<TSource>(this IEnumerable<TSource> first, IEnumerable<TSource> second)
		{
			return System.Linq.Enumerable.Concat(first, second);
		}

		public static Dictionary<TKey, TSource> ToDictionary<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
		{
			return System.Linq.Enumerable.ToDictionary(source, keySelector);
		}
	}
}
