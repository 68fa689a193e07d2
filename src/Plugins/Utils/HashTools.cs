/*
 * Hashes a string (as UTF-8), a file's full contents or a byte array with MD5 and returns the
 * digest as lowercase hexadecimal text.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Plugins.Utils
{
    public static class HashTools
    {
        public static string Md5(string text)
        {
            return Md5(Encoding.UTF8.GetBytes(text));
        }

        public static string Md5File(string fileName)
        {
            return Md5(File.ReadAllBytes(fileName));
        }

        public static string Md5(byte[] data)
        {
            var builder = new StringBuilder();
            using var md5 = new MD5CryptoServiceProvider();
            var buffer = md5.ComputeHash(data);
            for (int i = 0; i < buffer.Length; i++)
            {
                // Base-16 conversion drops leading zeros, so each byte is padded to two digits:
                // 0x0A becomes "a" and then "0a".
                builder.Append(Convert.ToString(buffer[i], 16).PadLeft(2, '0'));
            }
            return builder.ToString().PadLeft(32, '0');
        }
    }
}
