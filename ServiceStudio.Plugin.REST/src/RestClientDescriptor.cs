/*
 * Defines the REST API consumer element: the properties it edits, which of them are shown, how
 * they are validated, and what happens when they change. It also imports Swagger 2.0 and, behind a
 * workspace feature, OpenAPI 3 definitions. GetJSONDefinition fetches the JSON and
 * GetAbstractSwaggerParser picks a parser for it. ImportFromSwaggerDefinition then registers
 * lazily loaded external references, builds a ClientDefinition, and lets the caller narrow the
 * methods. On refresh it deletes the old elements first, then generates the model and returns the
 * warnings. The property objects and the lazily built authentication sets are static and shared by
 * every client, while basicAuthParamsUpgrader belongs to one descriptor instance.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using BridaNia.Communication.Rest;
using BridaNia.Communication.Rest.Exceptions;
using BridaNia.Model;
using BridaNia.Model.Plugins;
using BridaNia.RuntimeCommon;
using TypeKind = BridaNia.Model.Plugins.TypeKind;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Editors;
using ServiceStudio.PluginAPI.Features;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.Plugin.REST.Enumerations;
using ServiceStudio.Plugin.REST.ModelDefinition;
using ServiceStudio.Plugin.REST.Parser;
using ServiceStudio.Plugin.REST.Translation;
using ServiceStudio.Plugin.REST.Utils;

namespace ServiceStudio.Plugin.REST
{
    /// <summary>
    /// Provides metadata about a CustomObject of kind {17E33556-CCF4-4CBF-818D-E117C090E305}
    /// </summary>
    [CustomServiceStudioObject(DisplayName = "REST API",
        CustomExtendedPropertiesGroup = "HTTP Headers",
        CustomExtendedPropertiesItemName = "Header",
        CustomExtendedPropertiesItemValue = "Value",
        Description = "API to consume information from another system through REST.",
        AddCommandDisplayName = "Consume REST API...", DefaultName = "RESTAPI",
        CommandsGroupOrder = 8, CommandsInGroupOrder = 8,
        HasDependentProperties = true, HasDependentChilds = true, Icon = "rest-consume.ico")]
    [CustomObject("{17E33556-CCF4-4CBF-818D-E117C090E305}")]
    internal sealed class RestClientDescriptor : CustomClientDescriptor<RestClientDescriptor>
    {
        /// <summary>
        /// Neither ValidateProperty nor OnPropertyUpdate does anything for this property; both
        /// switch cases for "SwaggerDefinitionURL" only break.
        /// </summary>
        public static readonly StringProperty SwaggerDefinitionURLProperty = new StringProperty(
           "SwaggerDefinitionURL", "Swagger Definition URL", null,
           "The Swagger 2.0 definition URL. This allows the Refresh feature to suggest the previously inserted one.",
           false, "", "", false, false, false, null);
        
        /// <summary>
        /// The Name contains a space, and OnPropertyUpdate and ValidateProperty match on the
        /// literal "Base URL", so a renamed Name would silently skip validation. Validation makes
        /// it mandatory only once the client has at least one method.
        /// </summary>
        public static readonly StringProperty BaseURLProperty = new StringProperty(
            "Base URL", "Base URL", null,
            "The base URL of all methods of the REST API.\nThis value can be customized at runtime in the environment management console.",
            false, "", "", true, false, false, null);

        /// <summary>
        /// The validator lambda accepts every value. A change is handled in
        /// OnAuthenticationTypePropertyUpdated, and the stored value decides in PropertyIsVisible
        /// which of the Basic and OAuth property sets are hidden.
        /// </summary>
        public static readonly EnumProperty<AuthenticationType> AuthenticationTypeProperty = new EnumProperty<AuthenticationType>(
            "AuthenticationType", "Type", AuthenticationType.None, "The type of authentication that will be used.",
            "Authentication", true, false, new EnumProperty<AuthenticationType>.Values {
                    { AuthenticationType.None, "No authentication" },
                    { AuthenticationType.BasicAuthentication, "Basic authentication" },
                    { AuthenticationType.OAuth2, "OAuth 2.0: client credentials" }
            },
            (obj, value) => true, null
        );
        
        /// <summary>
        /// It belongs to BasicAuthenticationProperties. When the OAuth2 model feature cannot be
        /// loaded, GetPropertyDefinitions replaces it with a copy in the "Basic Authentication"
        /// group. It is validated as required under basic authentication and limited to 128
        /// characters.
        /// </summary>
        public static readonly StringProperty UsernameProperty = new StringProperty(
            "Username", "Username", null,
            "Username sent in the authorization header of all methods for basic authentication. Can be customized at runtime, in the environment console.",
            false, "Authentication", "", true, false, false, null);
        
        /// <summary>
        /// It matches UsernameProperty except for the flag in the IsPassword position, which is
        /// true here; GetPropertyDefinitions copies that position from property.IsPassword.
        /// </summary>
        public static readonly StringProperty PasswordProperty = new StringProperty(
            "Password", "Password", null,
            "Password sent in the authorization header of all methods for basic authentication. Can be customized at runtime, in the environment console.",
            false, "Authentication", "", true, true, false, null);

        /// <summary>
        /// The last argument ties the property to the OAuth2 model feature. It is validated as
        /// printable ASCII only while the authentication type is OAuth2.
        /// </summary>
        public static readonly StringProperty ClientIDProperty = new StringProperty(
            "Client ID", "Client ID", null,
            "App identifier issued by the third-party during the application registration process.",
            false, "Authentication", "", true, false, false, ModelFeatures.RestConsumeOAuth2);
        
        /// <summary>
        /// It is a password-style field like PasswordProperty. Its validation message uses the
        /// lower-case label "Client secret", not this Name.
        /// </summary>
        public static readonly StringProperty ClientSecretProperty = new StringProperty(
            "Client Secret", "Client secret", null,
            "Secret issued by the third-party during the application registration process.",
            false, "Authentication", "", true, true, false, ModelFeatures.RestConsumeOAuth2);
        
        /// <summary>
        /// While the authentication type is OAuth2, IsValidTokenURLProperty requires an absolute
        /// https URI, so an http address is rejected even though it parses.
        /// </summary>
        public static readonly StringProperty AccessTokenURLProperty = new StringProperty(
            "Access Token URL", "Access token URL", null,
            "Authorization server's endpoint that the app will use to obtain an access token.",
            false, "Authentication", "", true, false, false, ModelFeatures.RestConsumeOAuth2);
        
        /// <summary>
        /// ValidateScopesProperty splits the value on spaces and checks each token separately. An
        /// empty or blank value is accepted.
        /// </summary>
        public static readonly StringProperty ScopesProperty = new StringProperty(
            "Scopes", "Scopes", null,
            "The scopes of the access request. The scopes should be separated by space.\nExample: readwrite.name read.address",
            false, "Authentication", "", true, false, false, ModelFeatures.RestConsumeOAuth2);
        
        /// <summary>
        /// clearAuthenticationProperties resets it through its
        /// EnumProperty&lt;ClientAuthentication&gt; branch. That is the only enum type that method
        /// handles, so this default, SendAsBasicAuthHeader, is what a cleared client gets back.
        /// </summary>
        public static readonly EnumProperty<ClientAuthentication> ClientAuthenticationProperty = new EnumProperty<ClientAuthentication>("ClientAuthentication", "Client authentication", ClientAuthentication.SendAsBasicAuthHeader, "Select how to send client ID and client secret.",
            "Authentication", true, false, new EnumProperty<ClientAuthentication>.Values {
                    { ClientAuthentication.SendAsBasicAuthHeader, "Send as Basic Auth header" },
                    { ClientAuthentication.SendInBody, "Send client credentials in body" }
            },
            (obj, value) => true, ModelFeatures.RestConsumeOAuth2);
        
        /// <summary>
        /// No validation and no update handling apply; both switches treat "DateFormat" as a no-op.
        /// </summary>
        public static readonly EnumProperty<DateFormat> DateFormatProperty = new EnumProperty<DateFormat>("DateFormat", "Date Format", DateFormat.ISO, "Date format used by the Web Service.",
            "Advanced", true, false, new EnumProperty<DateFormat>.Values {
                { DateFormat.ISO, "2014-01-01T00:00:00Z (ISO)" },
                { DateFormat.UNIXTimestamp, "1388534400 (UNIX)" },
                { DateFormat.WCF, "/Date(1388534400000)/ (WCF)" }
            }, (obj, value) => true, null);
        
        /// <summary>
        /// Its visibility follows a workspace feature in PropertyIsVisible, but only when the
        /// OAuth2 feature is usable. Choosing Yes opens a confirmation in
        /// OnInteroperabilityPropertyUpdated, and cancelling it sets the value back to No.
        /// </summary>
        public static readonly EnumProperty<Interoperability> 
            InteroperabilityProperty =
                new EnumProperty<Interoperability>("Interoperability", "API Producer",
                    Interoperability.No, "Defines the producer of this REST API. Selecting ODC ensures all methods count as 0 application objects (AOs).",
                    "Advanced", true, false,
                    new EnumProperty<Interoperability>.Values {
                        { Interoperability.No, "External system or other" },
                        { Interoperability.Yes, "ODC" },
                    }, (obj, value) => true, ModelFeatures.RestClientInteroperability);

        /// <summary>
        /// Stays null until BasicAuthenticationProperties is first read. After that the same set is
        /// reused for every client.
        /// </summary>
        private static IEnumerable<Property>? basicAuthenticationProperties = null;
        /// <summary>
        /// PropertyIsVisible and the authentication-type switch both read this, so the set is built
        /// on the first of those calls.
        /// </summary>
        private static IEnumerable<Property> BasicAuthenticationProperties
        {
            get
            {
                if (basicAuthenticationProperties == null)
                {
                    InitializeBasicAuthenticationProperties();
                }
                return basicAuthenticationProperties!;
            }
        }
        
        /// <summary>
        /// A HashSet is used so that the Contains checks in PropertyIsVisible are set lookups
        /// rather than list scans.
        /// </summary>
        private static void InitializeBasicAuthenticationProperties()
        {
            basicAuthenticationProperties = new HashSet<Property>
            {
                UsernameProperty,
                PasswordProperty
            };
        }

        /// <summary>
        /// Holds the five OAuth properties after the first read of OAuthProperties; null before
        /// that.
        /// </summary>
        private static IEnumerable<Property>? oAuthProperties = null;
        private static IEnumerable<Property> OAuthProperties
        {
            get
            {
                if (oAuthProperties == null)
                {
                    InitializeOAuthProperties();
                }
                return oAuthProperties!;
            }
        }
        /// <summary>
        /// Includes ClientAuthenticationProperty, which is why clearAuthenticationProperties must
        /// handle an enum as well as strings.
        /// </summary>
        private static void InitializeOAuthProperties()
        {
            oAuthProperties = new HashSet<Property>
            {
                ClientIDProperty,
                ClientSecretProperty,
                AccessTokenURLProperty,
                ScopesProperty,
                ClientAuthenticationProperty
            };
        }

        /// <summary>
        /// Prefixes each unsupported element line in the detail text of the import warnings.
        /// </summary>
        private const char BulletChar = '•';
        /// <summary>
        /// The limit applies to the single dictionary shared by the whole recursive load, not to
        /// each file. With 100 URIs already registered, any further new URI gets a "limit" error
        /// warning and is skipped.
        /// </summary>
        private const int MaxExternalSwaggerDefinitions = 100;

        /// <summary>
        /// Per client, it keeps the username and password read just before switching the
        /// authentication type away from Basic and OAuth2. It is filled only in the default branch
        /// of OnAuthenticationTypePropertyUpdated.
        /// </summary>
        internal Dictionary<ICustomObject, Pair<string, string>> basicAuthParamsUpgrader =
            new Dictionary<ICustomObject, Pair<string, string>>();

        /// <summary>
        /// Requires an http or https scheme, in any letter case, followed by at least one character
        /// with no '?' or '#'. A URL that has a query string or fragment therefore fails, even if
        /// Uri could parse it.
        /// </summary>
        private static readonly Regex uriRegex = new Regex(@"^https?://[^?#]+$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        
        /// <summary>
        /// Maps a filter label to the file extensions it lists, here only "json".
        /// </summary>
        private static readonly Dictionary<string, string[]> jsonsFileFilter = new Dictionary<string, string[]> {
            { "JSON Files", new[]{ "json" } }
        };

        /// <summary>
        /// Each callback property accepts a plain and an Advanced callback type.
        /// ExtraOnPropertyUpdate retypes the parameters only for the plain ones.
        /// </summary>
        internal static readonly RestCallbackActionFlowDescriptor.CallbackReferenceProperty OnBeforeRequestCallbackProperty = new RestCallbackActionFlowDescriptor.CallbackReferenceProperty("OnBeforeRequestCallback", "On Before Request", "The action to customize the request before sending it.", "Advanced", true, new CallbackType[] { CallbackType.OnBeforeRequest, CallbackType.OnBeforeRequestAdvanced });
        internal static readonly RestCallbackActionFlowDescriptor.CallbackReferenceProperty OnAfterResponseCallbackProperty = new RestCallbackActionFlowDescriptor.CallbackReferenceProperty("OnAfterResponseCallback", "On After Response", "The action to customize the response before it is processed.", "Advanced", true, new CallbackType[] { CallbackType.OnAfterResponse, CallbackType.OnAfterResponseAdvanced });

        public override string GetParentFolder() => "REST";
        public override string GetParentFolderIcon() => GetImageResourceName("rest.ico");
        /// <summary>
        /// Passes the base definitions through unchanged, except when the OAuth2 model feature
        /// cannot be loaded. In that case Username and Password are swapped for copies that sit in
        /// "Basic Authentication" and carry no feature. The two callback properties are appended
        /// after every base property.
        /// </summary>
        protected override IEnumerable<Property> GetPropertyDefinitions()
        {
            foreach (Property property in base.GetPropertyDefinitions())
            {
                // The feature check runs again for every property in the loop, and only Username
                // and Password are affected by it.
                if (!ModelFeatures.RestConsumeOAuth2.CanBeLoaded())
                {
                    // OAuth was not supported so Basic Authentication was named differently. 
                    if (property.Name == "Username" || property.Name == "Password")
                    {
                        // The copy keeps the name, display name, description and the shown,
                        // password and preview flags. Only the group and the feature argument
                        // change.
                        yield return new StringProperty(property.Name, property.DisplayName, null, property.Description,
                            false, "Basic Authentication", "",
                            property.IsShownInProperties, property.IsPassword, property.AffectsPreview, null);
                        // continue keeps the original property from also being yielded after its
                        // copy.
                        continue;
                    }
                }

                yield return property;
            }

            yield return OnBeforeRequestCallbackProperty;
            yield return OnAfterResponseCallbackProperty;
        }

        /// <summary>
        /// Offers common HTTP header names when the user adds an extended property, which this
        /// element presents as a header with a value.
        /// </summary>
        public override IEnumerable<string> GetExtendedPropertyNameSuggestions()
        {
            yield return "Authorization";
            yield return "Accept";
            yield return "Accept-Language";
            yield return "Content-Type";
        }

        /// <summary>
        /// Parsing is tested by letting the Uri constructor throw. A null, relative or malformed
        /// string is caught and yields false. DebuggerNonUserCode marks the method as non-user
        /// code, so a debugger running with Just My Code does not stop on these expected
        /// exceptions.
        /// </summary>
        [DebuggerNonUserCode]
        public static bool CanParseURI(string url)
        {
            try
            {
                Uri res = new Uri(url);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool IsValidUrlProperty(string value, bool isMandatory, out ValueTuple<string, string> error)
        {
            if (isMandatory && string.IsNullOrWhiteSpace(value))
            {
                error = ("Required Property Value", "URL must be set.");
                return false;
            }
            

            if (!string.IsNullOrWhiteSpace(value))
            {
                if (!uriRegex.IsMatch(value) || !CanParseURI(value))
                {
                    error = ("Invalid URL", "The URL must be http://host/path, https://host/path or a file system path.");
                    return false;
                }
            }
            
            error = (string.Empty, string.Empty);
            return true;
        }

        /// <summary>
        /// Reports an error only on failure, using the title and message chosen by
        /// IsValidUrlProperty. A valid value adds nothing.
        /// </summary>
        public static void ValidateUrlProperty(string value, bool validateMandatory, IValidationMessageCreator validationMessageCreator)
        {
            if (!IsValidUrlProperty(value, validateMandatory, out ValueTuple<string, string> error))
            {
                validationMessageCreator.CreateErrorMessage(error.Item1, error.Item2);
            }
        }

        /// <summary>
        /// A blank value is reported as required. Otherwise the value must be an absolute URI whose
        /// scheme is https; a relative path or an http address gets the "must start with https"
        /// message.
        /// </summary>
        private static bool IsValidTokenURLProperty(string value, out ValueTuple<string, string> error)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                error = ("Required Property Value", "Access token URL must be set.");
                return false;
            }

            if (Uri.TryCreate(value, UriKind.Absolute, out Uri? parsedUri) && parsedUri?.Scheme == Uri.UriSchemeHttps)
            {
                error = (string.Empty, string.Empty);
                return true;
            }

            error = ("Invalid Access token URL", "Access token URL must start with \"https://\".");
            return false;
        }

        /// <summary>
        /// Empty or null values get the required message and return early, because the "+" in the
        /// pattern would reject them anyway and produce a second, misleading error.
        /// </summary>
        private void ValidatePropertyWithPrintableASCIIChars(string value, string propertyName, IValidationMessageCreator validationMessageCreator)
        {
            if (string.IsNullOrEmpty(value))
            {
                validationMessageCreator.CreateErrorMessage("Required Property Value", propertyName + " must be set.");
                return;
            }

            //https://www.w3.org/Protocols/rfc2616/rfc2616-sec2.html#sec2.2
            string regexPattern = "^[ -~]+$"; //printable ASCII
            // The range from space (0x20) to tilde (0x7E) excludes tabs, line breaks and every
            // non-ASCII letter. A value with an accented letter, for instance, fails.
            if (!Regex.IsMatch(value, regexPattern))
            {
                validationMessageCreator.CreateErrorMessage($"Invalid {propertyName}", propertyName + " must only contain printable ASCII characters.");
            }
        }

        /// <summary>
        /// Checks length only. A null value passes because null?.Length &gt; 128 evaluates to
        /// false, and an empty value passes too; the required check lives in
        /// ValidateUsernameOrPassword. A string of 129 characters fails.
        /// </summary>
        private static bool IsValidUsernameOrPassword(string? value, string propertyDisplayName, out ValueTuple<string, string> error)
        {
            if (value?.Length > 128)
            {
                error = ($"Invalid {propertyDisplayName}", $"{propertyDisplayName} cannot have more than 128 characters.");
                return false;
            }

            error = (string.Empty, string.Empty);
            return true;
        }

        /// <summary>
        /// The error text uses the property's display name, so it matches the label shown in the
        /// editor.
        /// </summary>
        public static bool IsValidUsername(string value, out ValueTuple<string, string> error)
        {
            return IsValidUsernameOrPassword(value, UsernameProperty.DisplayName, out error);
        }

        public static bool IsValidPassword(string value, out ValueTuple<string, string> error)
        {
            return IsValidUsernameOrPassword(value, PasswordProperty.DisplayName, out error);
        }

        /// <summary>
        /// Both checks run independently, so a value can get the required error and the length
        /// error in the same pass. The required check applies only under basic authentication,
        /// while the length limit applies whatever the authentication type.
        /// </summary>
        private void ValidateUsernameOrPassword(IRestClient obj,
            string value, string propertyDisplayName, IValidationMessageCreator validationMessageCreator)
        {
            if (obj.AuthenticationType == AuthenticationType.BasicAuthentication && string.IsNullOrEmpty(value))
            {
                validationMessageCreator.CreateErrorMessage("Required Property Value", propertyDisplayName + " must be set.");
            }
            
            if (!IsValidUsernameOrPassword(value, propertyDisplayName, out ValueTuple<string, string> error))
            {
                validationMessageCreator.CreateErrorMessage(error.Item1, error.Item2, "17216");
            }
        }

        
        /// <summary>
        /// A client with zero actions is invalid. The error names the client and asks for at least
        /// one method.
        /// </summary>
        private static bool IsValidRestAPI(ICustomClient client, out ValueTuple<string, string> error)
        {
            if (!client.Actions.Any())
            {
                error = ("Invalid REST API", client.Name + " must have at least one method.");
                return false;
            }

            error = (string.Empty, string.Empty);
            return true;
        }
        
        /// <summary>
        /// The base validation runs first, and the method-count error is added only when the object
        /// is an ICustomClient.
        /// </summary>
        public override void Validate(ICustomObject obj, IValidationMessageCreator validationMessageCreator)
        {
            base.Validate(obj, validationMessageCreator);
            
            if (obj is ICustomClient client && !IsValidRestAPI(client, out ValueTuple<string, string> error))
            {
                validationMessageCreator.CreateErrorMessage(error.Item1, error.Item2, "17216");
            }
        }
        
        /// <summary>
        /// When the OAuth2 feature is usable in the client's context, the Basic and OAuth sets are
        /// hidden unless their authentication type is selected. Interoperability follows a
        /// workspace feature and skips the base rule. When the OAuth2 feature is not usable, the
        /// base rule alone decides, so every authentication property stays eligible to be shown.
        /// </summary>
        public override bool PropertyIsVisible(ICustomObject obj, Property property)
        {
            if (ModelFeatures.RestConsumeOAuth2.CanBeUsedInServiceStudio(PluginProvider.GetContext((IObject)obj)))
            {
                if (BasicAuthenticationProperties.Contains(property) && 
                    AuthenticationTypeProperty.GetValue(obj) != AuthenticationType.BasicAuthentication)
                {
                    return false;
                }
                
                if (OAuthProperties.Contains(property) && 
                    AuthenticationTypeProperty.GetValue(obj) != AuthenticationType.OAuth2) {
                    return false;
                }
                
                // I can't find a way to make this property appear only when the respective flag is active. =(
                if (property.IsOneOf(InteroperabilityProperty))
                {
                    return WorkspaceProvider.Features.IsFeatureEnabled("f891255b-ea72-5e52-95bd-873686b66732");
                }
            }
            
            return base.PropertyIsVisible(obj, property);
        }

        /// <summary>
        /// Resets each string property and each ClientAuthentication enum property to its declared
        /// default. Properties of any other type in the sequence are left as they are.
        /// </summary>
        private void clearAuthenticationProperties(ICustomClient client, IEnumerable<Property> properties)
        {
            foreach (Property property in properties)
            {
                if (property is StringProperty stringProperty)
                {
                    stringProperty.SetValue(client, stringProperty.DefaultValue);
                }
                else if (property is EnumProperty<ClientAuthentication> enumProperty)
                {
                    enumProperty.SetValue(client, enumProperty.DefaultValue);
                }
            }
        }

        /// <summary>
        /// Creation is handed to the editor for IRestClient. The event is then marked handled so
        /// that the caller's own creation path is not used as well.
        /// </summary>
        public override void OnBeforeCreate(ICustomObject parent, CreateCustomObjectDelegate createObject, CustomEventArgs e, IESpace espace)
        {
            ObjectEditor.For<IRestClient>().HandleCreate(e.Workspace, parent, e, espace, createObject);
            e.Handled = true;
        }

        /// <summary>
        /// Tries Swagger 2.0 first and returns that parser when both its content and its version
        /// are valid. On failure it returns null, sets status to one of "InvalidVersion",
        /// "Invalid30" or "Invalid20", traces an error and sends invalid-import telemetry. On
        /// success status is left unchanged.
        /// </summary>
        internal static AbstractSwaggerParser? GetAbstractSwaggerParser(string jsonStr, Uri definitionURI, ref string status, bool isRefresh = false)
        {
            SwaggerParser20 swaggerParser20 = new SwaggerParser20(jsonStr, definitionURI);

            // The OpenAPI 3 workspace feature is read once and decides which failure branch runs
            // below.
            bool OpenAPI3ImportFeature = WorkspaceProvider.Features.IsFeatureEnabled("f5fcaeed-f2d6-5003-a478-1f787df1776a");
            if (swaggerParser20.IsValid() && swaggerParser20.IsVersionValid())
            {
                OSTrace.Info("RestClient: SwaggerParser20 is valid");
                return swaggerParser20;
            }

            // With the feature on, a document that is valid 2.0 but has a bad version is still
            // handed to the 3.0 parser, so its status comes from the 3.0 checks: "InvalidVersion"
            // or "Invalid30".
            if (OpenAPI3ImportFeature)
            {
                SwaggerParser30 swaggerParser30 = new SwaggerParser30(jsonStr, definitionURI);
                if (swaggerParser30.IsValid())
                {
                    if (swaggerParser30.IsVersionValid())
                    {
                        OSTrace.Info($"RestClient: SwaggerParser30 is valid (OpenAPI3ImportFeature={OpenAPI3ImportFeature})");
                        return swaggerParser30;
                    }
                    
                    OSTrace.Error("RestClient: SwaggerParser30 has an invalid version");
                    Telemetry.Telemetry.SendInvalidImportSwaggerResult(swaggerParser30, typeof(RestClientDescriptor), null, false, isRefresh);
                    status = "InvalidVersion";
                }
                else
                {
                    OSTrace.Error($"RestClient: SwaggerParser30 is invalid (OpenAPI3ImportFeature={OpenAPI3ImportFeature})");
                    Telemetry.Telemetry.SendInvalidImportSwaggerResult(swaggerParser30, typeof(RestClientDescriptor), null, false, isRefresh);
                    status = "Invalid30";
                }
            }
            else if (swaggerParser20.IsValid() && !swaggerParser20.IsVersionValid())
            {
                OSTrace.Error("RestClient: SwaggerParser20 has an invalid version");
                Telemetry.Telemetry.SendInvalidImportSwaggerResult(swaggerParser20, typeof(RestClientDescriptor), null, false, isRefresh);
                status = "InvalidVersion";
            }
            else
            {
                OSTrace.Error("RestClient: SwaggerParser20 is invalid.");
                status = "Invalid20";
                Telemetry.Telemetry.SendInvalidImportSwaggerResult(swaggerParser20, typeof(RestClientDescriptor), null, false, isRefresh);
            }

            return null;
        }

        /// <summary>
        /// Picks one of three routes. A file URI is read from disk; fromLocalFile makes a direct
        /// GET through the workspace REST service; any other URI is fetched by the server.
        /// Exceptions become a status and message and the method returns null, while on success
        /// both ref values are left unchanged. The local GET swallows its own errors, so on that
        /// route a failure returns null with status untouched.
        /// </summary>
        internal static string? GetJSONDefinition(IWorkspace workspace, Uri definitionURI, ref string status, ref string errorMessage, bool fromLocalFile = false)
        {
            string? jsonStr = null;
            try
            {
                if (definitionURI.Scheme == Uri.UriSchemeFile)
                {
                    jsonStr = File.ReadAllText(definitionURI.LocalPath);
                }
                else if (fromLocalFile)
                {
                    jsonStr = LocallyGetJSONDefinitionString(workspace.RestService, definitionURI);
                }
                else
                {
                    // The server fetch runs inside the connection's AuthenticatedOperation, which
                    // is given IsInvalidTokenException500 as its exception test.
                    jsonStr = workspace.ServerConnection.AuthenticatedOperation(() => RemotelyGetJSONDefinitionString(workspace, definitionURI), ServiceStudio.PluginAPI.ServerConnection.IsInvalidTokenException500);
                }
            }
            catch (NotFoundException e)
            {
                status = "InvalidLocation";
                errorMessage = e.Message;
            }
            catch (Exception  ex) when (ex.IsHttpRequestException())
            {
                status = "RemoteError";
                errorMessage = ex.Message;
            }
            catch (IOException e)
            {
                status = "InvalidLocation";
                errorMessage = e.Message;
            }
            catch (Exception e)
            {
                status = "Error";
                errorMessage = e.Message;
            }

            return jsonStr;
        }

        /// <summary>
        /// The main definition is stored as "import_" plus its sanitized file name plus ".json".
        /// External files use their own names without the prefix. If two external files sanitize
        /// to the same name, the later one replaces the earlier.
        /// </summary>
        internal static IDictionary<string, byte[]> GetSwaggerFileAttachment(AbstractSwaggerParser swaggerParser)
        {
            // Takes the last path segment, removes invalid characters and appends ".json". For
            // example, a path ending in "petstore.yaml" gives "petstore.yaml.json", and the main
            // file is then stored as "import_petstore.yaml.json".
            static string GetSwaggerName(Uri swaggerUri) => Path.GetFileName(swaggerUri.LocalPath).WithoutInvalidChars() + ".json";

            Dictionary<string, byte[]> attachments = new Dictionary<string, byte[]>();
            string attachmentName = "import_" + GetSwaggerName(swaggerParser.SwaggerDefinitionURI);
            // ImportedSwagger is expected to be set by the time an attachment is built; the
            // null-forgiving operator only silences the compiler.
            byte[] attachmentContent = Encoding.UTF8.GetBytes(swaggerParser.ImportedSwagger!);
            attachments.Add(attachmentName, attachmentContent);

            if (!swaggerParser.ExternalSwaggerFiles.IsNullOrEmpty())
            {
                foreach (Pair<Uri, string> External in swaggerParser.ExternalSwaggerFiles)
                {
                    attachmentName = GetSwaggerName(External.First);
                    // An external file whose download failed was recorded with null content and is
                    // attached as an empty byte array.
                    attachmentContent = Encoding.UTF8.GetBytes(External.Second ?? string.Empty);
                    attachments[attachmentName] = attachmentContent;
                }
            }

            return attachments;
        }

        /// <summary>
        /// Asks the server to fetch the definition, sending the studio user's login, the encrypted
        /// password and the target URL to the "GetSwaggerDefinition" endpoint. The call times out
        /// after 30 seconds, and errors propagate to GetJSONDefinition's catch clauses.
        /// </summary>
        private static string RemotelyGetJSONDefinitionString(IWorkspace workspace, Uri definitionURI)
        {
            SwaggerDefinitionRequest request = new SwaggerDefinitionRequest
            {
                SCLogin = workspace.ServerConnection.UserName,
                SCPassword = workspace.ServerConnection.EncryptedPassword,
                SwaggerURL = definitionURI.ToString()
            };

            HttpRequestParameters httpParameters =
                new HttpRequestParameters(uri: RestHelper.GetRestUrl(workspace.ServerConnection, "GetSwaggerDefinition"),
                    requestBody: request,
                    timeout: TimeSpan.FromSeconds(30));

            IRestService restService = workspace.RestService;
            var response = restService.Post(httpParameters);
            return response.GetStringResult()!;
        }

        /// <summary>
        /// Fetches the definition straight from the given URI. Any exception is swallowed and null
        /// returned, so the caller cannot tell a failed request from an empty result.
        /// </summary>
        private static string? LocallyGetJSONDefinitionString(IRestService restService, Uri definitionURI)
        {
            try
            {
                HttpRequestParameters httpParameters = new HttpRequestParameters(uri: definitionURI);
                var response = restService.Get(httpParameters);
                return response.GetStringResult()!;
            }
            catch { return null; }
        }

        /// <summary>
        /// Yields up to two error warnings: one when the client has no methods and one when the
        /// Base URL is blank or invalid. The Base URL check is always mandatory here, because it
        /// runs after generation. The cast assumes that every client passed in is an IRestClient.
        /// </summary>
        private static IEnumerable<Warning> GetClientErrors(ICustomClient parentClient)
        {
            IRestClient? restClient = parentClient as IRestClient;
            
            if (!IsValidRestAPI(parentClient, out ValueTuple<string, string> err))
            {
                yield return new Warning { Title = err.Item1, Message = err.Item2, IsError = true};
            }
            
            if (!IsValidUrlProperty(restClient!.BaseURL, true, out err))
            {
                yield return new Warning { Title = err.Item1, Message = err.Item2, IsError = true};
            }
        }

        /// <summary>
        /// Warnings are collected in this order: client errors, then the parser's own warnings,
        /// then one summary each for multi-type and oneOf elements. Each summary has a three-line
        /// title and one bullet line per element; two elements "a" and "b" give "• a" and "• b" on
        /// separate lines.
        /// </summary>
        private static Warnings GetImportErrorsAndWarnings(ICustomClient parentClient, AbstractSwaggerParser swaggerParser)
        {
            Warnings warnings = Warnings.Empty();

            warnings.AddRange(GetClientErrors(parentClient));
            warnings.AddRange(swaggerParser.Warnings);

            if (swaggerParser.ItemsWithTypeArrays.Any())
            {
                StringBuilder sb1 = new StringBuilder();

                sb1.AppendLine(
                    $"{swaggerParser.VersionName} specifications that contain elements with more than one type are not supported in BridaNia.");
                sb1.AppendLine(
                    "We have automatically set the data type to Text, but you can change it to a different one.");
                sb1.AppendLine("These are the unsupported elements:");
                StringBuilder sb2 = new StringBuilder();
                foreach (string item in swaggerParser.ItemsWithTypeArrays)
                {
                    sb2.AppendLine($"{BulletChar} {item}");
                }

                warnings.AddWarning(sb1.ToString(), sb2.ToString());
            }

            if (swaggerParser.ItemsWithOneOf.Any())
            {
                StringBuilder sb1 = new StringBuilder();

                sb1.AppendLine($"{swaggerParser.VersionName} specifications that contain elements with more than one type are not supported.");
                sb1.AppendLine("We have automatically set the data type, but you can change it to a different one.");
                sb1.AppendLine("These are the unsupported elements:");
                StringBuilder sb2 = new StringBuilder();
                foreach (string item in swaggerParser.ItemsWithOneOf)
                {
                    sb2.AppendLine($"{BulletChar} {item}");
                }

                warnings.AddWarning(sb1.ToString(), sb2.ToString());
            }

            return warnings;
        }

        /// <summary>
        /// When the warnings include any ExceptionWarning, the first one is rethrown as an
        /// ExceptionWithAttachments carrying its message, trace and file attachments; otherwise
        /// nothing happens. Callers must be ready for this method to throw.
        /// </summary>
        internal static void SendToSauron(IEnumerable<Warning> warnings)
        {
            if(warnings.OfType<ExceptionWarning>().Any())
            {
                var exceptionWithAttachment = warnings.OfType<ExceptionWarning>().First();
                throw new ExceptionWithAttachments(exceptionWithAttachment.Message, exceptionWithAttachment.Trace, exceptionWithAttachment.Attachments.ToArray());
            }
        }

        /// <summary>
        /// Writes each warning to the trace as "Title: Message", at error level when IsError is set
        /// and at warning level otherwise.
        /// </summary>
        private void TraceWarnings(IEnumerable<Warning> messages)
        {
            foreach (Warning error in messages)
            {
                if (error.IsError)
                {
                    OSTrace.Error(error.Title + ": " + error.Message);
                }
                else
                {
                    OSTrace.Warning(error.Title + ": " + error.Message);
                }
            }
        }

        /// <summary>
        /// Evaluated against the client's own context, so two clients can differ.
        /// ImportFromSwaggerDefinition stores the result on the parser before parsing.
        /// </summary>
        internal static bool IsRestEnumFeatureSupported(ICustomClient client)
        {
            return ModelFeatures.SwaggerEnums.CanBeUsedInServiceStudio(PluginProvider.GetContext((IObject)client));
        }

        /// <summary>
        /// Like the enum check, evaluated per client and copied to the parser before any import
        /// work starts.
        /// </summary>
        internal static bool IsRestMultipartFeatureSupported(ICustomClient client)
        {
            return ModelFeatures.MultipartFormat.CanBeUsedInServiceStudio(PluginProvider.GetContext((IObject)client));
        }

        /// <summary>
        /// Every path returns true, so callers treat the selection as accepted. Without a
        /// workspace, or when the workspace is unattended, the definition is left unfiltered.
        /// Otherwise it is narrowed to selectedMethods when that argument is given; isRefresh and
        /// refresh are not read here.
        /// </summary>
        internal static bool ChooseRestMethods(IWorkspace? workspace, ClientDefinition clientDefinition, bool isRefresh = false, RefreshRest? refresh = null, IEnumerable<RESTMethod>? selectedMethods = null)
        {
            if (workspace is null || workspace.IsUnattended)
            {
                return true;
            }

            if (selectedMethods is not null)
            {
                clientDefinition.FilterMethods(selectedMethods);
            }

            return true;
        }

        /// <summary>
        /// Builds the client definition for OpenAPI 3, with the REST service available to the
        /// parser's own lookups.
        /// </summary>
        internal static ClientDefinition CreateElementsFromDefinition(IRestService restService, SwaggerParser30 swaggerParser)
        {
            return swaggerParser.CreateClientDefinitionFromSwagger(restService);
        }

        /// <summary>
        /// Has the shape that the loaders expect for getExternalJson once the workspace is bound,
        /// and wraps the JSON, status and message of a single fetch.
        /// </summary>
        internal static ExternalReferenceLoadInfo GetExternalJson(IWorkspace workspace, Uri uri, string status, string errorMessage, bool fromLocalFile)
        {
            var ret = GetJSONDefinition(workspace, uri, ref status, ref errorMessage, fromLocalFile);
            return new ExternalReferenceLoadInfo(ret, status, errorMessage);
        }

        /// <summary>
        /// Keeps callback structures, because the On Before Request and On After Response flows are
        /// typed with them. Every other structure, every entity and every action is deleted. Each
        /// collection is copied with ToList first, so that deleting does not change the collection
        /// while it is being enumerated.
        /// </summary>
        private static void DeleteOldClient(ICustomClient client)
        {
            client.Structures.ToList().ForEach(structure =>
            {
                if (structure.GetCustomObjectDescriptor() != CustomObjectDescriptor<RestCallbackStructureDescriptor>.Instance)
                {
                    structure.Delete();
                }
            });
            client.Entities.ToList().ForEach(entity => entity.Delete());
            client.Actions.ToList().ForEach(action => ((BridaNia.Model.IObjectSignature)action).Delete());
        }
        
        /// <summary>
        /// Loads the Swagger 2.0 definition in stages: register external references, build the
        /// definition, apply filterElements, then generate. The stopwatch covers parsing and
        /// generation but is stopped while the filter runs, since that may wait on the user. A
        /// cancelled filter invokes restMethodsImportCancelled(true) and returns null.
        /// </summary>
        private static IEnumerable<Warning>? CreateElementsFromDefinition(
            ICustomClient client, SwaggerParser20 swaggerParser,
            Func<Uri, string, string, bool, ExternalReferenceLoadInfo> getExternalJson,
            Func<IWorkspace?, ClientDefinition, bool>? filterElements,
            Action<bool>? restMethodsImportCancelled = null, IWorkspace? workspace = null, bool isRefresh = false, RefreshRest? refresh = null)
        {
            OSTrace.Debug("RestClient: CreateElementsFromDefinition");
            
            bool canceled = false;
            Stopwatch stopWatch = Stopwatch.StartNew();

            // External files are registered before the client definition is built, so references
            // can be resolved lazily while it is created.
            LoadExternalSwaggerDefinitions(swaggerParser, (json, uri) => new SwaggerParser20(json, uri), getExternalJson, isRefresh);

            // Without a workspace (the model API's plugin service) there is no REST service to fetch the API's favicon with.
            ClientDefinition clientDefinition = swaggerParser.CreateClientDefinitionFromSwagger(workspace?.RestService);
            // The method count is taken before filtering, so telemetry reports the size of the
            // whole definition, not the user's selection.
            int methodsCount = clientDefinition.Methods.Count();

            stopWatch.Stop();

            if (filterElements != null)
            {
                canceled = !filterElements(workspace, clientDefinition);
            }

            if (!canceled)
            {
                if (isRefresh)
                {
                    // Old elements are deleted only after the filter has accepted, so a cancelled
                    // refresh leaves the existing client untouched.
                    DeleteOldClient(client);
                }

                stopWatch.Start();
                GenerateClientModel(client, clientDefinition, swaggerParser.ItemsWithTypeArrays, swaggerParser.ItemsWithOneOf);
                stopWatch.Stop();
                
                // The warnings are computed after generation, because GetClientErrors inspects the
                // actions that were just generated.
                Warnings warnings = GetImportErrorsAndWarnings(client, swaggerParser);

                long duration = stopWatch.ElapsedMilliseconds;
                Telemetry.Telemetry.SendImportSwaggerResult((IRestClient)client, swaggerParser, duration, warnings, typeof(RestClientDescriptor), methodsCount, isRefresh: isRefresh);
                
                return warnings;
            }

            restMethodsImportCancelled?.Invoke(true);

            return null;
        }

        /// <summary>
        /// Traces the exception and builds the file attachments. An InvalidSwaggerException becomes
        /// a plain error warning with its own message. Any other exception becomes an
        /// ExceptionWarning carrying the attachments and the trace, which SendToSauron turns back
        /// into a thrown exception.
        /// </summary>
        private static IEnumerable<Warning> ProcessSwaggerException(Exception exception, AbstractSwaggerParser swaggerParser)
        {
            OSTrace.Error("RestClient", exception);

            IDictionary<string, byte[]> attachments = GetSwaggerFileAttachment(swaggerParser);

            if (exception is InvalidSwaggerException)
            {
                return new[] { new Warning {
                Title = "Processing error",
                Message = exception.Message,
                IsError = true } };
            }

            return new[] { new ExceptionWarning {
                Title = "Processing error",
                Message = @"We couldn’t process the Swagger file. Please contact BridaNia support.",
                Attachments = attachments,
                Trace = exception } };
        }

        /// <summary>
        /// Sets the enum and multipart support flags on the parser, then takes the 2.0 path or,
        /// when the OpenAPI 3 workspace feature is on, the 3.0 path. Exceptions from either path
        /// send invalid-import telemetry and come back as warnings instead of being thrown. It
        /// returns null when the import is cancelled or when a non-2.0 parser arrives with the
        /// feature off.
        /// </summary>
        internal static IEnumerable<Warning>? ImportFromSwaggerDefinition(
            IWorkspace workspace, ICustomClient client, AbstractSwaggerParser swaggerParser, 
            Func<Uri, string, string, bool, ExternalReferenceLoadInfo> getExternalJson, string? endpoint = null,
            Action<bool>? restMethodsImportCancelled = null, bool isRefresh = false, RefreshRest? refresh = null, IEnumerable<RESTMethod>? seletectMethods = null)
        {
            swaggerParser.EnumsAreSupported = IsRestEnumFeatureSupported(client);
            swaggerParser.MultipartIsSupported = IsRestMultipartFeatureSupported(client);
            OSTrace.Info($"RestClient: {nameof(ImportFromSwaggerDefinition)} (EnumsAreSupported={swaggerParser.EnumsAreSupported})");
            OSTrace.Info($"RestClient: {nameof(ImportFromSwaggerDefinition)} (MultipartIsSupported={swaggerParser.MultipartIsSupported})");

            if (swaggerParser is SwaggerParser20 swaggerParser20)
            {
                try
                {
                    return CreateElementsFromDefinition(client, swaggerParser20, getExternalJson,
                    (a, clientDefinition) => ChooseRestMethods(a, clientDefinition, isRefresh, refresh, seletectMethods),
                    restMethodsImportCancelled, workspace, isRefresh, refresh);
                }
                catch (Exception e)
                {
                    Telemetry.Telemetry.SendInvalidImportSwaggerResult(swaggerParser20, typeof(RestClientDescriptor), (IRestClient)client, true, isRefresh);
                    return ProcessSwaggerException(e, swaggerParser20);
                }
            }

            if (WorkspaceProvider.Features.IsFeatureEnabled("f5fcaeed-f2d6-5003-a478-1f787df1776a"))
            {
                SwaggerParser30 swaggerParser30 = (SwaggerParser30)swaggerParser;
                // Whenever the parser asks which server to use for the base URI, the answer is the
                // endpoint argument, whatever title and server list it passes.
                swaggerParser30.GetBaseUriServer += (title, servers) => { return endpoint; };

                try
                {
                    Stopwatch stopWatch = Stopwatch.StartNew();

                    // Follows the same order as the 2.0 helper: register references, build the
                    // definition, stop the clock before the method choice, and delete old elements
                    // only when accepted.
                    LoadExternalSwaggerDefinitions(swaggerParser30, (json, uri) => new SwaggerParser30(json, uri), getExternalJson, isRefresh);

                    ClientDefinition clientDefinition = CreateElementsFromDefinition(workspace?.RestService, swaggerParser30);
                    int methodsCount = clientDefinition.Methods.Count();

                    stopWatch.Stop();

                    if (ChooseRestMethods(workspace, clientDefinition, isRefresh, refresh, seletectMethods))
                    {
                        if (isRefresh)
                        {
                            DeleteOldClient(client);
                        }

                        stopWatch.Start();
                        // swaggerParser and swaggerParser30 are the same object, so these are the
                        // element sets collected by the 3.0 parse.
                        GenerateClientModel(client, clientDefinition, swaggerParser.ItemsWithTypeArrays, swaggerParser.ItemsWithOneOf);
                        stopWatch.Stop();
                        
                        Warnings warnings = GetImportErrorsAndWarnings(client, swaggerParser30);
                        
                        long duration = stopWatch.ElapsedMilliseconds;
                        Telemetry.Telemetry.SendImportSwaggerResult((IRestClient)client, swaggerParser30, duration, warnings, typeof(RestClientDescriptor), methodsCount, isRefresh: isRefresh);
                        return warnings;
                    }
                    else
                    {
                        restMethodsImportCancelled?.Invoke(true);
                    }
                }
                catch (Exception e)
                {
                    Telemetry.Telemetry.SendInvalidImportSwaggerResult(swaggerParser30, typeof(RestClientDescriptor), (IRestClient)client, true, isRefresh);
                    return ProcessSwaggerException(e, swaggerParser30);
                }
            }

            // Reached only when no branch above returned: the 3.0 choice was cancelled, or the
            // parser was not 2.0 and the feature is off.
            if (seletectMethods != null && seletectMethods.Any())
            {
                Telemetry.Telemetry.SendChosenRestMethodImportOptionResult(RestActionDescriptor.UIContext.ImportFrom.SwaggerDefinition, typeof(RestClientDescriptor));
            }

            return default;
        }
        
        /// <summary>
        /// Generates the model from the definition and then deletes structures left with no
        /// attributes and no use inside the client.
        /// </summary>
        internal static void GenerateClientModel(ICustomClient client, ClientDefinition clientDefinition, HashSet<string> itemsWithTypeArrays, HashSet<string> itemsWithOneOf)
        {
            OSModelGenerator osModelGenerator = new OSModelGenerator();
            osModelGenerator.GenerateFromIntermediate(client, clientDefinition, itemsWithTypeArrays, itemsWithOneOf);
            RemoveUnusedEmptyStructuresInClient(client);
        }

        /// <summary>
        /// Starts the recursion with one new dictionary. Every nested load shares it, so each URI
        /// is registered once across the whole reference tree and the 100-file limit counts the
        /// entire tree. Whether files are fetched locally follows the root parser's IsLocalFile.
        /// </summary>
        internal static void LoadExternalSwaggerDefinitions<T>(AbstractSwaggerParser<T> swaggerParser, Func<string, Uri, AbstractSwaggerParser<T>> createParser, Func<Uri, string, string, bool, ExternalReferenceLoadInfo> getExternalJson, bool isRefresh = false) where T : AbstractSwaggerSchema
        {
            LoadExternalSwaggerDefinitions(swaggerParser, createParser, new Dictionary<Uri, Lazy<T>>(), getExternalJson, swaggerParser.IsLocalFile, isRefresh);
        }

        /// <summary>
        /// The shared dictionary is assigned to the parser even when it has no references. Each new
        /// URI gets a Lazy entry, so nothing is downloaded here. Fetching, parsing and loading of
        /// nested references happen the first time the parser reads that definition.
        /// </summary>
        private static void LoadExternalSwaggerDefinitions<T>(AbstractSwaggerParser<T> swaggerParser, Func<string, Uri, AbstractSwaggerParser<T>> createParser, IDictionary<Uri, Lazy<T>> externalDefinitions, Func<Uri, string, string, bool, ExternalReferenceLoadInfo> getExternalJson, bool fromLocalFile, bool isRefresh) where T : AbstractSwaggerSchema
        {
            swaggerParser.ExternalDefinitions = externalDefinitions;
            if (swaggerParser.ExternalRefURIs.IsNullOrEmpty())
            {
                return;
            }

            OSTrace.Debug("RestClient: LoadExternalSwaggerDefinitions");
            foreach (var uri in swaggerParser.ExternalRefURIs)
            {
                // A URI already present, whether loaded or still pending, is skipped. This stops
                // an A to B to A cycle at the second A.
                if (externalDefinitions.ContainsKey(uri))
                {
                    continue;
                }

                if (externalDefinitions.Count >= MaxExternalSwaggerDefinitions)
                {
                    swaggerParser.Warnings.AddError("Unable to load reference",
                        uri.AbsolutePath + ". You have reached the limit of the number of files you can import.");
                    continue;
                }

                // The URI is added before its content is loaded, which is what makes the duplicate
                // check above hold during the recursion.
                externalDefinitions.Add(uri, new Lazy<T>(() =>
                {
                    try
                    {
                        string status = "";
                        string errorMessage = "";

                        // status and errorMessage start empty and are replaced by the values the
                        // loader returns.
                        ExternalReferenceLoadInfo externalJsonInfo = getExternalJson(uri, status, errorMessage, fromLocalFile);
                        string? json = externalJsonInfo.JsonDefinition;
                        status = externalJsonInfo.Status;
                        errorMessage = externalJsonInfo.ErrorMessage;

                        // The file is recorded before any validity check, so that files which
                        // failed to load or parse still appear among the attachments; their
                        // content may be null.
                        swaggerParser.ExternalSwaggerFiles.Add(new Pair<Uri, string>(uri, json!));
                        
                        DebugExtensions.MustBeSet(swaggerParser.Warnings);
                        // Only the status "Error" is treated as a failed fetch here. Any other
                        // status, including an unchanged empty one on success, goes on to parsing.
                        if (status != "Error")
                        {
                            AbstractSwaggerParser<T> externalParser = createParser(json!, uri);
                            DebugExtensions.MustBeSet(externalParser);
                            
                            if (externalParser.IsValid())
                            {
                                // Nested references of this file are registered in the same
                                // dictionary, and their warnings are then copied into the parser
                                // that referenced the file.
                                LoadExternalSwaggerDefinitions(externalParser, createParser, externalDefinitions, getExternalJson, fromLocalFile, isRefresh);
                                DebugExtensions.MustBeSet(externalParser.Warnings);
                                swaggerParser.Warnings.AddRange(externalParser.Warnings);
                                return externalParser.SwaggerDefinition;
                            }
                            else
                            {
                                DebugExtensions.MustBeSet(swaggerParser.Warnings);
                                swaggerParser.Warnings.AddError("Unable to load reference", $"'{uri}' is not a valid {swaggerParser.VersionName} specification");
                            }
                        }
                        else
                        {
                            DebugExtensions.MustBeSet(swaggerParser.Warnings);
                            swaggerParser.Warnings.AddError("Unable to load reference", $"'{uri}'. {errorMessage}");
                        }
                    }
                    catch (Exception e)
                    {
                        Telemetry.Telemetry.SendInvalidImportSwaggerResult(swaggerParser, typeof(RestClientDescriptor), null, true, isRefresh);
                        IEnumerable<Warning> warnings = ProcessSwaggerException(e, swaggerParser);
                        DebugExtensions.MustBeSet(swaggerParser.Warnings);
                        swaggerParser.Warnings.AddRange(warnings);
                    }

                    // Reached after an invalid file, a failed fetch or an exception, so the lazy
                    // value is null in each of those cases.
                    return default!;
                }));
            }
        }

        /// <summary>
        /// Works in three passes: delete the REST structures, strip every input placed in the body
        /// or typed with a structure and every structure-typed output, then let each action's
        /// descriptor regenerate them. Actions are refreshed in name order. The structure query is
        /// copied with ToArray before deleting.
        /// </summary>
        public void RebuildStructures(ICustomClient obj, IRestService restService)
        {
            // first, remove old structures
            foreach (ICustomStructure structure in obj.Structures.Where(s => s.GetCustomObjectDescriptor() is RestStructureDescriptor).ToArray())
            {
                structure.Delete();
            }
            // then actions that will generate the structures
            foreach (ICustomAction action in obj.Actions)
            {
                foreach (ICustomActionInput input in action.InputParameters.ToArray())
                {
                    // A body-placed input is removed even when its type is not a structure,
                    // because the refresh recreates body inputs.
                    if (RestActionInputDescriptor.InputPlacementProperty.GetValue(input) == InputPlacement.BodyPlacement || input.Type.GetSelfOrElementStructure() != null)
                    {
                        ((BridaNia.Model.IObjectSignature)input).Delete();
                    }
                }
                foreach (ICustomActionOutput output in action.OutputParameters.ToArray())
                {
                    if (output.Type.GetSelfOrElementStructure() != null)
                    {
                        ((BridaNia.Model.IObjectSignature)output).Delete();
                    }
                }
            }

            // and refresh them
            foreach (ICustomAction action in obj.Actions.OrderBy(act => act.Name))
            {
                ((RestActionDescriptor)action.GetCustomObjectDescriptor()).RefreshAction(action, restService);
            }
        }

        /// <summary>
        /// Deletes structures that have no attributes and are not used anywhere inside the client.
        /// The query is materialized first because deleting changes client.Structures.
        /// </summary>
        internal static void RemoveUnusedEmptyStructuresInClient(ICustomClient client)
        {
            OSTrace.Debug("RestClient: RemoveUnusedEmptyStructuresInClient");
            foreach (ICustomStructure structure in client.Structures.Where(s => !s.Attributes.Any() && !s.StructureIsUsedInsideClient).ToArray())
            {
                structure.Delete();
            }
        }

        /// <summary>
        /// The same help identifier is returned for every REST client, whatever obj is.
        /// </summary>
        public override string GetHelpUrl(ICustomObject obj) => "17199";

        public override string GetHelpUrlForProperties(ICustomObject obj, string propertyName) => "17200";

        /// <summary>
        /// IsVisible returns false, so the command never appears among the visible commands.
        /// </summary>
        [CustomCommand(DisplayName = "Refresh Structures")]
        public class RebuildStructuresCommand : CustomClientCommand<RebuildStructuresCommand, RestClientDescriptor>
        {
            protected override bool IsVisible(ICustomCommandTarget target)
            {
                return false;
            }

            /// <summary>
            /// Nothing changes unless the user confirms. The rebuild runs under a wait dialog, and
            /// the message then counts all of the client's structures, not only the rebuilt ones.
            /// An empty result is returned either way.
            /// </summary>
            protected override CustomCommandResult InnerExecute(ICustomClient target, CustomCommandArgs args)
            {
                if (args.Workspace.ShowConfirmation("Refresh Structures", "This will rebuild all the structures based on the examples.\n" +
                                                                      "Any Modifications you've done will be lost.\n" +
                                                                      "Proceed?"))
                {
                    args.Workspace.ShowWaitDialog("Refreshing structures...", () =>
                    {
                        ((RestClientDescriptor)target.GetCustomObjectDescriptor()).RebuildStructures(target, args.Workspace.RestService);
                    });
                    args.Workspace.ShowMessage("Refresh Structures", target.Structures.Count().ToString() + " structures have been refreshed!");
                }
                return new CustomCommandResult();
            }
        }

        /// <summary>
        /// Yields the twelve declared properties in this order. The callback properties are
        /// appended separately by GetPropertyDefinitions.
        /// </summary>
        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
        {
            yield return SwaggerDefinitionURLProperty;
            yield return BaseURLProperty;
            yield return AuthenticationTypeProperty;
            yield return UsernameProperty;
            yield return PasswordProperty;
            yield return ClientIDProperty;
            yield return ClientSecretProperty;
            yield return AccessTokenURLProperty;
            yield return ScopesProperty;
            yield return ClientAuthenticationProperty;
            yield return DateFormatProperty;
            yield return InteroperabilityProperty;
        }

        /// <summary>
        /// Changes made before the object is initialized are ignored. Changes are then dispatched
        /// on property.Name: only the authentication type and the API producer have handlers. The
        /// listed names are deliberate no-ops, and every other name, such as the callbacks, goes to
        /// ExtraOnPropertyUpdate.
        /// </summary>
        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason)
        {
            if (!obj.IsInitialized)
            {
                return;
            }

            switch (property.Name)
            {
                case "AuthenticationType":
                    OnAuthenticationTypePropertyUpdated((IRestClient)obj, (AuthenticationType) value, reason);
                    break;

                case "Interoperability":
                    OnInteroperabilityPropertyUpdated((IRestClient)obj, (Interoperability)value, reason);
                    break;

                case "SwaggerDefinitionURL":
                case "ClientAuthentication":
                case "Base URL":
                case "Username":
                case "Password":
                case "Client ID":
                case "Client Secret":
                case "Access Token URL":
                case "Scopes":
                case "DateFormat":
                    break;

                default:
                    ExtraOnPropertyUpdate((IRestClient)obj, property, value, reason);
                    break;
            }
        }

        /// <summary>
        /// Skipped during initialization. For a callback property with a non-null value, the flow
        /// is matched by name against the plain callback types, so Advanced callbacks match neither
        /// branch and keep their parameter types.
        /// </summary>
        private void ExtraOnPropertyUpdate(IRestClient obj, Property property, object value, UpdateReason reason)
        {
            if (reason == UpdateReason.Initialization)
            {
                return;
            }

            //Update structures when set the OnBefore or OnAfter action
            if (property == OnBeforeRequestCallbackProperty || property == OnAfterResponseCallbackProperty)
            {
                if (value != null)
                {
                    ICustomClient client = (ICustomClient)obj;
                    ICustomActionFlow ap = (ICustomActionFlow)value;

                    if (ap.Name == CallbackType.OnBeforeRequest.ToString())
                    {
                        // The structure is created or reused on the client. Single() requires the
                        // flow to have exactly one input and exactly one output, and throws
                        // otherwise.
                        ICustomStructure callbackHTTPRequest = RestCallbackActionFlowDescriptor.CreateOrReuseHTTPRequestStructure(client);
                        //set both input and outputs to avoid conflicts in Analysis
                        ap.InputParameters.Single().SetType(TypeKind.Structure, callbackHTTPRequest);
                        ap.OutputParameters.Single().SetType(TypeKind.Structure, callbackHTTPRequest);
                    }
                    else if (ap.Name == CallbackType.OnAfterResponse.ToString())
                    {
                        ICustomStructure callbackHTTPResponse = RestCallbackActionFlowDescriptor.CreateOrReuseHTTPResponseStructure(client);
                        //set both input and outputs to avoid conflicts in Analysis
                        ap.InputParameters.Single().SetType(TypeKind.Structure, callbackHTTPResponse);
                        ap.OutputParameters.Single().SetType(TypeKind.Structure, callbackHTTPResponse);
                    }
                }
            }
        }

        /// <summary>
        /// Dispatches on the property name. The casts let a null value through to the individual
        /// validators, since the null-forgiving operators only silence the compiler. Names not
        /// listed, including extended header properties, get no validation here.
        /// </summary>
        public sealed override void ValidateProperty(ICustomObject obj, Property property, object? value, IValidationMessageCreator validationMessageCreator)
        {
            IRestClient restClient = (IRestClient)obj;
            switch (property.Name)
            {
                case "AuthenticationType":
                    break;

                case "SwaggerDefinitionURL":
                    break;

                case "ClientAuthentication":
                    break;

                case "Base URL":
                    ValidateBaseURLProperty(restClient, ((string)value!)!, validationMessageCreator);
                    break;
                    
                case "Username":
                    ValidateUsernameProperty(restClient, ((string)value!)!, validationMessageCreator);
                    break;
                    
                case "Password":
                    ValidatePasswordProperty(restClient, ((string)value!)!, validationMessageCreator);
                    break;
                    
                case "Client ID":
                    ValidateClientIDProperty(restClient, ((string)value!)!, validationMessageCreator);
                    break;
                    
                case "Client Secret":
                    ValidateClientSecretProperty(restClient, ((string)value!)!, validationMessageCreator);
                    break;
                    
                case "Access Token URL":
                    ValidateAccessTokenURLProperty(restClient, ((string)value!)!, validationMessageCreator);
                    break;
                    
                case "Scopes":
                    ValidateScopesProperty(restClient, ((string)value!)!, validationMessageCreator);
                    break;
            }
        }
        
        /// <summary>
        /// The Base URL is mandatory only once the client has at least one method. An empty URL on
        /// a client with no actions produces no error, while the same URL with one action produces
        /// "Required Property Value".
        /// </summary>
        private void ValidateBaseURLProperty(IRestClient obj, string value, IValidationMessageCreator validationMessageCreator)
        {
            var isMandatory = obj.Actions.Any();
            ValidateUrlProperty(value, isMandatory, validationMessageCreator);
        }

        /// <summary>
        /// Acts only when the OAuth2 feature is usable. The switch reads the client's current
        /// AuthenticationType. Basic clears the OAuth properties and OAuth2 clears the basic ones.
        /// Any other type first stores a non-empty username or password in basicAuthParamsUpgrader,
        /// then clears both sets.
        /// </summary>
        private void OnAuthenticationTypePropertyUpdated(IRestClient obj, AuthenticationType value, UpdateReason reason)
        {
            if (ModelFeatures.RestConsumeOAuth2.CanBeUsedInServiceStudio(PluginProvider.GetContext((IObject)obj)))
            {
                if (obj is ICustomClient client)
                {
                    switch (obj.AuthenticationType)
                    {
                        case AuthenticationType.BasicAuthentication:
                            clearAuthenticationProperties(client, OAuthProperties);
                            break;

                        case AuthenticationType.OAuth2:
                            clearAuthenticationProperties(client, BasicAuthenticationProperties);
                            break;
                        
                        default:
                            // We are changing from Basic Authentication to None, which would otherwise clear the stored properties.
                            string? basicDisplayUsername = UsernameProperty.GetValue(client);
                            string? basicDisplayPassword = PasswordProperty.GetValue(client);
                            if (!string.IsNullOrEmpty(basicDisplayUsername) || !string.IsNullOrEmpty(basicDisplayPassword))
                            {
                                Pair<string, string> nameval = new Pair<string, string>(basicDisplayUsername!, basicDisplayPassword!);
                                basicAuthParamsUpgrader.Add(client, nameval);
                            }
                            clearAuthenticationProperties(client, BasicAuthenticationProperties);
                            clearAuthenticationProperties(client, OAuthProperties);
                            break;
                    }
                }
            }
        }

        private void ValidateUsernameProperty(IRestClient obj, string value, IValidationMessageCreator validationMessageCreator)
        {
            ValidateUsernameOrPassword(obj, value, UsernameProperty.DisplayName, validationMessageCreator);
        }

        private void ValidatePasswordProperty(IRestClient obj, string value, IValidationMessageCreator validationMessageCreator)
        {
            ValidateUsernameOrPassword(obj, value, PasswordProperty.DisplayName, validationMessageCreator);
        }

        /// <summary>
        /// The printable-ASCII and required checks apply only under OAuth2; under any other type
        /// the value is not checked.
        /// </summary>
        private void ValidateClientIDProperty(IRestClient obj, string value, IValidationMessageCreator validationMessageCreator)
        {
            if (obj.AuthenticationType == AuthenticationType.OAuth2)
            {
                ValidatePropertyWithPrintableASCIIChars(value, "Client ID", validationMessageCreator);
            }
        }

        private void ValidateClientSecretProperty(IRestClient obj, string value, IValidationMessageCreator validationMessageCreator)
        {
            if (obj.AuthenticationType == AuthenticationType.OAuth2)
            {
                ValidatePropertyWithPrintableASCIIChars(value, "Client secret", validationMessageCreator);
            }
        }

        /// <summary>
        /// Under any authentication type other than OAuth2 the token URL is not validated at all.
        /// </summary>
        private void ValidateAccessTokenURLProperty(IRestClient obj, string value, IValidationMessageCreator validationMessageCreator)
        {
            if (obj.AuthenticationType == AuthenticationType.OAuth2 && !IsValidTokenURLProperty(value, out ValueTuple<string,string> error))
            {
                validationMessageCreator.CreateErrorMessage(error.Item1, error.Item2);
            }
        }

        /// <summary>
        /// The character class excludes controls, space, double quote (0x22) and backslash (0x5C).
        /// The tokens read and write both pass, while a token containing a quote or a backslash
        /// fails.
        /// </summary>
        private void ValidateScopesProperty(IRestClient obj, string value, IValidationMessageCreator validationMessageCreator)
        {
            if (obj.AuthenticationType == AuthenticationType.OAuth2 && !string.IsNullOrWhiteSpace(value))
            {
                var scopes = value.Split(new []{' '}, StringSplitOptions.RemoveEmptyEntries);
                if (scopes.Any(token => !Regex.IsMatch(token, @"^[\x21\x23-\x5B\x5D-\x7E]+$")))
                {
                    validationMessageCreator.CreateErrorMessage("Invalid Scopes", "Scopes must only contain non-quoted printable ASCII characters.");
                }
            }
        }
        
        /// <summary>
        /// Only a change to Yes opens the dialog. Cancelling sets the value back to No, and that
        /// second update reaches this method with No, so no further dialog appears.
        /// </summary>
        private void OnInteroperabilityPropertyUpdated(IRestClient obj, Interoperability value, UpdateReason reason)
        {
            if (value == Interoperability.Yes && WorkspaceProvider.WorkspaceOperations.ShowMessage(PluginProvider.GetContext(obj), $"Confirm ODC API producer for {obj.Name}",
                    "By selecting ODC, you confirm this is an API from BridaNia Developer Cloud. All methods will count as 0 application objects (AOs).",
                    DialogMessageType.Warning,
                    new[] { new MessageButton(MessageButtonResult.Ok, "Confirm"),
                            new MessageButton(MessageButtonResult.Cancel, "Cancel") }) == MessageButtonResult.Cancel)
            {
                obj.Interoperability = Interoperability.No;
            }
        }
        
        private string GetHelpUrl(IRestClient obj) => base.GetHelpUrl((ICustomObject)obj);

        private string GetHelpUrlForProperties(IRestClient obj, string propertyName) => base.GetHelpUrlForProperties((ICustomObject)obj, propertyName);

        /// <summary>
        /// The descriptor maps to the IRestClient interface and to the RestClient class.
        /// </summary>
        public override Type ConcreteInterfaceType => typeof(IRestClient);

        public override Type ConcreteClassType => typeof(RestClient);

        public override string GetESpaceTab() => RestClient.Kind.Instance.ESpaceTreeTab;

        /// <summary>
        /// RemotelyGetJSONDefinitionString fills all three fields as the body of the server
        /// request.
        /// </summary>
        public class SwaggerDefinitionRequest
        {
            public string? SCLogin;
            public string? SCPassword;
            public string? SwaggerURL;
        }
        /// <summary>
        /// Pairs an API title with its OpenAPI 3 server objects. Both members may be null.
        /// </summary>
        public class ServerRequest
        {
            public string? Title { get; set; }
            public SwaggerParser30.SwaggerSchema30.ServerObject[]? Servers { get; set; }
        }
        /// <summary>
        /// Holds the immutable outcome of one external fetch. JsonDefinition is null when the fetch
        /// failed, and Status and ErrorMessage then carry the values set in GetJSONDefinition.
        /// </summary>
        internal class ExternalReferenceLoadInfo
        {
            public string? JsonDefinition { get; }
            public string Status { get; }
            public string ErrorMessage { get; }
            public ExternalReferenceLoadInfo(string? jsonDefinition, string status, string errorMessage)
            {
                JsonDefinition = jsonDefinition;
                Status = status;
                ErrorMessage = errorMessage;
            }
        }
    }
}
