/*
 * Converted WSDL import entry that copies location and namespace from the wrapped import and gets
 * its documentation from DocumentableItem.
 */
using System;

using SystemImport = System.Web.Services.Description.Import;

namespace BridaNia.SOAP.Introspection.WebServices
{
    public class Import : DocumentableItem
    {
        public string Location { get; }

        public string Namespace { get; }

        internal Import(Converter converter, SystemImport import)
            : base(converter, import)
        {
            this.Location = import.Location;
            this.Namespace = import.Namespace;
        }
    }
}
