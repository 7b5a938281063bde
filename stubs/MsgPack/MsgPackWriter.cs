// Stand-in written for this project for the MsgPack library's writer:
// writes each value in its smallest msgpack encoding, big-endian.
using System;
using System.IO;
using System.Text;

namespace MsgPack
{
	public class MsgPackWriter
	{
		Stream strm;
		byte[] buf = new byte[9];
		
		public MsgPackWriter(Stream strm)
		{
			this.strm = strm;
		}
		
		public void WriteNil()
		{
			Put(0xc0, 0, 0);
		}
		
		public void Write(bool x)
		{
			Put((byte)(x ? 0xc3 : 0xc2), 0, 0);
		}
		
		public void Write(float x)
		{
			Put(0xca, BitConverter.ToUInt32(BitConverter.GetBytes(x), 0), 4);
		}
		
		public void Write(double x)
		{
			Put(0xcb, (ulong)BitConverter.DoubleToInt64Bits(x), 8);
		}
		
		public void Write(byte x) { Write((ulong)x); }
		public void Write(ushort x) { Write((ulong)x); }
		public void Write(uint x) { Write((ulong)x); }
		
		public void Write(ulong x)
		{
			if (x < 128)
				Put((byte)x, 0, 0);
			else if (x <= byte.MaxValue)
				Put(0xcc, x, 1);
			else if (x <= ushort.MaxValue)
				Put(0xcd, x, 2);
			else if (x <= uint.MaxValue)
				Put(0xce, x, 4);
			else
				Put(0xcf, x, 8);
		}
		
		public void Write(sbyte x) { Write((long)x); }
		public void Write(short x) { Write((long)x); }
		public void Write(int x) { Write((long)x); }
		
		public void Write(long x)
		{
			if (x >= -32 && x < 128)
				Put((byte)x, 0, 0);
			else if (x >= sbyte.MinValue && x <= sbyte.MaxValue)
				Put(0xd0, (ulong)x, 1);
			else if (x >= short.MinValue && x <= short.MaxValue)
				Put(0xd1, (ulong)x, 2);
			else if (x >= int.MinValue && x <= int.MaxValue)
				Put(0xd2, (ulong)x, 4);
			else
				Put(0xd3, (ulong)x, 8);
		}
		
		public void Write(string x)
		{
			if (x == null)
			{
				WriteNil();
				return;
			}
			byte[] bytes = Encoding.UTF8.GetBytes(x);
			int n = bytes.Length;
			if (n < 32)
				Put((byte)(0xa0 | n), 0, 0);
			else if (n < 256)
				Put(0xd9, (ulong)n, 1);
			else if (n < 65536)
				Put(0xda, (ulong)n, 2);
			else
				Put(0xdb, (ulong)n, 4);
			strm.Write(bytes, 0, n);
		}
		
		public void WriteArrayHeader(int n)
		{
			WriteHeader(0x90, 0xdc, 0xdd, n);
		}
		
		public void WriteMapHeader(int n)
		{
			WriteHeader(0x80, 0xde, 0xdf, n);
		}
		
		void WriteHeader(byte fix, byte p16, byte p32, int n)
		{
			if (n < 0)
				throw new ArgumentOutOfRangeException("n");
			if (n < 16)
				Put((byte)(fix | n), 0, 0);
			else if (n < 65536)
				Put(p16, (ulong)n, 2);
			else
				Put(p32, (ulong)n, 4);
		}
		
		// Writes the prefix byte followed by the low 'size' bytes of x, big-endian.
		void Put(byte prefix, ulong x, int size)
		{
			buf[0] = prefix;
			for (int i = 0; i < size; i++)
				buf[1 + i] = (byte)(x >> (8 * (size - 1 - i)));
			strm.Write(buf, 0, size + 1);
		}
	}
}
