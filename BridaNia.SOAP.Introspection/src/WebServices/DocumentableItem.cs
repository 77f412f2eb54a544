/*
 * Base for converted description items; it keeps the documentation text read from the wrapped item
 * and passes converter and item to ConvertedObject.
 */
namespace BridaNia.SOAP.Introspection.WebServices
{
    using System;

    using SystemDocumentableItem = System.Web.Services.Description.DocumentableItem;

    public class DocumentableItem : ConvertedObject
    {
        public string Documentation { get; }

        internal DocumentableItem(Converter converter, SystemDocumentableItem item)
            : base(converter, item)
        {
            this.Documentation = item.Documentation;
        }
    }
}
