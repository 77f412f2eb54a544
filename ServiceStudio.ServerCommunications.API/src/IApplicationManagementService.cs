/*
 * Declares the contract for reading the connected server's identity and capability flags, and for
 * listing, querying, creating and updating applications and modules there. Capability flags are
 * read-only, while the server kind, version and installation kind can also be assigned.
 */
using BridaNia.Communication;
using BridaNia.Communication.ServiceCenter;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Threading;
using ModuleKind = BridaNia.MetaModel.Enumerations.ModuleKind;

namespace ServiceStudio.ServerCommunications.API
{
    /// <summary>
    /// Server-side application and module management, plus capability flags reported by the
    /// connected server.
    /// </summary>
    public interface IApplicationManagementService
    {
        bool SupportsWebReferencesWithEnums { get; }

        bool SearchInOtherModules { get; }

        bool SupportsNativeAppsBuilderAPI { get; }

        string ApplicationServerKind { get; set; }

        string ApplicationServerVersion { get; set; }

        /// <summary>
        /// Typed as object, so callers must know the concrete kind to use it.
        /// </summary>
        object InstallationKind { get; set; }

        bool IsForgeSupported { get; }

        int GetESpaceId(ObjectKey eSpaceKey);
        
        IEnumerable<ObjectKey> InstalledApplicationKeys { get;  }
        
        IEnumerable<BasicESpaceInfo> GetConsumers(ObjectKey eSpaceKey);

        /// <summary>
        /// Overload of the key-based GetConsumers that takes the element as object, so the compiler
        /// cannot check what kind of element is passed.
        /// </summary>
        IEnumerable<BasicESpaceInfo> GetConsumers(object topLevelReferenceableElement);
        
        /// <summary>
        /// Every filter is optional and defaults to null, so a call with no arguments passes no
        /// text, kind or producer type.
        /// </summary>
        IEnumerable<PublicElement> GetPublicElements(string textFilter = null, string kindFilter = null, SegmentationKind? producerApplicationType = null);

        IEnumerable<ModuleInfo> GetModules();

        /// <summary>
        /// The default DateTime value is DateTime.MinValue, so omitting the date covers all
        /// revisions.
        /// </summary>
        IEnumerable<ModuleInfo> GetModuleVersions(ObjectKey moduleKey, DateTime revisionDateTimeSince = new DateTime());

        /// <summary>
        /// Returns success as a bool; implementations must assign the message before returning,
        /// since it is an out parameter.
        /// </summary>
        bool CreateOrUpdateApplication(ApplicationInfo appInfo, out IMessage msg);

        ApplicationInfo GetApplicationDetails(ObjectKey appKey);

        /// <summary>
        /// Omitting the token passes default, which is CancellationToken.None and never signals
        /// cancellation.
        /// </summary>
        string GetApplicationUrl(ObjectKey appKey, CancellationToken cancellationToken = default);

        IEnumerable<ApplicationDependency> GetApplicationDependenciesDetails(ObjectKey appKey);

        IEnumerable<ApplicationInfo> ListApplications();

        IEnumerable<ApplicationInfo> LandingPageListApplications();

        
        /// <summary>
        /// Each of these three migration flags is exposed separately, so callers check the one for
        /// the operation they need.
        /// </summary>
        bool SoapWSRestMigrationModuleFeature { get; }
        
        bool SoapWSRestMigrationDownloadFeature { get; }
        
        bool SoapWSRestMigrationModuleVersionFeature { get; }
    }
}
