/*
 * Connects to a server's ServiceCenter web service, runs the version handshake and gathers what a
 * login needs. BuildLoginData creates the client and stores it in mServiceCenter, then
 * GetProperties fetches pre-handshake properties, rejects plain HTTP when not allowed, performs an
 * authenticated Handshake and fetches the full property set. The properties feed the cached
 * application, licensing and application server views, and a further call reads the installation
 * kind. Failures are turned into CommunicationExceptionWithMessageId values where a known cause
 * applies. GetInstallationKind, CreateServerCommunications and Clone use mServiceCenter, so they
 * depend on BuildLoginData or the cloning constructor having set it.
 */
using BridaNia.Communication.ServiceCenter;
using BridaNia.Model.DependenciesProviders;
using ServerCommunicationsProvider = ServiceStudio.ServerCommunications.ServerCommunicationsProvider;
using IServerCommunications = ServiceStudio.ServerCommunications.API.IServerCommunications;
using LoginData = ServiceStudio.ServerCommunications.Handshake.LoginData;
using FaultException = System.ServiceModel.FaultException;
using PMetaModel = BridaNia.MetaModel;
using BridaNia.Communication.Identity;
using BridaNia.Communication.Identity.Login;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.ServiceCenter;
using ServiceStudio.ServerCommunications.ServiceCenter.Services.Identity;
using ServiceStudio.Common;
using BridaNia.Communication.Identity.Exceptions;
using BridaNia.FrameworkExtensions;
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.ServerCommunications.API;

internal class ServiceCenterLogin : ServerCommunicationsFactoryBase {
    /// <summary>
    /// Null after the logger-only constructor until BuildLoginData runs; afterwards it is the
    /// client used by every server call here.
    /// </summary>
    private IServiceCenter mServiceCenter;
    private IGeneralLogger mGeneralLogger;
    internal ServiceCenterLogin(IGeneralLogger logger) {
        this.mGeneralLogger = logger;
    }
    /// <summary>
    /// Used only by Clone, so the copy starts with a service center already set.
    /// </summary>
    private ServiceCenterLogin(IServiceCenter serviceCenter, IGeneralLogger logger) {
        this.mServiceCenter = serviceCenter;
        this.mGeneralLogger = logger;
    }

    /// <summary>
    /// bypassIdentity is also passed on as the flag that lets a plain-HTTP connection through the
    /// downgrade check in GetProperties.
    /// </summary>
    internal LoginData BuildLoginData(ServerCommunicationsProvider sc, IExtendedLoginInfo loginInfo, bool bypassIdentity, bool isCloudServerBrowsing = false, bool disableAutofillAndPreserveFocusOrder = false) {
        var serviceCenter = GetServiceCenter(loginInfo.HostInfo, isCloudServerBrowsing, disableAutofillAndPreserveFocusOrder, bypassIdentity);
        this.mServiceCenter = serviceCenter;
        var properties = GetProperties(sc, loginInfo, bypassIdentity);
        var rawServerApplicationsInfo = properties;
        // The same raw property dictionary is the source for all three derived views below.
        var serverApplicationsInfo = ServerApplicationsInfo.LoadFromCache(loginInfo.HostInfo.HostName, loginInfo.UserName, rawServerApplicationsInfo);
        var licensingInfo = new ServerLicensingInfo(loginInfo.HostInfo.HostName, rawServerApplicationsInfo);
        var applicationServerInfo = new ApplicationServerInfo(rawServerApplicationsInfo);
        DatabaseProviderKey databaseProviderKey;
        var installationKind = this.ReadInstallationKind(mServiceCenter, out databaseProviderKey);
        return new LoginData(loginInfo, mServiceCenter, this, licensingInfo, serverApplicationsInfo, rawServerApplicationsInfo, installationKind, databaseProviderKey, applicationServerInfo, isCloudServerBrowsing);
    }

    /// <summary>
    /// Dereferences mServiceCenter directly, so calling this before BuildLoginData throws
    /// NullReferenceException.
    /// </summary>
    internal virtual ServerCommunicationsFactoryBase Clone(IGeneralLogger logger) {
        return new ServiceCenterLogin(mServiceCenter.Clone(), logger);
    }

    private IServiceCenter GetServiceCenter(HostInfo hostInfo, bool isCloudServerBrowsing, bool disableAutofillAndPreserveFocusOrder, bool bypassIdentity) {
        try {
            mServiceCenter = BridaNia.Communication.WebServices.WebServicesFactory.CreateServiceCenterWebService(
                hostInfo, ServiceStudioWebServiceDefaults.Instance, isCloudServerBrowsing, disableAutofillAndPreserveFocusOrder, bypassIdentity);
            return mServiceCenter;
        }
        catch (Exception e) when (!(e is CommunicationException)) {
            throw new CommunicationException(e);
        }
    }


    internal override InstallationKind GetInstallationKind(out DatabaseProviderKey databaseProviderKey) {
        if (mServiceCenter == null) {
            throw new CommunicationException("ServiceCenter is null");
        }

        return ReadInstallationKind(mServiceCenter, out databaseProviderKey);
    }

    /// <summary>
    /// The REST client used for availability checks gets the user's short timeout setting, and the
    /// "Encryption" feature check decides whether the connection may be encrypted.
    /// </summary>
    internal override IServerCommunications CreateServerCommunications(ServerCommunicationsProvider sc, bool isMultiUsedEnvironment, IDictionary<string, string> cachedInfo) {
        var pingTimeout = TimeSpan.FromSeconds(ServiceStudio.UserSettings.Settings.Instance.ServerCommunicationShortTimeoutInSeconds);
        var identityServiceAPIForServerAvailabilityOperations
            = new ServiceCenterIdentityServiceAPIRestClient(sc.RestService, pingTimeout);
        var serverAPIServices = new ServerAPIServices(sc.LoginInfo.HostInfo, identityServiceAPIForServerAvailabilityOperations);
        var canConnectionBeEncrypted = serverAPIServices.CanActivationFeatureBeUsed(sc.LoginInfo, isMultiUsedEnvironment, "Encryption");
        return new ServiceCenterCommunications(sc, this.mServiceCenter, serverAPIServices, cachedInfo, sc.BaseHostUri
                  , sc.GetPersonalAreaName(), sc.PublishPersonalArea, ServiceStudioWebServiceDefaults.Instance, canConnectionBeEncrypted);
    }

    internal override ServicesProvider CreateServicesProvider(IServerCommunications communications) {
        var scc = communications as ServiceCenterCommunications;
        // A null argument or any other IServerCommunications type falls to the default branch and
        // raises ArgumentNullException.
        switch (scc) {
            case ServiceCenterCommunications serviceCenterCommunications:
                return new ServiceCenterServicesProvider(serviceCenterCommunications);
            default:
                throw new ArgumentNullException(nameof(communications));
        }
    }

    /// <summary>
    /// Retrieves the installation kind for the server and the key of its database provider.
    /// </summary>
    internal InstallationKind ReadInstallationKind(IServiceCenter serviceCenter, out DatabaseProviderKey databaseProviderKey) {
        // The server's version output is discarded; only the kind text and database provider key
        // are used.
        var installationKind = serviceCenter.GetInstallationKind(out var rawDatabaseProviderKey, out var version);

        databaseProviderKey = DatabaseProviderKey.Deserialize(rawDatabaseProviderKey);

        // An unparseable kind raises a plain Exception, not a CommunicationException, so
        // GetServiceCenter-style wrapping does not apply here.
        var success = InstallationKindUtils.Parse(installationKind, out var parsedInstallationKind);
        if (!success) {
            throw new Exception("Unrecognized installation kind: " + installationKind + ".");
        }
        return parsedInstallationKind;
    }

    /// <summary>
    /// Returns the full property set only after a successful handshake; every failure path throws.
    /// </summary>
    private IDictionary<string, string> GetProperties(ServerCommunicationsProvider sc, IExtendedLoginInfo loginInfo, bool isMultiUsedEnvironment) {
        const string ConnectionExceptionErrorPrefix = "Error invoking Service Center service method";
        string raw = string.Empty;
        bool success;
        // Returns an empty dictionary on failure, so host info may stay unfilled and the handshake
        // still goes ahead.
        var properties = GetPropertiesForHandshake(mServiceCenter);
        loginInfo.HostInfo.FillInfoFromProperties(properties);
        // For example UseHttps false, AllowUntrustedCertificates false and the flag false yields
        // HTTPDowngrade before any credentials are sent.
        if (!mServiceCenter.UseHttps && !mServiceCenter.AllowUntrustedCertificates && !isMultiUsedEnvironment) {
            throw new CommunicationExceptionWithMessageId(
                ServerCommunicationsMessageId.HTTPDowngrade,
                loginInfo.HostInfo.HostName);
        }
        try {
            // Sends the user name, the secret, the IDE version and the last upgrade version; raw
            // receives the server's reply text used in the incompatibility messages.
            success = sc.AuthenticatedOperation(loginInfo, () => mServiceCenter.Handshake(loginInfo.UserName,
                loginInfo.GetSecretForWebServiceRequest(),
                ServiceStudio.Common.Versioning.Version.VersionString(),
                PMetaModel.LastUpgradeVersion.Value.VersionString(),
                out raw), sc);
        }
        catch (System.ServiceModel.Security.SecurityNegotiationException) {
            throw new CommunicationExceptionWithMessageId(
                ServerCommunicationsMessageId.InsecureConnection,
                loginInfo.HostInfo.HostName);
        }
        catch (FaultException e) {
            // Only faults whose message starts with the invocation-error prefix become a handshake
            // mismatch; other faults are rethrown unchanged and are not mapped, since sibling
            // catch clauses do not see exceptions thrown here.
            if (e.Message.StartsWithSegment(ConnectionExceptionErrorPrefix)) {
                throw new CommunicationExceptionWithMessageId(
                    ServerCommunicationsMessageId.ErrorConnectingToServerDueToHandshakeMismatch,
                    SystemInformation.GetIDEVersion());
            }
            throw;
        }
        catch (System.ServiceModel.ProtocolException ex) {
            // Free and trial environments get a generic failure message instead of the
            // property-based mapping.
            if (loginInfo.HostInfo.IsPersonalCloudTrialOrFreeEditionEnvironment()) {
                throw new CommunicationExceptionWithMessageId(ServerCommunicationsMessageId.FreeEnvironmentUnknownFailure);
            }
            else {
                throw GetMappedExceptions(sc, ex, loginInfo, mServiceCenter);
            }
        }
        catch (Exception e) when (!(e is IdentityServiceException)) {
            throw GetMappedExceptions(sc, e, loginInfo, mServiceCenter);
        }

        // A false result means version incompatibility: with an empty reply the message lacks a
        // server version, otherwise the reply text is shown.
        if (!success) {
            if (raw.IsEmpty()) {
                throw new CommunicationExceptionWithMessageId(
                    ServerCommunicationsMessageId.IncompatibleVersionsWithoutServerVersion,
                    SystemInformation.GetIDEVersion());
            }
            else {
                throw new CommunicationExceptionWithMessageId(
                    ServerCommunicationsMessageId.IncompatibleVersions,
                    raw);
            }
        }

        // A second authenticated call; its failures yield an empty dictionary rather than an
        // exception.
        return GetProperties(sc, mServiceCenter, loginInfo);
    }

    /// <summary>
    /// Existing CommunicationException instances are returned as is; others become
    /// HandshakeFailedException, upgraded to a detailed version message when possible.
    /// </summary>
    private Exception GetMappedExceptions(ServerCommunicationsProvider communicationsProvider, Exception exception, ILoginInfoBase serviceCenterLoginInfo, IServiceCenter serviceCenter) {
        if (exception is CommunicationException) {
            return exception;
        }

        Exception result = new HandshakeFailedException(exception);
        // Any failure while refining the error is swallowed, leaving the HandshakeFailedException
        // as the result.
        try {
            string[] parsedErrors;
            if (((CommunicationException)result).FindMessageId(serviceCenterLoginInfo.HostInfo, ServerCommunicationsErrorsAndIds.ErrorsAndIds, out parsedErrors) == ServerCommunicationsMessageId.ConnectionLoginError) {
                var loginProperties = GetProperties(communicationsProvider, serviceCenter, serviceCenterLoginInfo);
                if (loginProperties != null) {
                    // For example " 11.5.0 beta " trims to "11.5.0 beta" and the first
                    // space-separated token gives "11.5.0"; a missing key gives an empty string
                    // and skips the check.
                    string installedVersion = loginProperties.GetValueOrEmpty("MinSupportedIDEVersion").Trim().SafeSplit(' ').FirstOrDefault();
                    // The detailed message is chosen only when the IDE's last upgrade version is
                    // greater than the server's minimum supported version.
                    if (!installedVersion.IsEmpty() && PMetaModel.LastUpgradeVersion.Value.CompareTo(new Version(installedVersion)) > 0) {
                        result = new CommunicationExceptionWithMessageId(ServerCommunicationsMessageId.IncompatibleVersionsDetailed, SystemInformation.GetIDEVersion(), installedVersion);
                    }
                }
            }
        }
        catch {
        }

        return result;
    }

    private IDictionary<string, string> GetPropertiesForHandshake(IServiceCenter serviceCenter) {
        try {
            return serviceCenter.GetPropertiesForHandshake();
        }
        catch (Exception ex) {
            // Logs through the global provider logger, not mGeneralLogger.
            var logger = Providers.Instance.GetGeneralLogger();
            logger.LogException(ex);
            return new Dictionary<string, string>();
        }
    }

    private IDictionary<string, string> GetProperties(ServerCommunicationsProvider sc, IServiceCenter serviceCenter, ILoginInfoBase loginInfo) {
        return InternalGetProperties();

        // Wraps GetProperties in AuthenticatedOperation; any exception is logged and replaced by
        // an empty dictionary.
        IDictionary<string, string> InternalGetProperties() {
            try {
                var res = sc.AuthenticatedOperation(loginInfo, () => serviceCenter.GetProperties(loginInfo.UserName, loginInfo.GetSecretForWebServiceRequest()), sc);
                return res;
            }
            catch (Exception ex) {
                var logger = Providers.Instance.GetGeneralLogger();
                logger.LogException(ex);
                return new Dictionary<string, string>();
            }
        }
    }
}
