namespace BridaNia.ServiceStudio.Encryption
{
    /// <summary>
    /// Encrypts text and turns it back: Decrypt reverses what Encrypt gave.
    /// </summary>
    public interface IEncryptionService
    {
        string Encrypt(string stringToEncrypt);

        string Decrypt(string encryptedString);
    }
}
