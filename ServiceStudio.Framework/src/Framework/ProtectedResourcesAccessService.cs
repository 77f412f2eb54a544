/*
 * Checks a password against a code. The password is split into a prefix, a '|' and a Base64 RSA
 * signature, and the signature is verified over the prefix, '|' and the code, using the embedded
 * public key and SHA-512.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace ServiceStudio.Framework
{
    public class ProtectedResourcesAccessService : IProtectedResourcesAccessService
    {
        private readonly static string PublicKey = "<RSAKeyValue><Modulus>kvxuw4CM+yCPw0g0dUKN2ncdtimlnF1AYgkLuCOZTJOpPDsWJlQivTIlza38JYYXTmTtloi8Bmmn+2hpjZ5xb1iN9KyquDHkbx/nu7DegmNs90l6NzOG8SrvE9l2Y53sM83Y19zZmbjsjgcnOzymS6vE51CcazTNdgcksieXIkaBvjAVyVnxQBWwZyRK4QSwVsb3BLYxynoD6XphGU4bRojU5lBGV9ArfbHHi8jJ6R/zO56ySE/9nBp8JToZJCC1V6FQAss7jvFVWAGKUIdCS9m5cTbf+LhJ8V+Ydz95QDVFarq2sVuS/AcJW/PRzbtNiM6XyJGJCEFdjPKY1IXHoQ==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
        private const string PrefixSeparator = "|";

        public bool Authorize(string code, string password)
        {   
            // With no '|', IndexOf gives -1 and Math.Max turns it into 0, so the prefix is empty;
            // a '|' at position 0 also gives an empty prefix, and both are rejected.
            var passwordAlgorithm = password.Substring(0, Math.Max(0, password.IndexOf(PrefixSeparator)));
            if (passwordAlgorithm.Length == 0)
            {
                return false;
            }
            // For "ab|SIG" the prefix is "ab", the signature becomes "SIG", and the signed message
            // is "ab|" followed by the code.
            password = password.Substring(passwordAlgorithm.Length + PrefixSeparator.Length);
            
            return Verify(passwordAlgorithm + PrefixSeparator + code, password);
        }

        private  static bool Verify(string message, string signature)
        {
            try
            {
                using (var sha = SHA512.Create())
                using (var rsa = new RSACryptoServiceProvider())
                {
                    rsa.FromXmlString(PublicKey);
                    return rsa.VerifyData(Encoding.UTF8.GetBytes(message), sha, Convert.FromBase64String(signature));
                }
            }
            catch
            {
                // Any exception, such as a signature that is not valid Base64, counts as a failed
                // check.
                return false;
            }
        }
    }
}
