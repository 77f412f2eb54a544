/*
 * Holds one error code and message from a service-definition response; the int constructor stores
 * the code as its string form, so 404 becomes "404".
 */
namespace ServiceStudio.Plugin.SOAP.SOAPDevServiceModel
{
    public class ServiceDefinitionError
    {
        public ServiceDefinitionError()
        {
        }

        public ServiceDefinitionError(int code, string message) : this(code.ToString(), message)
        {
        }
            
        public ServiceDefinitionError(string code, string message)
        {
            Code = code;
            Message = message;
        }

        public string Message { get; set; }

        public string Code { get; set; }
    }
}
