/*
 * Holds in read-only fields the values gathered for a handshake: the login info, service center,
 * licensing and applications info, settings, installation kind, database provider, application
 * server info, an enabled flag and the communications factory. The internal constructor assigns
 * each argument once, and the getters return those references unchanged, so later code reads a
 * fixed set of values.
 */
using System.Collections.Generic;
using BridaNia.Communication.ServiceCenter;
using BridaNia.RuntimeCommon;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using ServiceStudio.Common;

using ServiceStudio.ServerCommunications.API;

namespace ServiceStudio.ServerCommunications.Handshake
{
	public class LoginData
	{
		private readonly IExtendedLoginInfo m_loginInfo;
		private readonly IServiceCenter m_serviceCenter;
		private readonly ServerLicensingInfo m_licensingInfo;
		private readonly ServerApplicationsInfo m_applicationsInfo;
		/// <summary>
		/// Assigned by reference with no copy, so changes the caller later makes to this dictionary
		/// also show through Settings.
		/// </summary>
		private readonly IDictionary<string, string> m_settings;
		private readonly InstallationKind m_installationMode;
		private readonly DatabaseProviderKey m_databaseProvider;
		private readonly ApplicationServerInfo m_serverInfo;
		private readonly bool m_isEnabled;
		/// <summary>
		/// The global:: prefix is needed because the factory base class is declared outside any
		/// namespace.
		/// </summary>
		private readonly global::ServerCommunicationsFactoryBase m_communicationsFactory;

		internal BridaNia.Communication.ServiceCenter.IServiceCenter ServiceCenter
		{
			get { return this.m_serviceCenter; }
		}

		internal ServerLicensingInfo LicensingInfo
		{
			get { return this.m_licensingInfo; }
		}

		internal ServerApplicationsInfo ApplicationsInfo
		{
			get { return this.m_applicationsInfo; }
		}

		internal IDictionary<string, string> Settings
		{
			get { return this.m_settings; }
		}

		internal InstallationKind InstallationMode
		{
			get { return this.m_installationMode; }
		}

		internal BridaNia.RuntimeCommon.DatabaseProviderKey DatabaseProvider
		{
			get { return this.m_databaseProvider; }
		}

		internal ApplicationServerInfo ServerInfo
		{
			get { return this.m_serverInfo; }
		}

		/// <summary>
		/// LoginInfo is the only public accessor; every other property is internal to this
		/// assembly.
		/// </summary>
		public IExtendedLoginInfo LoginInfo
		{
			get { return this.m_loginInfo; }
		}

		internal bool IsEnabled
		{
			get { return this.m_isEnabled; }
		}

		internal global::ServerCommunicationsFactoryBase CommunicationsFactory
		{
			get { return this.m_communicationsFactory; }
		}


		/// <summary>
		/// The parameter order differs from the field order, with the factory third. Arguments are
		/// stored without null checks, so a null argument simply becomes a null property.
		/// </summary>
		internal LoginData(IExtendedLoginInfo loginInfo, IServiceCenter serviceCenter, global::ServerCommunicationsFactoryBase communicationsFactory, ServerLicensingInfo licensingInfo, ServerApplicationsInfo applicationsInfo, IDictionary<string, string> settings, InstallationKind installationMode, DatabaseProviderKey databaseProvider, ApplicationServerInfo serverInfo, bool isEnabled)
		{
			this.m_loginInfo = loginInfo;
			this.m_serviceCenter = serviceCenter;
			this.m_communicationsFactory = communicationsFactory;
			this.m_licensingInfo = licensingInfo;
			this.m_applicationsInfo = applicationsInfo;
			this.m_settings = settings;
			this.m_installationMode = installationMode;
			this.m_databaseProvider = databaseProvider;
			this.m_serverInfo = serverInfo;
			this.m_isEnabled = isEnabled;
		}
	}
}
