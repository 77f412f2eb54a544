namespace ServiceStudio.Common.RuntimeDependency
{
    /// <summary>
    /// Defines an encryption service used to encrypt and decrypt a text value.
    /// </summary>
    public interface IEncryptionService {

        /// <summary>
        /// Encrypts the given text value.
        /// </summary>
        /// <param name="text">The text to encrypt.</param>
        /// <returns>The resulting encrypted text.</returns>
        string Encrypt(string text);

        /// <summary>
        /// Decrypts the given text value.
        /// This method reverses the result of this interface's Encrypt(string text) method.
        /// </summary>
        /// <param name="text">The text to decrypt.</param>
        /// <returns>The resulting decrypted text.</returns>
        string Decrypt(string text);
    }
}
