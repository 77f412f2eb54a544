using System;

namespace BridaNia.Communication.Identity.Login
{
    public static class LoginInfoExtensions
    {
        public static string GetBase64EncryptedSecretForWebServiceRequest(this ILoginInfoBase loginInfo)
        {
            // NOTE: the buffer must be double the size of the string
            byte[] utf16Digest = new Byte[loginInfo.GetSecretForWebServiceRequest().Length * 2];
            // Copies two bytes per char, so "ab" becomes 4 bytes before Base64 encoding.
            Buffer.BlockCopy(loginInfo.GetSecretForWebServiceRequest().ToCharArray(), 0, utf16Digest, 0, utf16Digest.Length);
            return System.Convert.ToBase64String(utf16Digest);
        }
    }
}
