/*
 * Adds string handling to the byte-level encryption that subclasses supply: plaintext is UTF-8
 * encoded and ciphertext is Base64 text.
 */
using ServiceStudio.Common.RuntimeDependency;
using System;
using System.Text;

internal abstract class EncryptionServiceBase : IEncryptionService
{
    public string Encrypt(string stringToEncrypt) => Convert.ToBase64String(Encrypt(Encoding.UTF8.GetBytes(stringToEncrypt)));
    /// <summary>
    /// Reverses Encrypt step by step, so input that is not valid Base64 throws before Decrypt runs.
    /// </summary>
    public string Decrypt(string encryptedString) => Encoding.UTF8.GetString(Decrypt(Convert.FromBase64String(encryptedString)));

    protected abstract byte[] Encrypt(byte[] bytes);
    protected abstract byte[] Decrypt(byte[] bytes);
}
