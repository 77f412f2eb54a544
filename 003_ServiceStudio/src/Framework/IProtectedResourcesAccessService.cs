using System;
using ServiceStudio.Model;
using BridaNia.ObjectKeys;
using BridaNia.ServerCommunications.API.DataObjectUploaderCommunication;
using ServiceStudio.ResourceAccess;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Base;

namespace ServiceStudio.Framework
{
    /// <summary>
    /// Returns true when the code and password grant access.
    /// </summary>
    public interface IProtectedResourcesAccessService
    {
        bool Authorize(String code, String password);
    }
}
