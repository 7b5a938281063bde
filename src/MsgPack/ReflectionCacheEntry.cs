using System;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;


namespace MsgPack
{
	/// <summary>
	/// Presents the list of Reflection objects retrieved from the type.
	/// </summary>
	public class ReflectionCacheEntry
	{
		// Field list which should be serialized
		private const BindingFlags FieldBindingFlags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField | BindingFlags.SetField;

		/// <summary>
		/// Presents fields declared in the type, including non public member, but not include static field and literal.
		/// The key is member name. When the member is automatic implemented property, its name is stripped '&lt;' and '&gt;'.
		/// </summary>
		/// <value>
		/// Fields declared in the type, including non public member, but not include static field and literal.
		/// The key is member name. When the member is automatic implemented property, its name is stripped '&lt;' and '&gt;'.
		/// </value>
		public IDictionary< string, FieldInfo > FieldMap { get; private set; }

		/// <summary>
		/// Retrieve compiled reflection information from 'type'.
		/// </summary>
		/// <param name="t">Type object to retrieve.</param>
		public ReflectionCacheEntry( Type t )
		{
			// Instance without Static excludes static and const fields. Public inherited fields
			// are included, private ones of base classes are not.
			var fields = t.GetFields( ReflectionCacheEntry.FieldBindingFlags );
			var map = new Dictionary< string, FieldInfo >( fields.Length );
			for ( int i = 0; i < fields.Length; i++ )
			{
				var field = fields[ i ];
				var name = field.Name;
				// Automatic implemented property name will be ^<(?<name>\S+)>k__BackingField$
				// Strip '<' and '>'
				if ( name[ 0 ] == '<' )
				{
					int index;
					// Requires at least one character between '<' and '>', e.g.
					// "<Score>k__BackingField" has '>' at 6, so Substring(1, 5) gives "Score".
					if ( ( index = name.IndexOf( '>' ) ) > 1 )
					{
						name = name.Substring( 1, index - 1 );
					}
				}
				// The indexer overwrites rather than throws, so if two fields map to the same key,
				// the later one wins.
				map[ name ] = field;
			}
			this.FieldMap = map;
		}
	}
}
