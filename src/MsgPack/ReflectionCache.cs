using System;
using System.Collections.Generic;
using System.Reflection;

namespace MsgPack
{
	/// <summary>
	/// Cache of reflection infomation.
	/// This class is thread-safe, so a caller do not need to keep the instance of this class.
	/// </summary>
	public static class ReflectionCache
	{
		/// <summary>
		/// Every access to this map, including reads, happens under a lock on the map itself.
		/// </summary>
		private static Dictionary<Type, ReflectionCacheEntry> _cache;

		static ReflectionCache()
		{
			_cache = new Dictionary<Type, ReflectionCacheEntry>();
		}

		/// <summary>
		///		Lookups the cache entry. If entry does not exist, this method will create and register entry.
		/// </summary>
		/// <param name="type">The type.</param>
		/// <returns>
		///		The cache entry.
		/// </returns>
		public static ReflectionCacheEntry Lookup( Type type )
		{
			ReflectionCacheEntry got;
			lock ( _cache )
			{
				if ( _cache.TryGetValue( type, out got ) )
				{
					return got;
				}
			}

			// The entry is built outside the lock so reflection work does not block other callers.
			// Two callers missing the same type may both build one, and the later store wins.
			got = new ReflectionCacheEntry( type );
            lock (_cache)
            {
                _cache[type] = got;
            }
			return got;
		}

        public static void RemoveCache(Type type)
        {
            lock (_cache)
            {
                _cache.Remove(type);
            }
        }

        public static void Clear()
        {
            lock (_cache)
            {
                _cache.Clear();
            }
        }

	}

	public class ReflectionCacheEntry
	{
		private const BindingFlags FieldBindingFlags 
			= BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetField | BindingFlags.SetField;
		public ReflectionCacheEntry(Type t)
		{
			// Public and non-public instance fields of the type are included.
			FieldInfo[] fields = t.GetFields( FieldBindingFlags );
			IDictionary<string, FieldInfo> map = new Dictionary<string, FieldInfo>( fields.Length );
			for ( int i = 0; i < fields.Length; i++ )
			{
				FieldInfo item = fields[ i ];
				string name = item.Name;
				// An auto-property's backing field, such as "<Id>k__BackingField", is stored under
				// "Id". A '>' at index 1 leaves the name unchanged.
				if ( name[ 0 ] == '<' )
				{
					int closeIndex;
					if ( ( closeIndex = name.IndexOf( '>' ) ) > 1 )
					{
						name = name.Substring( 1, closeIndex - 1 );
					}
				}

                // If names collide, the later field replaces the earlier one.
                map[name] = item;
			}

			FieldMap = map;
		}

		public IDictionary<string, FieldInfo> FieldMap { get; private set; }
	}
}
