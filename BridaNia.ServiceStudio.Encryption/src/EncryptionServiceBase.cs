/*
 * Adds string-level encryption on top of the byte-level subclass methods: text is UTF-8 encoded,
 * encrypted, then Base64-encoded, and decryption runs the same steps in reverse.
 */
using System;
using System.Text;
using BridaNia.ServiceStudio.Encryption;

internal abstract class EncryptionServiceBase : IEncryptionService
{

    public string Encrypt(string stringToEncrypt)
    {
        byte[] stringToEncryptBytes = System.Text.Encoding.UTF8.GetBytes(stringToEncrypt);
        byte[] encryptedStringBytes = this.Encrypt(stringToEncryptBytes);
        string encryptedString = System.Convert.ToBase64String(encryptedStringBytes);

        return encryptedString;
    }

    protected abstract byte[] Encrypt(byte[] bytes);

    public string Decrypt(string encryptedString)
    {
        // Input that is not valid Base64 throws FormatException here, before any decryption is
        // attempted.
        byte[] encryptedStringBytes = System.Convert.FromBase64String(encryptedString);
        byte[] decryptedStringBytes = this.Decrypt(encryptedStringBytes);
        string decryptedString = System.Text.Encoding.UTF8.GetString(decryptedStringBytes);

        return decryptedString;
    }

    protected abstract byte[] Decrypt(byte[] bytes);
}
