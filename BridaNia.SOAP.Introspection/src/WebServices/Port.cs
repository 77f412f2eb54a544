/*
 * Converted service port that keeps its binding reference as a Microsoft.Xml qualified name and
 * converts it to System.Xml the first time Binding is read, then caches the result.
 */
using System.Web.Services.Description;

using SystemPort = System.Web.Services.Description.Port;

namespace BridaNia.SOAP.Introspection.WebServices
{
    using System;
    using System.Xml;

    public class Port : NamedItem
    {
        private System.Xml.XmlQualifiedName binding;

        private Microsoft.Xml.XmlQualifiedName bindingFork;

        public System.Xml.XmlQualifiedName Binding
        {
            get
            {
                // Null only before the first read; after that the cached name is returned.
                if (binding == null)
                {
                    binding = ConvertForkToSystem.ConvertQualifiedName(this.bindingFork);
                }

                return this.binding;
            }
        }

        internal Port(Converter converter, SystemPort port) : base(converter, port)
        {
            this.bindingFork = port.Binding;
        }
    }
}
