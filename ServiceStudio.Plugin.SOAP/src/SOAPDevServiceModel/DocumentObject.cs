/*
 * Wraps a single Document, whose Content ServiceFiles reads when it builds metadata.
 */
namespace ServiceStudio.Plugin.SOAP.SOAPDevServiceModel
{
    public class DocumentObject
    {
        public DocumentObject()
        {
        }

        public Document Document { get; set; }
    }
}
