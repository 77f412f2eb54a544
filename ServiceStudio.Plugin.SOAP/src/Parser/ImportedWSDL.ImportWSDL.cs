/*
 * Resolves the external XML schemas a WSDL refers to, and turns a service definition into
 * endpoints, contracts, bindings and a list of import errors. ImportSchemas walks imports and
 * includes recursively, storing each fetched text in the caller's dictionary and recording most
 * failures as entries in the caller's error list instead of throwing. The constructors lead either
 * through ImportServiceFilesAndErrors or straight to ImportWSDL, which runs
 * ImportEndpointsAndContracts. There, fatal problems are thrown as InvalidWsdlException and
 * reduced to a single error, while per-port-type problems accumulate in Errors and the loop goes
 * on.
 */
#region

using ServiceStudio.Common;
using ServiceStudio.Plugin.SOAP.Exceptions;
using ServiceStudio.Plugin.SOAP.Features;
using ServiceStudio.Plugin.SOAP.SOAPDevServiceModel;
using ServiceStudio.PluginAPI;
using BridaNia.Communication.Rest;
using BridaNia.Communication.Rest.Exceptions;
using BridaNia.RuntimeCommon;
using BridaNia.SOAP.Introspection.ServiceModel;
using BridaNia.SOAP.Introspection.WebServices;
using Error = ServiceStudio.Plugin.SOAP.Parser.ImportedWSDL.Error;
using System.Diagnostics;


using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Net.Http;
using System.Security;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Schema;
using System.Linq;
#endregion

namespace ServiceStudio.Plugin.SOAP.Parser
{
    public partial class ImportedWSDL
    {
        #region Constructor

        /// <summary>
        /// Walks every import and include of wsdlSchema, resolves each location against wsdlUri,
        /// fetches it and recurses into it with its own Uri as the new base. The schemas dictionary
        /// serves as the visited set: an entry is added before recursion, so two schemas that
        /// reference each other end the walk instead of looping. A null requestTimeout means 100000
        /// ms per HTTP fetch.
        /// </summary>
        public void ImportSchemas(IRestService restService, Uri wsdlUri, XmlSchema wsdlSchema, Dictionary<Uri, string> schemas, List<SOAPDevServiceModel.ServiceDefinitionError> errors, int? requestTimeout)
        {
            StackFrame stackFrame = TraceHelper.GetFrame(1);
            soapConsumerTraceSwitch.StartOperation(TraceHelper.GetBasicInfo(stackFrame, soapConsumerTraceSwitch) + " with uri LocalPath: '" + wsdlUri?.LocalPath + "'.");

            // Namespaces declared on this schema, used below to decide whether an import without a
            // location can be ignored.
            var wsdlNamespaces = wsdlSchema.Namespaces.ToArray();
            
            foreach (var externalSchema in wsdlSchema.Includes.OfType<XmlSchemaExternal>())
            {
                try
                {
                    if (externalSchema is XmlSchemaImport)
                    {
                        String externalSchemaNamespace = ((XmlSchemaImport)externalSchema).Namespace;
                        if (StringUtils.IsEmpty(externalSchema.SchemaLocation))
                        {
                            // An import with no location is accepted silently only when its
                            // namespace is declared on the schema itself. Any other import without
                            // a location becomes an Err_2501 entry that carries its line and
                            // position.
                            if (wsdlNamespaces.Any(schemaNamespace =>
                                    schemaNamespace.Namespace == externalSchemaNamespace))
                            {
                                continue;
                            }

                            String errorDetail = $"Namespace - {externalSchemaNamespace}; ";
                            errors.Add(new SOAPDevServiceModel.ServiceDefinitionError((int)ErrorCode.Err_2501,
                                $"No location defined in referred Schema (Detail: {errorDetail}LineNumber - {externalSchema.LineNumber}; LinePosition - {externalSchema.LinePosition})"));
                            continue;
                        }
                    }
                    // Only XmlSchemaImport and XmlSchemaInclude with a location are fetched. Any
                    // other XmlSchemaExternal, such as a redefine, passes through with no action.
                    if (!StringUtils.IsEmpty(externalSchema.SchemaLocation))
                    {
                        if (externalSchema is XmlSchemaImport || externalSchema is XmlSchemaInclude)
                        {
                            Uri uri = new Uri(wsdlUri, externalSchema.SchemaLocation);
                            // A schema that was already fetched, by this walk or earlier by the
                            // caller, is not fetched or parsed again.
                            if (schemas.ContainsKey(uri))
                            {
                                continue;
                            }

                            String schema;
                            if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
                            {
                                HttpRequestParameters parameters = new HttpRequestParameters(uri, null, null,
                                    TimeSpan.FromMilliseconds(requestTimeout ?? 100000),
                                    true, true);
                                schema = restService.Get(parameters).GetStringResult();
                            }
                            else
                            {
                                // When the WSDL came from http or https, a location that resolves
                                // to anything else, such as a file Uri, is refused. The thrown
                                // UnauthorizedAccessException is caught below and becomes an
                                // Err_2020 entry for this reference only.
                                if (wsdlUri != null && wsdlUri.IsAbsoluteUri &&
                                    (wsdlUri.Scheme == Uri.UriSchemeHttp || wsdlUri.Scheme == Uri.UriSchemeHttps))
                                {
                                    throw new UnauthorizedAccessException(
                                        $"Schema location '{uri}' refers to a local resource, but the service description was retrieved from a remote location.");
                                }

                                // File Uris are read by their operating-system LocalPath; other
                                // schemes fall back to AbsolutePath.
                                schema = File.ReadAllText(
                                    uri.Scheme == Uri.UriSchemeFile ? uri.LocalPath : uri.AbsolutePath);
                            }

                            // The text is stored before parsing, so a schema that fails to parse
                            // stays in the dictionary and is not fetched again.
                            schemas.Add(uri, schema);
                            XmlSchema innerSchema;
                            using (StringReader reader = new StringReader(schema))
                            using (XmlReader xmlReader = XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse, XmlResolver = null }))
                            {
                                innerSchema = XmlSchema.Read(xmlReader, null);
                            }

                            // Passing uri as the new base makes nested relative locations resolve
                            // against this schema's own location, not the original WSDL's.
                            ImportSchemas(restService, uri, innerSchema, schemas, errors, requestTimeout);
                        }
                    }
                }
                catch (Exception ex) when (ex.IsHttpRequestException() || ex.IsClientTimeoutException())
                {
                    // Each catch turns a failure into one error for this reference, then the loop
                    // moves on to the next reference. Errors raised inside a nested call are
                    // handled there, so they never reach this level.
                    errors.Add(new SOAPDevServiceModel.ServiceDefinitionError((int)ErrorCode.Err_2009,
                        $"Invalid WSDL Schema '{externalSchema.SchemaLocation}' (Detail: {SOAPHelper.GetExceptionMessage(ex)})"));
                }
                catch (IOException ex)
                {
                    errors.Add(new SOAPDevServiceModel.ServiceDefinitionError((int)ErrorCode.Err_2011,
                        $"Invalid WSDL Schema '{externalSchema.SchemaLocation}' (Detail: {SOAPHelper.GetExceptionMessage(ex)})"));
                }
                catch (XmlException ex)
                {
                    errors.Add(new SOAPDevServiceModel.ServiceDefinitionError((int)ErrorCode.Err_2017,
                        $"Invalid WSDL Schema '{externalSchema.SchemaLocation}' (Detail: {SOAPHelper.GetExceptionMessage(ex)})"));
                }
                catch (UnauthorizedAccessException ex)
                {
                    errors.Add(new SOAPDevServiceModel.ServiceDefinitionError((int)ErrorCode.Err_2020,
                        $"Unauthorized Access to WSDL Schema '{externalSchema.SchemaLocation}' (Detail: {SOAPHelper.GetExceptionMessage(ex)})"));
                }
                catch (NotSupportedException ex)
                {
                    errors.Add(new SOAPDevServiceModel.ServiceDefinitionError((int)ErrorCode.Err_2012,
                        $"Invalid WSDL Schema '{externalSchema.SchemaLocation}' (Detail: {SOAPHelper.GetExceptionMessage(ex)})"));
                }
                catch (SecurityException ex)
                {
                    errors.Add(new SOAPDevServiceModel.ServiceDefinitionError((int)ErrorCode.Err_2013,
                        $"Could not access WSDL Schema '{externalSchema.SchemaLocation}' (Detail: {SOAPHelper.GetExceptionMessage(ex)})"));
                }
                catch (UriFormatException ex)
                {
                    errors.Add(new SOAPDevServiceModel.ServiceDefinitionError((int)ErrorCode.Err_2014,
                        $"Invalid WSDL Schema location '{externalSchema.SchemaLocation}' (Detail: {SOAPHelper.GetExceptionMessage(ex)})"));
                }
                catch (XmlSchemaException ex)
                {
                    errors.Add(new SOAPDevServiceModel.ServiceDefinitionError((int)ErrorCode.Err_2015,
                        $"Cannot read WSDL Schema '{externalSchema.SchemaLocation}' (Detail: {SOAPHelper.GetExceptionMessage(ex)})"));
                }
                catch (InvalidOperationException ex)
                {
                    // An InvalidOperationException that wraps an XML, schema or HTTP failure is
                    // recorded as Err_2017. Any other one is traced, the trace operation is closed
                    // and the exception is rethrown, so the EndOperation after the loop is
                    // skipped.
                    if (SOAPHelper.InvalidOperationExceptionIs<XmlException>(ex)
                        || SOAPHelper.InvalidOperationExceptionIs<XmlSchemaException>(ex)
                        || SOAPHelper.InvalidOperationExceptionIs<HttpRequestException>(ex))
                    {
                        errors.Add(new SOAPDevServiceModel.ServiceDefinitionError((int)ErrorCode.Err_2017,
                            $"Error parsing WSDL Schema (Detail: {SOAPHelper.GetExceptionMessage(ex)})"));
                    }
                    else
                    {
                        soapConsumerTraceSwitch.WriteLineError(TraceHelper.GetExceptionInfo(ex));
                        soapConsumerTraceSwitch.EndOperation(TraceHelper.GetExceptionInfo(ex) +
                                                             " finished without success.");
                        throw;
                    }
                }
            }

            soapConsumerTraceSwitch.EndOperation(TraceHelper.GetBasicInfo(stackFrame, soapConsumerTraceSwitch));
        }

        /// <summary>
        /// Asks SOAPHelper for the remote service definition as JSON, parses it, then imports its
        /// files and errors under the absolute form of wsdlLocation.
        /// </summary>
        public ImportedWSDL(IWorkspace workspace, Uri wsdlLocation)
        {
            SoapServiceDefinitionResponse soapServiceDefinitionResponse =
                SoapServiceDefinitionResponse.CreateFromJson(SOAPHelper.GetRemoteSoapServiceDefinition(wsdlLocation, workspace));
            ImportServiceFilesAndErrors(soapServiceDefinitionResponse.ServiceFiles,
                soapServiceDefinitionResponse.Errors,
                wsdlLocation.AbsoluteUri);
        }

        public ImportedWSDL(ServiceFiles serviceFiles,
            IList<ServiceDefinitionError> errors,
            string wsdlLocation)
        {
            ImportServiceFilesAndErrors(serviceFiles, errors, wsdlLocation);
        }

        /// <summary>
        /// Errors reported with the service definition are copied in first, so HasErrors already
        /// reflects them. Imports and Schemas are stored in every case, but the metadata is built
        /// and parsed only when no error was reported. Errors grows with AddRange, so calling this
        /// more than once accumulates entries.
        /// </summary>
        public void ImportServiceFilesAndErrors(ServiceFiles serviceFiles,
            IEnumerable<ServiceDefinitionError> errors,
            string wsdlLocation)
        {
            WSDLLocation = wsdlLocation;
            WSDLString = serviceFiles.WSDL;
            Errors.AddRange(errors.Select(serviceErr 
                => new Error(serviceErr.Code, serviceErr.Message)));

            Imports = serviceFiles.Imports.Select(doc => doc.Document).ToList();
            Schemas = serviceFiles.Schemas.Select(doc => doc.Document).ToList();

            if (!HasErrors)
            {
                Metadata = serviceFiles.GetMetadataSetString();
                ImportWSDL(Metadata);
            }
        }

        /// <summary>
        /// Takes metadata and WSDL text directly, with no service files or incoming errors, so
        /// Imports and Schemas are not assigned here.
        /// </summary>
        public ImportedWSDL(string serviceMetadata, string wsdl)
        {
            Metadata = serviceMetadata;
            WSDLString = wsdl;
            ImportWSDL(serviceMetadata);
        }

        /// <summary>
        /// An InvalidWsdlException from the import becomes a single Err_2002 error, and in that
        /// case featuresCompatibilityMapping is left unassigned. Exceptions of other types
        /// propagate to the caller.
        /// </summary>
        private void ImportWSDL(string metadata)
        {
            try
            {
                ImportEndpointsAndContracts(metadata);
                featuresCompatibilityMapping = featuresService.GetFeatureCompatibilityMap(null, null);
            }
            catch (InvalidWsdlException ex)
            {
                Errors.Add(new Error(ErrorCode.Err_2002, SOAPHelper.GetExceptionMessage(ex)));
            }
        }

        private bool CheckAmbiguityInAny(string errorMessage)
        {
            // True when the message ends with the second sentence fragment and contains the first.
            // Such messages are classified as Err_2503 rather than as unsupported errors.
            return (errorMessage.EndsWith(sentenceAmbiguousInAny[1]) && errorMessage.Contains(sentenceAmbiguousInAny[0]));
        }

        /// <summary>
        /// Used at the end of ImportEndpointsAndContracts to treat some importer warnings as
        /// errors.
        /// </summary>
        private bool IsErrorMatch(string message)
        {
            // Newlines are removed before matching. The Replace then strips the literal
            // backslash-r-backslash-n text that can remain in the captured group.
            var WSDLImporterMatch = wsdlImporterEndpointError.Match(message.RemoveNewLines());
            var errorMessage = WSDLImporterMatch.Groups["ErrorMessage"].Value.Replace("\\r\\n", string.Empty);
            // For example, a matching message whose ErrorMessage group reads "Cannot import
            // wsdl:port ..." returns true; a failed match returns false whatever the group holds.
            return WSDLImporterMatch.Success && errorMessage.StartsWith("Cannot import wsdl:port");
        }

        /// <summary>
        /// Imports the metadata, checks in order that services, SOAP bindings, port types and
        /// matching port types exist, and throws InvalidWsdlException at the first check that
        /// fails. For each remaining port type it imports endpoints, imports the contract and
        /// test-compiles proxy code, recording failures without stopping. Finally it classifies the
        /// importer's own messages and publishes Contracts and Bindings.
        /// </summary>
        private void ImportEndpointsAndContracts(string metadata)
        {
            StackFrame stackFrame = TraceHelper.GetFrame(1);
            TraceHelper.StartSoapOperation(stackFrame, soapConsumerTraceSwitch);
            WsdlImporter wsdlImporter;
            try
            {
                // Any failure here is rewrapped as InvalidWsdlException with the
                // unsupported-by-WCF prefix, which ImportWSDL turns into Err_2002.
                wsdlImporter = WsdlImporter.Import(metadata, WSDLString);
            }
            catch (Exception ex)
            {
                string generatedProxyError = $"{UnsupportedByWCFMessage} Cannot import WSDL (Detail: {SOAPHelper.GetExceptionMessage(ex)})";
                soapConsumerTraceSwitch.WriteLineError(TraceHelper.GetExceptionInfo(ex) + $" got the error '{generatedProxyError}'.");
                soapConsumerTraceSwitch.EndOperation(TraceHelper.GetExceptionInfo(ex) + " finished without success.");
                throw new InvalidWsdlException(generatedProxyError);
            }

            var contracts = new Collection<ContractDescription>();

            if (wsdlImporter.WsdlDocuments == null)
            {
                var message = "No service definition was found. Make sure you are using the correct WSDL.";
                soapConsumerTraceSwitch.EndOperation(TraceHelper.GetErrorInfo(stackFrame, soapConsumerTraceSwitch, message));
                soapConsumerTraceSwitch.EndOperation("throw [Exception] 'InvalidWsdlException' " + TraceHelper.NoSuccess(stackFrame, soapConsumerTraceSwitch));
                throw new InvalidWsdlException(message);
            }

            // These flattened lists span every WSDL document the importer found, not only the
            // top-level one.
            AllServiceDescriptions = wsdlImporter.WsdlDocuments.ToList();
            AllBindings = AllServiceDescriptions.SelectMany(servDesc => servDesc.Bindings).ToList();
            AllPortTypes = AllServiceDescriptions.SelectMany(servDesc => servDesc.PortTypes).ToList();
            AllServices = AllServiceDescriptions.SelectMany(servDesc => servDesc.Services).ToList();
            AllSchemas = AllServiceDescriptions.SelectMany(servDesc => servDesc.Types.Schemas).ToList();
            AllMessages = AllServiceDescriptions.SelectMany(servDesc => servDesc.Messages).ToList();

            var bindingsToImport = new List<BridaNia.SOAP.Introspection.WebServices.Binding>();
            // Bindings that have an HTTP binding are left out. Duplicate names keep the first
            // occurrence, so two documents that both define "SvcSoap" yield one entry.
            foreach (var binding in AllBindings)
            {
                if (!binding.HasHttpBinding && bindingsToImport.Any(b => b.Name == binding.Name) == false)
                {
                    bindingsToImport.Add(binding);
                }                
            }

            // Only top-level items of each schema are checked; the name comparison ignores case.
            foreach (var schema in AllSchemas)
            {
                foreach (var schemaItem in schema.Items)
                {
                    if (schemaItem is XmlSchemaType xmlSchemaType && xmlSchemaType.Name.ToLower() == "messagebody")
                    {
                        // 'MessageBody' type name is restricted due to WCF generated proxy code limitations.
                        // This type is generated in the WCF genereted proxy code and collides with the same type_name required by the service being consumed.
                        throw new InvalidWsdlException($"{UnsupportedByWCFMessage} (Detail: WCF generated proxy has an unsupported parameter type named 'MessageBody'). Suggestion: Consider changing the name of the type.");
                    }
                }
            }

            if (AllServices.IsEmpty())
            {
                var message = "No service definition was found. Make sure you are using the correct WSDL.";
                soapConsumerTraceSwitch.WriteLine(TraceHelper.GetErrorInfo(stackFrame, soapConsumerTraceSwitch, message));
                soapConsumerTraceSwitch.EndOperation("throw [Exception] 'InvalidWsdlException' " + TraceHelper.NoSuccess(stackFrame, soapConsumerTraceSwitch));
                throw new InvalidWsdlException(message);
            }

            if (bindingsToImport.IsEmpty())
            {
                var message = "There are no SOAP bindings available to consume.";
                soapConsumerTraceSwitch.WriteLine(TraceHelper.GetErrorInfo(stackFrame, soapConsumerTraceSwitch, message));
                soapConsumerTraceSwitch.EndOperation("throw [Exception] 'InvalidWsdlException' " + TraceHelper.NoSuccess(stackFrame, soapConsumerTraceSwitch));
                throw new InvalidWsdlException(message);
            }

            if (AllPortTypes.IsEmpty())
            {
                soapConsumerTraceSwitch.WriteLine(TraceHelper.GetErrorInfo(stackFrame, soapConsumerTraceSwitch, NoPortTypesAvailableMessage));
                soapConsumerTraceSwitch.EndOperation("throw [Exception] 'InvalidWsdlException' " + TraceHelper.NoSuccess(stackFrame, soapConsumerTraceSwitch));
                throw new InvalidWsdlException(NoPortTypesAvailableMessage);                
            }

            // A port type is kept when some imported binding's Type.Name equals its Name; only
            // local names are compared. The query is lazy, so it is evaluated again by IsEmpty and
            // by the loop.
            var portTypesToImport =
                    AllPortTypes.Where(p => bindingsToImport.Any(b => b.Type.Name == p.Name));

            if (portTypesToImport.IsEmpty())
            {
                // The constant message is followed by each binding name on its own line with a tab
                // indent. For bindings A and B this gives "message\n\tA\n\tB".
                String errorMessage = NoBindingsImportedDueToPortTypeErrorsMessage.ToEnumerable().Concat(bindingsToImport.Select(b => b.Name)).StrCat("\n\t");                
                soapConsumerTraceSwitch.WriteLine(TraceHelper.GetErrorInfo(stackFrame, soapConsumerTraceSwitch, errorMessage));
                soapConsumerTraceSwitch.EndOperation("throw [Exception] 'InvalidWsdlException' " + TraceHelper.NoSuccess(stackFrame, soapConsumerTraceSwitch));
                throw new InvalidWsdlException(errorMessage);                
            }

            // Initialize all Endpoints besides the lack of implementation details
            foreach (var portType in portTypesToImport)
            {
                IEnumerable<ServiceEndpoint> endpoints = null;
                ContractDescription contract = null;

                // See if it is possible to import the endpoints associated with this port type
                try
                {
                    endpoints = wsdlImporter.ImportEndpoints(portType);
                }
                catch (Exception ex)
                {
                    // When the importer has already logged errors, the exception is not recorded,
                    // because those logged errors are added after the loop. In either case this
                    // port type is skipped and its contract is not imported.
                    if (wsdlImporter.Errors.Count() == 0)
                    {
                        if (CheckAmbiguityInAny(SOAPHelper.GetExceptionMessage(ex)))
                        {
                            Errors.Add(new Error(ErrorCode.Err_2503, SOAPHelper.GetExceptionMessage(ex) ?? ""));                            
                        }
                        else
                        {
                            Errors.Add(new Error(ErrorCode.Err_2024, $"{UnsupportedByWCFMessage} Cannot import contract of portType {portType.Name} (Detail: {SOAPHelper.GetExceptionMessage(ex)})"));
                        }
                    }
                    continue;
                }
                // Endpoints stays null until the first port type whose endpoints import
                // successfully. Later port types append to it, even if their contract import fails
                // afterwards.
                if (Endpoints == null)
                {
                    Endpoints = endpoints.ToList();
                }
                else
                {
                    Endpoints.AddRange(endpoints);
                }

                try
                {
                    // A failed contract import is recorded, but the proxy compile below is still
                    // attempted for this port type.
                    contract = wsdlImporter.ImportContract(portType);
                }
                catch (Exception ex)
                {
                    Errors.Add(new Error(ErrorCode.Err_2024, $"{UnsupportedByWCFMessage} Cannot import contract of portType {portType.Name} (Detail: {SOAPHelper.GetExceptionMessage(ex)})"));
                }

                if (contract != null)
                {
                    contracts.Add(contract);
                }

                //try to proccess the code for the services to see if it will be able to cross compile
                try
                {
                    wsdlImporter.CreateAndCompileProxyCode(portType, metadata);
                }
                catch (Exception ex)
                {
                    Errors.Add(new Error(ErrorCode.Err_2024, $"{UnsupportedByWCFMessage} (Detail: {SOAPHelper.GetExceptionMessage(ex)})"));
                }
            }
            Errors.AddRange(wsdlImporter.Errors.Select(e =>
            {
                // Real errors, and warnings that match the wsdl:port pattern, become Err_2023 with
                // the unsupported prefix unless they carry the ambiguity sentences. Everything
                // else, including ordinary warnings, becomes Err_2503. For example, a warning
                // "Cannot import wsdl:port X" becomes Err_2023.
                return ((!e.IsWarning || IsErrorMatch(e.Message)) && !CheckAmbiguityInAny(e.Message))
                    ? new Error(ErrorCode.Err_2023, $"{UnsupportedByWCFMessage} " + e.Message)
                    : new Error(ErrorCode.Err_2503, e.Message);
            }));
            Contracts = contracts;
            // One binding per endpoint, so endpoints that share a binding repeat it. When no port
            // type produced endpoints, the list is empty rather than null.
            Bindings = Endpoints == null
                ? new List<BridaNia.SOAP.Introspection.ServiceModel.Binding>()
                : Endpoints.Select(endpoint => endpoint.Binding).ToList();

            // Reached only on the success path; every throwing branch above closes the trace
            // operation itself.
            soapConsumerTraceSwitch.EndOperation(TraceHelper.GetBasicInfo(stackFrame, soapConsumerTraceSwitch));
        }

        #endregion
    }
}
