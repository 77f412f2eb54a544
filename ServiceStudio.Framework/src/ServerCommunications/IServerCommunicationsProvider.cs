/*
 * Declares the enums and contracts for talking to the server: IP protection and license settings,
 * the operation a licensing check concerns, and application info reported by a host. It also
 * declares the provider that IModelFeaturesManager.GetModelFeaturesVerifyMessages takes. The
 * provider exposes login state, licensing, database provider and server properties, plus
 * per-module queries keyed by ObjectKey.
 */
using System;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System.Collections.Generic;
using ServiceStudio.Common;
using ServiceStudio.ServerCommunications.API;

namespace ServiceStudio.ServerCommunications {

    /// <summary>
    /// Used to configure if to override or ignore the reffered IP Setting
    /// </summary>
    public enum IPPSetting
    {
        Unprotected,
        Protected,
        Ignore,
        // chosen: the tree holds no value for this
        On,
        OnOpenShift
    }

    public enum SAPLicenseSetting
    {
        NotLicensed,
        EvaluationOnly,
        Unlimited,
        // Used by ServiceStudio.Framework and missing here; numbers past those in use.
        None = 3,
    }
    public enum MobileAppLicenseSetting
    {
        NotLicensed,
        EvaluationOnly,
        Unlimited,
        // chosen: the tree holds no value for this
        Allowed,
        NotAllowed,
        Trial
    }

    public enum ServerLicensingInfoCheckType {
        Merge,
        CopyPaste,
        DragDrop
    }

    public interface IServerApplicationsInfo
    {
        string Host { get; }
        string InfoHash { get; }
        bool IsOutdated { get; }
        string Version { get; }
    }

    public interface IServerCommunicationsProvider
    {
        IExtendedLoginInfo LoginInfo { get; }

        bool IsLoggedIn { get; }

        string Protocol { get; }

        /// <summary>
        /// This value is nullable, so callers must handle missing licensing info instead of
        /// assuming it is present.
        /// </summary>
        ServerLicensingInfo? ServerLicensingInfo { get; }

        ServerApplicationsInfo ServerApplicationsInfo { get; }

        DatabaseProviderKey DatabaseProviderKey { get; }

        /// <summary>
        /// Each pair links a string to an ObjectKey and is queried for the module identified by
        /// eSpaceKey.
        /// </summary>
        IEnumerable<Pair<String, ObjectKey>> GetUserProviders(ObjectKey eSpaceKey);

        IDictionary<String, String> ServerProperties { get; }

        bool SupportsWebReferencesWithEnums { get; }

        /// <summary>
        /// This flag is nullable, unlike the plain bool flags around it, so callers must handle
        /// null besides true and false.
        /// </summary>
        bool? SupportsConvertToAdvancedQuery { get; }

        bool SearchInOtherModules { get; }

        bool IsSandboxMode { get; }

        /// <summary>
        /// This and ApplicationServerVersion are the only settable members, so callers can
        /// overwrite the server kind and version.
        /// </summary>
        string ApplicationServerKind { get; set; }

        string ApplicationServerVersion { get; set; }

        global::ServiceStudio.ServerCommunications.API.ServerModelFeaturesInfo ServerModelFeaturesInfo { get; }

        /// <summary>
        /// Maps each ObjectKey to its database provider key for the given module.
        /// </summary>
        IDictionary<ObjectKey, DatabaseProviderKey> GetExternalEntitiesDatabaseProviders(ObjectKey eSpaceKey);
        IEnumerable<ObjectKey> GetMobilePlugins(ObjectKey espaceKey, ObjectKey appKey);
    }
}
