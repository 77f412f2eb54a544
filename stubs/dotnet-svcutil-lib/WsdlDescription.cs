// Stand-in for the System.Web.Services.Description fork of dotnet-svcutil-lib (not served): the WSDL 1.1
// object model members that BridaNia.SOAP.Introspection calls, read from the document's XML with System.Xml.Linq.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Microsoft.Xml.Serialization;
using QName = Microsoft.Xml.XmlQualifiedName;

namespace System.Web.Services.Description
{
    public abstract class DocumentableItem
    {
        public string Documentation { get; set; } = "";

        /// <summary>Extensibility elements (soap:*, http:*, unknown ones as XElement).</summary>
        public Collection<object> Extensions { get; } = new Collection<object>();
    }

    public abstract class NamedItem : DocumentableItem
    {
        public string Name { get; set; } = "";
    }

    /// <summary>
    /// Adding a description to this collection does not set its ServiceDescriptions property, and
    /// the collection has no lookup methods. The framework collection links each added description
    /// back to itself and offers lookups by qualified name, such as GetBinding.
    /// </summary>
    public class ServiceDescriptionCollection : Collection<ServiceDescription> { }
    public class MessageCollection : Collection<Message> { }
    public class MessagePartCollection : Collection<MessagePart> { }
    public class PortTypeCollection : Collection<PortType> { }
    public class OperationCollection : Collection<Operation> { }
    public class BindingCollection : Collection<Binding> { }
    public class OperationBindingCollection : Collection<OperationBinding> { }
    public class FaultBindingCollection : Collection<FaultBinding> { }
    public class ServiceCollection : Collection<Service> { }
    public class PortCollection : Collection<Port> { }
    public class ImportCollection : Collection<Import> { }

    public class OperationMessageCollection : Collection<OperationMessage>
    {
        public OperationInput Input => this.OfType<OperationInput>().FirstOrDefault();
        public OperationOutput Output => this.OfType<OperationOutput>().FirstOrDefault();
    }

    public class ServiceDescription : NamedItem
    {
        public const string Namespace = "http://schemas.xmlsoap.org/wsdl/";

        public string TargetNamespace { get; set; } = "";

        /// <summary>The collection this description belongs to, or null.</summary>
        public ServiceDescriptionCollection ServiceDescriptions { get; internal set; }

        public ImportCollection Imports { get; } = new ImportCollection();
        public Types Types { get; } = new Types();
        public MessageCollection Messages { get; } = new MessageCollection();
        public PortTypeCollection PortTypes { get; } = new PortTypeCollection();
        public BindingCollection Bindings { get; } = new BindingCollection();
        public ServiceCollection Services { get; } = new ServiceCollection();

        /// <summary>The XML the description was read from.</summary>
        internal XElement Source { get; private set; }

        public static ServiceDescription Read(TextReader textReader)
        {
            return Read(textReader, false);
        }

        /// <summary>
        /// Reads a WSDL 1.1 document. Malformed XML, or a root that is not wsdl:definitions, gives an
        /// InvalidOperationException whose inner exception tells why. Validation is not done.
        /// </summary>
        public static ServiceDescription Read(TextReader textReader, bool validate)
        {
            XDocument document;
            try
            {
                document = XDocument.Load(textReader, LoadOptions.SetLineInfo);
            }
            catch (XmlException e)
            {
                throw new InvalidOperationException($"There is an error in XML document ({e.LineNumber}, {e.LinePosition}).", e);
            }
            return Read(document.Root);
        }

        internal static ServiceDescription Read(XElement root)
        {
            if (root == null || root.Name != XName.Get("definitions", Namespace))
            {
                throw new InvalidOperationException("There is an error in XML document.",
                    new InvalidOperationException($"The root element is <{root?.Name.LocalName}> in namespace '{root?.Name.NamespaceName}', not a WSDL 1.1 <definitions>."));
            }
            var description = new ServiceDescription
            {
                Name = (string)root.Attribute("name") ?? "",
                TargetNamespace = (string)root.Attribute("targetNamespace") ?? "",
                Source = root
            };
            WsdlReader.ReadDocumentation(root, description);
            WsdlReader.Read(root, description);
            return description;
        }

        internal void WriteTo(XmlWriter writer)
        {
            Source.WriteTo(writer);
        }
    }

    public class Types : DocumentableItem
    {
        public XmlSchemas Schemas { get; } = new XmlSchemas();
    }

    public class Import : DocumentableItem
    {
        public string Namespace { get; set; } = "";
        public string Location { get; set; } = "";
    }

    public class Message : NamedItem
    {
        public MessagePartCollection Parts { get; } = new MessagePartCollection();
        public ServiceDescription ServiceDescription { get; internal set; }
    }

    public class MessagePart : NamedItem
    {
        public QName Element { get; set; } = QName.Empty;
        public QName Type { get; set; } = QName.Empty;
        public Microsoft.Xml.XmlAttribute[] ExtensibleAttributes { get; set; }
        public Message Message { get; internal set; }
    }

    public class PortType : NamedItem
    {
        public OperationCollection Operations { get; } = new OperationCollection();
        public ServiceDescription ServiceDescription { get; internal set; }
    }

    public class Operation : NamedItem
    {
        public OperationMessageCollection Messages { get; } = new OperationMessageCollection();
        public Collection<OperationFault> Faults { get; } = new Collection<OperationFault>();
        public PortType PortType { get; internal set; }
    }

    public abstract class OperationMessage : NamedItem
    {
        public QName Message { get; set; } = QName.Empty;
    }

    public class OperationInput : OperationMessage { }
    public class OperationOutput : OperationMessage { }
    public class OperationFault : OperationMessage { }

    public class Binding : NamedItem
    {
        public QName Type { get; set; } = QName.Empty;
        public OperationBindingCollection Operations { get; } = new OperationBindingCollection();
        public ServiceDescription ServiceDescription { get; internal set; }
    }

    public class OperationBinding : NamedItem
    {
        public InputBinding Input { get; set; }
        public OutputBinding Output { get; set; }
        public FaultBindingCollection Faults { get; } = new FaultBindingCollection();
    }

    public abstract class MessageBinding : NamedItem { }
    public class InputBinding : MessageBinding { }
    public class OutputBinding : MessageBinding { }
    public class FaultBinding : MessageBinding { }

    public class Service : NamedItem
    {
        public PortCollection Ports { get; } = new PortCollection();
        public ServiceDescription ServiceDescription { get; internal set; }
    }

    public class Port : NamedItem
    {
        public QName Binding { get; set; } = QName.Empty;
        public Service Service { get; internal set; }
    }

    public enum SoapBindingStyle { Default, Document, Rpc }

    public class SoapBinding
    {
        public const string Namespace = "http://schemas.xmlsoap.org/wsdl/soap/";
        public const string HttpTransport = "http://schemas.xmlsoap.org/soap/http";
        public string Transport { get; set; } = "";
        public SoapBindingStyle Style { get; set; } = SoapBindingStyle.Document;
    }

    public class Soap12Binding : SoapBinding
    {
        public new const string Namespace = "http://schemas.xmlsoap.org/wsdl/soap12/";
    }

    public class HttpBinding
    {
        public const string Namespace = "http://schemas.xmlsoap.org/wsdl/http/";
        public string Verb { get; set; } = "";
    }

    public class SoapAddressBinding
    {
        public string Location { get; set; } = "";
    }

    public class Soap12AddressBinding : SoapAddressBinding { }

    public class SoapOperationBinding
    {
        public string SoapAction { get; set; } = "";
        public SoapBindingStyle Style { get; set; }
    }

    public class Soap12OperationBinding : SoapOperationBinding { }

    public class SoapHeaderBinding
    {
        public QName Message { get; set; } = QName.Empty;
        public string Part { get; set; } = "";
    }

    public class Soap12HeaderBinding : SoapHeaderBinding { }

    public class WebReferenceOptions
    {
        public CodeGenerationOptions CodeGenerationOptions { get; set; } = CodeGenerationOptions.GenerateOldAsync;
    }

    /// <summary>Fills a ServiceDescription from its wsdl:definitions element.</summary>
    internal static class WsdlReader
    {
        private static readonly XNamespace Wsdl = ServiceDescription.Namespace;
        private static readonly XNamespace Soap = SoapBinding.Namespace;
        private static readonly XNamespace Soap12 = Soap12Binding.Namespace;
        private static readonly XNamespace Http = HttpBinding.Namespace;
        private static readonly XNamespace Xsd = "http://www.w3.org/2001/XMLSchema";

        internal static void Read(XElement root, ServiceDescription description)
        {
            foreach (XElement element in root.Elements())
            {
                if (element.Name == Wsdl + "import")
                {
                    description.Imports.Add(Documented(element, new Import { Namespace = (string)element.Attribute("namespace") ?? "", Location = (string)element.Attribute("location") ?? "" }));
                }
                else if (element.Name == Wsdl + "types")
                {
                    foreach (XElement schema in element.Elements(Xsd + "schema"))
                    {
                        description.Types.Schemas.Add(ReadSchema(schema));
                    }
                }
                else if (element.Name == Wsdl + "message")
                {
                    var message = Named(element, new Message { ServiceDescription = description });
                    foreach (XElement part in element.Elements(Wsdl + "part"))
                    {
                        message.Parts.Add(Named(part, new MessagePart
                        {
                            Message = message,
                            Element = QNameOf(part, "element"),
                            Type = QNameOf(part, "type"),
                            ExtensibleAttributes = ExtensibleAttributes(part)
                        }));
                    }
                    description.Messages.Add(message);
                }
                else if (element.Name == Wsdl + "portType")
                {
                    var portType = Named(element, new PortType { ServiceDescription = description });
                    foreach (XElement op in element.Elements(Wsdl + "operation"))
                    {
                        var operation = Named(op, new Operation { PortType = portType });
                        foreach (XElement child in op.Elements())
                        {
                            if (child.Name == Wsdl + "input") operation.Messages.Add(Named(child, new OperationInput { Message = QNameOf(child, "message") }));
                            else if (child.Name == Wsdl + "output") operation.Messages.Add(Named(child, new OperationOutput { Message = QNameOf(child, "message") }));
                            else if (child.Name == Wsdl + "fault") operation.Faults.Add(Named(child, new OperationFault { Message = QNameOf(child, "message") }));
                        }
                        portType.Operations.Add(operation);
                    }
                    description.PortTypes.Add(portType);
                }
                else if (element.Name == Wsdl + "binding")
                {
                    var binding = Named(element, new Binding { ServiceDescription = description, Type = QNameOf(element, "type") });
                    foreach (XElement op in element.Elements(Wsdl + "operation"))
                    {
                        var operation = Named(op, new OperationBinding());
                        foreach (XElement child in op.Elements())
                        {
                            if (child.Name == Wsdl + "input") operation.Input = Named(child, new InputBinding());
                            else if (child.Name == Wsdl + "output") operation.Output = Named(child, new OutputBinding());
                            else if (child.Name == Wsdl + "fault") operation.Faults.Add(Named(child, new FaultBinding()));
                        }
                        binding.Operations.Add(operation);
                    }
                    description.Bindings.Add(binding);
                }
                else if (element.Name == Wsdl + "service")
                {
                    var service = Named(element, new Service { ServiceDescription = description });
                    foreach (XElement port in element.Elements(Wsdl + "port"))
                    {
                        service.Ports.Add(Named(port, new Port { Service = service, Binding = QNameOf(port, "binding") }));
                    }
                    description.Services.Add(service);
                }
            }
        }

        internal static void ReadDocumentation(XElement element, DocumentableItem item)
        {
            XElement documentation = element.Element(Wsdl + "documentation");
            item.Documentation = documentation == null ? "" : string.Concat(documentation.Nodes().Select(n => n is XText text ? text.Value : n.ToString()));
        }

        private static T Documented<T>(XElement element, T item) where T : DocumentableItem
        {
            ReadDocumentation(element, item);
            foreach (XElement extension in element.Elements().Where(e => e.Name.Namespace != Wsdl))
            {
                item.Extensions.Add(ReadExtension(extension));
            }
            return item;
        }

        private static T Named<T>(XElement element, T item) where T : NamedItem
        {
            item.Name = (string)element.Attribute("name") ?? "";
            return Documented(element, item);
        }

        private static object ReadExtension(XElement extension)
        {
            XNamespace ns = extension.Name.Namespace;
            string local = extension.Name.LocalName;
            bool soap = ns == Soap, soap12 = ns == Soap12;
            if ((soap || soap12) && local == "binding")
            {
                SoapBinding binding = soap12 ? new Soap12Binding() : new SoapBinding();
                binding.Transport = (string)extension.Attribute("transport") ?? "";
                // A soap:binding or soap12:binding without a style attribute gets
                // SoapBindingStyle.Default here. The framework class keeps its own default of
                // Document in that case.
                binding.Style = Style(extension);
                return binding;
            }
            if ((soap || soap12) && local == "address")
            {
                SoapAddressBinding address = soap12 ? new Soap12AddressBinding() : new SoapAddressBinding();
                address.Location = (string)extension.Attribute("location") ?? "";
                return address;
            }
            if ((soap || soap12) && local == "operation")
            {
                SoapOperationBinding operation = soap12 ? new Soap12OperationBinding() : new SoapOperationBinding();
                operation.SoapAction = (string)extension.Attribute("soapAction") ?? "";
                operation.Style = Style(extension);
                return operation;
            }
            if ((soap || soap12) && local == "header")
            {
                SoapHeaderBinding header = soap12 ? new Soap12HeaderBinding() : new SoapHeaderBinding();
                header.Message = QNameOf(extension, "message");
                header.Part = (string)extension.Attribute("part") ?? "";
                return header;
            }
            if (ns == Http && local == "binding")
            {
                return new HttpBinding { Verb = (string)extension.Attribute("verb") ?? "" };
            }
            // Elements such as soap:body and soap:fault are not matched above, so they stay here
            // as XElement along with any other element not matched. The framework reads soap:body
            // and soap:fault into SoapBodyBinding and SoapFaultBinding, and keeps unrecognized
            // extensions as XmlElement rather than XElement.
            return extension;
        }

        private static SoapBindingStyle Style(XElement extension)
        {
            switch ((string)extension.Attribute("style"))
            {
                case "rpc": return SoapBindingStyle.Rpc;
                case "document": return SoapBindingStyle.Document;
                default: return SoapBindingStyle.Default;
            }
        }

        /// <summary>Resolves a prefixed attribute value (tns:Name) against the element's namespaces.</summary>
        internal static QName QNameOf(XElement element, string attribute)
        {
            string value = (string)element.Attribute(attribute);
            if (string.IsNullOrEmpty(value))
            {
                return QName.Empty;
            }
            int colon = value.IndexOf(':');
            string prefix = colon < 0 ? "" : value.Substring(0, colon);
            XNamespace ns = prefix.Length == 0 ? element.GetDefaultNamespace() : element.GetNamespaceOfPrefix(prefix);
            if (ns == null)
            {
                throw new InvalidOperationException($"The prefix '{prefix}' of '{value}' on <{element.Name.LocalName} name=\"{(string)element.Attribute("name")}\"> is not declared.");
            }
            return new QName(value.Substring(colon + 1), ns.NamespaceName);
        }

        private static Microsoft.Xml.XmlAttribute[] ExtensibleAttributes(XElement element)
        {
            var attributes = element.Attributes().Where(a => !a.IsNamespaceDeclaration && a.Name.Namespace != XNamespace.None).ToList();
            if (attributes.Count == 0)
            {
                return null;
            }
            var document = new Microsoft.Xml.XmlDocument();
            return attributes.Select(a =>
            {
                var attribute = (Microsoft.Xml.XmlAttribute)document.CreateAttribute(element.GetPrefixOfNamespace(a.Name.Namespace), a.Name.LocalName, a.Name.NamespaceName);
                attribute.Value = a.Value;
                return attribute;
            }).ToArray();
        }

        /// <summary>
        /// Reads an inline schema on its own: the namespace declarations in scope on the WSDL are
        /// copied onto it first, so prefixed type names inside it still resolve.
        /// </summary>
        internal static Microsoft.Xml.Schema.XmlSchema ReadSchema(XElement schema)
        {
            var copy = new XElement(schema);
            foreach (XElement ancestor in schema.Ancestors())
            {
                foreach (XAttribute declaration in ancestor.Attributes().Where(a => a.IsNamespaceDeclaration))
                {
                    if (copy.Attribute(declaration.Name) == null)
                    {
                        copy.Add(new XAttribute(declaration));
                    }
                }
            }
            using (System.Xml.XmlReader reader = copy.CreateReader())
            {
                return Microsoft.Xml.Schema.XmlSchema.Read(reader, null);
            }
        }
    }
}
