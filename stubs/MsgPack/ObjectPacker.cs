// Stand-in written for this project for the MsgPack library's ObjectPacker:
// an object is a map of its instance fields (ReflectionCache FieldMap) keyed by name.
using System;
using System.IO;
using System.Globalization;
using System.Reflection;

namespace MsgPack
{
	public class ObjectPacker
	{
		public byte[] Pack(object o)
		{
			using (var strm = new MemoryStream())
			{
				Pack(new MsgPackWriter(strm), o);
				return strm.ToArray();
			}
		}
		
		// Reads the first value only; whatever follows it in buf is ignored.
		public T Unpack<T>(byte[] buf)
		{
			using (var strm = new MemoryStream(buf))
			{
				return (T)Unpack(new MsgPackReader(strm), typeof(T));
			}
		}
		
		void Pack(MsgPackWriter writer, object o)
		{
			if (o == null)
			{
				writer.WriteNil();
				return;
			}
			
			Type type = o.GetType();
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
			
			var fields = ReflectionCache.Lookup(type).FieldMap;
			writer.WriteMapHeader(fields.Count);
			foreach (var pair in fields)
			{
				writer.Write(pair.Key);
				Pack(writer, pair.Value.GetValue(o));
			}
		}
		
		object Unpack(MsgPackReader reader, Type type)
		{
			if (!reader.Read())
				throw new FormatException("Unexpected end of msgpack data");
			
			if (reader.Type == TypePrefixes.Nil)
			{
				if (type.IsValueType)
					throw new FormatException("nil for " + type.FullName);
				return null;
			}
			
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
			case TypeCode.Object:
				break;
			default:
				// Checked conversion: a value out of the field's range throws OverflowException.
				return Convert.ChangeType(ReadNumber(reader), type, CultureInfo.InvariantCulture);
			}
			
			if (!IsMap(reader.Type))
				throw new FormatException("Expected a map for " + type.FullName);
			object obj = Activator.CreateInstance(type, true);
			var fields = ReflectionCache.Lookup(type).FieldMap;
			for (uint i = 0, len = reader.Length; i < len; i++)
			{
				if (!reader.Read() || !IsRaw(reader.Type))
					throw new FormatException("Expected a field name");
				var name = reader.ReadRawString();
				FieldInfo field;
				if (!fields.TryGetValue(name, out field))
					throw new FormatException("No field " + name + " in " + type.FullName);
				field.SetValue(obj, Unpack(reader, field.FieldType));
			}
			return obj;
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
		
		static bool IsMap(TypePrefixes t)
		{
			return t == TypePrefixes.FixMap || t == TypePrefixes.Map16 || t == TypePrefixes.Map32;
		}
	}
}
