// Stand-in written for this project for the MsgPack library's reader:
// Read() takes one value header; a raw payload is left for ReadRawString/ReadValueRaw.
using System;
using System.IO;
using System.Text;

namespace MsgPack
{
	public class MsgPackReader
	{
		Stream strm;
		
		public MsgPackReader(Stream strm)
		{
			this.strm = strm;
		}
		
		public TypePrefixes Type { get; private set; }
		public uint Length { get; private set; }
		public int ValueSigned { get; private set; }
		public long ValueSigned64 { get; private set; }
		public uint ValueUnsigned { get; private set; }
		public ulong ValueUnsigned64 { get; private set; }
		public float ValueFloat { get; private set; }
		public double ValueDouble { get; private set; }
		
		// Returns false at the end of the stream; throws FormatException on a
		// truncated header or an unknown prefix.
		public bool Read()
		{
			int b = strm.ReadByte();
			if (b < 0)
				return false;
			
			if (b <= 0x7f)
			{
				Type = TypePrefixes.PositiveFixNum;
				ValueSigned = b;
				ValueUnsigned = (uint)b;
			}
			else if (b <= 0x8f)
			{
				Type = TypePrefixes.FixMap;
				Length = (uint)(b & 0x0f);
			}
			else if (b <= 0x9f)
			{
				Type = TypePrefixes.FixArray;
				Length = (uint)(b & 0x0f);
			}
			else if (b <= 0xbf)
			{
				Type = TypePrefixes.FixRaw;
				Length = (uint)(b & 0x1f);
			}
			else if (b >= 0xe0)
			{
				Type = TypePrefixes.NegativeFixNum;
				ValueSigned = (sbyte)b;
			}
			else
			{
				Type = (TypePrefixes)b;
				switch (Type)
				{
				case TypePrefixes.Nil:
				case TypePrefixes.False:
				case TypePrefixes.True:
					break;
				case TypePrefixes.Float:
					ValueFloat = BitConverter.ToSingle(BitConverter.GetBytes((uint)ReadBigEndian(4)), 0);
					break;
				case TypePrefixes.Double:
					ValueDouble = BitConverter.Int64BitsToDouble((long)ReadBigEndian(8));
					break;
				case TypePrefixes.UInt8:
					ValueUnsigned = (uint)ReadBigEndian(1);
					break;
				case TypePrefixes.UInt16:
					ValueUnsigned = (uint)ReadBigEndian(2);
					break;
				case TypePrefixes.UInt32:
					ValueUnsigned = (uint)ReadBigEndian(4);
					break;
				case TypePrefixes.UInt64:
					ValueUnsigned64 = ReadBigEndian(8);
					break;
				case TypePrefixes.Int8:
					ValueSigned = (sbyte)ReadBigEndian(1);
					break;
				case TypePrefixes.Int16:
					ValueSigned = (short)ReadBigEndian(2);
					break;
				case TypePrefixes.Int32:
					ValueSigned = (int)ReadBigEndian(4);
					break;
				case TypePrefixes.Int64:
					ValueSigned64 = (long)ReadBigEndian(8);
					break;
				case TypePrefixes.Raw8:
					Length = (uint)ReadBigEndian(1);
					break;
				case TypePrefixes.Raw16:
				case TypePrefixes.Array16:
				case TypePrefixes.Map16:
					Length = (uint)ReadBigEndian(2);
					break;
				case TypePrefixes.Raw32:
				case TypePrefixes.Array32:
				case TypePrefixes.Map32:
					Length = (uint)ReadBigEndian(4);
					break;
				default:
					throw new FormatException("Unknown msgpack prefix 0x" + b.ToString("x2"));
				}
			}
			return true;
		}
		
		// Reads the Length bytes of the current raw value as UTF-8.
		public string ReadRawString()
		{
			var buf = new byte[Length];
			ReadValueRaw(buf, 0, buf.Length);
			return Encoding.UTF8.GetString(buf);
		}
		
		// Reads exactly count bytes of raw payload; throws FormatException if the
		// stream ends first.
		public int ReadValueRaw(byte[] buf, int offset, int count)
		{
			int done = 0;
			while (done < count)
			{
				int n = strm.Read(buf, offset + done, count - done);
				if (n <= 0)
					throw new FormatException("Unexpected end of msgpack data");
				done += n;
			}
			return done;
		}
		
		ulong ReadBigEndian(int size)
		{
			ulong x = 0;
			for (int i = 0; i < size; i++)
			{
				int b = strm.ReadByte();
				if (b < 0)
					throw new FormatException("Unexpected end of msgpack data");
				x = (x << 8) | (uint)b;
			}
			return x;
		}
	}
}
