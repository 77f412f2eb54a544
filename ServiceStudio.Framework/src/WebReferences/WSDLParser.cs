/*
 * Turns a WSDL document, either fetched from a URI or given as text with its imports and external
 * schemas, into a WebReference in an ESpace, and records warnings and errors as import messages.
 * Each public constructor imports the WSDL through ImportedWSDL. Initialize then either records
 * the import error or calls CreateWebReference. That method picks one service and one endpoint
 * class through the caller's selector callbacks and generates code with ImportedWSDL.Import. A
 * TypeResolver built for that endpoint imports existing enumerates, structures and methods, in
 * that order, then drops unsupported and, optionally, unused types. HasErrors and IsInvalid are
 * read from the accumulated messages, and webRef stays null whenever parsing stops before the web
 * reference is created.
 */
using BridaNia.RuntimeCommon;
using BridaNia.SOAP.Introspection;
using BridaNia.SOAP.Introspection.CodeDom;
using BridaNia.SOAP.Introspection.WebServices;
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.ServerCommunications;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace ServiceStudio.WebReferences {
    public sealed partial class WSDLParser {
        /// <summary>
        /// Assigned only in CreateWebReference, after a service and an endpoint class have been
        /// chosen; null otherwise.
        /// </summary>
        internal WebReference webRef;
        internal ESpace eSpace;

        /// <summary>
        /// Flags, so both modes can be combined; CreateWebReference copies each bit into its own
        /// boolean on the web reference.
        /// </summary>
        [Flags]
        public enum CompatibilityModes {
            None = 0x00,
            OldStyleChoice = 0x01,
            OldStyleEnums = 0x02,
        }

        /// <summary>
        /// Created per CreateWebReference; ImportMethod, GetParameters and AddReturnParameter use
        /// it, so they can only run after it is set there.
        /// </summary>
        private TypeResolver typeResolver;
        /// <summary>
        /// Never null after construction, because the private constructor substitutes a default
        /// mapper.
        /// </summary>
        private ExistingObjectsMapper existingObjectsMapper;
        /// <summary>
        /// Called only when the WSDL has at least one service; returning null stops the import
        /// without adding a message.
        /// </summary>
        private Func<IEnumerable<Service>, Service> serviceSelector;
        /// <summary>
        /// Called only when more than one endpoint class is generated; an empty answer stops the
        /// import, and any other answer must be one of the offered names.
        /// </summary>
        private Func<IEnumerable<string>, string> serviceEndpointSelector;
        private string proxyOutputDir;
        private bool isRefresh;
        /// <summary>
        /// Every warning and error from parsing and the licence check lands here; HasErrors,
        /// IsInvalid and ImportMessages all read this list.
        /// </summary>
        private List<MessageDefinition> importMessages = new List<MessageDefinition>();
        private CompatibilityModes compatibilityMode;

        public bool IsRefresh {
            get { return isRefresh; }
        }

        public WebReference WebReference {
            get { return this.webRef; }
        }

        public IEnumerable<MessageDefinition> ImportMessages {
            get { return importMessages; }
        }

        public CompatibilityModes CompatibilityMode {
            get { return compatibilityMode; }
        }

        /// <summary>
        /// Example: (true, false) gives OldStyleChoice (0x01); (true, true) gives 0x03; (false,
        /// false) gives None.
        /// </summary>
        public static CompatibilityModes GetCompatibilityMode(bool oldStyleChoice, bool oldStyleEnums) {
            CompatibilityModes compatibilityMode = CompatibilityModes.None;
            if (oldStyleChoice)
                compatibilityMode |= CompatibilityModes.OldStyleChoice;
            if (oldStyleEnums)
                compatibilityMode |= CompatibilityModes.OldStyleEnums;
            return compatibilityMode;
        }

        /// <summary>
        /// Only messages of type Error count; warnings such as a missing method definition leave
        /// this false.
        /// </summary>
        public bool HasErrors {
            get { return importMessages.Any(m => (m.Type == MessageType.Error)); }
        }
        /// <summary>
        /// True only for the WSDL_ImportError id, which Initialize adds when ImportedWSDL reported
        /// an error message.
        /// </summary>
        public bool IsInvalid {
            get {
                return importMessages.Any(m => ModelMessageId.Parse(m.Id) == ModelMessageId.WSDL_ImportError);
            }
        }
        public ImportedWSDL ImportedWsdl {
            get;
            private set;
        }

        /// <summary>
        /// Counts every web method of the chosen endpoint class, including those whose import
        /// stopped on an unsupported type.
        /// </summary>
        public int AllWebReferenceMethods {
            get;
            private set;
        }

        /// <summary>
        /// LicenceHasSAPFeature lets any server older than this version pass without checking its
        /// licensing info.
        /// </summary>
        private static readonly Version SAPLicenseMinimumServerVersion = new Version(9, 0, 1, 18);

        /// <summary>
        /// Workspace setting key whose value is a comma-separated list of host names.
        /// </summary>
        private const string SETTING_WS_LICENSE_ACKNOWLEDGED_SERVERS = "SapWSLicenseAcknowledgeServers";
        /// <summary>
        /// Shared by both public constructors; prefix is not stored here but is passed on to
        /// Initialize by the caller.
        /// </summary>
        private WSDLParser(ESpace eSpace, Func<IEnumerable<Service>, Service> serviceSelector, Func<IEnumerable<string>, string> serviceEndpointSelector, CompatibilityModes compatibilityMode, string prefix, ExistingObjectsMapper existingObjectsMapper, bool isRefresh) {
            this.eSpace = eSpace;
            this.serviceSelector = serviceSelector;
            this.serviceEndpointSelector = serviceEndpointSelector;
            this.compatibilityMode = compatibilityMode;
            this.existingObjectsMapper = existingObjectsMapper ?? new ExistingObjectsMapper();
            this.isRefresh = isRefresh;
        }

        /// <summary>
        /// Works from WSDL text that is already loaded; the error text from ImportedWSDL.Import is
        /// handed to Initialize, where a non-null value becomes a WSDL_ImportError message and no
        /// web reference is built.
        /// </summary>
        public WSDLParser(ESpace eSpace, string uri, string wsdl, Dictionary<Uri, string> imports, Dictionary<Uri, string> externalSchemas, Func<IEnumerable<Service>, Service> serviceSelector, Func<IEnumerable<string>, string> serviceEndpointSelector, bool removeUnusedTypes, CompatibilityModes compatibilityMode, string proxyOutputDir, string prefix, ExistingObjectsMapper existingObjectsMapper, bool isRefresh) : this(eSpace, serviceSelector, serviceEndpointSelector, compatibilityMode, prefix, existingObjectsMapper, isRefresh) {
            this.proxyOutputDir = proxyOutputDir;

            string communicationError;
            ImportedWsdl = ImportedWSDL.Import(new UriBuilder(uri).Uri, wsdl, imports, externalSchemas, out communicationError);
            Initialize(uri, ImportedWsdl, communicationError, removeUnusedTypes, prefix);
        }

        /// <summary>
        /// Fetches the WSDL from uri; communicationError is set only when the request fails or when
        /// the licence check stops the import.
        /// </summary>
        public WSDLParser(ESpace eSpace, Uri uri, Func<IEnumerable<Service>, Service> serviceSelector, Func<IEnumerable<string>, string> serviceEndpointSelector, bool removeUnusedTypes, CompatibilityModes compatibilityMode, string prefix, ExistingObjectsMapper existingObjectsMapper, bool isRefresh, out string communicationError, out WsdlFiles fileInfo) : this(eSpace, serviceSelector, serviceEndpointSelector, compatibilityMode, prefix, existingObjectsMapper, isRefresh) {
            communicationError = null;

            string importError;
            bool requestFailed;
            ImportedWSDL importedWsdl = ImportedWSDL.Import(uri, out importError, out requestFailed, out fileInfo);
            if (importedWsdl == null && !uri.Query.EqualsIgnoreCase("?wsdl") && uri.Scheme.IsOneOf("http", "https")) { //importing is not successful -> may need to add ?wsdl
                UriBuilder uriBuilder = new UriBuilder(uri);
                uriBuilder.Query = "wsdl";
                uri = uriBuilder.Uri;
                importedWsdl = ImportedWSDL.Import(uri, out importError, out requestFailed, out fileInfo);
            }

            // Removes the password before uri reaches Initialize, so the URL stored on the web
            // reference carries no password; this runs after the retry.
            UriBuilder uriBuilder2 = new UriBuilder(uri);
            if (!uriBuilder2.Password.IsEmpty()) {
                uriBuilder2.Password = null;
                uri = uriBuilder2.Uri;
            }

            // Returns before Initialize, so ImportedWsdl stays null, no web reference exists and
            // the error is handed back through communicationError.
            if (requestFailed) { // are we not connected
                communicationError = importError;
                return;
            }

            // The substring test avoids parsing every WSDL as XML. Only attribute values on the
            // root element, which include namespace declarations, decide whether the licence check
            // runs.
            if (importedWsdl != null && importedWsdl.WsdlString.Contains("sap.com/")) {
                try {
                    bool isSAPLinkedService = XDocument.Parse(importedWsdl.WsdlString).Root.Attributes().Any(att => att.Value.Contains(".sap.com/") || att.Value.Contains("://sap.com/"));
                    // On a failed check the constructor returns with the message already added;
                    // ImportedWsdl is left unassigned and Initialize is skipped.
                    if (isSAPLinkedService && !LicenceHasSAPFeature(out communicationError)) {
                        return;
                    }
                }
                catch (Exception) {
                    //swallow
                }
            }

            this.ImportedWsdl = importedWsdl;
            Initialize(uri.ToString(), importedWsdl, importError, removeUnusedTypes, prefix);

            // fileInfo is returned to the caller only when the import failed or left error
            // messages; a clean import clears it.
            if (importedWsdl != null && !this.HasErrors) {
                fileInfo = null;
            }
        }

        /// <summary>
        /// Returns true when the server is older than SAPLicenseMinimumServerVersion or its
        /// licensing info allows the feature. Without a licence or direct connect it adds
        /// WSDL_LicenseWithoutSAP and leaves communicationError null. When not logged in, or when
        /// no licensing info is present, it reports the not-connected message through
        /// communicationError.
        /// </summary>
        private bool LicenceHasSAPFeature(out string communicationError) {
            communicationError = null;
            ServiceStudio.ServerCommunications.IServerCommunicationsProvider serverComProvider = ESpaceExtensions.GetCommunicationsProvider(eSpace);
            if (serverComProvider.IsLoggedIn) {
                if (serverComProvider.LoginInfo.HostInfo.Version < SAPLicenseMinimumServerVersion)
                    return true; // Server doesn't have support for SAP licence

                ServerLicensingInfo? serverLicensingInfo = serverComProvider.ServerLicensingInfo;
                if (serverLicensingInfo.HasValue) {
                    if (serverLicensingInfo.Value.SAPLicense == SAPLicenseSetting.None && !serverLicensingInfo.Value.HasSAPDirectConnect) {
                        importMessages.Add(MessageDefinition.GetMessage(ModelMessageId.WSDL_LicenseWithoutSAP));
                        return false;
                    }
                    else if (serverLicensingInfo.Value.SAPLicense != SAPLicenseSetting.Unlimited) {
                        // For a licence that is neither None nor Unlimited, the host must appear
                        // in the plugin's acknowledged-servers setting; if the plugin descriptor
                        // is not found, the check passes.
                        CustomObjectDescriptor obj = PluginProvider.Implementations.FirstOrDefault(imp => imp.GetGuid() == Constants.SAPClientPluginKey);
                        if (obj != null) {
                            string existingServersValue = WorkspaceProvider.Settings.GetSetting(obj, SETTING_WS_LICENSE_ACKNOWLEDGED_SERVERS) ?? string.Empty;
                            // The setting is split on commas without trimming, and names are
                            // compared ignoring case: "srvA,srvB" matches host "SRVB", but "srvA,
                            // srvB" yields " srvB", which does not match "srvB".
                            if (!existingServersValue.Split(',').Any(server => server.Equals(serverComProvider.LoginInfo.HostInfo.HostName, StringComparison.InvariantCultureIgnoreCase))) {
                                throw new InvalidOperationException("Deprecated");
                            }
                        }
                    }
                    return true;
                }
            }

            // Reached when not logged in, or when logged in to a new enough server whose
            // ServerLicensingInfo has no value.
            MessageDefinition importError = MessageDefinition.GetMessage(ModelMessageId.WSDL_NotConnectedToEnvironment);
            communicationError = importError.Message; // First thing we check. Don't let the process continue, because it may take a lot of resources
            importMessages.Add(importError);
            return false;
        }

        #region Private methods
        /// <summary>
        /// An error message takes precedence over a non-null importedWsdl; when both are null
        /// nothing happens and no message is added.
        /// </summary>
        private void Initialize(string uri, ImportedWSDL importedWsdl, string errorMessage, bool removeUnusedTypes, string prefix) {
            if (errorMessage != null) {
                AddImportMessage(ModelMessageId.WSDL_ImportError, errorMessage);
                return;
            }
            else if (importedWsdl != null) {
                CreateWebReference(uri, importedWsdl, removeUnusedTypes, prefix);
            }
        }
        /// <summary>
        /// Public, so messages from outside the parser go into the same list that HasErrors and
        /// IsInvalid read.
        /// </summary>
        public void AddImportMessage(MessageDefinition msg) {
            importMessages.Add(msg);
        }

        public void AddImportMessage(ModelMessageId msgId, params string[] args) {
            this.AddImportMessage(MessageDefinition.GetMessage(msgId, args));
        }

        /// <summary>
        /// Set only by CreateWebReference, and therefore null when parsing stops before a service
        /// is considered.
        /// </summary>
        public string WsdlString {
            get;
            private set;
        }

        /// <summary>
        /// Prefers the Name argument of the WebServiceBinding attribute and falls back to the class
        /// name. The same function builds the choices shown to the endpoint selector and matches
        /// the answer, so the two must stay consistent.
        /// </summary>
        private string GetEndpointName(CodeTypeDeclaration serviceClass) {
            CodeAttributeDeclaration webServiceBindingAttr = serviceClass.CustomAttributes.WebServiceBindingAttribute;
            if (webServiceBindingAttr != null) {
                string bindingName = webServiceBindingAttr.GetArgumentValue("Name");
                if (bindingName != null) {
                    return bindingName;
                }
            }
            return serviceClass.Name;
        }
        #endregion

        /// <summary>
        /// Stops early, with or without a message, at each failed choice. Only after a service and
        /// an endpoint class are fixed does it create webRef and run the type and method imports.
        /// </summary>
        private void CreateWebReference(string uri, ImportedWSDL importedWSDL, bool removeUnusedTypes, string prefix) {
            WsdlString = importedWSDL.WsdlString;

            //Note: WS-I Basic Profile 3.0 - allows several services in one endpoint
            IEnumerable<Service> services = importedWSDL.ServiceDescription.Services;
            Service selectedServiceDescription = null;
            // With no services a message is added, and the null selection below ends the method.
            if (services.IsEmpty()) {
                AddImportMessage(ModelMessageId.WSDL_ImportError_NoServices);
            }
            else {
                selectedServiceDescription = serviceSelector(services);
            }
            if (selectedServiceDescription == null) {
                return;
            }

            CodeNamespace codeNmsp = null;
            try {
                codeNmsp = importedWSDL.Import();
            } catch (Exception ex) {
                StringBuilder sb = new StringBuilder();
                // Joins the message of each exception in the InnerException chain, one per line;
                // e.g. an outer "A" wrapping "B" gives "A", a new line, then "B".
                for (Exception e = ex; e != null; e = e.InnerException) {
                    if (e != ex) {
                        sb.AppendLine();
                    }
                    sb.Append(e.Message);
                }

                AddImportMessage(ModelMessageId.WSDL_CodeDomImportError, sb.ToString());
                return;
            }

            CodeTypeDeclaration serviceClass = null;
            // A deferred query, evaluated again each time it is enumerated, including by the
            // Contains test that builds structureTypes.
            IEnumerable<CodeTypeDeclaration> serviceClasses = codeNmsp.Types.Where(t => t.IsServiceClass);
            //we wanna know whether there are several endpoint services in this WSDL
            if (serviceClasses.CountBiggerThan(1)) {
                // Each endpoint class is offered by its GetEndpointName value.
                string selectedEndpoint = serviceEndpointSelector(serviceClasses.Select(t => GetEndpointName(t)));
                if (StringUtils.IsEmpty(selectedEndpoint)) {
                    return;
                }
                // Single throws if no class, or more than one class, has the chosen name.
                serviceClass = serviceClasses.Single(t => (GetEndpointName(t) == selectedEndpoint));
            }
            else { //0, 1
                // With zero endpoint classes this yields null, and the check below reports the
                // service name.
                serviceClass = serviceClasses.FirstOrDefault();
            }

            if (serviceClass == null) {
                AddImportMessage(ModelMessageId.WSDL_CodeDomImportError, "Unable to find service class " + selectedServiceDescription.Name);
                return;
            }


            // The service name is used both as the reference name and as its service name, and the
            // chosen endpoint name is stored with it.
            this.webRef = new WebReference(eSpace, selectedServiceDescription.Name, selectedServiceDescription.Documentation, uri, selectedServiceDescription.Name, importedWSDL.WsdlString, GetEndpointName(serviceClass));
            this.webRef.Prefix = prefix;
            // Each flag is tested separately; e.g. mode 0x03 sets both UsesOldStyleChoice and
            // UsesOldStyleEnums.
            this.webRef.UsesOldStyleChoice = (this.CompatibilityMode & CompatibilityModes.OldStyleChoice) == CompatibilityModes.OldStyleChoice;
            this.webRef.UsesOldStyleEnums = (this.CompatibilityMode & CompatibilityModes.OldStyleEnums) == CompatibilityModes.OldStyleEnums;
            webRef.AddExternalData(importedWSDL.Imports, importedWSDL.GetExternalSchemasAsString());

            WebServiceInfo webServiceInfo = new WebServiceInfo(serviceClass, selectedServiceDescription.ServiceDescription);

            this.typeResolver = new TypeResolver(this, webServiceInfo);

            // Every generated type that is not an endpoint class, including the endpoint classes
            // that were not chosen, is treated as a structure candidate.
            CodeTypeDeclaration[] structureTypes = codeNmsp.Types.Where(t => !serviceClasses.Contains(t)).ToArray();
            // These three imports share typeResolver and run in this order; the type clean-up
            // comes after them.
            ImportExistingEnumerates(serviceClass, structureTypes);
            ImportStructures(serviceClass, structureTypes, webServiceInfo);
            ImportMethods(serviceClass, selectedServiceDescription, webServiceInfo);
            AllWebReferenceMethods = serviceClass.WebMethods.Count();
            typeResolver.RemoveUnsupportedTypes();
            if (removeUnusedTypes) {
                typeResolver.RemoveUnusedTypes();
            }
        }

        private void ImportExistingEnumerates(CodeTypeDeclaration serviceClass, IEnumerable<CodeTypeDeclaration> structureTypes) {
            // Passes the static entity usages from the mapper; the default mapper created in the
            // constructor leaves them null.
            this.typeResolver.ImportExistingEnumerates(serviceClass, structureTypes, existingObjectsMapper.StaticEntitiesUsages);
        }

        private void ImportStructures(CodeTypeDeclaration serviceClass, IEnumerable<CodeTypeDeclaration> structureTypes, WebServiceInfo webServiceInfo) {
            // Hands the resolver the set of original web method names along with the structure
            // types.
            typeResolver.ImportStructures(structureTypes, webServiceInfo, serviceClass.WebMethods.Select((method) => method.OriginalName).LegacyToHashSet());
        }

        /// <summary>
        /// The index advances for every method, even one whose import fails, so it stays aligned by
        /// position with webServiceInfo.WebMethods.
        /// </summary>
        private void ImportMethods(CodeTypeDeclaration serviceClass, Service service, WebServiceInfo webServiceInfo) {
            int index = 0;
            foreach (CodeMemberMethod method in serviceClass.WebMethods) {
                ImportMethod(method, webServiceInfo, index++);
            }
        }

        /// <summary>
        /// Matches the generated method to its WSDL description by position, not by name. It
        /// returns null when a parameter or return type is unsupported, in which case no
        /// WebReferenceMethod is created.
        /// </summary>
        private WebReferenceMethod ImportMethod(CodeMemberMethod method, WebServiceInfo webServiceInfo, int index) {
            List<MemberInfo> inParameters = new List<MemberInfo>();
            List<MemberInfo> outParameters = new List<MemberInfo>();

            string webOriginalName = method.OriginalName;

            // An index past the end of the WSDL method list gives null, which counts as a missing
            // definition.
            WebMethodInfo wsdlWebMethodInfo = index < webServiceInfo.WebMethods.Length ? webServiceInfo.WebMethods[index] : null;
            string description = string.Empty;
            // The WSDL name is compared after decoding XML name escapes and removing invalid
            // characters. On a mismatch only the description is dropped, and wsdlWebMethodInfo is
            // still passed on to GetParameters.
            if (wsdlWebMethodInfo == null || XmlConvert.DecodeName(wsdlWebMethodInfo.OriginalName).WithoutInvalidChars() != method.Name) {
                AddImportMessage(ModelMessageId.WSDL_ImportWarning, "'" + method.Name + "' method definition not found.");
            }
            else {
                description = FakeSystemWeb.HttpUtility.HtmlDecode(wsdlWebMethodInfo.Description);
            }

            // GetParameters has already added the unsupported-type message when it returns false.
            if (!GetParameters(method, wsdlWebMethodInfo, inParameters, outParameters)) {
                return null;
            }

            // When the WSDL method info is missing, the code method's original name is used instead.
            WebReferenceMethod webRefMethod = new WebReferenceMethod(webRef, webOriginalName, description, webOriginalName, wsdlWebMethodInfo != null ? wsdlWebMethodInfo.OriginalWSDLName : webOriginalName);

            // Each collected input becomes an input parameter on webRefMethod, with the occurrence
            // values and nillability copied from the WSDL.
            inParameters.Apply(delegate (MemberInfo param) {
                WebReferenceGenericInputParameter webRefParam = new WebReferenceGenericInputParameter(webRefMethod, param.Name, FakeSystemWeb.HttpUtility.HtmlDecode(param.Description), param.OriginalName, param.OriginalNameSpace);
                webRefParam.MinOccurs = param.MinOccurs;
                webRefParam.MaxOccurs = param.MaxOccurs;
                webRefParam.Nillable = param.IsNillable;
                // minOccurs "0" gives Unspecified; otherwise nillable gives Null and anything else
                // Undefined. Example: minOccurs "1" and nillable gives Null and is not mandatory;
                // minOccurs "1" and not nillable gives Undefined and is mandatory.
                webRefParam.DefaultValueBehavior = (param.MinOccurs == "0") ? BridaNia.Model.Implementation.Enumerations.DefaultValueBehavior.Unspecified : ((param.IsNillable) ? BridaNia.Model.Implementation.Enumerations.DefaultValueBehavior.Null : BridaNia.Model.Implementation.Enumerations.DefaultValueBehavior.Undefined);
                webRefParam.Type = param.Type;
                webRefParam.IsMandatory = ((param.MinOccurs != "0") && !param.IsNillable);
                // Inputs get both the original default and the resolved default, while outputs
                // below get only FillDefault.
                typeResolver.FillOriginalDefault(webRefParam, param.DefaultValue);
                typeResolver.FillDefault(webRefParam, param.DefaultValue);
            });

            outParameters.Apply(delegate (MemberInfo param) {
                WebReferenceGenericOutputParameter webRefParam = new WebReferenceGenericOutputParameter(webRefMethod, param.Name, FakeSystemWeb.HttpUtility.HtmlDecode(param.Description), param.OriginalName, param.OriginalNameSpace);
                webRefParam.MinOccurs = param.MinOccurs;
                webRefParam.MaxOccurs = param.MaxOccurs;
                webRefParam.Nillable = param.IsNillable;
                webRefParam.Type = param.Type;
                typeResolver.FillDefault(webRefParam, param.DefaultValue);
            });

            return webRefMethod;
        }

        /// <summary>
        /// Fills the two result lists, with the return value first among the outputs, and returns
        /// false as soon as a type is unsupported. Parameters not found in the WSDL info are still
        /// created with defaults and produce a warning.
        /// </summary>
        private bool GetParameters(CodeMemberMethod method, WebMethodInfo webMethodInfo, List<MemberInfo> inParametersResult, List<MemberInfo> outParametersResult) {
            bool unknownInputParamsFound = false;
            bool unknownOuputParamsFound = false;

            string methodName = method.OriginalName;

            Dictionary<string, MemberInfo> inputParameters = null;
            Dictionary<string, MemberInfo> outputParameters = null;
            // Without WSDL info the dictionaries are empty, so every parameter falls back to
            // defaults; the warnings below are skipped, since ImportMethod has already warned.
            if (webMethodInfo != null) {
                inputParameters = webMethodInfo.InputParameters;
                outputParameters = webMethodInfo.OutputParameters;
            }
            else {
                //default
                inputParameters = new Dictionary<string, MemberInfo>();
                outputParameters = new Dictionary<string, MemberInfo>();
            }

            if (!AddReturnParameter(method, outputParameters, outParametersResult)) {
                return false;
            }

            foreach (CodeParameterDeclarationExpression codeDomParam in method.Parameters) {
                // Ignored parameters add nothing to either list.
                if (codeDomParam.IsIgnored)
                    continue;
                String paramName = codeDomParam.Name;
                String originalParamName = codeDomParam.OriginalName;
                AbstractType type = typeResolver.GetType(codeDomParam.Type, codeDomParam.CustomAttributes);
                if (!typeResolver.IsSupported(type)) {
                    AddImportMessage(ModelMessageId.WSDL_UnsupportedParameterType, methodName);
                    return false;
                }

                bool isReferenceParameter = (codeDomParam.Direction == FieldDirection.Ref);

                // Looks the parameter up by its code name, then by its XML-encoded original name.
                // A Ref parameter is split into two: e.g. "count" becomes input "countIn" and
                // output "countOut", each with an In/Out mapping line in front of its description.
                Func<bool, MemberInfo> getOrCreateParam = delegate (bool isOutParam) {
                    MemberInfo ourParam = CollectionsExtensions.GetValueOrDefault(isOutParam ? outputParameters : inputParameters, paramName);
                    if (ourParam == null) {
                        ourParam = CollectionsExtensions.GetValueOrDefault(isOutParam ? outputParameters : inputParameters, XmlConvert.EncodeName(originalParamName));
                    }
                    if (ourParam != null) {
                        ourParam.Name = isReferenceParameter ? originalParamName + (isOutParam ? "Out" : "In") : originalParamName;
                        ourParam.Type = type;
                        ourParam.DefaultValue = codeDomParam.CustomAttributes.DefaultValue;
                        if (isReferenceParameter) {
                            ourParam.Description = originalParamName + " In/Out parameter " + (isOutParam ? "Output" : "Input") + " mapping" + (ourParam.Description.IsEmpty() ? "" : Environment.NewLine) + ourParam.Description;
                        }
                    }
                    else {
                        if (isOutParam) {
                            unknownOuputParamsFound = true;
                        }
                        else {
                            unknownInputParamsFound = true;
                        }
                        // Fallback for a parameter absent from the WSDL info: empty description,
                        // not nillable, minOccurs "0", maxOccurs "1".
                        ourParam = new MemberInfo(paramName, originalParamName, string.Empty, type, false, "0", "1", null, string.Empty);
                    }
                    return ourParam;
                };

                // A Ref parameter satisfies both tests and is added to both lists; In only reaches
                // the first, Out only the second.
                if (((codeDomParam.Direction == FieldDirection.In) | isReferenceParameter)) {
                    inParametersResult.Add(getOrCreateParam(false));
                }
                if (((codeDomParam.Direction == FieldDirection.Out) | isReferenceParameter)) {
                    outParametersResult.Add(getOrCreateParam(true));
                }
            }
            // Unknown parameters are reported only when WSDL info existed for the method.
            if (webMethodInfo != null) {
                if (unknownInputParamsFound) {
                    AddImportMessage(ModelMessageId.WSDL_ImportWarning, "'" + methodName + "' method input parameters definition is invalid.");
                }

                if (unknownOuputParamsFound) {
                    AddImportMessage(ModelMessageId.WSDL_ImportWarning, "'" + methodName + "' method output parameters definition is invalid.");
                }
            }
            return true;
        }

        /// <summary>
        /// Adds nothing and returns true for a void or missing return type; returns false only when
        /// the return type is unsupported.
        /// </summary>
        private bool AddReturnParameter(CodeMemberMethod method, Dictionary<string, MemberInfo> outputParameters, List<MemberInfo> outParametersResult) {
            if (method.ReturnType != null && method.ReturnType.BaseType != typeof(void).FullName) {
                string methodName = method.OriginalName;
                AbstractType type = typeResolver.GetType(method.ReturnType, method.ReturnTypeCustomAttributes);
                if (!typeResolver.IsSupported(type)) {
                    AddImportMessage(ModelMessageId.WSDL_UnsupportedParameterType, methodName);
                    return false;
                }

                string returnName = null;
                string originalReturnName = null;
                // The first of these four attribute kinds found supplies the return element's
                // original name.
                CodeAttributeDeclaration attr = method.ReturnTypeCustomAttributes.GetAttribute(typeof(System.Xml.Serialization.XmlElementAttribute))
                                                ?? method.ReturnTypeCustomAttributes.GetAttribute(typeof(System.Xml.Serialization.XmlArrayAttribute))
                                                ?? method.ReturnTypeCustomAttributes.GetAttribute(typeof(System.Xml.Serialization.SoapElementAttribute))
                                                ?? method.ReturnTypeCustomAttributes.GetAttribute(typeof(System.Xml.Serialization.XmlAnyElementAttribute));
                if (attr != null) {
                    originalReturnName = attr.OriginalName;
                }

                // Example: method "GetUser" without a named attribute is looked up as
                // "GetUserResult", or as "Any" when only XmlAnyElement is present. In both cases
                // the parameter is named "GetUserResult".
                if (originalReturnName.IsEmpty()) {
                    returnName = methodName + "Result";
                    if (method.ReturnTypeCustomAttributes.GetAttribute(typeof(System.Xml.Serialization.XmlAnyElementAttribute)) == null) {
                        originalReturnName = returnName;
                    }
                    else {
                        originalReturnName = "Any";
                    }
                }
                else {
                    returnName = originalReturnName;
                }

                // A missing entry gives a warning and a placeholder with minOccurs and maxOccurs
                // "1". Name and OriginalName are then overwritten with returnName, so the "Any"
                // key serves only for the lookup.
                MemberInfo ourParam = CollectionsExtensions.GetValueOrDefault(outputParameters, originalReturnName);
                if (ourParam == null) {
                    AddImportMessage(ModelMessageId.WSDL_ImportWarning, "'" + methodName + "' method output parameters definition is invalid.");
                    ourParam = new MemberInfo(null, null, string.Empty, null, false, "1", "1", null, string.Empty);
                }
                ourParam.Name = returnName;
                ourParam.OriginalName = returnName;
                ourParam.Type = type;
                ourParam.DefaultValue = method.ReturnTypeCustomAttributes.DefaultValue;
                outParametersResult.Add(ourParam);
            }
            return true;
        }


        #region Classes
        /// <summary>
        /// Carries data about the web reference being refreshed; the parser uses an empty instance
        /// when none is given.
        /// </summary>
        public sealed class ExistingObjectsMapper {
            /// <summary>
            /// The static entities of the existing web reference with the objects that use them, so
            /// that a refresh keeps those usages; null when none are given.
            /// </summary>
            public IEnumerable<Pair<Entity, ServiceStudio.Model.Interfaces.IObject>> StaticEntitiesUsages { get; set; }
        }
        #endregion Classes
    }
}
