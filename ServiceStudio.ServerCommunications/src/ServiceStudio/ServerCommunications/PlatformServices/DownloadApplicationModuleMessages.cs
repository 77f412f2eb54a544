/*
 * Request and response messages of the SOAP call that downloads one module version.
 * WebServicesPlatformServicesCommunicationsProvider.DownloadModuleVersion fills a request body
 * with the login's user and secret, the module name and the major and minor version. It sends the
 * request through a ServiceStudioSoap channel and takes the module file from the response body's
 * byte array. The messages are unwrapped, so each body element appears directly in the SOAP body.
 */
using System.ServiceModel;
using System.Runtime.Serialization;

namespace ServiceStudio.ServerCommunications.PlatformServices
{
    // The messages of ServiceStudioSoap.DownloadApplicationModuleAsync, in the form svcutil gives the others
    // (Versioning's ProxysCustomizations): an unwrapped message holding one body whose members are the operation's
    // parameters. The fields are those the one caller hands on: the user and secret of the login, the module's name
    // and the version asked for.

    [MessageContract(IsWrapped = false)]
    public class DownloadApplicationModuleRequest
    {
        /// <summary>
        /// The body is serialized as the DownloadApplicationModule element in this namespace, which
        /// is the element the service operation reads.
        /// </summary>
        [MessageBodyMember(Name = "DownloadApplicationModule", Namespace = "http://lifetime/ServiceStudio/", Order = 0)]
        public DownloadApplicationModuleRequestBody Body;

        public DownloadApplicationModuleRequest()
        {
        }

        public DownloadApplicationModuleRequest(DownloadApplicationModuleRequestBody Body)
        {
            this.Body = Body;
        }
    }

    [DataContract(Namespace = "http://lifetime/ServiceStudio/")]
    public class DownloadApplicationModuleRequestBody
    {
        /// <summary>
        /// With EmitDefaultValue = false, a null string is left out of the XML. The Order values
        /// fix the element sequence from UserName through MinorVersion.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Order = 0)]
        public string UserName;

        [DataMember(EmitDefaultValue = false, Order = 1)]
        public string Password;

        [DataMember(EmitDefaultValue = false, Order = 2)]
        public string ModuleName;

        /// <summary>
        /// The version numbers do not set EmitDefaultValue = false, so they are always written;
        /// version 0.0 is sent as two zero elements.
        /// </summary>
        [DataMember(Order = 3)]
        public int MajorVersion;

        [DataMember(Order = 4)]
        public int MinorVersion;

        public DownloadApplicationModuleRequestBody()
        {
        }

        public DownloadApplicationModuleRequestBody(string UserName, string Password, string ModuleName, int MajorVersion, int MinorVersion)
        {
            this.UserName = UserName;
            this.Password = Password;
            this.ModuleName = ModuleName;
            this.MajorVersion = MajorVersion;
            this.MinorVersion = MinorVersion;
        }
    }

    [MessageContract(IsWrapped = false)]
    public class DownloadApplicationModuleResponse
    {
        [MessageBodyMember(Name = "DownloadApplicationModuleResponse", Namespace = "http://lifetime/ServiceStudio/", Order = 0)]
        public DownloadApplicationModuleResponseBody Body;

        public DownloadApplicationModuleResponse()
        {
        }

        public DownloadApplicationModuleResponse(DownloadApplicationModuleResponseBody Body)
        {
            this.Body = Body;
        }
    }

    [DataContract(Namespace = "http://lifetime/ServiceStudio/")]
    public class DownloadApplicationModuleResponseBody
    {
        /// <summary>
        /// This stays null when the result element is absent. The caller reads it through Body?.,
        /// so a missing body also yields null.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Order = 0)]
        public byte[] DownloadApplicationModuleResult;

        public DownloadApplicationModuleResponseBody()
        {
        }

        public DownloadApplicationModuleResponseBody(byte[] DownloadApplicationModuleResult)
        {
            this.DownloadApplicationModuleResult = DownloadApplicationModuleResult;
        }
    }
}
