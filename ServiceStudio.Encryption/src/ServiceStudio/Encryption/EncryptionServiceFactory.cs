/*
 * Picks the encryption service from the operating system each time one is requested.
 */
using ServiceStudio.Common.RuntimeDependency;
using System.Runtime.InteropServices;

namespace ServiceStudio.Encryption
{
    public sealed class EncryptionServiceFactory : IEncryptionServiceFactory
    {
        /// <summary>
        /// folderPath is not passed to the Windows service; elsewhere the key ring is kept in its
        /// Keys subfolder.
        /// </summary>
        IEncryptionService IEncryptionServiceFactory.GetEncryptionService(string folderPath) =>
            RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? new WindowsEncryptionService() : new DataProtectionEncryptionService(folderPath);
    }
}
