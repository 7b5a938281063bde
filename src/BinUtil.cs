/*
 * Provides an MD5 hex digest of a string's UTF-8 bytes, and a Rijndael CBC cipher with PKCS7
 * padding whose key and block sizes follow the byte lengths of the given strings. Each Enter or
 * Return call builds a fresh cipher and disposes both it and its transform.
 */
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// バイナリ操作ユーティリティ
/// </summary>
public static class BinUtil
{
	/// <summary>
	/// 文字列のMD5ハッシュ(16進小文字)
	/// </summary>
	public static string GetMD5Hash(string s)
	{
		using (var md5 = MD5.Create()) {
			var sb = new StringBuilder();
			foreach (var b in md5.ComputeHash(Encoding.UTF8.GetBytes(s))) {
				// x2 gives two lowercase hex digits per byte, so the 16-byte digest becomes 32
				// characters.
				sb.Append(b.ToString("x2"));
			}
			return sb.ToString();
		}
	}

	/// <summary>
	/// 鍵とIVの文字列(各32文字)による対称暗号。Enterで暗号化、Returnで復号する。
	/// </summary>
	public class Filter
	{
		private byte[] key;
		private byte[] iv;

		public Filter(string key, string iv)
		{
			this.key = Encoding.UTF8.GetBytes(key);
			this.iv = Encoding.UTF8.GetBytes(iv);
		}

		public byte[] Enter(byte[] plain)
		{
			using (var r = Create()) {
				return Transform(r.CreateEncryptor(key, iv), plain);
			}
		}

		//! 復号できないデータ(壊れたファイル)はnullを返す
		public byte[] Return(byte[] cipher)
		{
			using (var r = Create()) {
				try {
					return Transform(r.CreateDecryptor(key, iv), cipher);
				} catch (CryptographicException) {
					return null;
				}
			}
		}

		private RijndaelManaged Create()
		{
			var r = new RijndaelManaged();
			r.Mode = CipherMode.CBC;
			r.Padding = PaddingMode.PKCS7;
			// Sizes come from the UTF-8 byte counts. A 32-character ASCII key gives 256 bits, and
			// a 32-byte IV gives a 256-bit block rather than AES's 128.
			r.KeySize = key.Length * 8;
			r.BlockSize = iv.Length * 8;
			return r;
		}

		private static byte[] Transform(ICryptoTransform transform, byte[] data)
		{
			using (transform) {
				return transform.TransformFinalBlock(data, 0, data.Length);
			}
		}
	}
}
