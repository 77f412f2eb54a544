/*
 * Converts between application types and holds ApplicationInfo, a mutable field bag for one
 * application. ToApplicationInfo copies the matching properties of an ApplicationDependency.
 * GetApplicationUrl reads the URL from the REST DTO of the same name.
 */
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.Communication.RESTServices.DTO;
using System.Collections.Generic;

namespace ServiceStudio.ServerCommunications.API
{
    public static class ApplicationManagementServiceExtensions
    {
        public static string GetApplicationUrl(this BridaNia.Communication.RESTServices.DTO.ApplicationInfo restServicesApplicationInfo)
        {
            return restServicesApplicationInfo.ApplicationUrl;
        }

        /// <summary>
        /// Fields with no counterpart keep their defaults: PrimaryColor, the template and module
        /// keys, Modules and ApplicationUrl stay null, Revision is 0, and HasLocalChanges and
        /// IsNewApp are false.
        /// </summary>
        public static ApplicationInfo ToApplicationInfo(this ApplicationDependency appDependency)
        {
            return new ApplicationInfo
            {
                Key = appDependency.Key,
                Name = appDependency.Name,
                Description = appDependency.Description,
                ApplicationKind = appDependency.ApplicationKind,
                Icon = appDependency.Icon,
                ForgeBaseVersion = appDependency.ForgeBaseVersion,
                FrontOfficeESpaceName = appDependency.FrontOfficeESpaceName,
                BackOfficeESpaceName = appDependency.BackOfficeESpaceName,
                IsIsolated = appDependency.IsIsolated
            };
        }
    }

    public class ApplicationInfo
    {
        public ObjectKey Key;
        public string Name;
        public string Description;
        public SegmentationKind? ApplicationKind;
        public byte[] Icon;
        public string PrimaryColor;
        public ObjectKey TemplateKey;
        public decimal ForgeBaseVersion;
        public ObjectKey FrontOfficeESpaceKey;
        public string FrontOfficeESpaceName;
        public ObjectKey BackOfficeESpaceKey;
        public string BackOfficeESpaceName;
        public List<ModuleInfo> Modules;
        public bool HasLocalChanges;
        public bool IsIsolated;
        public string ApplicationUrl;
        public int Revision;
        public bool IsNewApp;

        /// <summary>
        /// MemberwiseClone makes a shallow copy. The clone and the original share the same Icon
        /// array and Modules list, so changing one changes the other.
        /// </summary>
        public ApplicationInfo Clone()
        {
            return (ApplicationInfo)MemberwiseClone();
        }
    }
    public class BasicESpaceInfo
    {
        public string Name;
        public ObjectKey Key;
    }
}
