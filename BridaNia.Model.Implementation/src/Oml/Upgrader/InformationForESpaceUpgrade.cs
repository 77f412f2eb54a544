namespace BridaNia.Model.Implementation.Oml.Upgrader {
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using System.Linq;

    /// <summary>
    /// Implementation of IInformationForESpaceUpgrade that provides no upgrade information.
    /// </summary>
    class InformationForESpaceUpgrade : IInformationForESpaceUpgrade
    {
        #region IInformationForESpaceUpgrade Members

        /// <summary>
        /// Gets the server database provider key.
        /// </summary>
        public DatabaseProviderKey ServerDatabaseProviderKey { get { return null; } }

        /// <summary>
        /// Gets the external entity database provider.
        /// </summary>
        /// <param name="entityKey">The entity key.</param>
        /// <returns>The external entity database provider key or null if not known.</returns>
        public DatabaseProviderKey GetExternalEntityDatabaseProvider(ObjectKey entityKey) { return null; }

        /// <summary>
        /// Checks if a plugin from the consumer's E.Space with the specified reference key
        /// has the IsMobile flag set to true.
        /// </summary>
        /// <param name="referenceKey">The reference key of the plugin </param>
        /// <param name="consumerEspaceKey">The E.Space where the consumer resides</param>
        /// <param name="consumerAppKey">The Application where the consumer resides</param>
        /// <returns>true if the plugin has the IsMobilePlugin property set, false otherwise / not set / unknown</returns>
        public bool IsMobilePlugin(ObjectKey referenceKey, ObjectKey consumerEspaceKey, ObjectKey consumerAppKey) { return false; }

        #endregion
    }
}
