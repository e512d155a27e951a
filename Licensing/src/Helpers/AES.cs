/*
 * Encrypts or decrypts a byte array with AES in CBC mode and PKCS7 padding, deriving both the key
 * and the IV from a password. The public entry point tries AesCryptoServiceProvider first. Only
 * when that returns null does it repeat the same operation with RijndaelManaged at a 128-bit block
 * size, which gives the same output for the same input. Every failure is logged and turned into a
 * null result instead of an exception.
 */
using log4net;
using System;
using System.Reflection;
using System.Security.Cryptography;
using System.IO;

namespace Licensing.Helpers
{
	/// <summary>
	/// Selects the transform EncryptDecryptSymmetric builds; any value other than Decrypt encrypts.
	/// </summary>
	public enum EncryptOrDecrypt
	{
		Encrypt, Decrypt
	}

	public static class AES
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Both providers and both directions share this padding, so a decrypt can strip exactly
		/// what an encrypt added.
		/// </summary>
		static PaddingMode PaddingMode = PaddingMode.PKCS7;


		/// <summary>
		/// Returns null if it cannot do the encrypt/decrypt operation
		/// </summary>
		/// <param name="bytes"></param>
		/// <param name="passwordBytes"></param>
		/// <param name="encOrDec"></param>
		/// <returns></returns>
		public static byte[] AES_EncryptOrDecrypt(byte[] bytes, byte[] passwordBytes, EncryptOrDecrypt encOrDec)
        {
            Log.Debug("START - " + encOrDec.ToString());

            byte[] encryptedBytes = null;
			encryptedBytes = EncryptDecryptSymmetric<AesCryptoServiceProvider>(bytes, passwordBytes, encOrDec);
			// A null here stands for any exception the first provider threw, including a wrong
			// password or corrupt input, so the fallback runs the same bytes again and a second
			// null goes back to the caller.
			if (encryptedBytes == null)
			{
				encryptedBytes = EncryptDecryptSymmetric<RijndaelManaged>(bytes, passwordBytes, encOrDec);
			}

			Log.Debug("END");
            return encryptedBytes;
        }

		/// <summary>
		/// Same provider fallback as AES_EncryptOrDecrypt, with the direction fixed to encryption.
		/// </summary>
		private static byte[] AES_Encrypt(byte[] bytesToBeEncrypted, byte[] passwordBytes)
		{
			byte[] encryptedBytes = null;
			encryptedBytes = EncryptDecryptSymmetric<AesCryptoServiceProvider>(bytesToBeEncrypted, passwordBytes, EncryptOrDecrypt.Encrypt);
			if (encryptedBytes == null)
			{
				encryptedBytes = EncryptDecryptSymmetric<RijndaelManaged>(bytesToBeEncrypted, passwordBytes, EncryptOrDecrypt.Encrypt);
			}
			return encryptedBytes;
		}

		private static byte[] AES_Decrypt(byte[] bytesToBeDecrypted, byte[] passwordBytes)
		{
			byte[] encryptedBytes = null;
			encryptedBytes = EncryptDecryptSymmetric<AesCryptoServiceProvider>(bytesToBeDecrypted, passwordBytes, EncryptOrDecrypt.Decrypt);
			if (encryptedBytes == null)
			{
				encryptedBytes = EncryptDecryptSymmetric<RijndaelManaged>(bytesToBeDecrypted, passwordBytes, EncryptOrDecrypt.Decrypt);
			}
			return encryptedBytes;
		}

		/// <summary>
		/// Returns null if it cannot do the encrypt/decrypt operation
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="bytesToBeEncrypted"></param>
		/// <param name="passwordBytes"></param>
		/// <param name="encOrDec"></param>
		/// <returns></returns>
		private static byte[] EncryptDecryptSymmetric<T>(byte[] bytesToBeEncrypted, byte[] passwordBytes, EncryptOrDecrypt encOrDec) where T : SymmetricAlgorithm, new()
		{
			byte[] encryptedBytes = null;
			// The password bytes also serve as the salt, so the key and IV depend only on the
			// password; a given password always produces the same key and IV, which is what lets
			// decryption reproduce them.
			byte[] saltBytes = passwordBytes;
			try
			{
				if (bytesToBeEncrypted == null) { Log.Error("Bytes is null"); } else { Log.Info("Bytes length: " + bytesToBeEncrypted.Length); }
				if (passwordBytes == null) { Log.Error("p is null"); } else { Log.Info("p length: " + passwordBytes.Length); }
				// With a null input or password these lines throw; the general catch below logs it
				// and the method returns null.
				Log.Info("First Bytes length: " + bytesToBeEncrypted.Length);
				Log.Info("Second Bytes length: " + passwordBytes.Length);

				using (MemoryStream memoryStream = new MemoryStream())
				{
					using (var symmetricAlgorithm = new T())
					{
						symmetricAlgorithm.Padding = PaddingMode;
						symmetricAlgorithm.BlockSize = 128;
						Log.Info("key size: " + symmetricAlgorithm.KeySize);

						var key = new Rfc2898DeriveBytes(passwordBytes, saltBytes, 1000);
						// Successive GetBytes calls continue one derived stream, so the key takes
						// the first KeySize/8 bytes (32 at the providers' default 256-bit key) and
						// the IV takes the next 16; both sides must keep these two calls in this
						// order.
						symmetricAlgorithm.Key = key.GetBytes(symmetricAlgorithm.KeySize / 8);
						if (symmetricAlgorithm.Key == null) { Log.Error("key is null"); } else { Log.Info("key length: " + symmetricAlgorithm.Key.Length); }

						symmetricAlgorithm.IV = key.GetBytes(symmetricAlgorithm.BlockSize / 8);
						if (symmetricAlgorithm.IV == null) { Log.Error("IV is null"); } else{ Log.Info("IV length: " + symmetricAlgorithm.IV.Length); }

						symmetricAlgorithm.Mode = CipherMode.CBC;
						ICryptoTransform transform = symmetricAlgorithm.CreateEncryptor();
						if (encOrDec == EncryptOrDecrypt.Decrypt)
						{
							transform = symmetricAlgorithm.CreateDecryptor();
						}

						using (CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write))
						{
							cryptoStream.Write(bytesToBeEncrypted, 0, bytesToBeEncrypted.Length);
							// FlushFinalBlock writes the padded last block when encrypting and
							// removes the padding when decrypting; an invalid pad on decryption
							// raises CryptographicException here.
							cryptoStream.FlushFinalBlock();
							cryptoStream.Close();
						}
						encryptedBytes = memoryStream.ToArray();
						if (encryptedBytes == null) { Log.Error("Enc Bytes is null"); } else { Log.Info("Enc Bytes length: " + encryptedBytes.Length); }

					}
				}

			}
			catch (CryptographicException ex_CryptographicException)
			{
				Log.Error("Error", ex_CryptographicException);
			}
			catch (Exception ex)
			{
				Log.Error("Error", ex);
			}

			return encryptedBytes;
		}
	}
}
