/*
 * Encrypts and decrypts text with AES in ECB mode and PKCS7 padding, using the key's UTF-8 bytes
 * and carrying ciphertext as Base64. An empty key argument falls back to KEY_UC, and null or empty
 * input returns null.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class MoneyCrypto
{
	public static readonly string KEY_UC = "YOUR_16_BYTE_KEY";

	public static string AesEncrypt(string str,string key = "")
	{
		if (key == "")
		{
			key = MoneyCrypto.KEY_UC;
		}
		if (string.IsNullOrEmpty(str))
		{
			return null;
		}
		Byte[] toEncryptArray = Encoding.UTF8.GetBytes(str);
		// The key's UTF-8 bytes must be 16, 24 or 32 long, or setting Key throws; a null key is
		// not replaced and fails in GetBytes.
		RijndaelManaged rm = new RijndaelManaged
		{
			Key = Encoding.UTF8.GetBytes(key),
			Mode = CipherMode.ECB,
			Padding = PaddingMode.PKCS7
		};
		ICryptoTransform cTransform = rm.CreateEncryptor();
		Byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
		cTransform.Dispose();
		rm.Dispose();
		return Convert.ToBase64String(resultArray, 0, resultArray.Length);
	}

	public static string AesDecrypt(string str,string key = "")
	{
		if (key == "")
		{
			key = MoneyCrypto.KEY_UC;
		}
		if (string.IsNullOrEmpty(str))
		{
			return null;
		}
		// Non-Base64 input throws here; a wrong key usually fails at the padding check in
		// TransformFinalBlock.
		Byte[] toEncryptArray = Convert.FromBase64String(str);

		RijndaelManaged rm = new RijndaelManaged
		{
			Key = Encoding.UTF8.GetBytes(key),
			Mode = CipherMode.ECB,
			Padding = PaddingMode.PKCS7
		};

		ICryptoTransform cTransform = rm.CreateDecryptor();
		Byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
		cTransform.Dispose();
		rm.Dispose();
		return Encoding.UTF8.GetString(resultArray);
	}
}
