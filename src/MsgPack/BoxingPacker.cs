/*
 * Converts plain .NET objects to MessagePack bytes and back without a schema. Pack walks the
 * object recursively, handling null, primitives, strings, dictionaries, KeyValuePair arrays and
 * other arrays, and throws NotSupportedException for anything else. Unpack reads one value per
 * call from a MsgPackReader and returns it boxed as object, building nested arrays and maps by
 * calling itself. The .NET type that comes back depends on the wire prefix rather than the
 * original type, so a packed value may not unpack to the same type.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;

namespace MsgPack
{
	public class BoxingPacker
	{
		private static Type KeyValuePairDefinitionType;
		
		static BoxingPacker()
		{	
			// Kept as the open generic type so array element types can be compared against it by
			// their generic definition.
			KeyValuePairDefinitionType = typeof(KeyValuePair<,>).GetGenericTypeDefinition();
		}
		
		/// <summary>
		/// Defaults to true, so raw values come back as strings unless this is turned off, in which
		/// case they come back as byte arrays.
		/// </summary>
		bool readRawAsString = true;
		public bool ReadRawAsString
		{
			set { readRawAsString = value; }
			get { return readRawAsString; }
		}
		
		public void Pack(Stream strm, object o)
		{
			var writer = new MsgPackWriter(strm);
			Pack(writer, o);
		}
		
		public byte[] Pack(object o)
		{
			byte[] ret;
			// The MemoryStream is read with ToArray before it is disposed, and the result is the
			// complete encoded output.
			using (var strm = new MemoryStream())
			{
				Pack(strm, o);
				ret = strm.ToArray();
			}
			return ret;
		}
		
		void Pack(MsgPackWriter writer, object o)
		{
			if (o == null)
			{
				writer.WriteNil();
				return;
			}
			
			Type type = o.GetType();
			
			// Each primitive is unboxed to its exact type so the matching writer overload is
			// chosen; char and any other primitive not listed throw.
			if (type.IsPrimitive)
			{
				if (type.Equals(typeof(int)))
					writer.Write((int)o);
				else if (type.Equals(typeof(uint)))
					writer.Write((uint)o);
				else if (type.Equals(typeof(float)))
					writer.Write((float)o);
				else if (type.Equals(typeof(double)))
					writer.Write((double)o);
				else if (type.Equals(typeof(long)))
					writer.Write((long)o);
				else if (type.Equals(typeof(ulong)))
					writer.Write((ulong)o);
				else if (type.Equals(typeof(bool)))
					writer.Write((bool)o);
                else if (type.Equals(typeof(byte)))
					writer.Write((byte)o);
                else if (type.Equals(typeof(sbyte)))
					writer.Write((sbyte)o);
                else if (type.Equals(typeof(short)))
					writer.Write((short)o);
                else if (type.Equals(typeof(ushort)))
					writer.Write((ushort)o);
				else
					throw new NotSupportedException();
			}
			else if (type.Equals(typeof(string)))
			{
				writer.Write((string)o);
			}
			else if (o is System.Collections.IDictionary)
			{
				var dic = (System.Collections.IDictionary)o;
				writer.WriteMapHeader(dic.Count);
				foreach (System.Collections.DictionaryEntry pair in dic)
				{
					Pack(writer, pair.Key);
					Pack(writer, pair.Value);
				}
			}
			else if (type.IsArray)
			{
				var arr = (Array)o;
				var elemType = type.GetElementType();
				// An array of KeyValuePair is written as a map, with Key and Value read by
				// reflection, instead of as an array of pairs.
				if (elemType.IsGenericType &&
					elemType.GetGenericTypeDefinition().Equals(KeyValuePairDefinitionType))
				{
					// Dictionary<,> -> KeyValuePair<,>[]
					var keyProp = elemType.GetProperty("Key");
					var valueProp = elemType.GetProperty("Value");
					
					writer.WriteMapHeader(arr.Length);
					for (int i = 0; i < arr.Length; i++)
					{
						var pair = arr.GetValue(i);
						Pack(writer, keyProp.GetValue(pair, null));
						Pack(writer, valueProp.GetValue(pair, null));
					}
				}
				else
				{
					// arbitrary type
					writer.WriteArrayHeader(arr.Length);
					for (int i = 0; i < arr.Length; i++)
					{
						Pack(writer, arr.GetValue(i));
					}
				}
			}
			else
				throw new NotSupportedException();
		}
		
		public object Unpack(Stream strm)
		{
			var reader = new MsgPackReader(strm);
			return Unpack(reader);
		}
		
		public object Unpack(byte[] buf, int offset, int size)
		{
			using (var strm = new MemoryStream(buf, offset, size))
			{
				return Unpack(strm);
			}
		}
		
		public object Unpack(byte[] buf)
		{
			return Unpack(buf, 0, buf.Length);
		}
		
		object Unpack(MsgPackReader reader)
		{
			// Read returning false, for example at the end of the stream, is reported as a
			// malformed value.
			if (!reader.Read())
				throw new FormatException();
			
			switch (reader.Type)
			{
			case TypePrefixes.Nil:
				return null;
			case TypePrefixes.True:
				return true;
			case TypePrefixes.False:
				return false;
			case TypePrefixes.Float:
				return reader.ValueFloat;
			case TypePrefixes.Double:
				return reader.ValueDouble;
			// All three unsigned widths come back boxed from the same reader property, so the
			// original width is lost.
			case TypePrefixes.UInt8:
			case TypePrefixes.UInt16:
			case TypePrefixes.UInt32:
				return reader.ValueUnsigned;
			case TypePrefixes.UInt64:
				return reader.ValueUnsigned64;
			case TypePrefixes.Int8:
			case TypePrefixes.Int16:
			case TypePrefixes.Int32:
				return reader.ValueSigned;
			case TypePrefixes.Int64:
				return reader.ValueSigned64;
			case TypePrefixes.Raw8:
			case TypePrefixes.Raw16:
			case TypePrefixes.Raw32:
				{
					if (ReadRawAsString)
					{
						return reader.ReadRawString();
					}
					
					byte[] o = new byte[reader.Length];
					reader.ReadValueRaw(o, 0, o.Length);
					return o;
				}
			case TypePrefixes.Array16:
			case TypePrefixes.Array32:
				{
					return UnpackArray(reader);
				}
			case TypePrefixes.Map16:
			case TypePrefixes.Map32:
				{
					return UnpackMap(reader);
				}
			}
			
			// Both positive and negative fixnums are returned through ValueSigned.
			if (reader.Type == TypePrefixes.PositiveFixNum ||
				reader.Type == TypePrefixes.NegativeFixNum)
			{
				return reader.ValueSigned;
			}
			
			if (reader.Type == TypePrefixes.FixRaw)
			{
				if (ReadRawAsString)
				{
					return reader.ReadRawString();
				}
				else
				{
					byte[] o = new byte[reader.Length];
					reader.ReadValueRaw(o, 0, o.Length);
					return o;
				}
			}
			
			if (reader.Type == TypePrefixes.FixArray)
			{
				return UnpackArray(reader);
			}
			
			if (reader.Type == TypePrefixes.FixMap)
			{
				return UnpackMap(reader);
			}
			
			throw new FormatException();
		}
		
		// Elements are collected as they are read, so the declared count
		// never decides the size of an allocation on its own.
		object[] UnpackArray(MsgPackReader reader)
		{
			long len = reader.Length;
			var list = new List<object>();
			for (long i = 0; i < len; i++)
			{
				list.Add(Unpack(reader));
			}
			return list.ToArray();
		}
		
		/// <summary>
		/// Keys and values are unpacked in wire order; Dictionary.Add throws on a repeated key, and
		/// it also throws if a key unpacks to null.
		/// </summary>
		Dictionary<object, object> UnpackMap(MsgPackReader reader)
		{
			long len = reader.Length;
			var dict = new Dictionary<object, object>();
			for (long i = 0; i < len; i++)
			{
				var key = Unpack(reader);
				var val = Unpack(reader);
				dict.Add(key, val);
			}
			return dict;
		}
	}
}
