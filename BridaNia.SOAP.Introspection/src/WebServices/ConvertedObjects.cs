/*
 * Wraps objects from the WSDL description library, WCF metadata import and CodeDom in lighter
 * types that expose only what later introspection needs. ServiceDescription.Read and
 * WsdlImporter.Import each create a new Converter and hand it the framework root. Each wrapper
 * constructor passes the converter and the source object to its base, then asks the same converter
 * to convert its nested members, so one call walks the whole object graph. The raw WSDL text
 * travels down that path to Types, which uses it to rebuild schemas on demand. WsdlImporter can
 * also assemble a WS-MetadataExchange document from separate WSDL, schema and import strings.
 */
using BridaNia.RuntimeCommon;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel.Channels;
using System.Text;
using System.Web.Services.Description;
using System.Xml.Serialization;
using Microsoft.Xml.Schema;
using Microsoft.Xml.Serialization;
using ServiceDescription = System.Web.Services.Description.ServiceDescription;
using CodeCompileUnit = System.CodeDom.CodeCompileUnit;


namespace BridaNia.SOAP.Introspection.WebServices {

	/// <summary>
	/// Wraps a WSDL service: its owning description and its ports are both converted through the
	/// caller's converter, and the WSDL text is forwarded so nested Types can rebuild schemas.
	/// </summary>
	public class Service : NamedItem {
		public ServiceDescription ServiceDescription { get; }
		public IEnumerable<Port> Ports { get; }

		internal Service(Converter converter, System.Web.Services.Description.Service service, string wsdl) : base(converter, service) {
			ServiceDescription = converter.Convert(service.ServiceDescription, wsdl);
			Ports = converter.Convert(service.Ports);
		}
	}

	/// <summary>
	/// Mirrors one WSDL document; the constructor pulls each child collection through the shared
	/// converter and passes the WSDL text only to the members whose conversion takes it.
	/// </summary>
	public class ServiceDescription : NamedItem {
		public IEnumerable<ServiceDescription> ServiceDescriptions { get; }
		public MessageCollection Messages { get; }
		public IEnumerable<Binding> Bindings { get; }
		public IEnumerable<PortType> PortTypes { get; }
		public Types Types { get; }
		public IEnumerable<Service> Services { get; }
		public IEnumerable<Import> Imports { get; }

		internal ServiceDescription(Converter converter, System.Web.Services.Description.ServiceDescription serviceDesc, string wsdl) : base(converter, serviceDesc) {
			ServiceDescriptions = converter.Convert(serviceDesc.ServiceDescriptions, wsdl);
			// Uses ConvertToCollection rather than Convert, so Messages is a MessageCollection and
			// not a plain sequence like the other members.
			Messages = converter.ConvertToCollection(serviceDesc.Messages);
			Bindings = converter.Convert(serviceDesc.Bindings);
			PortTypes = converter.Convert(serviceDesc.PortTypes);
			Types = converter.Convert(serviceDesc.Types, wsdl);
			Services = converter.Convert(serviceDesc.Services, wsdl);
			Imports = converter.Convert(serviceDesc.Imports);
		}

		/// <summary>
		/// Parses with the framework reader and converts the result with a fresh converter, so
		/// wrappers from two Read calls never share a converter.
		/// </summary>
		public static ServiceDescription Read(TextReader reader, string wsdl) {
			Converter converter = new Converter();

			return converter.Convert(System.Web.Services.Description.ServiceDescription.Read(reader), wsdl);
		}

		/// <summary>
		/// Same as the two-argument overload, but forwards the validate flag to the framework
		/// reader.
		/// </summary>
		public static ServiceDescription Read(TextReader reader, bool validate, string wsdl) {
			Converter converter = new Converter();

			return converter.Convert(System.Web.Services.Description.ServiceDescription.Read(reader, validate), wsdl);
		}
	}

	/// <summary>
	/// Keeps a schema converter built from the WSDL text and turns the schemas into
	/// System.Xml.Serialization form only when Schemas is first read.
	/// </summary>
	public class Types : ConvertedObject {
		private System.Xml.Serialization.XmlSchemas schemas;
		private Microsoft.Xml.Serialization.XmlSchemas schemasFork;
		private ConvertForkToSystem convertForkToSystem;
		public System.Xml.Serialization.XmlSchemas Schemas{
			get {
				// Converting the schemas on every access is expensive, so the XmlSchemas are cached
				if (schemas == null) {
					// The call takes no arguments, so its input is only the WSDL text given to the
					// constructor; if it returns null, the conversion runs again on the next
					// access.
					schemas = convertForkToSystem.ConvertXmlSchemasToSystem();
				}
				return schemas;
			}
		}

		internal Types(Converter converter, System.Web.Services.Description.Types types, string wsdl) : base(converter, types) {
			schemasFork = types.Schemas;
			convertForkToSystem = new ConvertForkToSystem(wsdl);
		}
	}

	public enum ParameterStyle {
		Default,
		Bare,
		Wrapped
	}
}

namespace BridaNia.SOAP.Introspection.ServiceModel {

	public enum MessageDirection {
		Input,
		Output
	}

	/// <summary>
	/// Copies the text and the warning flag of one WCF import error; WsdlImporter.Errors yields
	/// these.
	/// </summary>
	public class MetadataConversionError : ConvertedObject {
		public string Message { get; }
		public bool IsWarning { get; }

		internal MetadataConversionError(Converter converter, System.ServiceModel.Description.MetadataConversionError error) : base(converter, error) {
			Message = error.Message;
			IsWarning = error.IsWarning;
		}
	}

	/// <summary>
	/// Carries nothing beyond the base wrapper.
	/// </summary>
	public class MessagePartDescription : ConvertedObject {
		internal MessagePartDescription(Converter converter, System.ServiceModel.Description.MessagePartDescription part) : base(converter, part) {
		}
	}

	public class MessageBodyDescription : ConvertedObject {
		public IEnumerable<MessagePartDescription> Parts { get; }
		public MessagePartDescription ReturnValue { get; }

		internal MessageBodyDescription(Converter converter, System.ServiceModel.Description.MessageBodyDescription body) : base(converter, body) {
			Parts = converter.Convert(body.Parts);
			ReturnValue = converter.Convert(body.ReturnValue);
		}
	}

	public class MessageDescription : ConvertedObject {
		public MessageDirection Direction { get; }
		public MessageBodyDescription Body { get; }

		internal MessageDescription(Converter converter, System.ServiceModel.Description.MessageDescription message) : base(converter, message) {
			Direction = converter.Convert(message.Direction);
			Body = converter.Convert(message.Body);
		}
	}

	public class OperationDescription : ConvertedObject {
		public string Name { get; }
		public IEnumerable<MessageDescription> Messages { get; }
		internal OperationDescription(Converter converter, System.ServiceModel.Description.OperationDescription operation) : base(converter, operation) {
			Name = operation.Name;
			Messages = converter.Convert(operation.Messages);
		}
	}

	public class ContractDescription : ConvertedObject {
		public string Name { get; }
		public IEnumerable<OperationDescription> Operations { get; }

		internal ContractDescription(Converter converter, System.ServiceModel.Description.ContractDescription contractDesc) : base(converter, contractDesc) {
			Name = contractDesc.Name;
			Operations = converter.Convert(contractDesc.Operations);
		}
	}

	/// <summary>
	/// Wraps a WCF channel binding; this is a different type from the WSDL binding that
	/// WsdlImporter walks in its constructor.
	/// </summary>
	public class Binding : ConvertedObject {
		public string Name { get; }
		public MessageVersion MessageVersion { get; }
		internal Binding(Converter converter, System.ServiceModel.Channels.Binding binding) : base(converter, binding) {
			Name = binding.Name;
			MessageVersion = converter.Convert(binding.MessageVersion);
		}
	}

	public class ServiceEndpoint : ConvertedObject {
		public string Name { get; }
		public Binding Binding { get; }
		public ContractDescription Contract { get; }
		public Uri ListenUri { get; }
		internal ServiceEndpoint(Converter converter, System.ServiceModel.Description.ServiceEndpoint endpoint) : base(converter, endpoint) {
			Name = endpoint.Name;
			Binding = converter.Convert(endpoint.Binding);
			Contract = converter.Convert(endpoint.Contract);
			ListenUri = endpoint.ListenUri;
		}
	}

	/// <summary>
	/// The static properties hold shared wrappers for the framework's well-known message versions.
	/// </summary>
	public class MessageVersion : ConvertedObject {
		public static MessageVersion Soap11 { get; private set; }
		public static MessageVersion Soap11WSAddressing10 { get; private set; }
		public static MessageVersion Soap11WSAddressingAugust2004 { get; private set; }
		public static MessageVersion Soap12 { get; private set; }
		public static MessageVersion Soap12WSAddressing10 { get; private set; }
		public static MessageVersion Soap12WSAddressingAugust2004 { get; private set; }

		/// <summary>
		/// The static properties stay null until this runs, so it must be called with a converter
		/// before they are read.
		/// </summary>
		internal static void StaticInitialize(Converter converter) {
			Soap11 = converter.Convert(System.ServiceModel.Channels.MessageVersion.Soap11);
			Soap11WSAddressing10 = converter.Convert(System.ServiceModel.Channels.MessageVersion.Soap11WSAddressing10);
			Soap12 = converter.Convert(System.ServiceModel.Channels.MessageVersion.Soap12);
			Soap12WSAddressing10 = converter.Convert(System.ServiceModel.Channels.MessageVersion.Soap12WSAddressing10);
		}

		internal MessageVersion(Converter converter, System.ServiceModel.Channels.MessageVersion messageVersion) : base(converter, messageVersion) {
			// no-op
		}
	}

	/// <summary>
	/// Keeps both the converter and the raw WCF importer, so the later ImportEndpoints,
	/// ImportContract and Errors calls convert fresh importer results through the same converter
	/// that built WsdlDocuments.
	/// </summary>
	public class WsdlImporter : ConvertedObject {
		private readonly Converter converter;
		private readonly System.ServiceModel.Description.WsdlImporter importer;

		public IEnumerable<WebServices.ServiceDescription> WsdlDocuments { get; }

		internal WsdlImporter(Converter converter, System.ServiceModel.Description.WsdlImporter importer, string wsdl) : base(converter, importer) {
			this.converter = converter;
			this.importer = importer;
			WsdlDocuments = converter.Convert(importer.WsdlDocuments, wsdl);
			// Workaround for http bindings in WCF. Remove http bindings from any service description.
			foreach (WebServices.Binding binding in WsdlDocuments.SelectMany(r => r.Bindings.Where(b => b.HasHttpBinding))) {
				// The removal acts on the framework description that owns the original binding,
				// found through OriginalBinding rather than through the wrapper.
				System.Web.Services.Description.Binding originalBinding = binding.OriginalBinding;
				originalBinding.ServiceDescription.Bindings.Remove(originalBinding);
			}
		}

		/// <summary>
		/// The metadata string must be a WS-MetadataExchange document; it is read with the
		/// Microsoft.Xml reader, and a fresh converter converts the resulting importer together
		/// with the WSDL text.
		/// </summary>
		public static WsdlImporter Import(string metadata, string wsdl) {
			using (StringReader stringReader = new StringReader(metadata))
			using (var reader = Microsoft.Xml.XmlReader.Create(stringReader)) {
				System.ServiceModel.Description.MetadataSet metadataSet = System.ServiceModel.Description.MetadataSet.ReadFrom(reader);
				Converter converter = new Converter();
				System.ServiceModel.Description.WsdlImporter import = new System.ServiceModel.Description.WsdlImporter(metadataSet);
				return converter.Convert(import, wsdl);
			}
		}

		/// <summary>
		/// Passes the framework port type behind the wrapper to the WCF importer, then wraps each
		/// endpoint it returns.
		/// </summary>
		public IEnumerable<ServiceEndpoint> ImportEndpoints(WebServices.PortType portType) {
			return converter.Convert(importer.ImportEndpoints(portType.OriginalPortType));
		}

		/// <summary>
		/// Converted anew on each read, so it reflects errors the importer has gathered up to that
		/// moment, including any from ImportEndpoints or ImportContract.
		/// </summary>
		public IEnumerable<MetadataConversionError> Errors => converter.Convert(importer.Errors);

		public ContractDescription ImportContract(WebServices.PortType portType) {
			return converter.Convert(importer.ImportContract(portType.OriginalPortType));
		}

		/// <summary>
		/// Skipping comments and whitespace matters for the top-level node searches below. For
		/// "&lt;?xml?&gt;&lt;!--c--&gt;&lt;definitions/&gt;", keeping the comment would leave two
		/// nodes that pass a filter such as "name lacks xml", and SingleOrDefault would then throw.
		/// </summary>
		private static System.Xml.XmlReader GetReaderThatIgnoresComments(string content) {
			var settings = new System.Xml.XmlReaderSettings
			{
				DtdProcessing = System.Xml.DtdProcessing.Ignore,
				IgnoreComments = true,
				IgnoreWhitespace = true
			};

			return System.Xml.XmlReader.Create(new StringReader(content), settings);
		}

		/// <summary>
		/// Builds one wsx:MetadataSection element in the metadata document. It copies the section's
		/// Dialect, Identifier and extra attributes, then imports the content's single top-level
		/// node that is not the XML declaration.
		/// </summary>
		private static System.Xml.XmlElement CreateNewMetadataSection(System.Xml.XmlDocument metadataDocument, System.ServiceModel.Description.MetadataSection section, string content) {
		
			var mexNamespace = "http://schemas.xmlsoap.org/ws/2004/09/mex";

			System.Xml.XmlElement newSectionElement = metadataDocument.CreateElement("wsx", "MetadataSection", mexNamespace);
			newSectionElement.SetAttribute("xmlns", "");
			newSectionElement.SetAttribute("Dialect", section.Dialect);
			newSectionElement.SetAttribute("Identifier", section.Identifier);
			foreach (Microsoft.Xml.XmlAttribute attribute in section.Attributes) {
				newSectionElement.SetAttribute(attribute.Name, attribute.Value);
			}

			System.Xml.XmlDocument subDocument = new System.Xml.XmlDocument();
			subDocument.Load(GetReaderThatIgnoresComments(content));
			// The declaration node is named "xml", so this filter leaves the root element;
			// ImportNode with true copies it deeply into the metadata document.
			newSectionElement.AppendChild(metadataDocument.ImportNode(subDocument.ChildNodes.OfType<System.Xml.XmlNode>().SingleOrDefault(s => !s.Name.Contains("xml")), true));

			return newSectionElement;
		}

		/// <summary>
		/// Fallback that builds the Metadata XML by hand. It takes Dialect and Identifier from
		/// metadataSet, but reads content from the original strings. It depends on sections being
		/// ordered WSDL, then schemas, then imports, the order GetMetadataSetString adds them; with
		/// one WSDL, two schemas and one import, indexes 0, 1-2 and 3 pair up.
		/// </summary>
		private static string CreateMetadataStringFromSections(System.ServiceModel.Description.MetadataSet metadataSet, string wsdlString, IEnumerable<string> schemas, IEnumerable<string> imports) {
			var sections = metadataSet.MetadataSections.ToList();
			var metadataDocument = new System.Xml.XmlDocument();
			var definitionsDocument = new System.Xml.XmlDocument();
			var count = 0;

			metadataDocument.CreateXmlDeclaration("1.0", "utf-16", null);
			System.Xml.XmlElement metadataElement = metadataDocument.CreateElement("Metadata");
			metadataElement.SetAttribute("xmlns:xsd", "http://www.w3.org/2001/XMLSchema");
			metadataElement.SetAttribute("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");
			metadataElement.SetAttribute("xmlns:wsx", "http://schemas.xmlsoap.org/ws/2004/09/mex");
			metadataElement.SetAttribute("xmlns", "http://schemas.xmlsoap.org/ws/2004/09/mex");

			foreach (Microsoft.Xml.XmlAttribute attribute in metadataSet.Attributes) {
				metadataElement.SetAttribute(attribute.Name, attribute.Value);
			}

			definitionsDocument.Load(GetReaderThatIgnoresComments(wsdlString));
			// Matching on "definitions" inside the name also accepts a prefixed root such as
			// wsdl:definitions.
			metadataElement.AppendChild(CreateNewMetadataSection(metadataDocument, sections[count++], definitionsDocument.ChildNodes.OfType<System.Xml.XmlNode>().SingleOrDefault(s => s.Name.Contains("definitions")).OuterXml));


			foreach (var schema in schemas) {
				var schemaDocument = new System.Xml.XmlDocument();
				schemaDocument.Load(GetReaderThatIgnoresComments(schema));
				// Matching on "schema" inside the name accepts prefixed roots such as xs:schema or
				// xsd:schema.
				var outerXml = schemaDocument.ChildNodes.OfType<System.Xml.XmlNode>().SingleOrDefault(s => s.Name.Contains("schema")).OuterXml;
				metadataElement.AppendChild(CreateNewMetadataSection(metadataDocument, sections[count++], outerXml));
			}

			foreach (var document in imports) {
				var importsDocument = new System.Xml.XmlDocument();
				importsDocument.Load(GetReaderThatIgnoresComments(document));
				// "definition" is a substring of "definitions", so both unprefixed and prefixed
				// WSDL roots match.
				var outerXml = importsDocument.ChildNodes.OfType<System.Xml.XmlNode>().SingleOrDefault(s => s.Name.Contains("definition")).OuterXml;
				metadataElement.AppendChild(CreateNewMetadataSection(metadataDocument, sections[count++], outerXml));
			}

			metadataDocument.AppendChild(metadataDocument.ImportNode(metadataElement, true));
			return metadataDocument.OuterXml;
		}

		/// <summary>
		/// Turns the WSDL, each schema and each import into a MetadataSection, in that order, and
		/// serialises the set with the Microsoft.Xml writer. If that throws, the hand-built
		/// fallback produces the string instead.
		/// </summary>
		public static string GetMetadataSetString(string wsdlString, IEnumerable<string> schemas, IEnumerable<string> imports) {
			var metadataSections = new List<System.ServiceModel.Description.MetadataSection>();

			using(StringReader strreader = new StringReader(wsdlString)){
				System.ServiceModel.Description.MetadataSection ws = null;
				// The alias makes this the framework ServiceDescription reader; false reads the
				// document without schema validation.
				ws = System.ServiceModel.Description.MetadataSection.CreateFromServiceDescription(ServiceDescription.Read(strreader, false));
				metadataSections.Add(ws);
			}

			foreach (var schemaString in schemas) {
				using (var stringReader = new StringReader(schemaString)) {
					// XmlSchema here resolves to the Microsoft.Xml.Schema type, and the schema is
					// read with no validation callback.
					System.ServiceModel.Description.MetadataSection metadataSection = System.ServiceModel.Description.MetadataSection.CreateFromSchema(XmlSchema.Read(stringReader, null));
					metadataSections.Add(metadataSection);
				}
			}

			foreach (var importString in imports) {
				using (var stringReader = new StringReader(importString)) {
					System.ServiceModel.Description.MetadataSection metadataSection = System.ServiceModel.Description.MetadataSection.CreateFromServiceDescription(ServiceDescription.Read(stringReader, false));
					metadataSections.Add(metadataSection);
				}
			}
			var returnString = string.Empty;
			var metadataSet = new System.ServiceModel.Description.MetadataSet(metadataSections);

			try {
				using (var stringWriter = new StringWriter()) {
					using (var xmlWriter = Microsoft.Xml.XmlWriter.Create(stringWriter)) {
						metadataSet.WriteTo(xmlWriter);
					}

					returnString = stringWriter.ToString();
				}
			} catch (Exception) {
				returnString = CreateMetadataStringFromSections(metadataSet, wsdlString, schemas, imports);
			}
			return returnString;
		}

		/// <summary>
		/// Imports the contract for the port type, builds a compile unit from its name and the
		/// metadata string, generates source text and compiles it. The method returns nothing, so
		/// callers see only what CompileCode does, including any exception.
		/// </summary>
		public void CreateAndCompileProxyCode(WebServices.PortType portType, string metadata) {
			CodeCompileUnit CompileUnit = CodeCompilerUnitUtils.GetCodeCompileUnit(importer.ImportContract(portType.OriginalPortType).Name, metadata);
			var code = CodeCompilerUnitUtils.GetCode(CompileUnit);
			CodeCompilerUnitUtils.CompileCode(code);
		}
	}
}

namespace BridaNia.SOAP.Introspection.CodeDom {

	/// <summary>
	/// ValueAsString holds the expression's text form, and ToString returns it unchanged.
	/// </summary>
	public abstract class CodeExpression : ConvertedObject {
		public string ValueAsString { get; protected set; }

		protected CodeExpression() {
		}

		public override string ToString() {
			return ValueAsString;
		}
	}

	/// <summary>
	/// Stores the given string as the text form without parsing or quoting it.
	/// </summary>
	public class CodePrimitiveExpression : CodeExpression {
		public CodePrimitiveExpression(string value) {
			ValueAsString = value;
		}
	}
	
	public enum FieldDirection {
		In,
		Out,
		Ref,
		// Used by ServiceStudio.Framework and missing here; numbers past those in use.
		InOut = 3,
	}
	
	/// <summary>
	/// ValueAsString is copied from the expression once, here, so a null value throws at
	/// construction, and later changes to the expression's text are not seen.
	/// </summary>
	public class CodeAttributeArgument : ConvertedObject {
		public string Name { get; }
		public CodeExpression Value { get; }
		public string ValueAsString { get; }
		public CodeAttributeArgument (string name, CodeExpression value ) {
			Name = name;
			Value = value;
			ValueAsString = value.ValueAsString;
		}
	}

	public class CodeAttributeDeclaration : ConvertedObject {
		public string Name { get; }
		public string OriginalName { get; }
		public CodeTypeReference AttributeType { get; }
		public CodeAttributeArgumentCollection Arguments { get; }
		/// <summary>
		/// Starts with an empty argument list; GetAttributes matches Name against a type's full
		/// name, so Name needs the namespace-qualified form.
		/// </summary>
		public CodeAttributeDeclaration(string name) {
			Name = name;
			Arguments = new CodeAttributeArgumentCollection();
		}

		public string GetArgumentValue(string argName) {
			// Returns the text of the first argument whose name matches exactly, or null when none
			// does.
			return Arguments.FirstOrDefault(a => a.Name == argName)?.ValueAsString;
		}

		public string GetArgumentValue(int argIndex) {
			// The index counts only arguments whose name StringUtils.IsEmpty treats as empty. With
			// unnamed A, named B and unnamed C, index 1 returns C's text; an index past the end
			// returns null.
			return Arguments.Where(a => StringUtils.IsEmpty(a.Name)).ElementAtOrDefault(argIndex)?.ValueAsString;
		}
	}

	public class CodeAttributeDeclarationCollection : ConvertedObject, IEnumerable<CodeAttributeDeclaration>  {
		private readonly List<CodeAttributeDeclaration> attributes;
		public string DefaultValue { get; }
		public CodeAttributeDeclaration WebServiceBindingAttribute { get; }

		public CodeAttributeDeclarationCollection(IEnumerable<CodeAttributeDeclaration> attributes = null) {
			// Copies the input into a private list, so later changes to the caller's sequence are
			// not seen; null gives an empty list.
			this.attributes = attributes?.ToList() ?? new List<CodeAttributeDeclaration>();
		}

		public void Add(CodeAttributeDeclaration attr) {
			attributes.Add(attr);
		}

		public IEnumerable<CodeAttributeDeclaration> GetAttributes(Type attrType) {
			// Exact, case-sensitive match on FullName: typeof(System.ObsoleteAttribute) matches
			// "System.ObsoleteAttribute" but not "Obsolete".
			return attributes.Where(a => a.Name == attrType.FullName);
		}

		public CodeAttributeDeclaration GetAttribute(Type attrType) {
			// Returns null when no attribute of that type is present.
			return GetAttributes(attrType).FirstOrDefault();
		}

		public IEnumerator<CodeAttributeDeclaration> GetEnumerator() {
			return attributes.GetEnumerator();	
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return attributes.GetEnumerator();
		}
	}

	public class CodeAttributeArgumentCollection : ConvertedObject, IEnumerable<CodeAttributeArgument> {
		private readonly List<CodeAttributeArgument> arguments;

		public CodeAttributeArgumentCollection(IEnumerable<CodeAttributeArgument> args = null){
			// Copies the arguments like the attribute collection does; null gives an empty list.
			arguments = args?.ToList() ?? new List<CodeAttributeArgument>();
		}

		public void Add(CodeAttributeArgument argument) {
			arguments.Add(argument);
		}

		public IEnumerator<CodeAttributeArgument> GetEnumerator() {
			return arguments.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return arguments.GetEnumerator();
		}
	}

	/// <summary>
	/// As a CodeTypeMember, it also has Name, OriginalName, CustomAttributes and IsIgnored.
	/// </summary>
	public class CodeTypeDeclaration : CodeTypeMember {
		public string Namespace { get; }
		public bool IsEnum { get; }
		public bool IsAnonymousType { get; }
		public IEnumerable<CodeTypeMember> Members { get; }
		public IEnumerable<CodeMemberMethod> WebMethods { get; }
		public IEnumerable<CodeTypeReference> BaseTypes { get; }
		public bool IsServiceClass { get; }
	}

	public class CodeNamespace : ConvertedObject {
		public IEnumerable<CodeTypeDeclaration> Types { get; }
	}

	public class CodeMemberField : CodeTypeMember {
		public CodeTypeReference Type { get; }
	}

	public class CodeMemberMethod : CodeTypeMember {
		public IEnumerable<CodeParameterDeclarationExpression> Parameters { get; }
		public CodeTypeReference ReturnType { get; }
		public string ReturnParameterOriginalName { get; }
		public CodeAttributeDeclarationCollection ReturnTypeCustomAttributes { get; }
		public WebServices.ParameterStyle ParameterStyle { get; }
	}

	public class CodeTypeOfExpression : CodeExpression {
		public CodeTypeReference Type { get; }
	}

	/// <summary>
	/// ArrayElementType and TypeArguments are themselves type references, so nested array and
	/// generic types form a tree of these.
	/// </summary>
	public class CodeTypeReference : ConvertedObject {
		public string BaseType { get; }
		public CodeTypeReference ArrayElementType { get; }
		public IEnumerable<CodeTypeReference> TypeArguments { get; }
	}

	public abstract class CodeTypeMember : ConvertedObject {
		public string Name { get; }
		public string OriginalName { get; }
		public CodeAttributeDeclarationCollection CustomAttributes { get; }
		public bool IsIgnored { get; }
	}
	
	public class CodeParameterDeclarationExpression : ConvertedObject {
		public string Name { get; }
		public string OriginalName { get; }
		public CodeTypeReference Type { get; }
		public bool IsIgnored { get; }
		/// <summary>
		/// Uses the local FieldDirection, whose InOut member has its own value, 3.
		/// </summary>
		public FieldDirection Direction { get; }
		public CodeAttributeDeclarationCollection CustomAttributes { get; }
	}
}
