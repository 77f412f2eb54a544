/*
 * Contract for a developer's personal test area: publishing to it, downloading and listing its
 * modules, and listing the areas.
 */
using BridaNia.Communication;
using BridaNia.Communication.ServiceCenter;
using BridaNia.Model;
using BridaNia.ObjectKeys;
using System;
using System.Collections.Generic;

namespace ServiceStudio.ServerCommunications.API
{
    public interface IPersonalTestAreaService
    {
        /// <summary>
        /// Both nullable flags have a null state that differs from false, unlike
        /// IsNewRuntimePTAEnabled.
        /// </summary>
        bool? IsPTAVersioningEnabled { get; }
        bool? IsPTASharingEnabled { get; }
        bool IsNewRuntimePTAEnabled { get; }

        IEnumerable<IMessage> PublishPTA(IESpace eSpace, byte[] partialESpaceBytes, bool skipDeploy, out string errorMessage, out string errorCode);

        /// <summary>
        /// The out values match the UploadDate, UploadUser, Message and Success fields of
        /// DownloadData, and the module bytes are returned.
        /// </summary>
        byte[] DownloadModuleFromPTA(int versionToDownload, ObjectKey eSpaceKey, string targetPTA, out DateTime uploadDate, out string uploadUser, out IMessage message, out bool success);

        IEnumerable<ModuleInfo> GetModuleVersionsInPTA(ObjectKey moduleKey);

        IEnumerable<ModuleInfo> GetModulesInPTA();

        bool CheckModuleInPTA(ObjectKey eSpaceKey);

        IEnumerable<PersonalAreaInfo> GetPTAs();
    }
}
