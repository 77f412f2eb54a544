/*
 * Holds one document as a URI plus its text content; the parameterless constructor leaves both
 * properties null.
 */
namespace ServiceStudio.Plugin.SOAP.SOAPDevServiceModel
{
    public class Document
    {
        public Document()
        {
        }

        public Document(string uri, string content)
        {
            URI = uri;
            Content = content;
        }

        public string URI { get; set; }
        public string Content { get; set; }
    }
}
