/*
 * Defines a closed set of message identifiers, each a shared instance of a sealed class that wraps
 * its own name. Instances compare and hash by that name, print it with a type prefix, and through
 * the MessageId interface give it as the key within one fixed resource set. Parse turns a name
 * back into the shared instance and returns null for any name outside the set.
 * ServerCommunicationsErrorsAndIds maps exception texts and status names to some of these
 * instances.
 */
using BridaNia.RuntimeCommon;

namespace ServiceStudio.ServerCommunications.API
{
    //WARNING: this file has been automatically generated
public sealed class ServerCommunicationsMessageId: MessageId
{
    /// <summary>
    /// Each instance wraps a string equal to its own field name, e.g. ConnectionTimeOut holds
    /// "ConnectionTimeOut". That string drives equality, hashing, the resource lookup and Parse, so
    /// renaming a field without changing its string and its Parse case breaks the round trip from
    /// name to instance.
    /// </summary>
    public static readonly ServerCommunicationsMessageId ConnectionTimeOut = new ServerCommunicationsMessageId("ConnectionTimeOut");
    public static readonly ServerCommunicationsMessageId ConnectionMaxRequestLengthExceeded = new ServerCommunicationsMessageId("ConnectionMaxRequestLengthExceeded");
    /// <summary>
    /// Targeted by two keys in ServerCommunicationsErrorsAndIds.ErrorsAndIds, NameResolutionFailure
    /// and ProtocolError, so both statuses lead to the same message.
    /// </summary>
    public static readonly ServerCommunicationsMessageId ConnectionHostNotFound = new ServerCommunicationsMessageId("ConnectionHostNotFound");
    public static readonly ServerCommunicationsMessageId ConnectionFailed = new ServerCommunicationsMessageId("ConnectionFailed");
    public static readonly ServerCommunicationsMessageId ConnectionSCNotFound = new ServerCommunicationsMessageId("ConnectionSCNotFound");
    public static readonly ServerCommunicationsMessageId ConnectionSCError = new ServerCommunicationsMessageId("ConnectionSCError");
    public static readonly ServerCommunicationsMessageId ConnectionProxyError = new ServerCommunicationsMessageId("ConnectionProxyError");
    public static readonly ServerCommunicationsMessageId ConnectionLoginError = new ServerCommunicationsMessageId("ConnectionLoginError");
    /// <summary>
    /// ConnectionFirstBackoffError and ConnectionSecondBackoffError are the targets of the two "Too
    /// many failed login attempts" entries in ServerCommunicationsErrorsAndIds.ErrorsAndIds, one
    /// for each wording.
    /// </summary>
    public static readonly ServerCommunicationsMessageId ConnectionFirstBackoffError = new ServerCommunicationsMessageId("ConnectionFirstBackoffError");
    public static readonly ServerCommunicationsMessageId ConnectionSecondBackoffError = new ServerCommunicationsMessageId("ConnectionSecondBackoffError");
    public static readonly ServerCommunicationsMessageId ConnectionPingError = new ServerCommunicationsMessageId("ConnectionPingError");
    public static readonly ServerCommunicationsMessageId ConnectionUnknownError = new ServerCommunicationsMessageId("ConnectionUnknownError");
    public static readonly ServerCommunicationsMessageId ConnectionServerUnavailable = new ServerCommunicationsMessageId("ConnectionServerUnavailable");
    public static readonly ServerCommunicationsMessageId LoginOnServiceCenterFailed = new ServerCommunicationsMessageId("LoginOnServiceCenterFailed");
    public static readonly ServerCommunicationsMessageId LicensingErrorGetLicense = new ServerCommunicationsMessageId("LicensingErrorGetLicense");
    public static readonly ServerCommunicationsMessageId ConnectionUnknownErrorDebugging = new ServerCommunicationsMessageId("ConnectionUnknownErrorDebugging");
    public static readonly ServerCommunicationsMessageId IncompatibleVersions = new ServerCommunicationsMessageId("IncompatibleVersions");
    public static readonly ServerCommunicationsMessageId IncompatibleVersionsWithoutServerVersion = new ServerCommunicationsMessageId("IncompatibleVersionsWithoutServerVersion");
    public static readonly ServerCommunicationsMessageId IncompatibleVersionsDetailed = new ServerCommunicationsMessageId("IncompatibleVersionsDetailed");
    public static readonly ServerCommunicationsMessageId ConnectionTimeOutCheckingAgainstServerVersion = new ServerCommunicationsMessageId("ConnectionTimeOutCheckingAgainstServerVersion");
    public static readonly ServerCommunicationsMessageId ErrorSelectingCatalogForUpload = new ServerCommunicationsMessageId("ErrorSelectingCatalogForUpload");
    public static readonly ServerCommunicationsMessageId UnknownPreCDModelFeatures = new ServerCommunicationsMessageId("UnknownPreCDModelFeatures");
    public static readonly ServerCommunicationsMessageId ErrorConnectingToServerDueToHandshakeMismatch = new ServerCommunicationsMessageId("ErrorConnectingToServerDueToHandshakeMismatch");
    public static readonly ServerCommunicationsMessageId InsecureConnection = new ServerCommunicationsMessageId("InsecureConnection");
    public static readonly ServerCommunicationsMessageId InsecureConnectionWithoutConnectAnyway = new ServerCommunicationsMessageId("InsecureConnectionWithoutConnectAnyway");
    public static readonly ServerCommunicationsMessageId HTTPDowngrade = new ServerCommunicationsMessageId("HTTPDowngrade");
    public static readonly ServerCommunicationsMessageId DeprecatedEndpoint = new ServerCommunicationsMessageId("DeprecatedEndpoint");
    public static readonly ServerCommunicationsMessageId ServerAPIUnauthorizedEnpoint = new ServerCommunicationsMessageId("ServerAPIUnauthorizedEnpoint");
    public static readonly ServerCommunicationsMessageId ServerAPIForbiddenEnpoint = new ServerCommunicationsMessageId("ServerAPIForbiddenEnpoint");
    public static readonly ServerCommunicationsMessageId ServerAPIBadResquestEndpoint = new ServerCommunicationsMessageId("ServerAPIBadResquestEndpoint");
    public static readonly ServerCommunicationsMessageId ServerAPIModuleNotFound = new ServerCommunicationsMessageId("ServerAPIModuleNotFound");
    public static readonly ServerCommunicationsMessageId NotLoggedInError = new ServerCommunicationsMessageId("NotLoggedInError");
    /// <summary>
    /// Each FreeEnvironment id and DeactivatedAccount has a matching DialogError id further down;
    /// the pairs hold different strings, so Equals treats them as different values with different
    /// resource keys.
    /// </summary>
    public static readonly ServerCommunicationsMessageId FreeEnvironmentAsleep = new ServerCommunicationsMessageId("FreeEnvironmentAsleep");
    public static readonly ServerCommunicationsMessageId FreeEnvironmentInMaintenance = new ServerCommunicationsMessageId("FreeEnvironmentInMaintenance");
    public static readonly ServerCommunicationsMessageId FreeEnvironmentStopped = new ServerCommunicationsMessageId("FreeEnvironmentStopped");
    public static readonly ServerCommunicationsMessageId FreeEnvironmentBeingCreated = new ServerCommunicationsMessageId("FreeEnvironmentBeingCreated");
    public static readonly ServerCommunicationsMessageId FreeEnvironmentUnknownFailure = new ServerCommunicationsMessageId("FreeEnvironmentUnknownFailure");
    public static readonly ServerCommunicationsMessageId DeactivatedAccount = new ServerCommunicationsMessageId("DeactivatedAccount");
    /// <summary>
    /// Each DialogError id repeats the name of an id above with the suffix added, e.g.
    /// FreeEnvironmentAsleep and FreeEnvironmentAsleepDialogError.
    /// </summary>
    public static readonly ServerCommunicationsMessageId FreeEnvironmentAsleepDialogError = new ServerCommunicationsMessageId("FreeEnvironmentAsleepDialogError");
    public static readonly ServerCommunicationsMessageId FreeEnvironmentInMaintenanceDialogError = new ServerCommunicationsMessageId("FreeEnvironmentInMaintenanceDialogError");
    public static readonly ServerCommunicationsMessageId FreeEnvironmentStoppedDialogError = new ServerCommunicationsMessageId("FreeEnvironmentStoppedDialogError");
    public static readonly ServerCommunicationsMessageId FreeEnvironmentBeingCreatedDialogError = new ServerCommunicationsMessageId("FreeEnvironmentBeingCreatedDialogError");
    public static readonly ServerCommunicationsMessageId FreeEnvironmentUnknownFailureDialogError = new ServerCommunicationsMessageId("FreeEnvironmentUnknownFailureDialogError");
    public static readonly ServerCommunicationsMessageId DeactivatedAccountDialogError = new ServerCommunicationsMessageId("DeactivatedAccountDialogError");
    
    /// <summary>
    /// The only state of an instance, set once in the constructor and exposed read-only through Id.
    /// </summary>
    private readonly string messageId;
    public string Id { get { return messageId; } }

    /// <summary>
    /// Private, so no code outside this class can create instances; every value is one of the 44
    /// static fields, and Parse hands back those same objects instead of new ones.
    /// </summary>
    private ServerCommunicationsMessageId(string messageId)
    {
        this.messageId = messageId;
    }

    /// <summary>
    /// Prefixes the type name, e.g. ConnectionTimeOut prints as
    /// "ServerCommunicationsMessageId.ConnectionTimeOut", while the resource key stays the bare id.
    /// </summary>
    public override string ToString()
    {
        return "ServerCommunicationsMessageId." + messageId;
    }

    /// <summary>
    /// Hashes the id string, so any two instances that Equals treats as equal also hash alike, as
    /// dictionary and set keys require.
    /// </summary>
    public override int GetHashCode()
    {
        return messageId.GetHashCode();
    }

    /// <summary>
    /// Compares by id string rather than by reference; null or an object of any other type gives
    /// false. The class is sealed, so the as cast accepts only this exact type.
    /// </summary>
    public override bool Equals(object obj)
    {
        var other = obj as ServerCommunicationsMessageId;
        return (other != null)
               && messageId == other.messageId;
    }

    /// <summary>
    /// These explicit interface members can be reached only through a MessageId reference; the id
    /// doubles as the key within the resource set named by ResourcesBaseName.
    /// </summary>
    string MessageId.IdInResourceBaseName { get { return messageId; }}
    string MessageId.ResourcesBaseName { get { return "ServiceStudio.ServerCommunications.API.Generated.ServerCommunicationsMessageIdResources.Generated"; }}

    /// <summary>
    /// Maps an id string back to its shared instance by an exact, case-sensitive match, e.g.
    /// "ConnectionTimeOut" returns the ConnectionTimeOut field while "connectiontimeout" returns
    /// null. The cases mirror the fields one for one, so a field added without a case here cannot
    /// be parsed.
    /// </summary>
    public static ServerCommunicationsMessageId Parse(string messageId)
    {
        switch (messageId)
        {
            // For every field x, Parse(x.Id) returns x itself, so parsed values are
            // reference-equal to the fields as well as equal by Equals.
            case "ConnectionTimeOut" : return ServerCommunicationsMessageId.ConnectionTimeOut;
case "ConnectionMaxRequestLengthExceeded" : return ServerCommunicationsMessageId.ConnectionMaxRequestLengthExceeded;
case "ConnectionHostNotFound" : return ServerCommunicationsMessageId.ConnectionHostNotFound;
case "ConnectionFailed" : return ServerCommunicationsMessageId.ConnectionFailed;
case "ConnectionSCNotFound" : return ServerCommunicationsMessageId.ConnectionSCNotFound;
case "ConnectionSCError" : return ServerCommunicationsMessageId.ConnectionSCError;
case "ConnectionProxyError" : return ServerCommunicationsMessageId.ConnectionProxyError;
case "ConnectionLoginError" : return ServerCommunicationsMessageId.ConnectionLoginError;
case "ConnectionFirstBackoffError" : return ServerCommunicationsMessageId.ConnectionFirstBackoffError;
case "ConnectionSecondBackoffError" : return ServerCommunicationsMessageId.ConnectionSecondBackoffError;
case "ConnectionPingError" : return ServerCommunicationsMessageId.ConnectionPingError;
case "ConnectionUnknownError" : return ServerCommunicationsMessageId.ConnectionUnknownError;
case "ConnectionServerUnavailable" : return ServerCommunicationsMessageId.ConnectionServerUnavailable;
case "LoginOnServiceCenterFailed" : return ServerCommunicationsMessageId.LoginOnServiceCenterFailed;
case "LicensingErrorGetLicense" : return ServerCommunicationsMessageId.LicensingErrorGetLicense;
case "ConnectionUnknownErrorDebugging" : return ServerCommunicationsMessageId.ConnectionUnknownErrorDebugging;
case "IncompatibleVersions" : return ServerCommunicationsMessageId.IncompatibleVersions;
case "IncompatibleVersionsWithoutServerVersion" : return ServerCommunicationsMessageId.IncompatibleVersionsWithoutServerVersion;
case "IncompatibleVersionsDetailed" : return ServerCommunicationsMessageId.IncompatibleVersionsDetailed;
case "ConnectionTimeOutCheckingAgainstServerVersion" : return ServerCommunicationsMessageId.ConnectionTimeOutCheckingAgainstServerVersion;
case "ErrorSelectingCatalogForUpload" : return ServerCommunicationsMessageId.ErrorSelectingCatalogForUpload;
case "UnknownPreCDModelFeatures" : return ServerCommunicationsMessageId.UnknownPreCDModelFeatures;
case "ErrorConnectingToServerDueToHandshakeMismatch" : return ServerCommunicationsMessageId.ErrorConnectingToServerDueToHandshakeMismatch;
case "InsecureConnection" : return ServerCommunicationsMessageId.InsecureConnection;
case "InsecureConnectionWithoutConnectAnyway" : return ServerCommunicationsMessageId.InsecureConnectionWithoutConnectAnyway;
case "HTTPDowngrade" : return ServerCommunicationsMessageId.HTTPDowngrade;
case "DeprecatedEndpoint" : return ServerCommunicationsMessageId.DeprecatedEndpoint;
case "ServerAPIUnauthorizedEnpoint" : return ServerCommunicationsMessageId.ServerAPIUnauthorizedEnpoint;
case "ServerAPIForbiddenEnpoint" : return ServerCommunicationsMessageId.ServerAPIForbiddenEnpoint;
case "ServerAPIBadResquestEndpoint" : return ServerCommunicationsMessageId.ServerAPIBadResquestEndpoint;
case "ServerAPIModuleNotFound" : return ServerCommunicationsMessageId.ServerAPIModuleNotFound;
case "NotLoggedInError" : return ServerCommunicationsMessageId.NotLoggedInError;
case "FreeEnvironmentAsleep" : return ServerCommunicationsMessageId.FreeEnvironmentAsleep;
case "FreeEnvironmentInMaintenance" : return ServerCommunicationsMessageId.FreeEnvironmentInMaintenance;
case "FreeEnvironmentStopped" : return ServerCommunicationsMessageId.FreeEnvironmentStopped;
case "FreeEnvironmentBeingCreated" : return ServerCommunicationsMessageId.FreeEnvironmentBeingCreated;
case "FreeEnvironmentUnknownFailure" : return ServerCommunicationsMessageId.FreeEnvironmentUnknownFailure;
case "DeactivatedAccount" : return ServerCommunicationsMessageId.DeactivatedAccount;
case "FreeEnvironmentAsleepDialogError" : return ServerCommunicationsMessageId.FreeEnvironmentAsleepDialogError;
case "FreeEnvironmentInMaintenanceDialogError" : return ServerCommunicationsMessageId.FreeEnvironmentInMaintenanceDialogError;
case "FreeEnvironmentStoppedDialogError" : return ServerCommunicationsMessageId.FreeEnvironmentStoppedDialogError;
case "FreeEnvironmentBeingCreatedDialogError" : return ServerCommunicationsMessageId.FreeEnvironmentBeingCreatedDialogError;
case "FreeEnvironmentUnknownFailureDialogError" : return ServerCommunicationsMessageId.FreeEnvironmentUnknownFailureDialogError;
case "DeactivatedAccountDialogError" : return ServerCommunicationsMessageId.DeactivatedAccountDialogError;
// Unknown strings and null both land here, so callers get null rather than an exception and must
// check for it.
default: 
                return null;
        }
    }
}
}
