using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace BrameTix.Mobile.Helpers
{
	/// <summary>
	/// Registration tokens and user ids travel encrypted with the app's one key. The output is
	/// URL-safe base64 (IV, cipher text and a MAC), since tokens go raw into URL paths and QR
	/// codes; Decrypt throws for any text this did not produce.
	/// </summary>
	public static class StringExtensions
	{
		private static readonly byte[] AppKey = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("BrameTix.Mobile registration key"));

		public static string Encrypt(this string text)
		{
			using (var aes = Aes.Create())
			{
				aes.Key = AppKey;
				aes.GenerateIV();
				var plain = Encoding.UTF8.GetBytes(text);
				var data = aes.IV.Concat(aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length)).ToArray();
				var token = data.Concat(Mac(data)).ToArray();
				return Convert.ToBase64String(token).TrimEnd('=').Replace('+', '-').Replace('/', '_');
			}
		}

		public static string Decrypt(this string text)
		{
			var base64 = text.Replace('-', '+').Replace('_', '/');
			var token = Convert.FromBase64String(base64.PadRight(base64.Length + (4 - base64.Length % 4) % 4, '='));
			if (token.Length < 48)
				throw new CryptographicException("Not an encrypted value.");
			var data = token.Take(token.Length - 16).ToArray();
			if (!Mac(data).SequenceEqual(token.Skip(data.Length)))
				throw new CryptographicException("Not an encrypted value.");
			using (var aes = Aes.Create())
			{
				aes.Key = AppKey;
				aes.IV = data.Take(16).ToArray();
				return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(data, 16, data.Length - 16));
			}
		}

		private static byte[] Mac(byte[] data)
		{
			using (var hmac = new HMACSHA256(AppKey))
			{
				return hmac.ComputeHash(data).Take(16).ToArray();
			}
		}
	}
}
