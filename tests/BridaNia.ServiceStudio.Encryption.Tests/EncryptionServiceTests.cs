using System.IO;
using BridaNia.ServiceStudio.Encryption;

public class EncryptionServiceTests
{
    [Fact]
    public void TextEncryptedInOneRunIsDecryptedByTheNextFromTheSameFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        try
        {
            const string secret = "p@ss wörd ✓";
            string encrypted = EncryptionServiceFactory.GetEncryptionService(folder, ProductIdentifier.ServiceStudio).Encrypt(secret);
            Assert.NotEqual(secret, encrypted);

            // A new service over the same folder stands for the next start of the program.
            var next = EncryptionServiceFactory.GetEncryptionService(folder, ProductIdentifier.ServiceStudio);
            Assert.Equal(secret, next.Decrypt(encrypted));
        }
        finally
        {
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void TextNotMadeByEncryptIsRefused()
    {
        string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        try
        {
            var service = EncryptionServiceFactory.GetEncryptionService(folder, ProductIdentifier.ServiceStudio);
            Assert.ThrowsAny<System.Exception>(() => service.Decrypt(System.Convert.ToBase64String(new byte[] { 1, 2, 3, 4 })));
        }
        finally
        {
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }
    }
}
