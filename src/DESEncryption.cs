/*
 * Password-based encryption of the offline cache files, with TripleDES. The key comes from the
 * password through PBKDF2 and a random salt; the text is Base64 of the salt, the IV and the cipher
 * text, so one plain text encrypts differently each time. Text that is not of this form, or that
 * the password does not open, fails to decrypt.
 */
using System;
using System.Security.Cryptography;
using System.Text;

public class DESEncryption : IEncryption
{
	private const int SaltSize = 8;
	private const int KeySize = 24;
	private const int Iterations = 1000;

	public string Encrypt(string plainText, string password)
	{
		byte[] salt = RandomNumberGenerator.GetBytes(SaltSize);
		using (TripleDES des = CreateDES(password, salt))
		{
			byte[] plain = Encoding.UTF8.GetBytes(plainText);
			byte[] cipher;
			using (ICryptoTransform encryptor = des.CreateEncryptor())
			{
				cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
			}

			byte[] data = new byte[salt.Length + des.IV.Length + cipher.Length];
			Buffer.BlockCopy(salt, 0, data, 0, salt.Length);
			Buffer.BlockCopy(des.IV, 0, data, salt.Length, des.IV.Length);
			Buffer.BlockCopy(cipher, 0, data, salt.Length + des.IV.Length, cipher.Length);
			return Convert.ToBase64String(data);
		}
	}

	public bool TryDecrypt(string cipherText, string password, out string plainText)
	{
		plainText = null;
		try
		{
			byte[] data = Convert.FromBase64String(cipherText);
			byte[] salt = new byte[SaltSize];
			Buffer.BlockCopy(data, 0, salt, 0, SaltSize);
			using (TripleDES des = CreateDES(password, salt))
			{
				byte[] iv = new byte[des.BlockSize / 8];
				Buffer.BlockCopy(data, SaltSize, iv, 0, iv.Length);
				des.IV = iv;
				int offset = SaltSize + iv.Length;
				using (ICryptoTransform decryptor = des.CreateDecryptor())
				{
					byte[] plain = decryptor.TransformFinalBlock(data, offset, data.Length - offset);
					plainText = Encoding.UTF8.GetString(plain);
				}
			}
			return true;
		}
		catch (ArgumentException)
		{
			return false;
		}
		catch (FormatException)
		{
			return false;
		}
		catch (CryptographicException)
		{
			return false;
		}
	}

	private static TripleDES CreateDES(string password, byte[] salt)
	{
		TripleDES des = TripleDES.Create();
		des.Key = Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(password), salt, Iterations, HashAlgorithmName.SHA256, KeySize);
		return des;
	}
}
