using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Keyed encryption of the save files' text: AES with a key derived from the password, the random
/// salt and IV kept in front of the cipher text, all written as Base64.
/// </summary>
public static class StringCipher {
	private const int SaltSize = 16;
	private const int KeySize = 32;
	private const int Iterations = 1000;

	public static string Encrypt(string plainText, string password) {
		byte[] salt = RandomNumberGenerator.GetBytes(SaltSize);
		using (Aes aes = Aes.Create()) {
			aes.Key = DeriveKey(password, salt);
			aes.GenerateIV();
			byte[] plain = Encoding.UTF8.GetBytes(plainText);
			byte[] cipher = aes.EncryptCbc(plain, aes.IV);
			MemoryStream output = new MemoryStream();
			output.Write(salt, 0, salt.Length);
			output.Write(aes.IV, 0, aes.IV.Length);
			output.Write(cipher, 0, cipher.Length);
			return Convert.ToBase64String(output.ToArray());
		}
	}

	public static string Decrypt(string cipherText, string password) {
		if (string.IsNullOrEmpty(cipherText)) {
			return string.Empty;
		}
		byte[] data = Convert.FromBase64String(cipherText.Trim());
		byte[] salt = new byte[SaltSize];
		Array.Copy(data, 0, salt, 0, SaltSize);
		using (Aes aes = Aes.Create()) {
			aes.Key = DeriveKey(password, salt);
			byte[] iv = new byte[aes.BlockSize / 8];
			Array.Copy(data, SaltSize, iv, 0, iv.Length);
			int offset = SaltSize + iv.Length;
			byte[] plain = aes.DecryptCbc(new ReadOnlySpan<byte>(data, offset, data.Length - offset), iv);
			return Encoding.UTF8.GetString(plain);
		}
	}

	private static byte[] DeriveKey(string password, byte[] salt) {
		return Rfc2898DeriveBytes.Pbkdf2(password, salt, Iterations, HashAlgorithmName.SHA256, KeySize);
	}
}
