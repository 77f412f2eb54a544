/*
 * Encrypts values with a chosen versioned algorithm and decrypts them through a registry holding
 * two algorithms. One is an RC4 algorithm, flagged as not secure. The other is an AES algorithm
 * whose key is derived from AesSecret. It also reads the first data line of a key file.
 */
using System;
using System.Text;
using System.IO;

using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.Cryptography;
using BridaNia.RuntimeCommon.Cryptography.VersionedAlgorithms;

internal sealed class VersionedCrypto
{
    /// <summary>
    /// Encrypts with the given algorithm through the shared registry.
    /// </summary>
    public static string ApplyAlgorithm(string value, IVersionedEncryptAlgorithm algorithm)
    {
        return SpecificAlgorithmWithVersion.ApplySpecificAlgorithm(value, algorithm);
    }

    /// <summary>
    /// Sends the value to the same registry, which holds both the RC4 and the AES algorithm.
    /// </summary>
    public static string Decrypt(string value)
    {
        return SpecificAlgorithmWithVersion.Decrypt(value);
    }

    #region SpecificAlgorithmsClasses

    /// <summary>
    /// Uses the key from StringLiterals.Rc4Key for both directions and reports IsSecure as false.
    /// </summary>
    public class Rc4Algorithm : SingletonVersionedEncryptAlgorithm<Rc4Algorithm>
    {
        protected override string InnerDecrypt(string encryptedValue)
        {
            return SymmRC4CryptHelper.Decrypt(encryptedValue, StringLiterals.Rc4Key());
        }

        protected override string InnerApplyAlgorithm(string value)
        {
            return SymmRC4CryptHelper.Encrypt(value, StringLiterals.Rc4Key());
        }
        public override bool IsSecure { get { return false; } }
    }

    /// <summary>
    /// The derived key is computed on first use and then cached by SecretKeyAesAlgorithm until
    /// reset.
    /// </summary>
    public class DerivedAesAlgorithm : SecretKeyAesAlgorithm<DerivedAesAlgorithm>
    {
        protected override string GetSecretKey()
        {
            return PasswordHelper.DeriveKeyFromSecret(StringLiterals.AesSecret(), 32);
        }
        
    }

    /// <summary>
    /// Implemented by SecretKeyAesAlgorithm, so the DerivedAesAlgorithm instance can drop its
    /// cached key.
    /// </summary>
    public interface IResettableAlgorithm
    {
        void ResetDeployToolCachedKeyForTest();
    }
    
    #endregion

    #region SpecificAlgorithmWithVersion

    /// <summary>
    /// Registers the singleton instances in the order RC4, then AES.
    /// </summary>
    private static readonly VersionedEncryptAlgorithms SpecificAlgorithmWithVersion = new VersionedEncryptAlgorithms(new IVersionedEncryptAlgorithm[]{  SingletonVersionedCryptographyAlgorithm<Rc4Algorithm>.Instance,
                                                                                                                                                        SingletonVersionedCryptographyAlgorithm<DerivedAesAlgorithm>.Instance});

    #endregion

    /// <summary>
    /// Reads the file as UTF-8 and returns the first line that is neither blank nor starts with
    /// '/', trimmed.
    /// </summary>
    public static string ReadFirstDataLine(string filePath)
    {            
        using (StreamReader streamReader = new StreamReader(filePath, Encoding.UTF8))
        {
            string fileLine;
            while ((fileLine = streamReader.ReadLine()) != null)
            {
                // Ignore comments and blank lines
                if (fileLine.StartsWith("/") || (fileLine.Trim().Length == 0))
                {
                    continue;
                }

                // The '/' test looks at the untrimmed line. An indented "  // x" is therefore
                // returned as "// x".
                return fileLine.Trim();
            }
        }

        // An empty file, or one with only skipped lines, ends here with an IOException naming the
        // path.
        throw new IOException(String.Format("The file {0} does not contain the secret key.", filePath));
    }
}
