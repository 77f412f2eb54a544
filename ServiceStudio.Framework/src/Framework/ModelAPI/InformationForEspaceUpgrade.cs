using System.Linq;
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.Implementation.Keys.ModelAPI.V1;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation.Oml.Upgrader;

namespace ServiceStudio.Framework.ModelAPI
{
    /// <summary>
    /// Holds the server's database provider and the provider of each external entity, both read
    /// once from the server information when an eSpace is upgraded.
    /// </summary>
    public class InformationForEspaceUpgrade: IInformationForESpaceUpgrade
    {
        protected readonly IDictionary<ObjectKey, DatabaseProviderKey> externalEntitiesDatabaseProviders;

        public virtual DatabaseProviderKey ServerDatabaseProviderKey { get; }

        internal static InformationForEspaceUpgrade Create(IServerInformationForUpgrade info) {
            var serverProvider = DatabaseProviderKey.Deserialize(info.ServerDatabaseProviderKey);
            // ToDictionary throws if two entries convert to the same ObjectKey, so converted keys
            // must stay unique.
            var externalEntities = info.ExternalEntityDatabaseProviders.ToDictionary(
                kvp => kvp.Key.Convert(),
                kvp => DatabaseProviderKey.Deserialize(kvp.Value));
            return new InformationForEspaceUpgrade(serverProvider, externalEntities);
        }

        protected internal InformationForEspaceUpgrade(DatabaseProviderKey serverDatabaseProviderKey, IDictionary<ObjectKey, DatabaseProviderKey> externalEntitiesDatabaseProviders) {
            this.ServerDatabaseProviderKey = serverDatabaseProviderKey;
            this.externalEntitiesDatabaseProviders = externalEntitiesDatabaseProviders;
        }

        /// <summary>
        /// Returns the default value, not an exception, for an entity that has no entry in the
        /// dictionary.
        /// </summary>
        public virtual DatabaseProviderKey GetExternalEntityDatabaseProvider(ObjectKey entityKey) {
            return externalEntitiesDatabaseProviders.GetValueOrDefault(entityKey);
        }
        
        /// <summary>
        /// Verifies if the plugin referenced and used in the eSpace is a known mobile plugin.
        /// </summary>
        /// <param name="referenceKey">The IReference key</param>
        /// <param name="consumerEspaceKey">The IESpace key that is consuming the eSpace</param>
        /// <param name="consumerAppKey">The IApplication key that is consuming the eSpace</param>
        public bool IsMobilePlugin(ObjectKey referenceKey, ObjectKey consumerEspaceKey, ObjectKey consumerAppKey)
        {
            // Only the reference key is checked; the consumer eSpace and application keys do not
            // change the result.
            return KnownMobilePlugins.Contains(referenceKey);
        }

        // This is a hardcoded list of Mobile Plugins
        private static readonly HashSet<ObjectKey> KnownMobilePlugins = new() { ObjectKey.Parse("Fzk+wkebXUC84+RyQV2ZZw"),
                                                                                 ObjectKey.Parse("2XRoZKLgLkurly_ftrH9sQ") };
    }
}
