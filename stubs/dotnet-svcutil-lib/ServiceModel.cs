// Stand-in for the System.ServiceModel fork of dotnet-svcutil-lib (not served): the description
// classes, the mex metadata set and the WSDL importer, with only the members that BridaNia.SOAP.Introspection calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using System.Web.Services.Description;
using QName = Microsoft.Xml.XmlQualifiedName;
using WsdlBinding = System.Web.Services.Description.Binding;

namespace System.ServiceModel.Channels
{
    public sealed class MessageVersion
    {
        public static MessageVersion Soap11 { get; } = new MessageVersion("Soap11", "None");
        public static MessageVersion Soap11WSAddressing10 { get; } = new MessageVersion("Soap11", "Addressing10");
        public static MessageVersion Soap11WSAddressingAugust2004 { get; } = new MessageVersion("Soap11", "Addressing200408");
        public static MessageVersion Soap12 { get; } = new MessageVersion("Soap12", "None");
        public static MessageVersion Soap12WSAddressing10 { get; } = new MessageVersion("Soap12", "Addressing10");
        public static MessageVersion Soap12WSAddressingAugust2004 { get; } = new MessageVersion("Soap12", "Addressing200408");

        private readonly string envelope;
        private readonly string addressing;

        private MessageVersion(string envelope, string addressing)
        {
            this.envelope = envelope;
            this.addressing = addressing;
        }

        public override string ToString() => envelope + " " + addressing;
    }

    /// <summary>A SOAP binding imported from a wsdl:binding: its name and message version.</summary>
    public class Binding
    {
        /// <summary>
        /// Concrete and holding only a name, a namespace and a message version. The library's
        /// Binding is abstract, and its importer hands back bindings made from binding elements
        /// such as transport and encoding, none of which this stub has.
        /// </summary>
        public string Name { get; set; }
        public string Namespace { get; set; }
        public MessageVersion MessageVersion { get; }

        public Binding(string name, string ns, MessageVersion messageVersion)
        {
            Name = name;
            Namespace = ns;
            MessageVersion = messageVersion;
        }
    }
}

namespace System.ServiceModel.Description
{
    using System.ServiceModel.Channels;

    public enum MessageDirection { Input, Output }

    public class MessagePartDescription
    {
        public string Name { get; }
        public string Namespace { get; }
        public int Index { get; set; }

        /// <summary>The XML schema type or element the part stands for.</summary>
        public QName XmlType { get; set; } = QName.Empty;

        public MessagePartDescription(string name, string ns)
        {
            Name = name;
            Namespace = ns ?? "";
        }
    }

    public class MessagePartDescriptionCollection : Collection<MessagePartDescription> { }

    public class MessageBodyDescription
    {
        public MessagePartDescriptionCollection Parts { get; } = new MessagePartDescriptionCollection();
        public MessagePartDescription ReturnValue { get; set; }
        public string WrapperName { get; set; }
        public string WrapperNamespace { get; set; }
    }

    public class MessageDescription
    {
        public string Action { get; }
        public MessageDirection Direction { get; }
        public MessageBodyDescription Body { get; } = new MessageBodyDescription();

        public MessageDescription(string action, MessageDirection direction)
        {
            Action = action;
            Direction = direction;
        }
    }

    public class MessageDescriptionCollection : Collection<MessageDescription> { }

    public class OperationDescription
    {
        public string Name { get; }
        public ContractDescription DeclaringContract { get; }
        public MessageDescriptionCollection Messages { get; } = new MessageDescriptionCollection();
        public bool IsOneWay => Messages.Count == 1;

        public OperationDescription(string name, ContractDescription declaringContract)
        {
            Name = name;
            DeclaringContract = declaringContract;
        }
    }

    public class OperationDescriptionCollection : Collection<OperationDescription> { }

    public class ContractDescription
    {
        public string Name { get; set; }
        public string Namespace { get; set; }
        public OperationDescriptionCollection Operations { get; } = new OperationDescriptionCollection();

        public ContractDescription(string name, string ns)
        {
            Name = name;
            Namespace = ns;
        }
    }

    public class ServiceEndpoint
    {
        public string Name { get; set; }
        public ContractDescription Contract { get; }
        public Binding Binding { get; }
        public Uri ListenUri { get; }

        public ServiceEndpoint(ContractDescription contract, Binding binding, Uri listenUri)
        {
            Contract = contract;
            Binding = binding;
            ListenUri = listenUri;
        }
    }

    public class ServiceEndpointCollection : Collection<ServiceEndpoint> { }

    public class MetadataConversionError
    {
        public string Message { get; }
        public bool IsWarning { get; }

        public MetadataConversionError(string message, bool isWarning = false)
        {
            Message = message;
            IsWarning = isWarning;
        }

        public override bool Equals(object obj) => obj is MetadataConversionError other && other.Message == Message && other.IsWarning == IsWarning;
        public override int GetHashCode() => HashCode.Combine(Message, IsWarning);
    }

    /// <summary>One document of a metadata set: a WSDL description or an XML schema.</summary>
    public class MetadataSection
    {
        public const string ServiceDescriptionDialect = "http://schemas.xmlsoap.org/wsdl/";
        public const string XmlSchemaDialect = "http://www.w3.org/2001/XMLSchema";

        public string Dialect { get; set; }
        public string Identifier { get; set; }
        public object Metadata { get; set; }
        public Collection<Microsoft.Xml.XmlAttribute> Attributes { get; } = new Collection<Microsoft.Xml.XmlAttribute>();

        public MetadataSection(string dialect, string identifier, object metadata)
        {
            Dialect = dialect;
            Identifier = identifier;
            Metadata = metadata;
        }

        public static MetadataSection CreateFromServiceDescription(ServiceDescription serviceDescription)
        {
            return new MetadataSection(ServiceDescriptionDialect, serviceDescription.TargetNamespace, serviceDescription);
        }

        public static MetadataSection CreateFromSchema(Microsoft.Xml.Schema.XmlSchema schema)
        {
            return new MetadataSection(XmlSchemaDialect, schema.TargetNamespace, schema);
        }
    }

    /// <summary>
    /// A set of metadata documents. ReadFrom takes a WS-MetadataExchange Metadata document, or a single
    /// WSDL or schema document, which then makes a set of one.
    /// </summary>
    public class MetadataSet
    {
        private const string MexNamespace = "http://schemas.xmlsoap.org/ws/2004/09/mex";

        public Collection<MetadataSection> MetadataSections { get; } = new Collection<MetadataSection>();
        public Collection<Microsoft.Xml.XmlAttribute> Attributes { get; } = new Collection<Microsoft.Xml.XmlAttribute>();

        public MetadataSet() { }

        public MetadataSet(IEnumerable<MetadataSection> sections)
        {
            foreach (MetadataSection section in sections)
            {
                MetadataSections.Add(section);
            }
        }

        public static MetadataSet ReadFrom(Microsoft.Xml.XmlReader reader)
        {
            XElement root;
            try
            {
                root = XDocument.Load(reader.Inner, LoadOptions.SetLineInfo).Root;
            }
            catch (System.Xml.XmlException e)
            {
                throw new InvalidOperationException($"There is an error in XML document ({e.LineNumber}, {e.LinePosition}).", e);
            }
            var set = new MetadataSet();
            // The library reads only a mex Metadata root and throws on any other; here any other
            // root becomes a set of one section.
            if (root.Name == XName.Get("Metadata", MexNamespace))
            {
                foreach (XElement section in root.Elements(XName.Get("MetadataSection", MexNamespace)))
                {
                    // Each section's first child is read as a schema or else as WSDL, and its
                    // Dialect and Identifier attributes are ignored because ReadSection derives
                    // them. The library reads those attributes and also keeps mex
                    // MetadataReference and Location sections, which this stub would try to read
                    // as WSDL.
                    XElement document = section.Elements().FirstOrDefault();
                    if (document != null)
                    {
                        set.MetadataSections.Add(ReadSection(document));
                    }
                }
            }
            else
            {
                set.MetadataSections.Add(ReadSection(root));
            }
            return set;
        }

        private static MetadataSection ReadSection(XElement document)
        {
            if (document.Name == XName.Get("schema", MetadataSection.XmlSchemaDialect))
            {
                return MetadataSection.CreateFromSchema(WsdlReader.ReadSchema(document));
            }
            return MetadataSection.CreateFromServiceDescription(ServiceDescription.Read(document));
        }

        public void WriteTo(Microsoft.Xml.XmlWriter writer)
        {
            System.Xml.XmlWriter xml = writer.Inner;
            xml.WriteStartElement("wsx", "Metadata", MexNamespace);
            foreach (MetadataSection section in MetadataSections)
            {
                xml.WriteStartElement("wsx", "MetadataSection", MexNamespace);
                xml.WriteAttributeString("Dialect", section.Dialect);
                xml.WriteAttributeString("Identifier", section.Identifier);
                switch (section.Metadata)
                {
                    case ServiceDescription description: description.WriteTo(xml); break;
                    case Microsoft.Xml.Schema.XmlSchema schema: schema.Inner.Write(xml); break;
                    default: throw new InvalidOperationException($"A metadata section of dialect '{section.Dialect}' holds no document that can be written.");
                }
                xml.WriteEndElement();
            }
            xml.WriteEndElement();
        }
    }

    public class WsdlImportExtensionCollection : Collection<object>
    {
        /// <summary>Removes the extension of the given type; false when there is none.</summary>
        public bool Remove(Type extensionType)
        {
            object extension = this.FirstOrDefault(e => e.GetType() == extensionType);
            return extension != null && Remove(extension);
        }
    }

    /// <summary>Imports message contracts for the DataContractSerializer (a marker in this stand-in).</summary>
    public class DataContractSerializerMessageContractImporter { }

    /// <summary>Imports message contracts for the XmlSerializer (a marker in this stand-in).</summary>
    public class XmlSerializerMessageContractImporter { }

    public class WrappedOptions
    {
        public bool WrappedFlag { get; set; }
    }

    public class FaultImportOptions
    {
        public bool UseMessageFormat { get; set; }
    }

    public class XmlSerializerImportOptions
    {
        public System.CodeDom.CodeCompileUnit CodeCompileUnit { get; }
        public WebReferenceOptions WebReferenceOptions { get; set; }
        public string ClrNamespace { get; set; }

        public XmlSerializerImportOptions(System.CodeDom.CodeCompileUnit codeCompileUnit)
        {
            CodeCompileUnit = codeCompileUnit;
        }
    }

    /// <summary>
    /// Turns the WSDL documents of a metadata set into contracts (one per portType), bindings (SOAP 1.1
    /// or 1.2, with or without WS-Addressing) and endpoints (one per SOAP port). What cannot be
    /// imported is reported in Errors and skipped.
    /// </summary>
    public class WsdlImporter
    {
        private const string AddressingNamespace = "http://www.w3.org/2006/05/addressing/wsdl";
        private readonly Dictionary<PortType, ContractDescription> contracts = new Dictionary<PortType, ContractDescription>();
        private readonly Dictionary<WsdlBinding, Binding> bindings = new Dictionary<WsdlBinding, Binding>();

        public ServiceDescriptionCollection WsdlDocuments { get; } = new ServiceDescriptionCollection();
        public Microsoft.Xml.Serialization.XmlSchemas XmlSchemas { get; } = new Microsoft.Xml.Serialization.XmlSchemas();
        /// <summary>
        /// Markers only: nothing in this importer reads this collection, so adding or removing an
        /// entry changes no result. The library's import extensions do the serializer, encoding and
        /// transport importing.
        /// </summary>
        public WsdlImportExtensionCollection WsdlImportExtensions { get; } = new WsdlImportExtensionCollection
        {
            new DataContractSerializerMessageContractImporter(),
            new XmlSerializerMessageContractImporter()
        };
        /// <summary>
        /// Never read here, so options placed in it (XmlSerializerImportOptions, WrappedOptions,
        /// FaultImportOptions) change nothing, unlike the library, whose message contract importers
        /// look them up in State.
        /// </summary>
        public Dictionary<object, object> State { get; } = new Dictionary<object, object>();
        public Collection<MetadataConversionError> Errors { get; } = new Collection<MetadataConversionError>();

        public WsdlImporter(MetadataSet metadata)
        {
            foreach (MetadataSection section in metadata.MetadataSections)
            {
                switch (section.Metadata)
                {
                    case ServiceDescription description:
                        description.ServiceDescriptions = WsdlDocuments;
                        WsdlDocuments.Add(description);
                        foreach (Microsoft.Xml.Schema.XmlSchema schema in description.Types.Schemas)
                        {
                            XmlSchemas.Add(schema);
                        }
                        break;
                    case Microsoft.Xml.Schema.XmlSchema schema:
                        XmlSchemas.Add(schema);
                        break;
                }
            }
        }

        private IEnumerable<T> All<T>(Func<ServiceDescription, IEnumerable<T>> items) => WsdlDocuments.SelectMany(items);

        private void AddError(string message, bool isWarning = false)
        {
            var error = new MetadataConversionError(message, isWarning);
            if (!Errors.Contains(error))
            {
                Errors.Add(error);
            }
        }

        public Collection<ContractDescription> ImportAllContracts()
        {
            return new Collection<ContractDescription>(All(d => d.PortTypes).Select(ImportContract).Where(c => c != null).ToList());
        }

        public Collection<Binding> ImportAllBindings()
        {
            return new Collection<Binding>(All(d => d.Bindings).Select(ImportBinding).Where(b => b != null).ToList());
        }

        public ServiceEndpointCollection ImportAllEndpoints()
        {
            return Endpoints(_ => true, true);
        }

        public ServiceEndpointCollection ImportEndpoints(PortType portType)
        {
            return Endpoints(binding => Is(binding.Type, portType.Name, portType.ServiceDescription), false);
        }

        /// <summary>
        /// The SOAP ports whose binding passes the filter. A port whose binding is not found is an
        /// error only when every endpoint is asked for.
        /// </summary>
        private ServiceEndpointCollection Endpoints(Func<WsdlBinding, bool> bindingFilter, bool reportUnknownBindings)
        {
            var endpoints = new ServiceEndpointCollection();
            foreach (Port port in All(d => d.Services).SelectMany(s => s.Ports))
            {
                WsdlBinding wsdlBinding = All(d => d.Bindings).FirstOrDefault(b => Is(port.Binding, b.Name, b.ServiceDescription));
                if (wsdlBinding == null)
                {
                    if (reportUnknownBindings) AddError($"The binding '{port.Binding}' of port '{port.Name}' was not found.");
                    continue;
                }
                if (!bindingFilter(wsdlBinding))
                {
                    continue;
                }
                SoapAddressBinding address = port.Extensions.OfType<SoapAddressBinding>().FirstOrDefault();
                Binding binding = ImportBinding(wsdlBinding);
                PortType portType = All(d => d.PortTypes).FirstOrDefault(p => Is(wsdlBinding.Type, p.Name, p.ServiceDescription));
                if (binding == null || address == null || portType == null)
                {
                    AddError($"The port '{port.Name}' of service '{port.Service.Name}' has no SOAP address, binding or portType that can be imported; it was skipped.", true);
                    continue;
                }
                Uri.TryCreate(address.Location, UriKind.Absolute, out Uri listenUri);
                endpoints.Add(new ServiceEndpoint(ImportContract(portType), binding, listenUri) { Name = port.Name });
            }
            return endpoints;
        }

        private Binding ImportBinding(WsdlBinding wsdlBinding)
        {
            if (bindings.TryGetValue(wsdlBinding, out Binding binding))
            {
                return binding;
            }
            SoapBinding soap = wsdlBinding.Extensions.OfType<SoapBinding>().FirstOrDefault();
            if (soap == null)
            {
                AddError($"The binding '{wsdlBinding.Name}' is not a SOAP binding and was skipped.", true);
                return null;
            }
            // Only the SOAP HTTP transport is accepted; the library's transport importers also
            // take others, such as the TCP transport that WCF services advertise.
            if (soap.Transport != SoapBinding.HttpTransport)
            {
                AddError($"The binding '{wsdlBinding.Name}' uses the transport '{soap.Transport}', which is not supported.");
                return null;
            }
            // Only a UsingAddressing element of the WS-Addressing WSDL namespace among the
            // binding's extensions turns addressing on, and it always gives WS-Addressing 1.0, so
            // the August 2004 versions are never chosen here. The library also reads WS-Policy
            // assertions and can import either addressing version.
            bool addressing = wsdlBinding.Extensions.OfType<XElement>().Any(e => e.Name == XName.Get("UsingAddressing", AddressingNamespace));
            MessageVersion version = soap is Soap12Binding
                ? (addressing ? MessageVersion.Soap12WSAddressing10 : MessageVersion.Soap12)
                : (addressing ? MessageVersion.Soap11WSAddressing10 : MessageVersion.Soap11);
            binding = new Binding(wsdlBinding.Name, wsdlBinding.ServiceDescription.TargetNamespace, version);
            bindings.Add(wsdlBinding, binding);
            return binding;
        }

        /// <summary>
        /// One operation per portType operation, with an input and (unless one-way) an output message
        /// whose body parts come from the wsdl:message parts. In an output message the first part is
        /// the return value. Document-style parts are named after their element, rpc-style ones after
        /// the part, inside a wrapper named after the operation.
        /// </summary>
        public ContractDescription ImportContract(PortType portType)
        {
            if (contracts.TryGetValue(portType, out ContractDescription contract))
            {
                return contract;
            }
            string ns = portType.ServiceDescription.TargetNamespace;
            contract = new ContractDescription(portType.Name, ns);
            WsdlBinding wsdlBinding = All(d => d.Bindings).FirstOrDefault(b => Is(b.Type, portType.Name, portType.ServiceDescription) && b.Extensions.OfType<SoapBinding>().Any());
            foreach (Operation operation in portType.Operations)
            {
                OperationBinding operationBinding = wsdlBinding?.Operations.FirstOrDefault(o => o.Name == operation.Name);
                SoapOperationBinding soapOperation = operationBinding?.Extensions.OfType<SoapOperationBinding>().FirstOrDefault();
                SoapBindingStyle style = soapOperation != null && soapOperation.Style != SoapBindingStyle.Default ? soapOperation.Style
                    : wsdlBinding?.Extensions.OfType<SoapBinding>().First().Style ?? SoapBindingStyle.Document;
                var description = new OperationDescription(operation.Name, contract);
                string defaultAction = ns.TrimEnd('/') + "/" + portType.Name + "/" + operation.Name;
                bool imported = true;
                // Only operation.Messages (input and output) are read, so wsdl:fault entries are
                // dropped; the library's importer turns them into fault descriptions of the
                // operation.
                foreach (OperationMessage operationMessage in operation.Messages)
                {
                    bool isInput = operationMessage is OperationInput;
                    Message message = All(d => d.Messages).FirstOrDefault(m => Is(operationMessage.Message, m.Name, m.ServiceDescription));
                    if (message == null)
                    {
                        AddError($"The message '{operationMessage.Message}' of operation '{operation.Name}' in portType '{portType.Name}' was not found.");
                        imported = false;
                        break;
                    }
                    string action = isInput && !string.IsNullOrEmpty(soapOperation?.SoapAction) ? soapOperation.SoapAction : defaultAction + (isInput ? "" : "Response");
                    var messageDescription = new MessageDescription(action, isInput ? MessageDirection.Input : MessageDirection.Output);
                    // Only rpc-style messages get a wrapper here, so a document-style message
                    // keeps its element parts unwrapped. The library's importer recognises wrapped
                    // document/literal operations (a single element named after the operation) and
                    // sets the wrapper from that element.
                    if (style == SoapBindingStyle.Rpc)
                    {
                        messageDescription.Body.WrapperName = operation.Name + (isInput ? "" : "Response");
                        messageDescription.Body.WrapperNamespace = ns;
                    }
                    foreach (MessagePart part in message.Parts)
                    {
                        bool byElement = !part.Element.IsEmpty;
                        var partDescription = new MessagePartDescription(byElement && style != SoapBindingStyle.Rpc ? part.Element.Name : part.Name, byElement ? part.Element.Namespace : "")
                        {
                            XmlType = byElement ? part.Element : part.Type
                        };
                        if (!isInput && messageDescription.Body.ReturnValue == null)
                        {
                            messageDescription.Body.ReturnValue = partDescription;
                        }
                        else
                        {
                            partDescription.Index = messageDescription.Body.Parts.Count;
                            messageDescription.Body.Parts.Add(partDescription);
                        }
                    }
                    description.Messages.Add(messageDescription);
                }
                if (imported)
                {
                    contract.Operations.Add(description);
                }
            }
            contracts.Add(portType, contract);
            return contract;
        }

        /// <summary>True when the reference names the item of that name in the description's namespace.</summary>
        private static bool Is(QName reference, string name, ServiceDescription owner)
        {
            return reference.Name == name && reference.Namespace == owner.TargetNamespace;
        }
    }
}
