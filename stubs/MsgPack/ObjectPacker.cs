// Stand-in written for this project for the MsgPack library's ObjectPacker:
// an object is a map of its instance fields (ReflectionCache FieldMap) keyed by name.
using System;
using System.IO;
using System.Collections;
using System.Globalization;
using System.Reflection;

namespace MsgPack
{
	public class ObjectPacker
	{
		// Bounds recursion, so cyclic objects or deeply nested input throw
		// instead of overflowing the stack.
		const int MaxDepth = 64;
		
		public byte[] Pack(object o)
		{
			using (var strm = new MemoryStream())
			{
				Pack(new MsgPackWriter(strm), o, 0);
				return strm.ToArray();
			}
		}
		
		// Reads the first value only; whatever follows it in buf is ignored.
		public T Unpack<T>(byte[] buf)
		{
			using (var strm = new MemoryStream(buf))
			{
				return (T)Unpack(new MsgPackReader(strm), typeof(T), 0);
			}
		}
		
		void Pack(MsgPackWriter writer, object o, int depth)
		{
			if (o == null)
			{
				writer.WriteNil();
				return;
			}
			if (depth > MaxDepth)
				throw new NotSupportedException("Object graph nested too deeply (or cyclic)");
			
			Type type = o.GetType();
			// An enum gives the type code of its underlying type and unboxes to it.
			switch (Type.GetTypeCode(type))
			{
			case TypeCode.Boolean: writer.Write((bool)o); return;
			case TypeCode.SByte: writer.Write((sbyte)o); return;
			case TypeCode.Byte: writer.Write((byte)o); return;
			case TypeCode.Int16: writer.Write((short)o); return;
			case TypeCode.UInt16: writer.Write((ushort)o); return;
			case TypeCode.Int32: writer.Write((int)o); return;
			case TypeCode.UInt32: writer.Write((uint)o); return;
			case TypeCode.Int64: writer.Write((long)o); return;
			case TypeCode.UInt64: writer.Write((ulong)o); return;
			case TypeCode.Single: writer.Write((float)o); return;
			case TypeCode.Double: writer.Write((double)o); return;
			case TypeCode.String: writer.Write((string)o); return;
			case TypeCode.Object: break;
			default: throw new NotSupportedException(type.FullName);
			}
			
			if (o is IDictionary)
			{
				var dic = (IDictionary)o;
				writer.WriteMapHeader(dic.Count);
				foreach (DictionaryEntry pair in dic)
				{
					Pack(writer, pair.Key, depth + 1);
					Pack(writer, pair.Value, depth + 1);
				}
			}
			else if (o is IList)
			{
				var list = (IList)o;
				writer.WriteArrayHeader(list.Count);
				foreach (object item in list)
					Pack(writer, item, depth + 1);
			}
			else
			{
				var fields = ReflectionCache.Lookup(type).FieldMap;
				writer.WriteMapHeader(fields.Count);
				foreach (var pair in fields)
				{
					writer.Write(pair.Key);
					Pack(writer, pair.Value.GetValue(o), depth + 1);
				}
			}
		}
		
		object Unpack(MsgPackReader reader, Type type, int depth)
		{
			if (!reader.Read())
				throw new FormatException("Unexpected end of msgpack data");
			if (depth > MaxDepth)
				throw new FormatException("msgpack data nested too deeply");
			
			if (reader.Type == TypePrefixes.Nil)
			{
				if (type.IsValueType && Nullable.GetUnderlyingType(type) == null)
					throw new FormatException("nil for " + type.FullName);
				return null;
			}
			type = Nullable.GetUnderlyingType(type) ?? type;
			
			switch (Type.GetTypeCode(type))
			{
			case TypeCode.Boolean:
				if (reader.Type == TypePrefixes.True)
					return true;
				if (reader.Type == TypePrefixes.False)
					return false;
				throw new FormatException("Expected a bool");
			case TypeCode.String:
				if (!IsRaw(reader.Type))
					throw new FormatException("Expected a string");
				return reader.ReadRawString();
			case TypeCode.Single:
			case TypeCode.Double:
				return Convert.ChangeType(ReadNumber(reader), type, CultureInfo.InvariantCulture);
			case TypeCode.SByte:
			case TypeCode.Byte:
			case TypeCode.Int16:
			case TypeCode.UInt16:
			case TypeCode.Int32:
			case TypeCode.UInt32:
			case TypeCode.Int64:
			case TypeCode.UInt64:
				{
					object n = ReadNumber(reader);
					if (n is float || n is double)
						throw new FormatException("Expected an integer");
					// Checked conversion: a value out of the field's range throws OverflowException.
					Type target = type.IsEnum ? Enum.GetUnderlyingType(type) : type;
					object x = Convert.ChangeType(n, target, CultureInfo.InvariantCulture);
					return type.IsEnum ? Enum.ToObject(type, x) : x;
				}
			case TypeCode.Object:
				break;
			default:
				throw new NotSupportedException(type.FullName);
			}
			
			if (type.IsArray)
			{
				var items = UnpackList(reader, new ArrayList(), type.GetElementType(), depth);
				return items.ToArray(type.GetElementType());
			}
			if (type.IsGenericType && typeof(IDictionary).IsAssignableFrom(type))
			{
				if (!IsMap(reader.Type))
					throw new FormatException("Expected a map");
				Type[] args = type.GetGenericArguments();
				var dic = (IDictionary)Activator.CreateInstance(type);
				for (uint i = 0, len = reader.Length; i < len; i++)
				{
					object key = Unpack(reader, args[0], depth + 1);
					dic.Add(key, Unpack(reader, args[1], depth + 1));
				}
				return dic;
			}
			if (type.IsGenericType && typeof(IList).IsAssignableFrom(type))
				return UnpackList(reader, (IList)Activator.CreateInstance(type), type.GetGenericArguments()[0], depth);
			
			if (!IsMap(reader.Type))
				throw new FormatException("Expected a map for " + type.FullName);
			object obj = Activator.CreateInstance(type, true);
			var fields = ReflectionCache.Lookup(type).FieldMap;
			for (uint i = 0, len = reader.Length; i < len; i++)
			{
				if (!reader.Read() || !IsRaw(reader.Type))
					throw new FormatException("Expected a field name");
				FieldInfo field;
				if (fields.TryGetValue(reader.ReadRawString(), out field))
					field.SetValue(obj, Unpack(reader, field.FieldType, depth + 1));
				else
					Skip(reader, depth + 1);
			}
			return obj;
		}
		
		// Items are added as they are read, so the declared count never decides
		// the size of an allocation.
		T UnpackList<T>(MsgPackReader reader, T list, Type elemType, int depth) where T : IList
		{
			if (!IsArray(reader.Type))
				throw new FormatException("Expected an array");
			for (uint i = 0, len = reader.Length; i < len; i++)
				list.Add(Unpack(reader, elemType, depth + 1));
			return list;
		}
		
		// Reads and drops one whole value, payload and elements included.
		void Skip(MsgPackReader reader, int depth)
		{
			if (!reader.Read())
				throw new FormatException("Unexpected end of msgpack data");
			if (depth > MaxDepth)
				throw new FormatException("msgpack data nested too deeply");
			if (IsRaw(reader.Type))
				reader.ReadRawString();
			else if (IsArray(reader.Type) || IsMap(reader.Type))
			{
				ulong count = IsMap(reader.Type) ? 2UL * reader.Length : reader.Length;
				for (ulong i = 0; i < count; i++)
					Skip(reader, depth + 1);
			}
		}
		
		// The number as read: ulong, long, float or double.
		static object ReadNumber(MsgPackReader reader)
		{
			switch (reader.Type)
			{
			case TypePrefixes.PositiveFixNum:
			case TypePrefixes.UInt8:
			case TypePrefixes.UInt16:
			case TypePrefixes.UInt32:
				return (ulong)reader.ValueUnsigned;
			case TypePrefixes.UInt64:
				return reader.ValueUnsigned64;
			case TypePrefixes.NegativeFixNum:
			case TypePrefixes.Int8:
			case TypePrefixes.Int16:
			case TypePrefixes.Int32:
				return (long)reader.ValueSigned;
			case TypePrefixes.Int64:
				return reader.ValueSigned64;
			case TypePrefixes.Float:
				return reader.ValueFloat;
			case TypePrefixes.Double:
				return reader.ValueDouble;
			}
			throw new FormatException("Expected a number");
		}
		
		static bool IsRaw(TypePrefixes t)
		{
			return t == TypePrefixes.FixRaw || t == TypePrefixes.Raw8 || t == TypePrefixes.Raw16 || t == TypePrefixes.Raw32;
		}
		
		static bool IsArray(TypePrefixes t)
		{
			return t == TypePrefixes.FixArray || t == TypePrefixes.Array16 || t == TypePrefixes.Array32;
		}
		
		static bool IsMap(TypePrefixes t)
		{
			return t == TypePrefixes.FixMap || t == TypePrefixes.Map16 || t == TypePrefixes.Map32;
		}
	}
}
