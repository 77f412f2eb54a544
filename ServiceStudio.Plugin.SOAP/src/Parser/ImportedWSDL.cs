/*
 * Reads a WSDL file from disk, parses it, and then follows every wsdl:import it contains,
 * recursively, to gather the imported documents and the embedded schemas. Problems with fetching
 * or parsing an import become numbered ServiceDefinitionError entries, as long as the exception
 * type is one that is caught, so the import goes on. A main file that cannot be read is different
 * and throws InvalidWsdlLocationException. ImportDependencies calls itself for each newly loaded
 * import, and every level shares one imports dictionary, one schemas dictionary and one error
 * list. The collected texts, keyed by absolute URI, are bundled with the main WSDL into a
 * ServiceFiles object and passed with the errors to ImportServiceFilesAndErrors.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security;
using System.Web;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BridaNia.Communication.Rest;
using BridaNia.Communication.Rest.Exceptions;
using BridaNia.SOAP.Introspection;
using BridaNia.SOAP.Introspection.ServiceModel;
using BridaNia.SOAP.Introspection.WebServices;
using ServiceStudio.Common;
using ServiceStudio.Plugin.SOAP.Exceptions;
using ServiceStudio.Plugin.SOAP.Features;
using ServiceStudio.Plugin.SOAP.SOAPDevServiceModel;
using ServiceStudio.PluginAPI.Model.Integration;
using StringUtils = BridaNia.RuntimeCommon.StringUtils;

#endregion Usings

namespace ServiceStudio.Plugin.SOAP.Parser {
	using ServiceStudio.IntegrationPlugins.Utils;

	public partial class ImportedWSDL {
		internal const string NoPortTypesAvailableMessage = "No portType elements were found in the WSDL definition. Make sure you are using the correct WSDL.";
		internal const string NoBindingsImportedDueToPortTypeErrorsMessage = "Cannot consume the defined SOAP bindings:";
		internal const string PortTypeUndefinedForBindingMessage = "No portType elements defined for binding '{0}'.";
		internal const string BindingPortTypeNotFoundMessage = "The portType element '{0}' used in binding '{1}' was not found.";
		internal const string UnsupportedByWCFMessage = "SOAP Web Service unsupported by WCF. Consider sharing the following error details with the service provider to check the service compatibility with WCF.";
		private IDictionary<Feature.FeatureType, Feature.FeatureCompatibility> featuresCompatibilityMapping;
		public const string Entities = "Entities";
		/// <summary>
		/// SOAP 1.1 encoding namespace, followed by the SOAP 1.2 one and an older SOAP 1.2 draft
		/// namespace, so encoded content can be recognised under any of the three.
		/// </summary>
		internal const string EncodingNamespace = "http://schemas.xmlsoap.org/soap/encoding/";
		internal const string Encoding12Namespace = "http://www.w3.org/2003/05/soap-encoding";
		internal const string Encoding12oldNamespace = "http://www.w3.org/2002/12/soap-encoding";
		/// <summary>
		/// SOAP 1.1 names its encoded array base type "Array" and SOAP 1.2 uses "array", while
		/// arrayType and arraySize are the encoding attributes that carry the item type and the
		/// dimensions.
		/// </summary>
		internal const string SoapArrayBaseTypeSoap11 = "Array";
		internal const string SoapArrayBaseTypeSoap12 = "array";
		internal const string SoapArrayItem = "arrayType";
		internal const string SoapArraySize = "arraySize";
		private const string StaticEntityAttributeName = "Value";
		private const string StaticEntityAttributeOrder = "Order";
		private const string StaticEntityForEnumsPrefix = "Enum_";
		private const string StaticEntityForChoicesPrefix = "Choice_";
		private const string ChoiceStructureSuffix = "Choice";
		private const string WildcardAnyAttributeName = "Any";
		private const int DefaultTextLength = 50;
		private const string Unbounded = "unbounded";
		private const string StaticEntityForPolymorphismPrefix = "Type_";
		private const string PolymorphicStructureSuffix = "Type";
		private const string PolymorphicOriginalTypeEntityAttributeName = "OriginalType";
		private const int DescriptionMaxSize = 2000;
		public bool IsRefresh;
		private int NumberOfSelectedMethods;
		private int NumberOfSupportedMethods;
		private int NumberOfNillAttributes;
		private int NumberOfDefaultValuesAttributes;

		public string WSDLLocation { get; set; }

		public string WSDLString { get; private set; }

		public string Metadata { get; private set; }

		public ICollection<Document> Imports { get; private set; }

		public ICollection<Document> Schemas { get; private set; }

		public ICollection<Error> Errors { get; } = new Collection<Error>();

		public ICollection<ServiceEndpoint> Endpoints { get; private set; }

		public ICollection<BridaNia.SOAP.Introspection.ServiceModel.Binding> Bindings { get; private set; }

		public ICollection<ContractDescription> Contracts { get; private set; }

		public ContractDescription SelectedContract { get; private set; }
		public BridaNia.SOAP.Introspection.ServiceModel.Binding SelectedBinding { get; private set; }
		public ServiceEndpoint SelectedEndpoint { get; private set; }
		public Service SelectedService { get; private set; }

		/// <summary>
		/// Warnings and real errors share the Errors collection and are told apart by
		/// IsWsdlWarning, so a collection holding only warnings gives HasErrors false and
		/// HasWarnings true.
		/// </summary>
		public bool HasErrors => Errors.Any(e => !e.IsWsdlWarning);

		public bool HasWarnings => Errors.Any(e => e.IsWsdlWarning);

		internal ICollection<ServiceDescription> AllServiceDescriptions { get; private set; }
		internal ICollection<BridaNia.SOAP.Introspection.WebServices.Binding> AllBindings { get; private set; }
		internal ICollection<PortType> AllPortTypes { get; private set; }
		internal ICollection<Service> AllServices { get; private set; }
		private ICollection<XmlSchema> AllSchemas { get; set; }
		private ICollection<Message> AllMessages { get; set; }

		internal FeaturesCompatibilityService featuresService = new FeaturesCompatibilityService();
		private SetDictionary<ICustomStructure, Feature.FeatureType> structureFeaturesDictionary = new SetDictionary<ICustomStructure, Feature.FeatureType>();
		private SetDictionary<ICustomStructure, Feature.FeatureType> structureFeaturesInAttributesDictionary = new SetDictionary<ICustomStructure, Feature.FeatureType>();
		private SetDictionary<ICustomStructure, Feature.FeatureType> structureFeaturesFromChildrenDictionary = new SetDictionary<ICustomStructure, Feature.FeatureType>();
		internal SetDictionary<ICustomAction, Feature.FeatureType> actionFeaturesDictionary = new SetDictionary<ICustomAction, Feature.FeatureType>();
		private SetDictionary<ICustomAction, ICustomStructure> actionStructureDictionary = new SetDictionary<ICustomAction, ICustomStructure>();
		private List<ICustomStructure> structureWithoutAttributesDictionary = new List<ICustomStructure>();
		private SetDictionary<XmlQualifiedName, XmlQualifiedName> polymorphicStructuresChildrenDictionary = new SetDictionary<XmlQualifiedName, XmlQualifiedName>();
		private readonly string[] sentenceAmbiguousInAny = { "Wildcard", "and causes the content model to become ambiguous. A content model must be formed such that during validation of an element information item sequence, the particle contained directly, indirectly or implicitly therein with which to attempt to validate each item in the sequence in turn can be uniquely determined without examining the content or attributes of that item, and without any information about the items in the remainder of the sequence." };
		private ISet<XmlQualifiedName> structureChoices = new HashSet<XmlQualifiedName>();
		private IDictionary<XmlQualifiedName, XmlQualifiedName> simpleTypesDictionary = new Dictionary<XmlQualifiedName, XmlQualifiedName>();
		private List<XmlQualifiedName> listSimpleTypes = new List<XmlQualifiedName>();
		private IDictionary<XmlQualifiedName, XmlQualifiedName> elementTypesDictionary = new Dictionary<XmlQualifiedName, XmlQualifiedName>();
		private IDictionary<XmlQualifiedName, AttributeInfo> attributesDictionary = new Dictionary<XmlQualifiedName, AttributeInfo>();
		private IDictionary<XmlQualifiedName, XmlSchemaGroup> schemaGroupsDictionary = new Dictionary<XmlQualifiedName, XmlSchemaGroup>();
		private IDictionary<XmlSchemaGroupRef, XmlSchemaGroup> referencedGroupsDictionary = new Dictionary<XmlSchemaGroupRef, XmlSchemaGroup>();
		private ISet<ICustomStructureAttribute> unresolvedElementsByRef = new HashSet<ICustomStructureAttribute>();
		private ISet<ICustomStructureAttribute> unresolvedAttributesByRef = new HashSet<ICustomStructureAttribute>();
		private IList<SoapArrayDefinition> soapArrays = new List<SoapArrayDefinition>();

		/// <summary>
		/// A null requestTimeout is passed through unchanged, and each HTTP import fetch then falls
		/// back to 100000 ms.
		/// </summary>
		public ImportedWSDL(IRestService restService, Uri uri, int? requestTimeout) 
        {
			string wsdl;

			var thisStackFrame = TraceHelper.GetFrame(1);
			soapConsumerTraceSwitch.StartOperation(TraceHelper.GetBasicInfo(thisStackFrame, soapConsumerTraceSwitch) + " with:");
			soapConsumerTraceSwitch.WriteLine(" ---- Scheme: '" + uri?.Scheme + "' ----." + Environment.NewLine);

			try 
            {
				// The main document is always read through the file system from uri.LocalPath,
				// whatever the scheme. A null uri also ends here, because the
				// NullReferenceException is caught and rethrown as InvalidWsdlLocationException.
				wsdl = File.ReadAllText(uri.LocalPath);
			}
            catch(Exception e) 
            {
				soapConsumerTraceSwitch.WriteLineError(TraceHelper.GetExceptionInfo(e) + " with the error: Could not read the file '" + uri?.LocalPath + "'.");
				soapConsumerTraceSwitch.EndOperation("throw [Exception] 'InvalidWsdlLocationException' " + TraceHelper.NoSuccess(thisStackFrame, soapConsumerTraceSwitch));
				throw new InvalidWsdlLocationException("Could not read the file " + uri?.LocalPath, e);
			}

			var errors = new List<ServiceDefinitionError>();

			ServiceDescription masterDescription = null;
			StringReader reader = null;
			try
			{
				reader = new StringReader(wsdl);
				// Only InvalidOperationException is turned into error 2016 here, and any other
				// exception type leaves the constructor. After a 2016 masterDescription stays
				// null, so dependency import is skipped, but the raw text still reaches
				// ImportServiceFilesAndErrors with empty import lists.
				masterDescription = ServiceDescription.Read(reader, wsdl);
			}
			catch(InvalidOperationException e)
			{
				soapConsumerTraceSwitch.WriteLineError(TraceHelper.GetExceptionInfo(e) + 
													   " ends with the error: '" + 2016 + "' parsing WSDL Import exception detail: '" + SOAPHelper.GetExceptionMessage(e) + "'.");
				errors.Add(new ServiceDefinitionError(2016, "Error parsing WSDL Import (Detail: " + SOAPHelper.GetExceptionMessage(e) + ")"));
			}
			finally
			{
				// The reader stays null only if the StringReader could not be created, so the null
				// check keeps the finally block from throwing over the original exception.
				if (reader != null)
				{
					reader.Dispose();
				}
			}
			
			// Both dictionaries start empty and are filled in place by ImportDependencies and its
			// recursive calls. Their keys double as the set of URIs already loaded.
			var importStatements = new Dictionary<Uri, string>();
			var schemaImports = new Dictionary<Uri, string>();
			if (masterDescription != null)
			{
				ImportDependencies(restService, uri, masterDescription, importStatements, schemaImports, errors, requestTimeout);
			}

			var files = new ServiceFiles
			{
				Imports = (from p in importStatements select new DocumentObject {Document = new Document(p.Key.AbsoluteUri, p.Value)}).ToList(),
				Schemas = (from p in schemaImports select new DocumentObject { Document = new Document(p.Key.AbsoluteUri, p.Value) }).ToList(),
				WSDL = wsdl
			};

			// The error list holds the parse error from above plus everything appended during the
			// recursive import, and the absolute URI of the main document goes with it.
			ImportServiceFilesAndErrors( files, errors, uri.AbsoluteUri );
			soapConsumerTraceSwitch.EndOperation(TraceHelper.GetBasicInfo(thisStackFrame, soapConsumerTraceSwitch));
		}
		
		/// <summary>
		/// Each import of this description is processed independently, so one failing import
		/// records an error and the loop moves on to the next. Exceptions from a nested call that
		/// its own handlers do not catch rise to this level and are reported under this level's
		/// import namespace.
		/// </summary>
		public void ImportDependencies(IRestService restService, Uri wsdlUri, ServiceDescription serviceDescription, Dictionary<Uri, string> imports, Dictionary<Uri, string> schemas, List<ServiceDefinitionError> errors, int? requestTimeout)
		{
			var thisStackFrame = TraceHelper.GetFrame(1);
			soapConsumerTraceSwitch.StartOperation(TraceHelper.GetBasicInfo(thisStackFrame, soapConsumerTraceSwitch) + " with:");
			soapConsumerTraceSwitch.WriteLine("  serviceDescription: '" + serviceDescription?.Name + "'." + Environment.NewLine);

			foreach (BridaNia.SOAP.Introspection.WebServices.Import import in serviceDescription.Imports)
			{
				try
				{
					// An import without a location cannot be resolved, so it is recorded as error
					// 2500 and skipped. It is never treated as a reference to the same document.
					if (StringUtils.IsEmpty(import.Location))
					{
						var message = "No location defined in referred Import (Detail: Namespace - " + import?.Namespace + ")";
						var err = new ServiceDefinitionError(2500, message);
						errors.Add(err);

						soapConsumerTraceSwitch.WriteLineError(TraceHelper.GetBasicInfo(thisStackFrame, soapConsumerTraceSwitch) + 
															   " got the error code: '" + 2500 + "' namespace: '" + import?.Namespace + "' with the message '" + message + "'.");
						continue;
					}

					var uri = new Uri(wsdlUri, import.Location);
					// Skipping URIs that are already loaded avoids refetching shared imports and
					// stops cycles. If A imports B and B imports A, A is loaded once as an import,
					// and its import of B is then found here.
					if (imports.ContainsKey(uri))
						continue;

					string wsdl;
					if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
					{
					    // When no timeout is given, each HTTP(S) fetch waits up to 100000 ms.
					    var requestParameters = new HttpRequestParameters(uri, null, default, TimeSpan.FromMilliseconds(requestTimeout ?? 100000));
						wsdl = restService.Get(requestParameters).GetStringResult();
					}
					else
					{
						// The check is made against the scheme of the importing document, so a
						// WSDL that came over HTTP(S) may not reach into the local file system.
						// The exception thrown here is caught below and recorded as error 2019.
						if (wsdlUri.Scheme == Uri.UriSchemeHttp || wsdlUri.Scheme == Uri.UriSchemeHttps)
						{
							throw new UnauthorizedAccessException("A WSDL document retrieved over HTTP cannot import the local location '" + import.Location + "'.");
						}
						// file: URIs use LocalPath, which unescapes the path, and any other
						// non-HTTP scheme falls back to AbsolutePath. An invalid path format makes
						// File.ReadAllText throw NotSupportedException, which becomes error 2006.
						wsdl = File.ReadAllText(uri.Scheme == Uri.UriSchemeFile ? uri.LocalPath : uri.AbsolutePath);
					}
						
					ServiceDescription importedDescription = null;

					// Empty content is dropped without an error and is not stored, so a later
					// import of the same URI will try to fetch it again.
					if (!string.IsNullOrEmpty(wsdl))
					{
						using (StringReader reader = new StringReader(wsdl))
						{
							// The text is stored before parsing and before recursing. That way a
							// document that then fails to parse is still kept and never retried,
							// and cyclic imports stop at the ContainsKey check.
							imports.Add(uri, wsdl);
							importedDescription = ServiceDescription.Read(reader, wsdl);
							// The imported document's own URI becomes the base for its nested
							// relative locations.
							ImportDependencies(restService, uri, importedDescription, imports, schemas, errors, requestTimeout);
						}
					}
				}
				catch (Exception tException) when (tException.IsHttpRequestException() || tException.IsClientTimeoutException())
				{
					soapConsumerTraceSwitch.WriteLineError(TraceHelper.GetExceptionInfo(tException) + 
														   " namespace: '" + import?.Namespace + "'");
					errors.Add(new ServiceDefinitionError(2003,
						$"Invalid WSDL Import with namespace '{import.Namespace}' (Detail: {SOAPHelper.GetExceptionMessage(tException)})"));
				}
				catch (IOException ioException)
				{
					errors.Add(new ServiceDefinitionError(2005,
						$"Invalid WSDL Import with namespace '{import.Namespace}' (Detail: {SOAPHelper.GetExceptionMessage(ioException)})"));
				}
				catch (XmlException xmlException)
				{
					errors.Add(new ServiceDefinitionError(2017,
						$"Invalid WSDL Import with namespace '{import.Namespace}' (Detail: {SOAPHelper.GetExceptionMessage(xmlException)})"));
				}
				catch (UnauthorizedAccessException unauthorizedAccessException)
				{
					errors.Add(new ServiceDefinitionError(2019,
						$"Unauthorized Access to WSDL Import with namespace '{import.Namespace}' (Detail: {SOAPHelper.GetExceptionMessage(unauthorizedAccessException)})"));
				}
				catch (NotSupportedException notSupportedException)
				{
					errors.Add(new ServiceDefinitionError(2006, $"Invalid WSDL Import with namespace '{import.Namespace}' (Detail: {SOAPHelper.GetExceptionMessage(notSupportedException)})"));
				}
				catch (SecurityException securityException)
				{
					errors.Add(new ServiceDefinitionError(2007, $"Could not access WSDL Import with namespace '{import.Namespace}' (Detail: {SOAPHelper.GetExceptionMessage(securityException)})"));
				}
				catch (UriFormatException uriFormatException)
				{
					errors.Add(new ServiceDefinitionError(2008, $"Invalid WSDL Import location with namespace '{import.Namespace}' (Detail: {SOAPHelper.GetExceptionMessage(uriFormatException)})"));
				}
				catch (InvalidOperationException invalidOperationException)
				{
					// When the InvalidOperationException wraps XML or HTTP failures, as
					// SOAPHelper.InvalidOperationExceptionIs reports, it is reported as 2025. Any
					// other cause gets the generic 2016 and a trace entry.
					if (SOAPHelper.InvalidOperationExceptionIs<XmlException>(invalidOperationException) ||
						SOAPHelper.InvalidOperationExceptionIs<HttpRequestException>(invalidOperationException) ||
						SOAPHelper.InvalidOperationExceptionIs<BaseHttpException>(invalidOperationException))
					{
						errors.Add(new ServiceDefinitionError(2025,
							$"Error parsing WSDL Import with namespace '{import.Namespace}' (Detail: {SOAPHelper.GetExceptionMessage(invalidOperationException)})"));
					}
					else
					{
						soapConsumerTraceSwitch.WriteLineError(TraceHelper.GetExceptionInfo(invalidOperationException) + " with the namespace '" + import.Namespace + 
																 "' ends with the error: '" + 2016 + "' parsing WSDL Import exception detail: '" + SOAPHelper.GetExceptionMessage(invalidOperationException) + "'.");
						errors.Add(new ServiceDefinitionError(2016, "Error parsing WSDL Import (Detail: " + SOAPHelper.GetExceptionMessage(invalidOperationException) + ")"));
					}
				}
			}
			
			// This runs at every recursion level, so inline schemas of imported documents are
			// handled too, and each level resolves schema references against its own wsdlUri.
			// Types is dereferenced without a null check.
			foreach (XmlSchema schema in serviceDescription.Types.Schemas)
			{
				ImportSchemas(restService, wsdlUri, schema, schemas, errors, requestTimeout);
			}
			soapConsumerTraceSwitch.EndOperation(TraceHelper.GetBasicInfo(thisStackFrame, soapConsumerTraceSwitch));
		}
    }
}
