/*
 * Chooses an encryption service by operating system: Windows gets the per-user DPAPI service, and
 * any other platform gets the key-file service rooted at folderPath and named after
 * productIdentifier.
 */
namespace BridaNia.ServiceStudio.Encryption
{
    using System.Runtime.InteropServices;
    public static class EncryptionServiceFactory
    {
        public static IEncryptionService GetEncryptionService(string folderPath, ProductIdentifier productIdentifier)
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return new DpapiEncryptionService();
            }
            return new DataProtectionEncryptionService(folderPath, productIdentifier.ToString());
        }
    }
}
