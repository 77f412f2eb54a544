/*
 * Base for the Service Center service classes: it holds the shared communications object and
 * exposes its LoginInfo, which is read on each access so subclasses see the current login.
 */
using ServiceStudio.Common;

namespace ServiceStudio.ServerCommunications.ServiceCenter
{
    /// <summary>
    /// Call auto-generated Service Center services to manage application logic.
    /// </summary>
    public class ServiceCenterService
    {
        protected readonly IServiceCenterCommunications ServerCommunications;

        protected ServiceCenterService(IServiceCenterCommunications serverCommunications)
        {
            ServerCommunications = serverCommunications;
        }

        protected IExtendedLoginInfo LoginInfo
        {
            get { return ServerCommunications.LoginInfo; }
        }
    }
}
