/*
 * Backs the designer object for a consumed SOAP web service: it declares the client's editable
 * properties and decides which of them are visible, read-only or invalid, and it drives importing
 * a WSDL into the client. A WSDL location is first turned into a URI by FetchWSDL, which fetches
 * it locally or through the connected environment, retrying remote addresses with a wsdl query.
 * ImportFromWSDLDefinition then builds the client's properties, structures and actions from the
 * parsed result. The static dialog handlers pass the user's binding and method choices back
 * through delegates. All operations log through one shared trace switch.
 */
using Newtonsoft.Json;
using BridaNia.Model;
using BridaNia.Model.Plugins;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Editors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.Plugin.SOAP.Exceptions;
using ServiceStudio.Plugin.SOAP.Model;
using ServiceStudio.Plugin.SOAP.Parser;
using ServiceStudio.Plugin.SOAP.Enumerations;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using static ServiceStudio.Plugin.SOAP.Parser.ImportedWSDL;
using Service = ServiceStudio.Plugin.SOAP.Model.Service;

namespace ServiceStudio.Plugin.SOAP
{
    [CustomServiceStudioObject(DisplayName = "SOAP web service", AddCommandDisplayName = "Consume SOAP Web Service...", DefaultName = "SOAPClient", HasDependentProperties = true, HasDependentChilds = true, Icon = "WebReference.png", CommandsGroupOrder = 8.0f, CommandsInGroupOrder = 9.0f)]
    [CustomObject("{D231E591-9AA4-4FFF-9618-6012EF9AF5D9}")]
    internal sealed class SOAPClientDescriptor : CustomClientDescriptor<SOAPClientDescriptor> {

        /// <summary>
        /// Shared by every static and instance method here, so each import step logs under the same
        /// switch.
        /// </summary>
        private static readonly TraceSwitch soapConsumerTraceSwitch = new OSTraceSwitch("SoapConsume", "SOAPClient.cs");

        /// <summary>
        /// Checked by ValidateAuthenticationUsernameOrPasswordMaxLength with a strict greater-than,
        /// so exactly 128 characters is still accepted.
        /// </summary>
        private const int MaximumLengthUsername = 128;
        private const int MaximumLengthPassword = 128;

        /// <summary>
        /// Not yielded by GetBasePropertyDefinitions; GetPropertyDefinitions inserts it separately
        /// so it is listed among the first properties.
        /// </summary>
        internal static readonly SOAPCallbackActionFlowDescriptor.CallbackReferenceProperty OnRequestCallbackProperty = new SOAPCallbackActionFlowDescriptor.CallbackReferenceProperty(
            "OnRequestCallback",
            "On Before Request",
            "Action to modify the connection, request and/or response message by using extension actions that use the SOAP Extensibility API.",
            "Advanced",
            true,
            new CallbackType[] { CallbackType.OnRequest });

        /// <summary>
        /// Defaults to None, and PropertyIsVisible hides the username and password while this value
        /// is None.
        /// </summary>
        public static readonly EnumProperty<AuthenticationType> AuthenticationTypeProperty = new EnumProperty<AuthenticationType>(
            "AuthenticationType",
            "Authentication Type",
            AuthenticationType.None,
            "Authentication type for each request.",
            "Authentication",
            true,
            false,
            new EnumProperty<AuthenticationType>.Values {
                { AuthenticationType.None, "(None)" },
                { AuthenticationType.BasicAuthentication, "Basic Authentication" }
            },
            (obj, value) => true,
            null);

        /// <summary>
        /// Required only under Basic Authentication and capped at MaximumLengthUsername, both
        /// enforced in ValidateAuthenticationUsernameProperty.
        /// </summary>
        public static readonly StringProperty AuthenticationUsernameProperty = new StringProperty(
            "AuthenticationUsername",
            "Username",
            description: "Username sent for authenticating requests. Can be customized at runtime using Dynamic Authentication or in the environment console.",
            group: "Authentication");

        /// <summary>
        /// Capped at MaximumLengthPassword under Basic Authentication; unlike the username it may
        /// be left empty.
        /// </summary>
        public static readonly StringProperty AuthenticationPasswordProperty = new StringProperty(
            "AuthenticationPassword",
            "Password",
            description: "Password sent for authenticating requests. Can be customized at runtime using Dynamic Authentication or in the environment console.",
            group: "Authentication",
            isPassword: true);

        public static readonly StringProperty WSDLLocationProperty = new StringProperty("WSDLLocation", "WSDL Location", description: "Location where the WSDL is obtained.", group: "Advanced");

        public static readonly StringProperty WSDLProperty = new StringProperty("WSDL", "WSDL", description: "WSDL with the definition of the functionality provided by this SOAP Web Service.", group: "Advanced");

        public static readonly StringProperty BindingProperty = new StringProperty("Binding", "Binding", description: "Binding of the SOAP Web Service.", group: "Advanced");

        public static readonly StringProperty OriginalNameProperty = new StringProperty("OriginalName", "Original Name", description: "Name of the element as defined in the module which implements it (producer module). This property is read-only.", group: "Advanced");

        public static readonly StringProperty OriginalDescriptionProperty = new StringProperty("OriginalDescription", "Original Description", description: "Description of the Web Service as provided in the WSDL.", group: "Advanced");

        public static readonly StringProperty ContractProperty = new StringProperty("Contract", "Contract", description: "Contract of the SOAP Web Service.", group: "Advanced", shownInProperties: false);

        public static readonly StringProperty DefaultUriProperty = new StringProperty("DefaultUri", "DefaultUri", description: "Default Uri of the SOAP Web Service. Can be overriden.", group: "Advanced", shownInProperties: false);

        public static readonly StringProperty MetaDataProperty = new StringProperty("MetaData", "MetaData", description: "MetaData of the Web Service as provided in the WSDL.", group: "Advanced", shownInProperties: false);

        public static readonly BooleanProperty IsDynamicallyAuthenticatedProperty = new BooleanProperty("IsDynamicallyAuthenticated", "IsDynamicallyAuthenticated", "The actions imported can be dynamically authenticated.", true, "Advanced", false, false, false, null);

        /// <summary>
        /// Defaults to DontSend, displayed as No.
        /// </summary>
        public static readonly EnumProperty<IntegratedAuthentication> IntegratedAuthenticationProperty = new EnumProperty<IntegratedAuthentication>(
            "IntegratedAuthentication",
            "Integrated Authentication",
            IntegratedAuthentication.DontSend,
            "Set to Yes to use Integrated Authentication to validate user access.",
            "Advanced",
            false,
            false,
            new EnumProperty<IntegratedAuthentication>.Values {
                { IntegratedAuthentication.Send, "Yes" },
                { IntegratedAuthentication.DontSend, "No" }
            },
            (obj, value) => true,
            null);


        public override string GetParentFolder()
        {
            return "SOAP";
        }

        /// <summary>
        /// The three authentication properties stay editable even when the base definition list
        /// contains them; any other property in that list is reported read-only, and anything
        /// outside it is editable.
        /// </summary>
        public override bool PropertyIsReadOnly(ICustomObject obj, Property property)
        {
            if (property.IsOneOf(
                    AuthenticationTypeProperty as Property,
                    AuthenticationUsernameProperty as Property,
                    AuthenticationPasswordProperty as Property)
                )
                return false;

            return base.GetPropertyDefinitions().Contains(property);
        }

        /// <summary>
        /// Username and password visibility depends only on the authentication type, bypassing the
        /// base check; every other property must be in this descriptor's own list, which includes
        /// the callback, and also pass the base visibility rule.
        /// </summary>
        public override bool PropertyIsVisible(ICustomObject obj, Property property)
        {
            if (property.IsOneOf(AuthenticationUsernameProperty as Property,
                    AuthenticationPasswordProperty as Property))
            {
                return (AuthenticationType)AuthenticationTypeProperty.GetValue(obj) != AuthenticationType.None;
            }
            return GetPropertyDefinitions().Contains(property) && base.PropertyIsVisible(obj, property);
        }

        protected override IEnumerable<Property> GetPropertyDefinitions()
        {
            List<Property> properties = base.GetPropertyDefinitions().ToList();
            // Insert throws ArgumentOutOfRangeException if the base list has fewer than three
            // entries; with the authentication properties yielded first, the callback lands right
            // after them.
            properties.Insert(3, OnRequestCallbackProperty);
            return properties;
        }

        // This handles the OnChooseMethodsDialog event and passes along the selected methods
        // The action to set the selected methods in the dialog is called from here
        public static Dictionary<string, object> OnChooseMethodsDialogEvent(Dictionary<string, object> context, IWorkspace utils, Action<IList<Method>> setMethods, Action goBackToBindings)
        {
            object objBack;
            // The cast throws InvalidCastException if the "back" entry is present but not a
            // string; only the exact string "true" counts as going back.
            if (context.TryGetValue("back", out objBack) && ((string)objBack == "true"))
            {
                // Returns early without reading methodsToChoose, so a back request needs no method
                // list in the context.
                goBackToBindings();
                return context;
            }

            // A missing key throws KeyNotFoundException, and a non-string value becomes null,
            // which JsonConvert.DeserializeObject rejects with ArgumentNullException.
            IList<Method> methodsToChoose = JsonConvert.DeserializeObject<IList<Method>>(context["methodsToChoose"] as string);
            setMethods(methodsToChoose);
            return context;
        }

        // This handles the OnChooseBindingsDialog event and passes along the selected binding and service
        // The action to set the selected service and binding in the dialog is called from here
        public static Dictionary<string, object> OnChooseBindingsDialogEvent(Dictionary<string, object> context, IWorkspace utils, Action<Service, Port> setBindingSelection)
        {
            // Both entries must be present as JSON strings; the port is decoded before the
            // service, and the delegate receives them in service, port order.
            Port selectedPort = JsonConvert.DeserializeObject<Port>(context["selectedPort"] as string);
            Service selectedService = JsonConvert.DeserializeObject<Service>(context["selectedService"] as string);
            setBindingSelection(selectedService, selectedPort);
            return context;
        }

        public override void OnBeforeCreate(ICustomObject parent, CreateCustomObjectDelegate createObject, CustomEventArgs e, IESpace eSpace)
        {
            // Creation is delegated to the editor for ISOAPClient, which receives the createObject
            // callback; marking the event handled follows that call.
            ObjectEditor.For<ISOAPClient>().HandleCreate(e.Workspace, parent, e, eSpace, createObject);
            e.Handled = true;
        }

        internal static SOAPActionDescriptor.UIContext CreateContextToMethods(ImportedWSDL importedWSDL)
        {
            // Both values are stored as JSON text; HasBackButton becomes the string "true" only
            // when the WSDL has more than one binding, which matches the "back" value checked in
            // OnChooseMethodsDialogEvent.
            var context = new SOAPActionDescriptor.UIContext(null, null)
            {
                MethodsToChoose = JsonConvert.SerializeObject(importedWSDL.GetMethodsToChoose()),
                HasBackButton = JsonConvert.SerializeObject(importedWSDL.Bindings.Count() > 1)
            };
            return context;
        }

        /// <summary>
        /// The steps run in a fixed order: client properties, then structures, then actions from
        /// the chosen methods, so later steps can see what earlier ones created. Polymorphic types,
        /// method checks and removal of unused structures and static entities follow, and
        /// unsupported-feature messages plus defaults and nillables come last.
        /// </summary>
        public static void ImportFromWSDLDefinition(ICustomClient client, ImportedWSDL importedWSDL, IEnumerable<Method> methods = null)
        {
            var frame = TraceHelper.GetFrame();
            soapConsumerTraceSwitch.StartOperation(TraceHelper.GetBasicInfo(frame, soapConsumerTraceSwitch) + " with client name:");
            soapConsumerTraceSwitch.LogTitle(client?.Name);
            Stopwatch timeCounter = null;

            try
            {
                // Elapsed time covers every creation step and is stored on importedWSDL in whole
                // milliseconds, even when an exception is thrown.
                timeCounter = Stopwatch.StartNew();

                // Set client properties
                importedWSDL.SetClientProperties(client);
                // Create structures
                importedWSDL.CreateStructuresInClient(client);
                // Create actions
                importedWSDL.CreateActionsInClient(client, methods);
                importedWSDL.SetPolymorphicTypes(client);

                importedWSDL.CheckMethodsToImport(client);
                importedWSDL.RemoveUnusedStructures(client);
                importedWSDL.RemoveUnusedStaticEntities(client);

                importedWSDL.CreateMessagesForUnsupportedFeatures();
                importedWSDL.GetDefaultAndNillables(client);
            }
            catch (InvalidWsdlException e)
            {
                soapConsumerTraceSwitch.WriteLineError(TraceHelper.GetExceptionInfo(e) + " got error with code: '" + ErrorCode.Err_2002 + "' with error message:'" + SOAPHelper.GetExceptionMessage(e) + "'.");
                // An InvalidWsdlException is not rethrown but recorded as Err_2002 in
                // importedWSDL.Errors, so the caller must inspect Errors; any other exception
                // propagates after the finally block.
                importedWSDL.Errors.Add(new Error(ErrorCode.Err_2002, SOAPHelper.GetExceptionMessage(e)));
            }
            finally
            {
                timeCounter.Stop();
                importedWSDL.ElementsCreationTime = (int)timeCounter.ElapsedMilliseconds;
                soapConsumerTraceSwitch.EndOperation(TraceHelper.GetBasicInfo(frame, soapConsumerTraceSwitch));
            }
        }

        /// <summary>
        /// Sets the query of the builder passed in to wsdl and returns that same instance, so the
        /// caller's builder is changed too. Null is returned when the scheme does not contain
        /// "http", for example for file URIs, which tells the caller not to retry.
        /// </summary>
        internal static UriBuilder AddWSDLLocationWithSuffixIfNeeded(UriBuilder uriBuilder)
        {
            UriBuilder newUriBuilder = null;

            if (uriBuilder.Uri.Query != "wsdl")
            {
                // Contains("http") already matches both http and https schemes.
                if (uriBuilder.Uri.Scheme.Contains("http") // Match all http: and https:
                    || uriBuilder.Uri.Scheme.Contains("https"))
                {
                    uriBuilder.Query = "wsdl";
                    newUriBuilder = uriBuilder;
                }
            }
            return newUriBuilder;
        }

        /// <summary>
        /// Requires a server connection and otherwise throws PlatformServerCommunicationException
        /// before any fetch. The first attempt uses the URI exactly as given; only when that
        /// attempt records a fetch error is a second ImportedWSDL built from the same address with
        /// its query set to wsdl, and that second result is returned whatever its errors.
        /// </summary>
        internal ImportedWSDL ImportRemoteWsdl(IWorkspace workspace, UriBuilder uriBuilder)
        {
            var frame = TraceHelper.GetFrame();
            soapConsumerTraceSwitch.StartOperation(TraceHelper.GetBasicInfo(frame, soapConsumerTraceSwitch) + " with uriBuilder: '" + uriBuilder + "'.");

            if (workspace?.ServerConnection == null)
            {
                var msg = "You must be connected to an environment to consume a remote SOAP Web Service.";
                soapConsumerTraceSwitch.WriteLine(TraceHelper.GetBasicInfo(frame, soapConsumerTraceSwitch) + " got the error: '" + msg + "'.");
                throw new PlatformServerCommunicationException(msg);
            }

            var importedWSDL = new ImportedWSDL(workspace, uriBuilder.Uri);
            // Only fetch errors trigger the retry; parse or other errors from the first attempt
            // are returned as they are.
            if (importedWSDL.Errors.Any(err => err.IsWsdlFetchError))
            {
                UriBuilder newUriBuilder = AddWSDLLocationWithSuffixIfNeeded(uriBuilder);
                if (newUriBuilder != null)
                {
                    importedWSDL = new ImportedWSDL(workspace, newUriBuilder.Uri);

                }
            }
            return importedWSDL;
        }

        /// <summary>
        /// Turns a user-entered location into a parsed WSDL and converts its errors into
        /// exceptions, giving invalid-location errors precedence over unexpected ones. Errors of
        /// neither kind do not throw, so the returned object may still carry errors for the caller
        /// to report.
        /// </summary>
        internal ImportedWSDL FetchWSDL(string wsdlLocation, IWorkspace workspace)
        {
            var frame = TraceHelper.GetFrame();
            soapConsumerTraceSwitch.StartOperation(TraceHelper.GetBasicInfo(frame, soapConsumerTraceSwitch) + " with wsdlLocation:");
            soapConsumerTraceSwitch.WriteLine(" '" + wsdlLocation + "'." + Environment.NewLine);
            try
            {
                ImportedWSDL importedWSDL = null;
                UriBuilder uriBuilder = new UriBuilder(wsdlLocation.Contains("http") || wsdlLocation.Contains("file:/") ? wsdlLocation : "file://" + wsdlLocation);
                Settings settings = new Settings();
                // The URL is recorded as recent before fetching, so locations that later fail to
                // load are also stored.
                settings.AddRecentUrl(uriBuilder.Uri);

                // importedWSDL is assigned inside the dialog callback and read afterwards, so it
                // is only set if the callback has run by the time the wait dialog call returns.
                workspace.ShowWaitDialog("Fetching Web Service WSDL", () =>
                {
                    // Local files are read through the workspace's REST service with the server's
                    // short-operation timeout in milliseconds; with no server connection the
                    // timeout is null.
                    if (uriBuilder.Scheme == Uri.UriSchemeFile)
                        importedWSDL = new ImportedWSDL(workspace.RestService, uriBuilder.Uri, (int?)workspace.ServerConnection?.ShortOperationsTimeout.TotalMilliseconds);
                    else
                    {
                        importedWSDL = ImportRemoteWsdl(workspace, uriBuilder);
                    }
                });

                if (importedWSDL.HasErrors)
                {
                    soapConsumerTraceSwitch.WriteLineError(TraceHelper.GetBasicInfo(frame, soapConsumerTraceSwitch) + " gets the following errors:");
                    foreach (Error error in importedWSDL.Errors)
                        soapConsumerTraceSwitch.WriteLineError("error code: '" + error.Code + "' error message: '" + error.Message + "'.");

                    if (importedWSDL.Errors.Any(err => err.IsInvalidWsdlLocationError))
                    {
                        // Only the first invalid-location error is used for the exception message,
                        // even if several were recorded.
                        Error invalidLocationError = importedWSDL.Errors.FirstOrDefault(err => err.IsInvalidWsdlLocationError);
                        soapConsumerTraceSwitch.WriteLine(TraceHelper.GetBasicInfo(frame, soapConsumerTraceSwitch) + " got the error: '" + invalidLocationError.Message + "'.");
                        throw new InvalidWsdlLocationException(invalidLocationError.Message);
                    }
                    else
                    {
                        var unexpectedErrors = importedWSDL.Errors.Where(err => err.IsUnexpectedError);
                        if (unexpectedErrors.Any())
                        {
                            foreach (var unexpectedError in unexpectedErrors)
                                soapConsumerTraceSwitch.WriteLine(TraceHelper.GetBasicInfo(frame, soapConsumerTraceSwitch) + " got the error " + unexpectedError.Code + ": '" + unexpectedError.Message + "'.");
                            soapConsumerTraceSwitch.EndOperation("throw [Exception] 'AggregateException' " + TraceHelper.NoSuccess(frame, soapConsumerTraceSwitch));
                            // One Exception per unexpected error is built with the text "code -
                            // message" and wrapped in a single AggregateException.
                            throw new AggregateException(unexpectedErrors.Select(unexpectedError => new Exception(unexpectedError.Code + " - " + unexpectedError.Message)));

                        }
                    }
                }

                soapConsumerTraceSwitch.EndOperation(TraceHelper.GetBasicInfo(frame, soapConsumerTraceSwitch));

                return importedWSDL;
            }
            catch (UriFormatException e)
            {
                soapConsumerTraceSwitch.WriteLineError(TraceHelper.GetExceptionInfo(e) + " with Invalid WSDL location format exception.");
                soapConsumerTraceSwitch.EndOperation(TraceHelper.GetExceptionInfo(e) + " finished without success.");
                // The original UriFormatException is kept as the inner exception.
                throw new InvalidWsdlLocationException("Invalid WSDL location format", e);
            }
        }

        /// <summary>
        /// Both versions are null when the workspace has no server connection; the mapping call
        /// receives them regardless.
        /// </summary>
        internal void UpdateFeatureCompatibility(ImportedWSDL importedWSDL, IWorkspace workspace)
        {
            importedWSDL.UpdateFeaturesCompatibilityMapping(workspace.ServerConnection?.Version, workspace.ServerConnection?.FactoryLowestPlatformVersion);
        }

        /// <summary>
        /// A null value passes, and a value of exactly maximumLength characters passes; at most one
        /// error message is created per call.
        /// </summary>
        private void ValidateAuthenticationUsernameOrPasswordMaxLength(string value, int maximumLength, string propertyDisplayName, IValidationMessageCreator validationMessageCreator)
        {
            if (value != null && value.Length > maximumLength)
            {
                validationMessageCreator.CreateErrorMessage(
                    "Invalid " + propertyDisplayName,
                    $"{propertyDisplayName} cannot have more than {maximumLength} characters."
                );
                return;
            }
        }

        
        /// <summary>
        /// The yield order fixes the order of the base property list, and GetPropertyDefinitions
        /// counts on it when inserting the callback at index 3.
        /// </summary>
        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
        {
            yield return AuthenticationTypeProperty;
            yield return AuthenticationUsernameProperty;
            yield return AuthenticationPasswordProperty;
            yield return WSDLLocationProperty;
            yield return WSDLProperty;
            yield return BindingProperty;
            yield return OriginalNameProperty;
            yield return OriginalDescriptionProperty;
            yield return ContractProperty;
            yield return DefaultUriProperty;
            yield return MetaDataProperty;
            yield return IsDynamicallyAuthenticatedProperty;
            yield return IntegratedAuthenticationProperty;
            
        }
        
        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason)
        {
            if(!obj.IsInitialized) return;
            _ = (ISOAPClient) obj;
        }
        
        /// <summary>
        /// Dispatches on the property's name string, so only the username and password get custom
        /// checks; the value is cast to string, which throws if another type arrives for those
        /// names.
        /// </summary>
        public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator)
        {
            ISOAPClient clientObj = (ISOAPClient) obj;
            switch(property.Name)
            {
                case "AuthenticationUsername":
                    ValidateAuthenticationUsernameProperty(clientObj, (string) value, validationMessageCreator);
                    break;
                case "AuthenticationPassword":
                    ValidateAuthenticationPasswordProperty(clientObj, (string) value, validationMessageCreator);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The non-empty and length checks run only under Basic Authentication. An empty value gets
        /// the "must be set" error and then passes the length check because it is short, so at most
        /// one of the two errors appears.
        /// </summary>
        private void ValidateAuthenticationUsernameProperty(ISOAPClient obj, string value, IValidationMessageCreator validationMessageCreator)
        {
            if (obj.AuthenticationType.IsOneOf(AuthenticationType.BasicAuthentication))
            {
                if (string.IsNullOrEmpty(value))
                {
                    validationMessageCreator.CreateErrorMessage(
                        $"Invalid {AuthenticationUsernameProperty.DisplayName}",
                        $"{AuthenticationUsernameProperty.DisplayName} must be set when Authentication Type is different from (None)."
                    );
                }
                ValidateAuthenticationUsernameOrPasswordMaxLength(value, MaximumLengthUsername, AuthenticationUsernameProperty.DisplayName, validationMessageCreator);
            }
        }

        /// <summary>
        /// The password is length-checked only; an empty or null password is accepted under Basic
        /// Authentication.
        /// </summary>
        private void ValidateAuthenticationPasswordProperty(ISOAPClient obj, string value, IValidationMessageCreator validationMessageCreator)
        {
            if (obj.AuthenticationType.IsOneOf(AuthenticationType.BasicAuthentication))
            {
                ValidateAuthenticationUsernameOrPasswordMaxLength(value, MaximumLengthPassword, AuthenticationPasswordProperty.DisplayName, validationMessageCreator);
            }
        }
        
        private string GetHelpUrl(ISOAPClient obj)
        {
            return GetHelpUrl((ICustomObject) obj);
        }

        private string GetHelpUrlForProperties(ISOAPClient obj, string propertyName)
        {
            return GetHelpUrlForProperties((ICustomObject) obj, propertyName);
        }

        public override Type ConcreteInterfaceType
        {
            // Objects described here are exposed through ISOAPClient and implemented by
            // SOAPClient, which the two type properties report.
            get { return typeof(ISOAPClient); }
        }

        public override Type ConcreteClassType
        {
            get { return typeof(SOAPClient); }
        }

        public override string GetESpaceTab()
        {
            // The tree tab is taken from SOAPClient's kind singleton, so it changes together with
            // that kind's setting.
            return ((AbstractObjectKind) SOAPClient.Kind.Instance).ESpaceTreeTab;
        }
    }
}
