/*
 * Both the key and the value pass through encrypt before reaching PlayerPrefs. Because encrypt is
 * deterministic, encrypting a key again always finds the same stored entry. Ints are stored as
 * their decimal text.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

// PlayerPrefs with keys and values encrypted: AES with an IV signed from the text, so a value that was changed
// does not decrypt and reads as the default.
public class SecurityPlayerPrefs
{
	private static readonly byte[] SECRET = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("com.mileto.balls3d.prefs"));

	private static byte[] sign(byte[] plain) {
		// The first 16 bytes of HMAC-SHA256 over the plaintext fill exactly one AES block, the IV
		// size. The 32-byte SHA-256 key above makes this AES-256.
		return new HMACSHA256(SECRET).ComputeHash(plain).Take(16).ToArray();
	}

	private static string encrypt(string text) {
		byte[] plain = Encoding.UTF8.GetBytes(text);
		using (Aes aes = Aes.Create()) {
			aes.Key = SECRET;
			aes.IV = sign(plain);
			byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
			return Convert.ToBase64String(aes.IV.Concat(cipher).ToArray());
		}
	}

	private static string decrypt(string text) {
		byte[] data = Convert.FromBase64String(text);
		using (Aes aes = Aes.Create()) {
			aes.Key = SECRET;
			aes.IV = data.Take(16).ToArray();
			byte[] plain = aes.CreateDecryptor().TransformFinalBlock(data, 16, data.Length - 16);
			// A recomputed tag that differs from the stored IV is rejected. Base64 and padding
			// errors also throw, and GetString's catch turns every one of these into the default.
			if (!sign(plain).SequenceEqual(aes.IV)) {
				throw new CryptographicException("signature");
			}
			return Encoding.UTF8.GetString(plain);
		}
	}

	public static string GetString(string key, string defaultValue) {
		string value = PlayerPrefs.GetString(encrypt(key), string.Empty);
		if (value.Length == 0) {
			return defaultValue;
		}
		try {
			return decrypt(value);
		}
		catch (Exception) {
			Debug.Log("SecurityPlayerPrefs: bad value for " + key);
			return defaultValue;
		}
	}

	public static void SetString(string key, string value) {
		PlayerPrefs.SetString(encrypt(key), encrypt(value));
	}

	public static int GetInt(string key, int defaultValue) {
		int value;
		return int.TryParse(GetString(key, string.Empty), out value) ? value : defaultValue;
	}

	public static void SetInt(string key, int value) {
		SetString(key, value.ToString());
	}
}
