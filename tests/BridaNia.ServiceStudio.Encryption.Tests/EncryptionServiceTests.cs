/*
 * Checks the encryption service the factory builds over a folder: text encrypted by one service is
 * decrypted by a second service over the same folder, input that Encrypt did not produce is
 * refused, and another product's certificate in the current user's personal store survives the
 * service's work. Each test uses a fresh random folder under the temp path and deletes it in
 * finally, so no state passes between tests.
 */
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using BridaNia.ServiceStudio.Encryption;

public class EncryptionServiceTests
{
    [Fact]
    public void TextEncryptedInOneRunIsDecryptedByTheNextFromTheSameFolder()
    {
        // GetRandomFileName only makes up a name, so the Exists check in finally also covers a run
        // that fails before anything is written to the folder.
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
            // Four bytes in Base64 decode without trouble but are not something Encrypt produced;
            // ThrowsAny accepts any exception type, so the test fixes only that decryption fails,
            // not how it fails.
            Assert.ThrowsAny<System.Exception>(() => service.Decrypt(System.Convert.ToBase64String(new byte[] { 1, 2, 3, 4 })));
        }
        finally
        {
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void AnotherProductsCertificateWhoseNameStartsLikeThisOnesIsLeftInTheStore()
    {
        string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        using var key = RSA.Create(2048);
        using var withKey = new CertificateRequest("CN=ServiceStudio Other", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
            .CreateSelfSigned(System.DateTimeOffset.UtcNow.AddMinutes(-1), System.DateTimeOffset.UtcNow.AddDays(1));
        // Reloading from RawData keeps only the public certificate, so the store gets a
        // certificate with no private key whose subject begins like this product's.
        using var foreign = X509CertificateLoader.LoadCertificate(withKey.RawData);
        using var store = new X509Store(StoreName.My, StoreLocation.CurrentUser, OpenFlags.ReadWrite);
        store.Add(foreign);
        try
        {
            var service = EncryptionServiceFactory.GetEncryptionService(folder, ProductIdentifier.ServiceStudio);
            Assert.Equal("secret", service.Decrypt(service.Encrypt("secret")));

            using var current = new X509Store(StoreName.My, StoreLocation.CurrentUser, OpenFlags.ReadOnly);
            // A single match by thumbprint shows the foreign certificate is still in the store
            // after the service ran.
            Assert.Single(current.Certificates.Find(X509FindType.FindByThumbprint, foreign.Thumbprint, false));
        }
        finally
        {
            // The test writes to the real CurrentUser personal store, so the certificate is
            // removed even when an assertion fails.
            store.Remove(foreign);
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }
    }
}
