/*
 * Groups the service objects used for server communication behind one interface. Callers get the
 * application management, data, debugger, download, licensing, personal test area, publish,
 * references and templates services from a single provider.
 */
using BridaNia.Communication.Rest;
using ServiceStudio.ServerCommunications.API;

namespace ServiceStudio.ServerCommunications
{
    public interface IServerCommunicationsServicesProvider
    {
        IApplicationManagementService ApplicationManagementService {get;}
        IDataService DataService {get;}
        IDebuggerService DebuggerService {get;}
        IDownloadService DownloadService {get;}
        ILicensingService LicensingService {get;}
        IPersonalTestAreaService PersonalTestAreaService {get;}
        IPublishService PublishService {get;}
        IReferencesService ReferencesService {get;}
        ITemplatesService TemplatesService {get;}
        /// <summary>
        /// Two REST services are exposed, a regular one and a loopback one.
        /// </summary>
        IRestService RestService { get; }
		IRestService LoopbackRestService { get; }
	}
}
