/*
 * Stores byte arrays as files under a base directory, one file per key, named from the key by
 * BinUtil.GetMD5Hash. When an accessor is built with both a key and an iv, bytes pass through a
 * BinUtil.Filter: Enter before writing and Return after reading. Two shared accessors exist: Prefs
 * under the persistent data path and Temp under the temporary cache path.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;
using Object = UnityEngine.Object;


/// <summary>
/// データ保存ユーティリティ
/// </summary>
public static class DataStorage
{
    public class DataAccessor
    {
        private string basePath;
        private BinUtil.Filter filter;


        public DataAccessor(string basePath, string key = null, string iv = null)
        {
            this.basePath = basePath;

            // Both strings must be non-empty; otherwise filter stays null and bytes are written
            // and read back exactly as given.
            if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(iv))
            {
                this.filter = new BinUtil.Filter(key, iv);
            }
        }


        public void Clear()
        {
            // Only files directly inside basePath are deleted; subdirectories and their contents
            // are left in place.
            var files = Directory.GetFiles(this.basePath);
            foreach (var file in files)
            {
                File.Delete(file);
            }
        }


        public byte[] Load(string key)
        {
            var p = this.GetPath(key);
            if (!File.Exists(p))
            {
                // A key that was never written, or has been deleted, yields null rather than an
                // empty array.
                return null;
            }

            var bytes = File.ReadAllBytes(p);
            if (this.filter != null)
            {
                bytes = filter.Return(bytes);
            }
            return bytes;
        }


        public void Write(string key, byte[] value)
        {
            var p = this.GetPath(key);
            if (this.filter != null)
            {
                value = filter.Enter(value);
            }

            File.WriteAllBytes(p, value);
        }


        public void Delete(string key)
        {
            var p = this.GetPath(key);
            File.Delete(p);
        }


        private String GetPath(string key)
        {
            return Path.Combine(this.basePath, BinUtil.GetMD5Hash(key));
        }
    }


    private static MD5CryptoServiceProvider MD5Provider;


    public static DataAccessor Prefs = new DataAccessor(
        Application.persistentDataPath,
        "PREFS_KEY_PLACEHOLDER_0000000000",
        "PREFS_IV_PLACEHOLDER_00000000000"
    );

    public static DataAccessor Temp = new DataAccessor(
        Application.temporaryCachePath,
        "TEMP_KEY_PLACEHOLDER_00000000000",
        "TEMP_IV_PLACEHOLDER_000000000000"
    );
}
