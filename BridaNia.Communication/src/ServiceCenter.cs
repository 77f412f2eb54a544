using System;
using BridaNia.Communication.ServiceCenter;
using BridaNia.Communication.WebServices;
using BridaNia.Communication.WebServices.ServiceCenter.Client;

internal partial class ServiceCenter : WebServiceBase<ServiceStudioSoapClient, ServiceStudioSoap>, IServiceCenter, IDisposable
{
}
