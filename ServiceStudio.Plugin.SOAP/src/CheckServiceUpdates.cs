/*
 * Decides whether a consumed SOAP client's stored service definition differs from what its WSDL
 * location serves now. CheckForUpdates reads the stored location and has a caller-supplied
 * function fetch and parse the WSDL. Connection and location failures become
 * CheckServiceUpdatesException, while other fetch failures or import errors count as an update. A
 * clean import goes to CheckMetadataUpdates, which compares the stored metadata string, then the
 * counts of stored schema and import documents, then a metadata set string rebuilt from the
 * client's binary entries.
 */
using BridaNia.Model;
using BridaNia.Model.Logic.Integrations;
using BridaNia.SOAP.Introspection.ServiceModel;
using ServiceStudio.Common;
using ServiceStudio.Plugin.SOAP.Exceptions;
using ServiceStudio.Plugin.SOAP.Parser;
using ServiceStudio.Plugin.SOAP.SOAPDevServiceModel;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Model.Integration;
using System;
using System.Linq;

namespace ServiceStudio.Plugin.SOAP
{
    class CheckServiceUpdates
    {
        /// <summary>
        /// Returns true when the stored documents differ from newImporter. Only binary entries
        /// whose name starts with "WsdlServiceMetadata;" are read. The first one named after the
        /// client name or the truncated original name plus "_wsdl" is taken as the WSDL. The others
        /// are parsed and sorted into imports or schemas, and entries of any other document type
        /// are ignored.
        /// </summary>
        private static bool CheckMetadataUpdates(ICustomClient client, ImportedWSDL newImporter)
        {
            var schemasFromMetadata = new System.Collections.Generic.List<string>();
            var importsFromMetadata = new System.Collections.Generic.List<string>();
            string wsdlFromMetadata = null;
            // Fast path: an identical stored metadata string means nothing changed, so no entries
            // are decoded or parsed.
            if (SOAPClientDescriptor.MetaDataProperty.GetValue(client).Equals(newImporter.Metadata))
            {
                return false;
            }
            System.Collections.Generic.IEnumerable<IBinaryMetadata> metadataBinaries = ((BridaNia.Model.Logic.Integrations.IIntegration)client).Metadata
                .OfType<IBinaryMetadata>()
                .Where(m => m.Name.StartsWith("WsdlServiceMetadata;"));
            string originalNameTruncated = SOAPHelper.GetClientOriginalNameTruncated(client);
            foreach (IBinaryMetadata metadataBinary in metadataBinaries)
            {
                string metadataValue = System.Text.Encoding.UTF8.GetString(metadataBinary.Value);
                // The null check means only the first entry with a matching name is taken as the
                // WSDL; a later match is classified like any other document.
                if (wsdlFromMetadata == null &&
                    (metadataBinary.Name == "WsdlServiceMetadata;" + client.Name + "_wsdl" ||
                    metadataBinary.Name == "WsdlServiceMetadata;" + originalNameTruncated + "_wsdl"))
                {
                    wsdlFromMetadata = metadataValue;
                    continue;
                }
                SOAPHelper.SOAPDocumentType documentType = SOAPHelper.GetXmlDocumentType(SOAPHelper.CreateXmlDocument(metadataValue));
                if (documentType == SOAPHelper.SOAPDocumentType.Import)
                {
                    importsFromMetadata.Add(metadataValue);
                }
                else if (documentType == SOAPHelper.SOAPDocumentType.Schema)
                {
                    schemasFromMetadata.Add(metadataValue);
                }
            }
            // Differing counts already prove a change, for example 2 stored schemas against 3 new
            // ones, so the set string is rebuilt only when both counts agree.
            if (schemasFromMetadata.Count() != newImporter.Schemas.Count() ||
                importsFromMetadata.Count() != newImporter.Imports.Count())
            {
                return true;
            }
            string metadata = WsdlImporter.GetMetadataSetString(wsdlFromMetadata, schemasFromMetadata, importsFromMetadata);
            return !metadata.Equals(newImporter.Metadata);
        }

        /// <summary>
        /// Returns true when the service should be treated as changed. Throws
        /// CheckServiceUpdatesException when no environment is reachable or when the import reports
        /// an invalid WSDL location.
        /// </summary>
        internal static bool CheckForUpdates(ICustomClient client, Func<UriBuilder, ImportedWSDL> fetchWsdlFunction)
        {
            string locationBeforeFetch = SOAPClientDescriptor.WSDLLocationProperty.GetValue(client);
            ImportedWSDL metadataWsdl = null;
            // The UriBuilder is built outside the try, so a stored location its constructor
            // rejects raises that exception to the caller instead of counting as an update.
            UriBuilder uriBuilder = new UriBuilder(locationBeforeFetch);
            try
            {
                metadataWsdl = fetchWsdlFunction(uriBuilder);
            }
            catch (PlatformServerCommunicationException)
            {
                throw new CheckServiceUpdatesException("You must be connected to an environment to check for service updates.");
            }
            catch (Exception)
            {
                return true;
            }
            if (metadataWsdl.HasErrors)
            {
                if (metadataWsdl.Errors.Any(err => err.IsInvalidWsdlLocationError))
                {
                    metadataWsdl.Errors.FirstOrDefault(err => err.IsInvalidWsdlLocationError);
                    throw new CheckServiceUpdatesException("Unable to get the latest updates because we couldn’t get to the definition files.");
                }
                // Import errors other than an invalid location also count as an update, without
                // comparing documents.
                return true;
            }
            return CheckMetadataUpdates(client, metadataWsdl);
        }
    }
}
