/*
 * Builds the set of Service Center services over one shared communications object. A single
 * ServerCommonService is created first and passed to the application management, debugger and
 * templates services, so all of them read the same model feature state. Clone copies the provider
 * through the base class constructor.
 */
using ServiceStudio.ServerCommunications.API;

namespace ServiceStudio.ServerCommunications.ServiceCenter
{
	public class ServiceCenterServicesProvider : ServicesProvider
	{
		public ServiceCenterServicesProvider(ServiceCenterCommunications serverCommunications)
		{
            var commonService = new ServerCommonService(serverCommunications);
            ServerCommonService = commonService;
            ApplicationManagementService = new ApplicationManagementService(serverCommunications, commonService);
            DataService = new DataService(serverCommunications);
            DebuggerService = new DebuggerService(serverCommunications, commonService);
            DownloadService = new DownloadService(serverCommunications);
            LicensingService = new LicensingService(serverCommunications);
            PersonalTestAreaService = new PersonalTestAreaService(serverCommunications);
            PublishService = new PublishService(serverCommunications);
            ReferencesService = new ReferencesService(serverCommunications);
            // ServerCommonService here is the property just assigned, which is the same instance
            // as commonService.
            TemplatesService = new TemplatesService(serverCommunications, ServerCommonService);
		}

		public ServiceCenterServicesProvider(ServicesProvider cloneFrom) : base(cloneFrom)
		{
		}

		public override object Clone()
		{
			return new ServiceCenterServicesProvider(this);
		}
	}
}
