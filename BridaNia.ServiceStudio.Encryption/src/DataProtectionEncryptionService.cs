/*
 * Encrypts bytes with ASP.NET Core Data Protection, set up once per instance in its own service
 * collection. The key ring is kept as files in a cryptographic.store folder under folderPath, and
 * those keys are protected with an RSA certificate from the current user's personal store. That
 * certificate is found by exact subject CN=appName and reused, or, if no usable one exists,
 * generated and added to the store.
 */
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Microsoft.AspNetCore.DataProtection;
using Microsoft.Extensions.DependencyInjection;

internal class DataProtectionEncryptionService : EncryptionServiceBase
{
    private readonly IDataProtector chosenDataProtector;
    public DataProtectionEncryptionService(string folderPath, string appName)
    {
        // The app name is trimmed, so names that differ only in outer whitespace share one
        // certificate and one protector purpose.
        chosenDataProtector = GetDataProtector(folderPath, appName.Trim());
    }

    protected override byte[] Encrypt(byte[] bytes)
    {
        return chosenDataProtector.Protect(bytes);
    }

    protected override byte[] Decrypt(byte[] bytes)
    {
        return chosenDataProtector.Unprotect(bytes);
    }

    private static IDataProtector GetDataProtector(string folderPath, string appName)
    {
        var services = new ServiceCollection();
        ConfigureDataProtection(services, folderPath, appName);
        var dataProtectionProvider = services.BuildServiceProvider();
        // The purpose string isolates payloads: data protected under one app name cannot be
        // unprotected by a protector built for another.
        return dataProtectionProvider.GetDataProtector($"DataProtection-Application-{appName}");
    }

    private static void ConfigureDataProtection(IServiceCollection services, string folderPath, string appName)
    {
        X509Certificate2 certificate = GetOrCreateCertificate(appName);

        string certificateLocation = Path.Combine(folderPath, "cryptographic.store");
        services.AddDataProtection()
            .PersistKeysToFileSystem(new DirectoryInfo(certificateLocation))
            .ProtectKeysWithCertificate(certificate);
    }

    private static X509Certificate2 GetOrCreateCertificate(string issuerName)
    {
        var subjectName = $"CN={issuerName}";
        // Strips the leading "CN=" so the search uses the bare name; for example, "CN=Studio"
        // gives "Studio".
        var commonName = subjectName.Substring(3);

        using var store = new X509Store(StoreName.My, StoreLocation.CurrentUser, OpenFlags.ReadWrite);

        // FindBySubjectName matches substrings, so certificates with longer names containing
        // appName are also returned; those are skipped below and left untouched.
        var certificateCollection = store.Certificates.Find(X509FindType.FindBySubjectName, commonName, false);
        X509Certificate2? certificateWithPrivateKey = null;
        foreach (var certificate in certificateCollection)
        {
            if (!string.Equals(certificate.Subject, subjectName, StringComparison.Ordinal))
            {
                continue;
            }

            // Only the first exact match with a usable key is kept; later duplicates and matches
            // without a usable key are removed from the store, so repeated runs settle on one
            // certificate.
            if (certificateWithPrivateKey == null && HasUsablePrivateKey(certificate))
            {
                certificateWithPrivateKey = certificate;
            }
            else
            {
                store.Remove(certificate);
            }
        }

        if (certificateWithPrivateKey != null)
        {
            return certificateWithPrivateKey;
        }

        var certificate2 = GenerateCertificate(subjectName);
        SaveCertificate(certificate2);
        return certificate2;
    }

    private static bool HasUsablePrivateKey(X509Certificate2 certificate)
    {
        try
        {
            if (!certificate.HasPrivateKey)
            {
                return false;
            }

            // HasPrivateKey alone is not enough here: the key must also load as RSA, and any
            // exception while loading counts as unusable.
            using var privateKey = certificate.GetRSAPrivateKey();
            return privateKey != null;
        }
        catch
        {
            return false;
        }
    }

    private static X509Certificate2 GenerateCertificate(string subjectName)
    {
        using var privateKey = System.Security.Cryptography.RSA.Create(2048);
        var request = new CertificateRequest(subjectName, privateKey, System.Security.Cryptography.HashAlgorithmName.SHA256, System.Security.Cryptography.RSASignaturePadding.Pkcs1);
        // Validity starts one minute in the past so the certificate is valid at once despite small
        // clock differences, and it lasts twenty years.
        return request.CreateSelfSigned(DateTimeOffset.UtcNow.AddMinutes(-1), DateTimeOffset.UtcNow.AddYears(20));
    }

    private static void SaveCertificate(X509Certificate2 x509Certificate2)
    {
        byte[] certificateData = x509Certificate2.Export(X509ContentType.Pfx);

        using var store = new X509Store(StoreName.My, StoreLocation.CurrentUser, OpenFlags.ReadWrite);
        // The certificate is reloaded from PFX with PersistKeySet so its private key is kept
        // persistently alongside the stored certificate.
        store.AddRange(X509CertificateLoader.LoadPkcs12Collection(certificateData, null, X509KeyStorageFlags.PersistKeySet));
    }
}
