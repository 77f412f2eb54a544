/*
 * Abstract base that only subclasses can construct; it reports the installation kind and database
 * provider, creates an IServerCommunications from a provider, enabled flag and settings, then
 * builds a ServicesProvider from it.
 */
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;

internal abstract class ServerCommunicationsFactoryBase
{
	protected ServerCommunicationsFactoryBase()
	{
	}

	internal abstract InstallationKind GetInstallationKind(out DatabaseProviderKey databaseProvider);

	internal abstract IServerCommunications CreateServerCommunications(ServerCommunicationsProvider provider, bool enabled, IDictionary<string, string> settings);

	internal abstract ServicesProvider CreateServicesProvider(IServerCommunications serverCommunications);
}
