/*
 * Encrypts and decrypts bytes with Windows DPAPI scoped to the current user, so only that user
 * account can decrypt; on any other platform both calls throw ApplicationException.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

internal class DpapiEncryptionService : EncryptionServiceBase
{
    protected override byte[] Encrypt(byte[] bytes)
    {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            return ProtectedData.Protect(bytes, null, DataProtectionScope.CurrentUser);
        }

        throw new ApplicationException();
    }

    protected override byte[] Decrypt(byte[] bytes)
    {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            return ProtectedData.Unprotect(bytes, null, DataProtectionScope.CurrentUser);
        }

        throw new ApplicationException();
    }
}
