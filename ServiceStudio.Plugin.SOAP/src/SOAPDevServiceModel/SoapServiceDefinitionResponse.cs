/*
 * Deserializes a service-definition response from JSON and fills in whatever parts are missing, so
 * ServiceFiles and its Schemas and Imports lists are non-null once CreateFromJson returns. A
 * missing ServiceFiles gets an empty WSDL string and empty lists. HasErrors is true when Errors
 * has any entry. GetMetadataSetString forwards to ServiceFiles.
 */
using System.Collections.Generic;
using ServiceStudio.Common;
using Newtonsoft.Json;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Plugin.SOAP.SOAPDevServiceModel
{
    public class SoapServiceDefinitionResponse
    {
        public bool HasErrors => !Errors.IsEmpty();

        /// <summary>
        /// Starts as an empty list, so HasErrors is false until errors are present.
        /// </summary>
        public IList<ServiceDefinitionError> Errors { get; private set; } = new List<ServiceDefinitionError>();

        public ServiceFiles ServiceFiles { get; set; }

        public static SoapServiceDefinitionResponse CreateFromJson(string jsonText)
        {
            SoapServiceDefinitionResponse response = (SoapServiceDefinitionResponse)JsonConvert.DeserializeObject(
                jsonText,
                typeof(SoapServiceDefinitionResponse));

            // With no ServiceFiles in the JSON, a fresh one is built whose lists are already
            // empty, so the list checks below are skipped by returning early.
            if (response.ServiceFiles == null)
            {
                response.ServiceFiles = new ServiceFiles
                {
                    WSDL = "",
                    Schemas = new List<DocumentObject>(),
                    Imports = new List<DocumentObject>(),
                };
                return response;
            }
            
            // A ServiceFiles present without a Schemas or Imports list gets an empty one, because
            // ServiceFiles.GetMetadataSetString calls Select on both.
            if (response.ServiceFiles.Schemas == null)
            {
                response.ServiceFiles.Schemas = new List<DocumentObject>();
            }

            if (response.ServiceFiles.Imports == null)
            {
                response.ServiceFiles.Imports = new List<DocumentObject>();
            }

            return response;
        }

        /// <summary>
        /// Depends on ServiceFiles being set, which CreateFromJson guarantees.
        /// </summary>
        public string GetMetadataSetString()
        {
            return this.ServiceFiles.GetMetadataSetString();
        }
    }
}
