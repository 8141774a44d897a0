/*
 * Contract for password-based string encryption, where decryption reports failure through its
 * return value.
 */
using System.Security.Cryptography;

public interface IEncryption
{
    string Encrypt(string plainText, string password);
    bool TryDecrypt(string cipherText, string password, out string plainText);
}
