/*
 * String transform pair the XML serializer applies to whole documents when writing and reading.
 */
namespace FeatureManagement.Cryptography
{
    public interface ICryptography
    {
        string Encrypt(string content);
        string Decrypt(string content);
    }
}
