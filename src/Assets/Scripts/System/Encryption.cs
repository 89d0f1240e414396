using System;
using System.Security.Cryptography;
using System.Text;

public static class Encryption {
	/// <summary>
	/// SHA-256 yields 32 bytes, so this is an AES-256 key.
	/// </summary>
	private static readonly byte[] key = SHA256.HashData(Encoding.UTF8.GetBytes("SkyIsland.UserData"));

	public static string EncryptData(string data) {
		using (Aes aes = Aes.Create()) {
			aes.Key = key;
			aes.GenerateIV();
			byte[] plain = Encoding.UTF8.GetBytes(data);
			byte[] cipher = aes.EncryptCbc(plain, aes.IV);
			// Output is the 16-byte IV then the ciphertext; a 5-byte string gives 16 + 16 bytes,
			// which is 44 Base64 characters.
			byte[] result = new byte[aes.IV.Length + cipher.Length];
			aes.IV.CopyTo(result, 0);
			cipher.CopyTo(result, aes.IV.Length);
			return Convert.ToBase64String(result);
		}
	}

	public static string DecryptData(string data) {
		byte[] raw = Convert.FromBase64String(data);
		using (Aes aes = Aes.Create()) {
			aes.Key = key;
			byte[] iv = new byte[16];
			Array.Copy(raw, iv, iv.Length);
			byte[] plain = aes.DecryptCbc(new ReadOnlySpan<byte>(raw, iv.Length, raw.Length - iv.Length), iv);
			return Encoding.UTF8.GetString(plain);
		}
	}
}
