/*
 * Declares REST calls that read server model features and start or check an apply-settings
 * operation. Each call takes login info and a protocol string, and the status call names the
 * operation by an int.
 */
using BridaNia.Communication.Identity.Login;
using BridaNia.Communication.Rest;
using ServiceStudio.Common;
using ServiceStudio.ServerCommunications.API;

namespace ServiceStudio.ServerCommunications.ServiceCenter;

public interface IServiceCenterREST
{
    IRestService RestService { get; }
    
    ServerModelFeaturesInfo GetServerModelFeatures(ILoginInfoBase loginInfo, string protocol);
    
    StartApplySettingsServerResponse StartApplySettings(ILoginInfoBase loginInfo, string protocol, string applicationKey);

    ApplySettingsStatusServerResponse GetApplySettingsStatus(ILoginInfoBase loginInfo, string protocol, int operationId);
}
