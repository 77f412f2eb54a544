/*
 * Declares the personal test area service for the Service Center connection. It takes the
 * ServiceCenterCommunications bridge through the ServiceCenterService base constructor.
 */
using BridaNia.ObjectKeys;
using BridaNia.Model;
using System;
using System.Collections.Generic;
using ServiceStudio.ServerCommunications.API;
using BridaNia.Communication;
using BridaNia.Communication.ServiceCenter;

namespace ServiceStudio.ServerCommunications.ServiceCenter
{
    public class PersonalTestAreaService : ServiceCenterService, IPersonalTestAreaService
    {
        public PersonalTestAreaService(ServiceCenterCommunications serverCommunicationsBridge) : base(serverCommunicationsBridge) { }

        /// <summary>
        /// These get-only auto properties have no initializer and are not assigned in the
        /// constructor, so they read as null, null and false.
        /// </summary>
        public bool? IsPTAVersioningEnabled { get; }
        public bool? IsPTASharingEnabled { get; }
        public bool IsNewRuntimePTAEnabled { get; }
        public IEnumerable<IMessage> PublishPTA(IESpace eSpace, byte[] partialESpaceBytes, bool skipDeploy, out string errorMessage, out string errorCode)
        {
            throw new NotImplementedException();
        }

        public byte[] DownloadModuleFromPTA(int versionToDownload, ObjectKey eSpaceKey, string targetPTA, out DateTime uploadDate, out string uploadUser, out IMessage message, out bool success)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<API.ModuleInfo> GetModuleVersionsInPTA(ObjectKey moduleKey)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<API.ModuleInfo> GetModulesInPTA()
        {
            throw new NotImplementedException();
        }

        public bool CheckModuleInPTA(ObjectKey eSpaceKey)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<PersonalAreaInfo> GetPTAs()
        {
            throw new NotImplementedException();
        }
    }
}
