using System;
using System.Collections.Generic;


namespace MsgPack
{
	/// <summary>
	/// This cache is used to retrieve Reflection objects with optimization.
	/// </summary>
	public static class ReflectionCache
	{
		/// <summary>
		/// Guarded by locking on the dictionary itself; every read, write, remove and clear takes
		/// this lock.
		/// </summary>
		private static readonly Dictionary< Type, ReflectionCacheEntry > _cache = new Dictionary<Type, ReflectionCacheEntry>();

		/// <summary>
		/// Retriev Reflection objects with optimization.
		/// </summary>
		/// <param name="type">Target type to retrieve.</param>
		/// <returns>Reference to ReflectionCacheEntry, never null.</returns>
		public static ReflectionCacheEntry Lookup( Type type )
		{
			ReflectionCacheEntry entry;

			lock( _cache )
			{
				if ( _cache.TryGetValue( type, out entry ) )
				{
					return entry;
				}
			}

			// We do not lock creation of ReflectionCacheEntry, just lock Dictionary itself.
			// Assume another thread will create new ReflectionCacheEntry, it will overwrite this entry.
			// As this situation can hardly occur, we can accept such implementaiton.

			entry = new ReflectionCacheEntry( type );
			lock( _cache )
			{
				_cache[ type ] = entry;
			}

			return entry;
		}
		
		/// <summary>
		/// After RemoveCache or Clear, the next Lookup builds a fresh entry; callers already
		/// holding an old entry keep using it.
		/// </summary>
		public static void RemoveCache(System.Type type)
		{
			lock(_cache)
			{
				_cache.Remove(type);
			}
		}

		public static void Clear() {
			lock(_cache)
			{
				_cache.Clear();	
			}	
		}
	}
}
