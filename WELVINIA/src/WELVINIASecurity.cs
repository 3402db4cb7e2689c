/*
 * Wraps DES encryption of UTF-8 strings with Base64 text as the ciphertext form. EncryptDES and
 * DecryptDES use the first eight characters of the key as key bytes, the fixed Keys array as IV,
 * and the provider's default mode and padding. Encrypt3DES and Decrypt3DES also use
 * DESCryptoServiceProvider, in ECB mode with zero padding, and take the whole key string. Every
 * method returns null on any exception.
 */
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace WELVINIA
{
	public class WELVINIASecurity
	{
		private static Byte[] Keys  = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

		public static string EncryptDES(string encryptString, string encryptKey)
		{
			try
			{
				// A key shorter than eight characters makes Substring throw. Non-ASCII characters
				// make the key more than eight bytes, which DES rejects. Both cases return null.
				Byte[] rgbKey = Encoding.UTF8.GetBytes(encryptKey.Substring(0, 8));
				Byte[] rgbIV = Keys;
				Byte[] inputByteArray = Encoding.UTF8.GetBytes(encryptString);
				DESCryptoServiceProvider dCSP = new DESCryptoServiceProvider();
				MemoryStream mStream = new MemoryStream();
				CryptoStream cStream = new CryptoStream(mStream, dCSP.CreateEncryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
				cStream.Write(inputByteArray, 0, inputByteArray.Length);
				cStream.FlushFinalBlock();
				return Convert.ToBase64String(mStream.ToArray());
			}
			catch
			{
				return null;
			}
		}

		public static string DecryptDES(string decryptString, string decryptKey)
		{
			try
			{
				Byte[] rgbKey = Encoding.UTF8.GetBytes(decryptKey.Substring(0, 8));
				Byte[] rgbIV = Keys;
				// Text that is not valid Base64, or a wrong key that breaks the padding, ends in
				// the catch and yields null.
				Byte[] inputByteArray = Convert.FromBase64String(decryptString);
				DESCryptoServiceProvider DCSP = new DESCryptoServiceProvider();
				MemoryStream mStream = new MemoryStream();
				CryptoStream cStream = new CryptoStream(mStream, DCSP.CreateDecryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
				cStream.Write(inputByteArray, 0, inputByteArray.Length);
				cStream.FlushFinalBlock();
				return Encoding.UTF8.GetString(mStream.ToArray());
			}
			catch
			{
				return null;
			}
		}

		public static string Encrypt3DES(string strString,string Key)
		{
			try
			{
                DESCryptoServiceProvider DES = new DESCryptoServiceProvider();
				// The key string must encode to exactly eight UTF-8 bytes, or the setter throws
				// and null is returned.
				DES.Key = Encoding.UTF8.GetBytes(Key);
                DES.Mode = CipherMode.ECB;
                // Zero padding fills the last block with NUL bytes. That is why decryption trims
                // trailing NULs, which also removes any NULs that ended the original text.
                DES.Padding = PaddingMode.Zeros;
                ICryptoTransform DESEncrypt = DES.CreateEncryptor();
				byte[] Buffer = Encoding.UTF8.GetBytes(strString);
				return Convert.ToBase64String(DESEncrypt.TransformFinalBlock(Buffer, 0, Buffer.Length));
			}
			catch { }

			return null;
		}

		public static string Decrypt3DES(string strString,string Key)
		{
			try
			{
				DESCryptoServiceProvider DES = new DESCryptoServiceProvider();
				DES.Key = Encoding.UTF8.GetBytes(Key);
				DES.Mode = CipherMode.ECB;
				DES.Padding = PaddingMode.Zeros;
				ICryptoTransform DESDecrypt = DES.CreateDecryptor();
				byte[] Buffer = Convert.FromBase64String(strString);
				return Encoding.UTF8.GetString(DESDecrypt.TransformFinalBlock(Buffer, 0, Buffer.Length)).TrimEnd('\0');
			}
			catch { }

			return null;
		}

	}
}
