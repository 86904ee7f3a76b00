/*
 * Turns a string into Base64 AES ciphertext and back, using AES-128 in CBC mode with PKCS#7
 * padding. Both directions build the key and IV from the same two constants, so Decrypt reverses
 * Encrypt.
 */
using UnityEngine;

using System.Security.Cryptography;
using System.IO;
using System.Text;

public class SaveCrypt
{
	// AES 初期化ベクトル
	private const string AesIV = @"t9HuEs6kqv3ePuDS";

	// AES 暗号鍵
	private const string AesKey = @"uAvvgy2SuT7DKjAo";

	/// <summary>
	/// 暗号化する
	/// </summary>
	/// <remarks>
	/// ・AES＝共通鍵暗号方式
	/// ・CBCモード
	///		原文を XOR して暗号化するので、同じような原文でも違う暗号文になる
	/// ・PKCS#7パディングモード
	/// </remarks>
	/// <param name="text">原文</param>
	/// <returns>暗号文</returns>
	public static string Encrypt(string text)
	{
		//AES暗号化サービスプロバイダ
		RijndaelManaged aes = new RijndaelManaged();
		aes.BlockSize = 128;
		aes.KeySize = 128;
		aes.Padding = PaddingMode.PKCS7;
		aes.Mode = CipherMode.CBC;
		// The key and IV are the UTF-8 bytes of the constants, which must be exactly 16 bytes each
		// to match the 128-bit sizes set above.
		aes.Key = System.Text.Encoding.UTF8.GetBytes(AesKey);
		aes.IV = System.Text.Encoding.UTF8.GetBytes(AesIV);

		//暗号化
		ICryptoTransform encrypt = aes.CreateEncryptor();

		MemoryStream memory = new MemoryStream();
		CryptoStream stream = new CryptoStream(memory, encrypt, CryptoStreamMode.Write);

		// For example, 5 UTF-8 bytes are padded to one 16-byte block, which gives 24 Base64
		// characters. FlushFinalBlock writes that padded last block.
		byte[] buffer = System.Text.Encoding.UTF8.GetBytes(text);
		stream.Write(buffer, 0, buffer.Length);	
		stream.FlushFinalBlock();
		
		byte[] encrypted = memory.ToArray();
		return System.Convert.ToBase64String(encrypted);
	}

	/// <summary>
	/// 復号する
	/// </summary>
	/// <param name="cryptText">暗号文</param>
	/// <returns>原文</returns>
	public static string Decrypt(string cryptText)
	{
		//AES暗号化サービスプロバイダ
		RijndaelManaged aes = new RijndaelManaged();
		aes.BlockSize = 128;
		aes.KeySize = 128;
		aes.Padding = PaddingMode.PKCS7;
		aes.Mode = CipherMode.CBC;
		aes.Key = System.Text.Encoding.UTF8.GetBytes(AesKey);
		aes.IV = System.Text.Encoding.UTF8.GetBytes(AesIV);

		//復号
		ICryptoTransform decrypt = aes.CreateDecryptor();

		byte[] cryptBuffer = System.Convert.FromBase64String(cryptText);
		// Under PKCS#7 the plaintext is always shorter than the ciphertext, so a buffer of
		// ciphertext length is large enough. The loop adds up reads because one Read may return
		// fewer bytes than asked. Invalid Base64 throws FormatException.
		byte[] decryptBuffer = new byte[cryptBuffer.Length];

		MemoryStream memory = new MemoryStream(cryptBuffer);
		CryptoStream stream = new CryptoStream(memory, decrypt, CryptoStreamMode.Read);

		int length = 0;
		int read;
		while ((read = stream.Read(decryptBuffer, length, decryptBuffer.Length - length)) > 0)
		{
			length += read;
		}

		return System.Text.Encoding.UTF8.GetString(decryptBuffer, 0, length);
	}
}
