/*
 * Converted port type holding its operations, converted when it is built, and the wrapped original
 * port type for internal callers that need the source object.
 */
namespace BridaNia.SOAP.Introspection.WebServices
{
    using System;
    using System.Collections.Generic;

    using SystemPortType = System.Web.Services.Description.PortType;

    public class PortType : NamedItem
    {

        public IEnumerable<Operation> Operations { get; }

        
        internal SystemPortType OriginalPortType { get; }

        internal PortType(Converter converter, SystemPortType portType)
            : base(converter, portType)
        {
            this.OriginalPortType = portType;
            this.Operations = converter.Convert(portType.Operations);
        }
    }
}
