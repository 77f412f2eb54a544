/*
 * Carries the login, password and WSDL location for a service-definition request.
 */
namespace ServiceStudio.Plugin.SOAP.SOAPDevServiceModel
{
    public class SoapServiceDefinitionRequest
    {
        public SoapServiceDefinitionRequest()
        {
        }
        public string SCLogin;
        public string SCPassword;
        public string WsdlLocation;
    }
}
