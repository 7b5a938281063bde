/*
 * Stores objects in prefs as encrypted bytes and reads them back. SaveDataToPrefs packs the object
 * with MsgPack and encrypts it with Rijndael in CBC mode with PKCS7 padding and a 256-bit block.
 * It then writes the bytes under saveKey. LoadDataFromPrefs reverses those steps from the same key
 * and vector strings. Both sides must build the cipher the same way, or a save cannot be read.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Linq;

public static class SaveDataUtil
{
	/// <summary>
	/// In bits: a 256-bit block is 32 bytes, which is why the vector buffer is 32 bytes long.
	/// </summary>
	private const int CRYPT_BLOCK_SIZE = 256;
	private const int CRYPT_KEY_SIZE = 256;

	public static bool SaveDataToPrefs<T>( string saveKey, T savedata, string aesKey, string aesInitVector )
	{
		bool result = false;
		using(RijndaelManaged rijandael = new RijndaelManaged()) {
			rijandael.Padding = PaddingMode.PKCS7;
			rijandael.Mode = CipherMode.CBC;
			rijandael.KeySize = CRYPT_KEY_SIZE;
			rijandael.BlockSize = CRYPT_BLOCK_SIZE;
			byte[] passwd = new byte[16];
			// Takes the first 16 UTF-8 bytes of aesKey; Array.Copy throws ArgumentException if the
			// string encodes to fewer bytes than the buffer.
			System.Array.Copy( System.Text.Encoding.UTF8.GetBytes( aesKey ), passwd, passwd.Length );
			byte[] initvec = new byte[32];
			System.Array.Copy( System.Text.Encoding.UTF8.GetBytes( aesInitVector ), initvec, initvec.Length );
			using(ICryptoTransform encryptor = rijandael.CreateEncryptor( passwd, initvec )) {
				using(System.IO.MemoryStream ms = new System.IO.MemoryStream()) {
					using(CryptoStream cs = new CryptoStream( ms, encryptor, CryptoStreamMode.Write )) {
						MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
						byte[] rawdata = packer.Pack( savedata );
						cs.Write( rawdata, 0, rawdata.Length );
						// FlushFinalBlock writes the padded last block, so ms is read only after
						// it; reading earlier would miss the tail.
						cs.FlushFinalBlock();
						DataStorage.Prefs.Write( saveKey, ms.ToArray() );
						result = true;
					}
				}
			}
		}
		return result;
	}

	public static T LoadDataFromPrefs<T>( string saveKey, string aesKey, string aesInitVector ) where T : class
	{
		T result = default(T);
		using(RijndaelManaged rijandael = new RijndaelManaged()) {
			rijandael.Padding = PaddingMode.PKCS7;
			rijandael.Mode = CipherMode.CBC;
			rijandael.KeySize = CRYPT_KEY_SIZE;
			rijandael.BlockSize = CRYPT_BLOCK_SIZE;
			byte[] passwd = new byte[16];
			System.Array.Copy( System.Text.Encoding.UTF8.GetBytes( aesKey ), passwd, passwd.Length );
			byte[] initvec = new byte[32];
			System.Array.Copy( System.Text.Encoding.UTF8.GetBytes( aesInitVector ), initvec, initvec.Length );
			// No stored bytes means the method returns null.
			byte[] loadbinary = DataStorage.Prefs.Load( saveKey );
			if( loadbinary != null ) {
				using(ICryptoTransform decryptor = rijandael.CreateDecryptor( passwd, initvec )) {
					using(System.IO.MemoryStream ms = new System.IO.MemoryStream( loadbinary )) {
						using(CryptoStream cs = new CryptoStream( ms, decryptor, CryptoStreamMode.Read )) {
							// Ciphertext is at least as long as plaintext, so this buffer holds
							// the whole result. A single Read may return fewer bytes, so it reads
							// until the end.
							byte[] b = new byte[loadbinary.Length];
							int n = 0, r;
							while( (r = cs.Read( b, n, b.Length - n )) > 0 ) n += r;
							// Only unpacking is guarded: a bad payload yields null, while a
							// decryption error thrown by Read is not caught here.
							try {
								MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
								result = packer.Unpack<T>(b);
							} catch(System.Exception) {
							}
						}
					}
				}
			}
		}
		return result;
	}

	public static void DeleteDataPrefs( string saveKey )
	{
		DataStorage.Prefs.Delete( saveKey );
	}
}
