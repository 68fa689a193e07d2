// Stand-in for the XXTEA utility plugin (XXTEAUtils): not the vendor's code. Real XXTEA (the
// corrected block TEA) written from the algorithm's published description. Bytes: UTF-8 text,
// packed little-endian into 32-bit words, zero-padded to a whole word, with the byte length
// appended as a last word (as the common XXTEA byte wrappers do); the key's UTF-8 bytes are
// zero-padded or cut to 16. The output is Base64.
using System;
using System.Text;
using UnityEngine;

namespace Plugins.Utils
{
	public static class XXTEAUtils
	{
		const uint Delta = 0x9E3779B9;

		public static string Encrypt(string plain, string key)
		{
			Debug.Log("[XXTEAUtils] Encrypt " + Encoding.UTF8.GetByteCount(plain) + " bytes");
			var data = Encoding.UTF8.GetBytes(plain);
			if (data.Length == 0) return "";
			var k = new byte[16];
			var kb = Encoding.UTF8.GetBytes(key);
			Array.Copy(kb, k, Math.Min(16, kb.Length));

			var v = new uint[(data.Length + 3) / 4 + 1];
			Buffer.BlockCopy(data, 0, v, 0, data.Length);
			v[v.Length - 1] = (uint)data.Length;
			var kw = new uint[4];
			Buffer.BlockCopy(k, 0, kw, 0, 16);

			int n = v.Length;
			uint y, z = v[n - 1], sum = 0;
			for (int rounds = 6 + 52 / n; rounds > 0; rounds--)
			{
				sum += Delta;
				uint e = (sum >> 2) & 3;
				for (int p = 0; p < n; p++)
				{
					y = v[(p + 1) % n];
					z = v[p] += (((z >> 5) ^ (y << 2)) + ((y >> 3) ^ (z << 4))) ^ ((sum ^ y) + (kw[(p & 3) ^ e] ^ z));
				}
			}

			var outBytes = new byte[n * 4];
			Buffer.BlockCopy(v, 0, outBytes, 0, outBytes.Length);
			return Convert.ToBase64String(outBytes);
		}
	}
}
