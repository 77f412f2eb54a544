using System;
using System.Collections.Generic;
using System.Linq;

namespace BridaNia.RuntimeCommon.Cryptography.VersionedAlgorithms {

    /// <summary>
    /// One encryption algorithm of a versioned set.
    /// </summary>
    public interface IVersionedEncryptAlgorithm {
        bool IsSecure { get; }

        string ApplyAlgorithm(string value);

        string Decrypt(string encryptedValue);
    }

    /// <summary>
    /// Base of the algorithms that are used through their single instance
    /// (SingletonVersionedCryptographyAlgorithm&lt;T&gt;.Instance).
    /// </summary>
    public abstract class SingletonVersionedEncryptAlgorithm<T> : IVersionedEncryptAlgorithm where T : SingletonVersionedEncryptAlgorithm<T>, new() {

        public virtual bool IsSecure {
            get { return true; }
        }

        public string ApplyAlgorithm(string value) {
            return InnerApplyAlgorithm(value);
        }

        public string Decrypt(string encryptedValue) {
            return InnerDecrypt(encryptedValue);
        }

        protected abstract string InnerApplyAlgorithm(string value);

        protected abstract string InnerDecrypt(string encryptedValue);
    }

    public static class SingletonVersionedCryptographyAlgorithm<T> where T : IVersionedEncryptAlgorithm, new() {
        public static readonly T Instance = new T();
    }

    /// <summary>
    /// An ordered set of algorithms. An encrypted value is written as the algorithm's version (its
    /// 1-based position in the set), the separator, then the cipher text, so values encrypted with
    /// an older algorithm can still be read after a newer one became the default. A value without a
    /// version is read with the first algorithm.
    /// </summary>
    public class VersionedCryptographyAlgorithms<TAlgorithm> where TAlgorithm : class, IVersionedEncryptAlgorithm {

        public const string DEFAULT_ALGORITHM_ID_SEPARATOR = "$";

        private readonly IList<TAlgorithm> algorithms;

        public VersionedCryptographyAlgorithms(IEnumerable<TAlgorithm> algorithms) {
            this.algorithms = algorithms.ToList();
            if (this.algorithms.Count == 0) {
                throw new ArgumentException("At least one algorithm is needed.", nameof(algorithms));
            }
        }

        /// <summary>
        /// The newest (last) algorithm of the set.
        /// </summary>
        public TAlgorithm DefaultAlgorithm {
            get { return algorithms[algorithms.Count - 1]; }
        }

        public string ApplyAlgorithm(string value) {
            return ApplySpecificAlgorithm(value, DefaultAlgorithm);
        }

        public string ApplySpecificAlgorithm(string value, TAlgorithm algorithm) {
            int index = algorithms.IndexOf(algorithm);
            if (index < 0) {
                throw new ArgumentException("The algorithm " + algorithm.GetType().Name + " is not part of this set.", nameof(algorithm));
            }
            return (index + 1) + DEFAULT_ALGORITHM_ID_SEPARATOR + algorithm.ApplyAlgorithm(value);
        }

        public string Decrypt(string value) {
            int sep = value.IndexOf(DEFAULT_ALGORITHM_ID_SEPARATOR, StringComparison.Ordinal);
            if (sep > 0 && int.TryParse(value.Substring(0, sep), out int version)) {
                if (version < 1 || version > algorithms.Count) {
                    throw new FormatException("Unknown algorithm version " + version + ".");
                }
                return algorithms[version - 1].Decrypt(value.Substring(sep + DEFAULT_ALGORITHM_ID_SEPARATOR.Length));
            }
            return algorithms[0].Decrypt(value);
        }
    }

    public class VersionedEncryptAlgorithms : VersionedCryptographyAlgorithms<IVersionedEncryptAlgorithm> {
        public VersionedEncryptAlgorithms(IEnumerable<IVersionedEncryptAlgorithm> algorithms) : base(algorithms) {
        }
    }
}
