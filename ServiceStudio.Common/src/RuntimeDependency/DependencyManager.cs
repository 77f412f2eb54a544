namespace ServiceStudio.Common.RuntimeDependency {
    /// <summary>
    /// Instances of this class manage the dependencies used throughout
    /// the Runtime-specific libraries code.
    /// </summary>
    public class DependencyManager {
        #region Fields

        /// <summary>
        /// The Encryption Service Factory.
        /// </summary>
        public readonly IEncryptionServiceFactory EncryptionServiceFactory;

        #endregion

        #region DependencyManager

        /// <summary>
        /// Constructs an instance of this class.
        /// </summary>
        /// <param name="encryptionServiceFactory">The EncryptionServiceFactory to be used.</param>
        public DependencyManager(IEncryptionServiceFactory encryptionServiceFactory) {
            // Rejecting null here means the readonly field can never hold null, so callers can use
            // EncryptionServiceFactory without a null check; the field cannot be reassigned after
            // construction.
            if (encryptionServiceFactory == null) {
                throw new System.ArgumentNullException(nameof(encryptionServiceFactory));
            }
            // Assigned only in the constructor, so every consumer of this instance shares one
            // factory for its lifetime.
            EncryptionServiceFactory = encryptionServiceFactory;
        }

        #endregion
    }
}
