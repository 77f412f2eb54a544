using Microsoft.AspNetCore.DataProtection;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

internal class DataProtectionEncryptionService : EncryptionServiceBase
{
    private const string PURPOSE = "UnixEncryption";
    private const string KEYRING_FOLDER = "Keys";
    private const string LOGIN_CERTIFICATE_THUMBPRINT = "CN=BridaNia Login Certificate";
    private const int KEY_LEN = 2048;
    private const int CERTIFICATE_LIFETIME_YEARS = 20;

    private readonly IDataProtector dataProtector;

    public DataProtectionEncryptionService(string installationFolder)
    {
        dataProtector = CreateDataProtector(installationFolder);
    }

    protected override byte[] Encrypt(byte[] bytes) => dataProtector.Protect(bytes);
    protected override byte[] Decrypt(byte[] bytes) => dataProtector.Unprotect(bytes);

    private static IDataProtector CreateDataProtector(string installationFolder)
    {
        var services = new ServiceCollection();
        ConfigureKeyRingProvider(services, installationFolder);
        // Data protected under one purpose string can only be unprotected by a protector created
        // with the same purpose.
        return services.BuildServiceProvider().GetDataProtector(PURPOSE);
    }

    private static void ConfigureKeyRingProvider(IServiceCollection services, string installationFolder)
    {
        var cert = GetLoginCertificate();

        var keyRingPath = Path.Combine(installationFolder, KEYRING_FOLDER);
        // The key ring lives under the installation folder and its keys are encrypted with the
        // login certificate.
        services.AddDataProtection()
            .PersistKeysToFileSystem(new DirectoryInfo(keyRingPath))
            .ProtectKeysWithCertificate(cert);
    }

    /// <summary>
    /// Thanks to a behaviour in the .NET's Data Protection API, we need to ensure the existence of a certificate in order to
    /// decrypt data.
    /// Because of that, we need to ensure that the certificate that is used to encrypt data, is the same as it was used to decrypt it.
    /// In this particular case, we can ensure that both encrypt and decrypt operations are using the same certificate, as we guarantee its
    /// existence before being able to perform any of those operation (see method GetLoginCertificate)
    /// </summary>
    private static X509Certificate2 GetLoginCertificate()
    {
        // The constant is a distinguished name; dropping the first three characters leaves the
        // bare subject text, which FindBySubjectName matches as a substring.
        var thumbprint = LOGIN_CERTIFICATE_THUMBPRINT[3..];
        {
            using var store = new X509Store(StoreName.My, StoreLocation.CurrentUser, OpenFlags.ReadWrite);
            var certificates = store.Certificates.Find(X509FindType.FindBySubjectName, thumbprint, false);
            if (certificates.Count > 0)
            {
                var certificate = certificates[0];
                // A certificate without its private key cannot unwrap the key ring, so it is
                // removed and replaced rather than returned.
                if (certificate.HasPrivateKey)
                {
                    return certificate;
                }
                store.Remove(certificate);
            }

            var newCertificate = GenerateNewLoginCertificate(LOGIN_CERTIFICATE_THUMBPRINT);
            // The new certificate is saved to the user store so later runs find the same one; a
            // different certificate would leave previously protected keys unreadable.
            ExportCertificateToStore(newCertificate);
            return newCertificate;
        }
    }

    private static X509Certificate2 GenerateNewLoginCertificate(string thumbprint)
    {
        using var rsaKey = RSA.Create(KEY_LEN);
        var request = new CertificateRequest(thumbprint, rsaKey, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        // Backdating the start by one minute keeps the certificate valid when used immediately
        // despite small clock differences.
        return request.CreateSelfSigned(DateTimeOffset.UtcNow.AddMinutes(-1), DateTimeOffset.UtcNow.AddYears(CERTIFICATE_LIFETIME_YEARS));
    }

    private static void ExportCertificateToStore(X509Certificate2 certificate)
    {
        // Re-importing from PFX bytes with PersistKeySet makes the private key persist with the
        // stored certificate instead of staying ephemeral.
        var certificateBytes = certificate.Export(X509ContentType.Pfx);
        {
            using var store = new X509Store(StoreName.My, StoreLocation.CurrentUser, OpenFlags.ReadWrite);
            store.Add(new X509Certificate2(certificateBytes, (string)null, X509KeyStorageFlags.PersistKeySet));
        }
    }
}
