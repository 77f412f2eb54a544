/*
 * Converts between package-manager model types and the types exchanged with the ForgeJS API and
 * the schema-3 dependency format. Outgoing status results have their dependency status collapsed
 * into the smaller API status set. Any distinction lost in that step is carried as a detail
 * message. Incoming JSON application data is rebuilt as package-manager objects, recursing through
 * nested dependencies, while service-center application summaries become schema-3 dependency
 * records. The class holds no fields, so its methods share no state and can be called in any
 * order.
 */
using System;
using System.Linq;
using BridaNia.Communication.ServiceCenter;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.PackageManager;
using BridaNia.Model.PackageManager.Solutions;
using BridaNia.RuntimeCommon;
using ServiceStudio.Presenter.ForgeJSApi.Enum;
using ServiceStudio.Presenter.ForgeJSApi.Json;

namespace ServiceStudio.Presenter
{
    public static class PackageManagerExtension
    {
        /// <summary>
        /// Maps a package-manager dependency status to an API status plus a detail text, where
        /// several source states share one result and differ only in the detail. For example,
        /// Discovery, Download and DiscoveryAndDownload all give Installed with the app-outdated
        /// message, while Deactivated gives Installed with the deactivated message.
        /// </summary>
        private static eDependencyStatus Convert(PackageManager.eDependencyStatus status, out String detail)
        {
            var dependency = String.Empty;
            // Detail starts empty, so every branch that sets no message, including the default,
            // reports an empty string.
            detail = dependency;
            switch (status)
            {
                case PackageManager.eDependencyStatus.Up:
                    return eDependencyStatus.Installed;
                case PackageManager.eDependencyStatus.Installing:
                    return eDependencyStatus.Installing;
                case PackageManager.eDependencyStatus.NoAction:
                    return eDependencyStatus.NA;
                // The expiration and EULA cases all report NotInstalled and are told apart only by
                // the detail constant.
                case PackageManager.eDependencyStatus.ExpirationDateDiscovery:
                    detail = BridaNia.RuntimeCommon.Constants.Info_DependencyNotInstalled_DateDiscovery;
                    return eDependencyStatus.NotInstalled;
                case PackageManager.eDependencyStatus.ExpirationDateMissingDependency:
                    detail = BridaNia.RuntimeCommon.Constants.Info_DependencyNotInstalled_MissingDependency;
                    return eDependencyStatus.NotInstalled;
                case PackageManager.eDependencyStatus.EulaRefused:
                    detail = BridaNia.RuntimeCommon.Constants.Info_DependencyNotInstalled_EULARefused;
                    return eDependencyStatus.NotInstalled;
                // A dependency missing from the catalog is NotInstalled with no explanatory text.
                case PackageManager.eDependencyStatus.NotFoundInCatalog:
                    detail = String.Empty;
                    return eDependencyStatus.NotInstalled;
                case PackageManager.eDependencyStatus.Discovery:
                case PackageManager.eDependencyStatus.Download:
                case PackageManager.eDependencyStatus.DiscoveryAndDownload:
                    detail = BridaNia.RuntimeCommon.Constants.Info_AppOutdated;
                    return eDependencyStatus.Installed;
                case PackageManager.eDependencyStatus.Deactivated:
                    detail = BridaNia.RuntimeCommon.Constants.Info_AppDeactivated;
                    return eDependencyStatus.Installed;
                case PackageManager.eDependencyStatus.Blocked:
                    detail = BridaNia.RuntimeCommon.Constants.Info_AppBlocked;
                    return eDependencyStatus.Installed;
                case PackageManager.eDependencyStatus.ProducerModuleIncompatible:
                    return eDependencyStatus.IncompatibleProducer;
                case PackageManager.eDependencyStatus.ProducerModuleCompatible:
                    return eDependencyStatus.CompatibleProducer;
                // Any status not listed above falls back to NA with an empty detail.
                default:
                    return eDependencyStatus.NA;
            }
        }

        internal static eApplicationStatus ToApplicationStatus(this PackageManager.eApplicationStatus appStatus)
        {
            // Converts by member name rather than numeric value, so each source member needs a
            // same-named member in the target enum; an unmatched name makes Enum.Parse throw
            // ArgumentException.
            return (eApplicationStatus)System.Enum.Parse(typeof(eApplicationStatus), appStatus.ToString());
        }

        internal static StatusResult ToStatusResult(this PackageManager.StatusResult statusResult)
        {
            string detail;
            // Status and detail come from one call, so Detail and DependencyStatus always describe
            // the same case.
            var result = Convert(statusResult.DependencyStatus, out detail);
            return new StatusResult
            {
                AppKey = statusResult.AppKey,
                AppsCompatible = statusResult.AppsCompatible,
                AppsIncompatible = statusResult.AppsIncompatible,
                SystemAppsIncompatible = statusResult.AppsSystemIncompatible,
                Detail = detail,
                DependencyStatus = result
            };
        }

        internal static PackageManager.ApplicationData ToApplicationData(this ForgeJSApi.Json.ApplicationData jsApplicationData)
        {
            return new PackageManager.ApplicationData
            {
                APIHash = jsApplicationData.APIHash,
                AppKey = jsApplicationData.AppKey,
                Version = jsApplicationData.Version,
                Dependencies = jsApplicationData.Dependencies.Select(p => p.Convert()).ToList(),
                PublicElementsByModule = jsApplicationData.PublicElementsByModule.Select(p => p.Convert()).ToList(),
                Modules = jsApplicationData.Modules.Select(p => p.ConvertModuleDetails()).ToList()
            };
        }

        internal static PackageManager.ModuleDetails ToModuleDetails(this ForgeJSApi.Json.ModuleDetails moduleDetails)
        {
            // Public entry point for the private module mapping that ToApplicationData also uses
            // for its Modules list.
            return moduleDetails.ConvertModuleDetails();
        }

        private static PackageManager.Dependency Convert(this ForgeJSApi.Json.Dependency d)
        {
            return new PackageManager.Dependency
            {
                ApplicationData = d.ApplicationData.ToApplicationData(),
                ConsumedPublicElements = d.ConsumedPublicElements.Select(p => p.Convert()).ToList()
            };
        }

        private static PackageManager.ModuleDetails ConvertModuleDetails(this ForgeJSApi.Json.ModuleDetails moduleDetails)
        {
            return new PackageManager.ModuleDetails
            {
                Key = moduleDetails.Key,
                Name = moduleDetails.Name,
                AppKey = moduleDetails.AppKey
            };
        }

        private static PackageManager.Module Convert(this ForgeJSApi.Json.Module module)
        {
            return new PackageManager.Module
            {
                Key = module.Key,
                PublicElements = module.PublicElements.Select(p => p.Convert()).ToList(),
                ESpaceType = SegmentationUtil.TryParseSegmentationKind(module.ESpaceType)
            };
        }

        private static PackageManager.PublicElement Convert(this ForgeJSApi.Json.PublicElement publicElement)
        {
            return new PackageManager.PublicElement
            {
                CompatibilitySignatureHash = publicElement.CompatibilitySignatureHash.ToString(),
                Key = publicElement.Key
            };
        }

        internal static ApplicationDependency_Schema3 ToApplicationDependency(this ApplicationAPI applicationSummary)
        {
            // A missing summary yields null instead of an empty record.
            if (applicationSummary == null)
            {
                return null;
            }

            return new ApplicationDependency_Schema3
            {
                Name = applicationSummary.Name,
                Key = applicationSummary.Key.DatabaseValue(),
                ForgeBaseVersion = applicationSummary.ForgeBaseVersion,
                HasLocalChanges = applicationSummary.HasLocalChanges,
                APIHash = applicationSummary.APIHash,
                ContentHash = applicationSummary.ContentHash,
                ReferencedModules = applicationSummary.Modules.Select(p => p.Convert()).ToList()
            };
        }

        private static ApplicationReferencedModule_Schema3 Convert(this ApplicationModuleAPI applicationModule)
        {
            return new ApplicationReferencedModule_Schema3
            {
                Kind = applicationModule.Kind.ToString(),
                UID = applicationModule.UID.ToString(),
                API = applicationModule.PublicElements.Select(p => p.Convert()).ToList(),
                ESpaceType = applicationModule.ESpaceType
            };
        }

        /// <summary>
        /// The parameter type is fully qualified because the imported ForgeJS JSON namespace also
        /// defines a PublicElement.
        /// </summary>
        private static PublicElement_Schema3 Convert(this BridaNia.Communication.ServiceCenter.PublicElement publicElement)
        {
            return new PublicElement_Schema3
            {
                CompatibilitySignatureHash = publicElement.CompatibilitySignatureHash.ToString(),
                FullSignatureHash = publicElement.FullSignatureHash.ToString(),
                Key = publicElement.Key.DatabaseValue(),
                Kind = publicElement.Kind,
                Name = publicElement.Name
            };
        }
    }
}
