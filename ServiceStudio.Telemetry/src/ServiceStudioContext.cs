/*
 * Public string fields describing the running tool and its session; nothing here sets, checks or
 * links them.
 */
namespace ServiceStudio.Telemetry
{
    public class ServiceStudioContext
    {
        public string ServiceStudioVersion;
        public string InstallerId;
        public string Name;
        public string Branch;
        public string Revision;
        public string SessionId;
        public string ServiceStudioId;
    }
}
