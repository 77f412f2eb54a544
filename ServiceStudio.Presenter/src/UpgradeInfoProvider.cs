/*
 * Answers eSpace upgrade questions from the server connection: the server's database provider, an
 * external entity's provider, and whether a reference is a mobile-only plugin. Each server query
 * first checks the login and throws ServerInformationException naming the caller if not logged in.
 * The external-entity map and the mobile plugin set are fetched on first use and cached for the
 * instance's lifetime. Later calls neither recheck the login nor contact the server.
 */
using System;
using System.Collections.Generic;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using BridaNia.Model.Implementation.Oml.Upgrader;
using ServiceStudio.ServerCommunications;

#nullable enable

[DoNotObfuscateType]
[DoNotSealType]
class UpgradeInfoProvider : IInformationForESpaceUpgrade
    {
    private readonly IServerCommunicationsProvider serverCommunicationsProvider;
    /// <summary>
    /// Null until the first lookup; then it holds the providers for moduleKey.
    /// </summary>
    private IDictionary<ObjectKey, DatabaseProviderKey>? externalEntitiesDatabaseProviders;
    private readonly ObjectKey moduleKey;
    /// <summary>
    /// Filled from the consumer keys of the first IsMobilePlugin call; later calls reuse it even
    /// with different consumer keys.
    /// </summary>
    private HashSet<ObjectKey>? pluginKeysSupportOnlyMobile;

    private void AssertIsLoggedIn(string methodName)
        {
        // The exception message is the calling member's name.
        if (!serverCommunicationsProvider.IsLoggedIn)
            throw new ServerInformationException(methodName);
        }

    public UpgradeInfoProvider(IServerCommunicationsProvider serverCommunicationsProvider, ObjectKey moduleKey)
        {
        this.moduleKey = moduleKey;
        this.serverCommunicationsProvider = serverCommunicationsProvider;
        }
    public DatabaseProviderKey ServerDatabaseProviderKey
        {
        get
            {
            // Unlike the lookups below, this is checked on every read because the value is not
            // cached.
            AssertIsLoggedIn(methodName: nameof(ServerDatabaseProviderKey));
            return serverCommunicationsProvider.DatabaseProviderKey;
            }
        }

    public DatabaseProviderKey? GetExternalEntityDatabaseProvider(ObjectKey entityKey)
        {
        if (externalEntitiesDatabaseProviders is null)
            {
            AssertIsLoggedIn(methodName: nameof(GetExternalEntityDatabaseProvider));

            externalEntitiesDatabaseProviders = serverCommunicationsProvider.GetExternalEntitiesDatabaseProviders(moduleKey);
            }
        // An entity missing from the map yields the default value rather than throwing.
        return externalEntitiesDatabaseProviders.GetValueOrDefault(entityKey);
        }
    public bool IsMobilePlugin(ObjectKey referenceKey, ObjectKey consumerModuleKey, ObjectKey consumerAppKey)
        {
        if (pluginKeysSupportOnlyMobile is null)
            {
            AssertIsLoggedIn(methodName: nameof(IsMobilePlugin));
            pluginKeysSupportOnlyMobile = serverCommunicationsProvider.GetMobilePlugins(consumerModuleKey, consumerAppKey).LegacyToHashSet();
            }
        return pluginKeysSupportOnlyMobile.Contains(referenceKey);
        }

    public class ServerInformationException : Exception
        {
        public ServerInformationException(string message) : base(message)
            {
            }
        public ServerInformationException(string message, Exception innerException) : base(message, innerException)
            {
            }
        }
    }
