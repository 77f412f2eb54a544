/*
 * Converts module, application, public element, module version and template records between the
 * Service Center communication types and the API types, in both directions, as stateless extension
 * methods. Application conversions nest module conversions: each entry of an application's module
 * list goes through ToModuleInfo or ToServiceCenterModuleInfo. Those in turn map the module kind
 * through a switch that accepts only Espace/eSpace and Extension and throws ArgumentException for
 * anything else. Other fields are copied by name, with a few renamed between the two sides.
 */
namespace ServiceStudio.ServerCommunications.ServiceCenter
{
    using System;
    using System.Linq;
    using BridaNia.Communication.RESTServices;
    using BridaNia.MetaModel.Enumerations;
    using BridaNia.RuntimeCommon;
    using API;
    using Communication = BridaNia.Communication;

    public static class ApplicationManagementServiceExtensions
    {

        /// <summary>
        /// Copies every field into a new Service Center ModuleInfo; only Kind is converted, so a
        /// module whose kind is neither Espace nor Extension makes the whole conversion throw. A
        /// null receiver fails with NullReferenceException on the first property read, as in every
        /// method here.
        /// </summary>
        public static Communication.ServiceCenter.ModuleInfo ToServiceCenterModuleInfo(this API.ModuleInfo moduleInfo)
        {
            return new Communication.ServiceCenter.ModuleInfo()
            {
                VersionId = moduleInfo.VersionId,
                Name = moduleInfo.Name,
                Description = moduleInfo.Description,
                Key = moduleInfo.Key,
                IsActive = moduleInfo.IsActive,
                UploadDate = moduleInfo.UploadDate,
                UploaderUsername = moduleInfo.UploaderUsername,
                UploaderName = moduleInfo.UploaderName,
                Version = moduleInfo.Version,
                CommitMessage = moduleInfo.CommitMessage,
                CanDownload = moduleInfo.CanDownload,
                Kind = moduleInfo.Kind.ToServiceCenterModuleKind(),
                DefaultThemeIsMobile = moduleInfo.DefaultThemeIsMobile,
                ApplicationName = moduleInfo.ApplicationName,
                ApplicationKey = moduleInfo.ApplicationKey,
                ApplicationIsIsolated = moduleInfo.ApplicationIsIsolated,
                Messages = moduleInfo.Messages,
                ESpaceKind = moduleInfo.ESpaceKind
            };
        }

        /// <summary>
        /// Espace becomes eSpace and Extension stays Extension; any other value throws an
        /// ArgumentException with no message. This is the same mapping as the public ToModuleKind
        /// overload that takes a ModuleKind.
        /// </summary>
        private static Communication.ServiceCenter.ModuleKind ToServiceCenterModuleKind(this ModuleKind moduleKind)
        {
            switch (moduleKind)
            {
                case ModuleKind.Espace:
                    return Communication.ServiceCenter.ModuleKind.eSpace;
                case ModuleKind.Extension:
                    return Communication.ServiceCenter.ModuleKind.Extension;
                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Modules uses a null-conditional, so a null source list stays null here, unlike
        /// ToServiceCenterApplicationInfo, which substitutes an empty list. Each listed module goes
        /// through ToModuleInfo, so one module with an unmapped kind throws for the whole
        /// application.
        /// </summary>
        public static API.ApplicationInfo ToApplicationInfo(this Communication.ServiceCenter.ApplicationInfo serviceCenterApplicationInfo)
        {
            return new API.ApplicationInfo
            {
                Key = serviceCenterApplicationInfo.Key,
                Name = serviceCenterApplicationInfo.Name,
                Description = serviceCenterApplicationInfo.Description,
                ApplicationKind = serviceCenterApplicationInfo.ApplicationKind,
                Icon = serviceCenterApplicationInfo.Icon,
                PrimaryColor = serviceCenterApplicationInfo.PrimaryColor,
                TemplateKey = serviceCenterApplicationInfo.TemplateKey,
                ForgeBaseVersion = serviceCenterApplicationInfo.ForgeBaseVersion,
                Modules = serviceCenterApplicationInfo.Modules?
                .Select(module => module.ToModuleInfo()).ToList(),
                FrontOfficeESpaceKey = serviceCenterApplicationInfo.FrontOfficeEspaceKey,
                FrontOfficeESpaceName = serviceCenterApplicationInfo.FrontOfficeEspaceName,
                BackOfficeESpaceKey = serviceCenterApplicationInfo.BackOfficeEspaceKey,
                BackOfficeESpaceName = serviceCenterApplicationInfo.BackOfficeEspaceName,
                HasLocalChanges = serviceCenterApplicationInfo.HasLocalChanges,
                IsIsolated = serviceCenterApplicationInfo.IsIsolated
            };
        }

        /// <summary>
        /// Builds a dependency view of the same record, adding DatabaseName and HasFullControl. It
        /// leaves out the office module keys, PrimaryColor, TemplateKey, Modules and
        /// HasLocalChanges.
        /// </summary>
        public static API.ApplicationDependency ToApplicationDependency(this Communication.ServiceCenter.ApplicationInfo serviceCenterApplicationInfo)
        {
            return new ApplicationDependency
            {
                Key = serviceCenterApplicationInfo.Key,
                Name = serviceCenterApplicationInfo.Name,
                Description = serviceCenterApplicationInfo.Description,
                ApplicationKind = serviceCenterApplicationInfo.ApplicationKind,
                Icon = serviceCenterApplicationInfo.Icon,
                ForgeBaseVersion = serviceCenterApplicationInfo.ForgeBaseVersion,
                FrontOfficeESpaceName = serviceCenterApplicationInfo.FrontOfficeEspaceName,
                BackOfficeESpaceName = serviceCenterApplicationInfo.BackOfficeEspaceName,
                DatabaseName = serviceCenterApplicationInfo.DatabaseName,
                HasFullControl = serviceCenterApplicationInfo.HasFullControl,
                IsIsolated = serviceCenterApplicationInfo.IsIsolated
            };
        }

        /// <summary>
        /// Field-for-field inverse of ToServiceCenterModuleInfo; Kind goes through the overload
        /// that takes the Service Center enum, so eSpace maps back to Espace.
        /// </summary>
        public static API.ModuleInfo ToModuleInfo(this Communication.ServiceCenter.ModuleInfo serviceCenterModuleInfo)
        {
            return new API.ModuleInfo
            {
                VersionId = serviceCenterModuleInfo.VersionId,
                Name = serviceCenterModuleInfo.Name,
                Description = serviceCenterModuleInfo.Description,
                Key = serviceCenterModuleInfo.Key,
                IsActive = serviceCenterModuleInfo.IsActive,
                UploadDate = serviceCenterModuleInfo.UploadDate,
                UploaderUsername = serviceCenterModuleInfo.UploaderUsername,
                UploaderName = serviceCenterModuleInfo.UploaderName,
                Version = serviceCenterModuleInfo.Version,
                CommitMessage = serviceCenterModuleInfo.CommitMessage,
                CanDownload = serviceCenterModuleInfo.CanDownload,
                Kind = serviceCenterModuleInfo.Kind.ToModuleKind(),
                DefaultThemeIsMobile = serviceCenterModuleInfo.DefaultThemeIsMobile,
                ApplicationName = serviceCenterModuleInfo.ApplicationName,
                ApplicationKey = serviceCenterModuleInfo.ApplicationKey,
                ApplicationIsIsolated = serviceCenterModuleInfo.ApplicationIsIsolated,
                Messages = serviceCenterModuleInfo.Messages,
                ESpaceKind = serviceCenterModuleInfo.ESpaceKind
            };
        }

        /// <summary>
        /// C# picks between this overload and the next by the receiver's enum type:
        /// ModuleKind.Espace.ToModuleKind() yields the Service Center eSpace value, while calling
        /// it on the Service Center value yields the local one.
        /// </summary>
        public static Communication.ServiceCenter.ModuleKind ToModuleKind(this ModuleKind moduleKind)
        {
            switch (moduleKind)
            {
                case ModuleKind.Espace:
                    return Communication.ServiceCenter.ModuleKind.eSpace;
                case ModuleKind.Extension:
                    return Communication.ServiceCenter.ModuleKind.Extension;
                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Inverse mapping: eSpace gives Espace, Extension gives Extension, and any other value
        /// throws ArgumentException.
        /// </summary>
        public static ModuleKind ToModuleKind(this BridaNia.Communication.ServiceCenter.ModuleKind serviceCenterModuleKind)
        {
            switch (serviceCenterModuleKind)
            {
                case BridaNia.Communication.ServiceCenter.ModuleKind.eSpace:
                    return ModuleKind.Espace;
                case BridaNia.Communication.ServiceCenter.ModuleKind.Extension:
                    return ModuleKind.Extension;
                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Producer fields become application fields, and ESpaceKind becomes ApplicationType. Kind
        /// arrives as text and is parsed by ToElementKind. IsExtension is true only when
        /// ProducerKind equals the Service Center Extension kind, so eSpace gives false.
        /// </summary>
        public static API.PublicElement ToPublicElement(this Communication.ServiceCenter.PublicElement scPublicElement)
        {
            return new API.PublicElement
            {
                Key = scPublicElement.Key,
                Name = scPublicElement.Name,
                Description = scPublicElement.Description,
                Type = scPublicElement.Kind.ToElementKind(),
                ApplicationKey = scPublicElement.ProducerKey,
                ApplicationName = scPublicElement.ProducerName,
                ApplicationType = scPublicElement.ESpaceKind,
                IsExtension = scPublicElement.ProducerKind == Communication.ServiceCenter.ModuleKind.Extension
            };
        }

        /// <summary>
        /// Matching ignores letter case. When TryParse fails, including on null, the result is
        /// Unknown instead of an exception, so an unrecognised kind never aborts a public element
        /// conversion.
        /// </summary>
        private static ReferenceElementKind ToElementKind(this string elementKind)
        {
            return !Enum.TryParse(elementKind, ignoreCase: true, result: out ReferenceElementKind kind) ? ReferenceElementKind.Unknown : kind;

        }

        /// <summary>
        /// Arguments are positional; the kind is converted first, so an unmapped kind throws before
        /// the constructor runs.
        /// </summary>
        public static Communication.ServiceCenter.ModuleVersion ToModuleVersion(this API.ModuleVersion moduleVersion)
        {
            return new Communication.ServiceCenter.ModuleVersion(moduleVersion.Kind.ToModuleKind(), moduleVersion.VersionId, moduleVersion.Binary, moduleVersion.IsPartial);
        }

        /// <summary>
        /// Modules is never null here: a null source list becomes a new empty list via the ??
        /// fallback, while a non-null list has each entry converted by ToServiceCenterModuleInfo.
        /// </summary>
        public static Communication.ServiceCenter.ApplicationInfo ToServiceCenterApplicationInfo(this API.ApplicationInfo app)
        {
            return new Communication.ServiceCenter.ApplicationInfo
            {
                Key = app.Key,
                Name = app.Name,
                Description = app.Description,
                FrontOfficeEspaceKey = app.FrontOfficeESpaceKey,
                FrontOfficeEspaceName = app.FrontOfficeESpaceName,
                BackOfficeEspaceKey = app.BackOfficeESpaceKey,
                BackOfficeEspaceName = app.BackOfficeESpaceName,
                ApplicationKind = app.ApplicationKind,
                Icon = app.Icon,
                PrimaryColor = app.PrimaryColor,
                TemplateKey = app.TemplateKey,
                ForgeBaseVersion = app.ForgeBaseVersion,
                Modules = app.Modules?
                    .Select(info => info.ToServiceCenterModuleInfo()).ToList() ?? Enumerable.Empty<Communication.ServiceCenter.ModuleInfo>().ToList(),
                HasLocalChanges = app.HasLocalChanges,
                IsIsolated = app.IsIsolated
            };
        }

        /// <summary>
        /// Copies only the name and key.
        /// </summary>
        public static API.BasicESpaceInfo ToBasicESpaceInfo(this Communication.ServiceCenter.BasicESpaceInfo eSpace)
        {
            return new API.BasicESpaceInfo
            {
                Name = eSpace.Name,
                Key = eSpace.Key
            };
        }

        public static API.ApplicationTemplateInfo ToApplicationTemplateInfo(this Communication.ServiceCenter.ApplicationTemplateInfo template)
        {
            return new API.ApplicationTemplateInfo
            {
                Key = template.Key,
                Label = template.Label,
                Description = template.Description,
                IsMobile = template.IsMobile,
                Icon = template.Icon,
                ApplicationKind = template.ApplicationKind
            };
        }
    }
}
