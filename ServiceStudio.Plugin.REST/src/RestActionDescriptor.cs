/*
 * Defines the descriptor for one method of a consumed REST API: its properties, its validation
 * rules, and how it is built from what the user enters in the method editor. The nested UIContext
 * is a string-keyed bag that carries the editor's state, such as the URL, HTTP method, sample
 * request and response, headers and authentication settings. The constructor fills it from an
 * existing action and its client. UpdateAction then writes the edited context back onto the action
 * and the client in a fixed order: URL and path parameters first, then headers, then method and
 * samples, then authentication, and last the body inputs and outputs rebuilt from the samples.
 * Property updates and validation are sent by property name to private handlers, which keep the
 * request format, the HTTP method and the body parameters consistent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.Plugin.REST.Parser;
using BridaNia.RuntimeCommon;
using TypeKind = BridaNia.Model.Plugins.TypeKind;
using static ServiceStudio.Model.Pluralizer;
using BridaNia.Model.Plugins;
using Project = ServiceStudio.PluginAPI.PluginProvider;
using System.Windows.Input;
using ServiceStudio.PluginAPI.Commands;
using BridaNia.Communication.Rest;
using ServiceStudio.PluginAPI.Editors;
using BridaNia.Model;
using ServiceStudio.PluginAPI.Features;
using System.Text.RegularExpressions;
using ServiceStudio.Plugin.REST.Enumerations;
using ServiceStudio.Plugin.REST.Exceptions;
using ServiceStudio.Plugin.REST.Telemetry;
using ServiceStudio.Plugin.REST.Utils;

namespace ServiceStudio.Plugin.REST
{
    [CustomServiceStudioObject(HasDependentProperties = true, HasDependentChilds = true, DisplayName = "REST API Method", Description = "Method of a consumed REST API.", AddCommandDisplayName = "Add REST API Method...")]
    [CustomObject("{6C6B4C71-E31D-427C-8A94-30667398EA86}")]
    internal sealed partial class RestActionDescriptor : CustomActionDescriptor<RestActionDescriptor, RestClientDescriptor>
    {
        /// <summary>
        /// Relative path appended to the client's base URL; names in braces must match URL-placed
        /// input parameters, as ValidateUrlPath checks.
        /// </summary>
        public static readonly StringProperty URLPathProperty = new StringProperty("URL Path", "URL Path",
            null,
            "URL of the method relative to the Base URL of the REST API.\nIt supports using input parameters enclosed in braces, e.g.,\n/drive/v1/files/{id}?convert={convert}",
            true, "", "", true);

        /// <summary>
        /// The value check accepts every HTTP method; the only method-specific rules are enforced
        /// elsewhere, by PropertyIsReadOnly and OnHTTPMethodPropertyUpdated for GET.
        /// </summary>
        public static readonly EnumProperty<HTTPMethod> HTTPMethodProperty = new EnumProperty<HTTPMethod>("HTTPMethod",
            "HTTP Method",
            HTTPMethod.GET,
            "HTTP verb used in the request.",
            "",
            true,
            false,
            new EnumProperty<HTTPMethod>.Values
            {
                { HTTPMethod.GET, "GET" },
                { HTTPMethod.PUT, "PUT" },
                { HTTPMethod.POST, "POST" },
                { HTTPMethod.DELETE, "DELETE" },
                { HTTPMethod.PATCH, "PATCH" }
            },
                (obj, value) => true);

        /// <summary>
        /// The value check is the only place a format can be refused, and it refuses only multipart
        /// when that feature cannot be used in the action's project.
        /// </summary>
        public static readonly EnumProperty<RequestFormat> RequestFormatProperty = new EnumProperty<RequestFormat>("RequestFormat",
            "Request Format",
            RequestFormat.None,
            "Content format of the body request. Mandatory for POST, PUT and PATCH HTTP methods.",
            "",
            true,
            false,
            new EnumProperty<RequestFormat>.Values
                {
                    { RequestFormat.None, "" },
                    { RequestFormat.JSON, "JSON" },
                    { RequestFormat.FormURLEncoded, "Form URL Encoded" },
                    { RequestFormat.Binary, "Binary" },
                    { RequestFormat.PlainText, "Text/plain" },
                    { RequestFormat.MultipartFormat, "Multipart/form-data" },
                },
                (obj, value) =>
                    {
                        // Starts out true so that any format except multipart is accepted without
                        // looking at the action.
                        bool isSupported = true;
                        // The cast gives null when obj is not an IRestAction, and that null is
                        // what reaches the feature lookup for multipart.
                        SupportsRequestFormatValue(obj as IRestAction, value, ref isSupported);

                        return isSupported;
                    });

        /// <summary>
        /// Unlike the request format, every response format is accepted, and no HTTP method makes
        /// this property read-only.
        /// </summary>
        public static readonly EnumProperty<ResponseFormat> ResponseFormatProperty = new EnumProperty<ResponseFormat>("ResponseFormat",
            "Response Format",
            ResponseFormat.None,
            "Content format of the body response.",
            "",
            true,
            false,
            new EnumProperty<ResponseFormat>.Values
            {
                { ResponseFormat.None, "" },
                { ResponseFormat.JSON, "JSON" },
                { ResponseFormat.Binary, "Binary" },
                { ResponseFormat.PlainText, "Text/plain" }
            },
            (obj, value) => true);

        /// <summary>
        /// Has no default value, so an unset timeout stays null; any value set must lie between 1
        /// and int.MaxValue.
        /// </summary>
        public static readonly IntegerProperty TimeoutinSecondsProperty = new IntegerProperty("Timeout in Seconds",
            "Timeout in Seconds",
            "Maximum waiting time to get a response from the Web Service. By default is 100 seconds.",
            false,
            "",
            defaultValue: null,
            minValue: 1,
            maxValue: int.MaxValue);

        /// <summary>
        /// Raw request sample text entered in the editor; CreateRequestBasedOnSamples parses it to
        /// work out the request format and the body inputs.
        /// </summary>
        public static readonly StringProperty SampleRequestProperty = new StringProperty("Sample Request", "Sample Request", null, "");
        public static readonly StringProperty SampleResponseProperty = new StringProperty("Sample Response", "Sample Response", null, "");
        /// <summary>
        /// Defaults to an empty JSON object, the same text UIContext starts with for its test
        /// values.
        /// </summary>
        public static readonly StringProperty SampleTestValuesProperty = new StringProperty("Sample Test Values",
            "Sample Test Values",
            null,
            "A JSON string with all the TestValues used before", false, "", @"{ }");
        /// <summary>
        /// Comma-and-space separated names of the date formats found while parsing the samples,
        /// written by CreateResponseBasedOnSamples and read back by Validate.
        /// </summary>
        public static readonly StringProperty DateFormatsProperty = new StringProperty("DateFormats", "DateFormats", null, "");

        /// <summary>
        /// Test values are kept in this static map, keyed by the action's global key, so they live
        /// for the lifetime of the type and are shared by every editor session; UpdateAction writes
        /// them and the UIContext constructor reads them back.
        /// </summary>
        static readonly Dictionary<IGlobalKey, string> testValuesDictionary = new Dictionary<IGlobalKey, string>();

        /// <summary>
        /// Matches only when every brace is paired: a closing brace with no opening one, or an
        /// opening brace that is never closed, makes the match fail.
        /// </summary>
        static readonly Regex UriRegexMatchingBraces = new Regex("^([^{}]|{[^}]*})*$", RegexOptions.CultureInvariant);
        /// <summary>
        /// Captures the text between each pair of braces; an empty capture means a pair of braces
        /// with nothing between them.
        /// </summary>
        static readonly Regex UriRegexBracesContent = new Regex("{(?<name>[^}]*)}", RegexOptions.CultureInvariant);

        /// <summary>
        /// Title and help id shared by every URL path validation error below.
        /// </summary>
        private const string InvalidUrl = "Invalid URL Path";
        private const string InvalidUrlHelpUrl = "17215";

        /// <summary>
        /// Titles and message templates for the body-parameter checks in ValidateRequestFormat and
        /// ValidateResponseFormat; {0} is the method name and {1} the data type text from
        /// BodyDataTypeName.
        /// </summary>
        internal const string RequiredInputParameter = "Required Input Parameter";
        private const string RequiredInputParameterMessage = "'{0}' method requires a single input parameter with {1} data type and the Send In property set to 'Body'. Set a single input parameter, or change the method's request format.";
        private const string RequiredInputParameterFormUrlEncoded = "'{0}' method requires at least one input parameter with the property Send In set to 'Body'. Add an input parameter, or change the method's request format (Form URL Encoded).";
        private const string RequiredInputParameterMultipart = "'{0}' method requires at least one input parameter with the property Send In set to 'Body'. Add an input parameter, or change the method's request format (Multipart/form-data).";
        private const string RequiredInputParameterHelpUrl = "17218";

        internal const string RequiredOutputParameter = "Required Output Parameter";
        private const string RequiredOutputParameterMessage = "'{0}' method requires a single output parameter with {1} data type and the Receive In property set to 'Body'. Set a single output parameter, or change the method's response format.";
        private const string RequiredOutputParameterHelpUrl = "17219";

        /// <summary>
        /// Suffixes for the generated body structures, so an action named GetUser gets
        /// GetUserRequest and GetUserResponse; OnBeforeNameChange relies on the same suffixes when
        /// it renames them.
        /// </summary>
        private const string RequestParameterName = "Request";
        private const string ResponseParameterName = "Response";

        /// <summary>
        /// The editor treats Request Format as read-only while the method is GET, which matches
        /// OnHTTPMethodPropertyUpdated resetting it to None for GET.
        /// </summary>
        public override bool PropertyIsReadOnly(ICustomObject obj, Property property)
        {
            return property == RequestFormatProperty && HTTPMethodProperty.GetValue(obj) == HTTPMethod.GET;
        }

        /// <summary>
        /// Reports an error when the method is GET but at least one input is placed in the body;
        /// any other method passes without a check.
        /// </summary>
        internal static void ValidateNoInputWithPlacementBody(IRestAction action, HTTPMethod value, IValidationMessageCreator validationMessageCreator)
        {
            var inputs = action.InputParameters.ToList();

            // A count above zero means any body-placed input, not just one, triggers the error.
            if (value == HTTPMethod.GET && inputs.Count(param => RestActionInputDescriptor.InputPlacementProperty.GetValue(param) == InputPlacement.BodyPlacement) > 0)
            {
                validationMessageCreator.CreateErrorMessage(
                    "Invalid HTTP Method",
                    StringUtils.F("Input parameters with Send In property set to 'Body' are not allowed for GET methods. Either change the '{0}' method, or remove the input parameter.",
                        action.Name), "17211");
            }
        }

        /// <summary>
        /// Checks in order: a leading slash (after trimming), paired braces, then each name in
        /// braces. Only the first failing check of the first two is reported, while the per-name
        /// checks can each add their own error. A null path is not checked at all.
        /// </summary>
        public static void ValidateUrlPath(ICustomAction obj, string value, IValidationMessageCreator validationMessageCreator)
        {
            if (value != null)
            {
                // Trim is used only for the slash test; the brace checks run on the untrimmed
                // value.
                if (!value.Trim().StartsWith("/"))
                {
                    validationMessageCreator.CreateErrorMessage(InvalidUrl, "URL path needs to start with '/'.", InvalidUrlHelpUrl);
                }
                else if (!UriRegexMatchingBraces.IsMatch(value))
                {
                    // For example, "/files/{id" or "/files/id}" end up here.
                    validationMessageCreator.CreateErrorMessage(InvalidUrl, "Unexpected or mismatching braces in URL Path.", InvalidUrlHelpUrl);
                }
                else
                {
                    // Must have a query parameter for each name in braces (i.e. all path parameters must have a corresponding query parameter)
                    var actionInputs = obj.InputParameters.ToDictionary(input => input.Name.ToLowerInvariant());

                    // Names seen so far in lower case, so a name that is repeated in the path, in
                    // any case, is checked only once.
                    var encounteredParams = new HashSet<string>();

                    // For "/drive/{id}/items/{ID}" the matches are "id" and "ID"; the second is
                    // skipped because its lower-case form is already in encounteredParams.
                    foreach (Match match in UriRegexBracesContent.Matches(value))
                    {
                        var paramName = match.Groups["name"].Value;

                        // "{}" gives an empty name; it is reported, and nothing is added to
                        // encounteredParams.
                        if (paramName.Length == 0)
                        {
                            validationMessageCreator.CreateErrorMessage(InvalidUrl, "Empty braces in the URL path. Either add a parameter inside the braces, or delete them.", InvalidUrlHelpUrl);
                        }
                        else if (!encounteredParams.Contains(paramName.ToLowerInvariant()))
                        {
                            // Input lookup is case-insensitive because the dictionary keys are the
                            // input names in lower case.
                            if (!actionInputs.ContainsKey(paramName.ToLowerInvariant()))
                            {
                                validationMessageCreator.CreateErrorMessage(InvalidUrl, StringUtils.F("'{0}' method needs to have an '{1}' input parameter. Either add an '{1}' input parameter to the method, or remove the parameter from the URL path.", obj.Name, paramName), InvalidUrlHelpUrl);
                            }
                            else if (RestActionInputDescriptor.InputPlacementProperty.GetValue(actionInputs[paramName.ToLowerInvariant()]) != InputPlacement.UrlPlacement)
                            {
                                validationMessageCreator.CreateErrorMessage(InvalidUrl, StringUtils.F("'{0}' input parameter is used in the URL, but is being placed in the Body of the request.", paramName), InvalidUrlHelpUrl);
                            }

                            // Recorded whether or not an error was reported, so a missing or
                            // misplaced name is reported once, however often it appears.
                            encounteredParams.Add(paramName.ToLowerInvariant());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Matches runs of characters that are outside the allowed set for header names: letters,
        /// digits and _ ! # $ % &amp; * + - . ~ | ^.
        /// </summary>
        static readonly Regex UriRegexAllowedHeader = new Regex("[^a-zA-Z0-9_\\!\\#\\$\\%\\&\\*\\+\\-\\.\\~\\|\\^]+", RegexOptions.CultureInvariant);

        /// <summary>
        /// Template filled as: plural s, the invalid characters, is or are, the property display
        /// name, input or output, and sent or received.
        /// </summary>
        static string UP_InvalidHeaderName = "Character{0} {1} {2} invalid in the '{3}' property when the {4} parameter is {5} in the header.";

        private const string InvalidPropertyValue = "Invalid Property Value";
        private const string InvalidPropertyValueHelpUrl = "2020";

        /// <summary>
        /// Reports a single error listing every disallowed character in a header name; a null or
        /// empty name is not checked.
        /// </summary>
        internal static void ValidateHeaderName(string headerName, bool isInput, IValidationMessageCreator validationMessageCreator)
        {
            // Empty names are left to other checks; there is nothing here to scan.
            if (string.IsNullOrEmpty(headerName))
            {
                return;
            }

            // check for invalid characters in the header name
            var matches = UriRegexAllowedHeader.Matches(headerName);
            // Collects each disallowed character one by one, so a run such as "@@" counts as two
            // characters, and the message uses the plural form.
            var invalidChars = new List<char>();
            if (matches.Count > 0)
            {
                foreach (var match in matches)
                {
                    foreach (var charValue in ((Match)match).Value.ToCharArray())
                    {
                        invalidChars.Add(charValue);
                    }
                }
                // Example: the input header name "My:Key?" has the invalid characters ':' and '?',
                // so the message reads "Characters : ? are invalid in the '...' property when the
                // input parameter is sent in the header."
                var chars = invalidChars.Count > 1 ? "s" : "";
                var areIs = invalidChars.Count > 1 ? "are" : "is";
                // The property named in the message is the original-name property of the input or
                // output descriptor, whichever matches isInput.
                var paramDisplayName = isInput ? RestActionInputDescriptor.OriginalNameProperty.DisplayName : RestActionOutputDescriptor.OriginalNameProperty.DisplayName;
                var paramName = isInput ? "input" : "output";
                var sentOrReceived = isInput ? "sent" : "received";
                var invalidCharsJoined = new System.Text.StringBuilder();
                foreach (var invalidChar in invalidChars)
                {
                    invalidCharsJoined.Append(" " + invalidChar);
                }
                // Each character was appended with a leading space, so Remove(0, 1) drops only the
                // first space and leaves the characters separated by single spaces.
                validationMessageCreator.CreateErrorMessage(InvalidPropertyValue, StringUtils.F(UP_InvalidHeaderName, chars, invalidCharsJoined.Remove(0, 1).ToString(),
                    areIs, paramDisplayName, paramName, sentOrReceived), InvalidPropertyValueHelpUrl);
            }
        }

        /// <summary>
        /// Lists the nine properties this descriptor adds to the action.
        /// </summary>
        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
        {
            yield return URLPathProperty;
            yield return HTTPMethodProperty;
            yield return RequestFormatProperty;
            yield return ResponseFormatProperty;
            yield return TimeoutinSecondsProperty;
            yield return SampleRequestProperty;
            yield return SampleResponseProperty;
            yield return SampleTestValuesProperty;
            yield return DateFormatsProperty;
        }

        /// <summary>
        /// Actions of this kind are edited in a modal form rather than in the property grid.
        /// </summary>
        public override EditorType EditorType => EditorType.ModalFormEditor;

        /// <summary>
        /// The help overrides each return a fixed help id, whatever object or property is passed.
        /// </summary>
        public override string GetHelpUrl(ICustomObject obj)
        {
            return "17199";
        }

        public override string GetHelpUrlForProperties(ICustomObject obj, string propertyName)
        {
            return "17201";
        }

        public override string GetHelpUrlForDialog(ICustomObject obj)
        {
            return "17204";
        }

        public override string GetHelpUrlForRequestFormat(ICustomObject obj)
        {
            return "30450";
        }

        /// <summary>
        /// The command's display name is Open...; running it opens the action in its editor.
        /// </summary>
        [CustomCommand(Icon = "Properties.ico",
                       DisplayName = "Open...")]
        public class RebuildStructuresCommand : CustomActionCommand<RebuildStructuresCommand, RestActionDescriptor, RestClientDescriptor>
        {
            /// <summary>
            /// HandleEdit may return no delegate, and then nothing is opened; the command result is
            /// empty in both cases.
            /// </summary>
            protected override CustomCommandResult InnerExecute(ICustomAction target, CustomCommandArgs args)
            {
                ObjectEditor.For<IRestAction>().HandleEdit(args.Workspace, target)?.Invoke();
                return new CustomCommandResult();
            }
        }

        /// <summary>
        /// State shared between the descriptor and the method editor, stored as a dictionary so the
        /// editor can read it by key. The typed properties below are views over fixed keys. Strings
        /// are never stored as null, and reading a missing string key gives an empty string.
        /// </summary>
        internal class UIContext : Dictionary<string, object>
        {
            /// <summary>
            /// Keys the editor reads and writes; changing any of them breaks the link between the
            /// dictionary and the typed properties.
            /// </summary>
            const string Context_Url = "url";
            const string Context_Method = "method";
            const string Context_Request = "request";
            const string Context_Response = "response";
            const string Context_BaseUrl = "base_url";
            const string Context_TestValues = "testvalues";
            const string Context_InputHeaders = "inputheaders";
            const string Context_OutputHeaders = "outputheaders";
            const string Context_QueryParameters = "queryparameters";
            const string Context_ParentHeaders = "parentheaders";
            const string Context_ClientName = "clientname";
            const string Context_ImportFrom = "importFrom";
            const string Context_Errors = "errors";
            const string Context_Servers = "servers";
            const string Context_ExternalRefs = "externalRefs";
            const string Context_RESTMethodsToChoose = "restMethodsToChoose";


            /// <summary>
            /// Where the editor imported the method from; stored under Context_ImportFrom as the
            /// enum member's name.
            /// </summary>
            public enum ImportFrom
            {
                Example = 0,
                SwaggerDefinition = 1
            }

            /// <summary>
            /// These keys are public because code outside UIContext reads them too;
            /// ProcessBasicAuth and ProcessOAuth2 use the same texts as string literals, so the
            /// values must stay equal.
            /// </summary>
            public const string Context_AuthenticationType = "authenticationType";
            public const string Context_BasicAuth = "basicauth";
            public const string Username = "Username";
            public const string Password = "Password";

            public const string Context_OAuth2 = "OAuth2";
            public const string ClientId = "ClientId";
            public const string ClientSecret = "ClientSecret";
            public const string TokenUrl = "TokenUrl";
            public const string ClientAuthentication = "ClientAuthentication";
            public const string Scopes = "Scopes";

            /// <summary>
            /// The client and action the context was built from, kept as given; either can be null.
            /// </summary>
            readonly ICustomObject parent;
            readonly ICustomObject action;

            /// <summary>
            /// Fills the context from the client (parent) and the action. A null action means a new
            /// method: the URL then starts as the base URL with a trailing slash and a new_action
            /// flag. Otherwise the URL, method, samples, test values, headers and query parameters
            /// come from the existing action.
            /// </summary>
            public UIContext(ICustomObject parent, ICustomObject action)
            {
                this.parent = parent;
                this.action = action;
                //Base URL
                BaseUrl = null;
                // The raw base URL is kept here even when it cannot be parsed, because the Url
                // built below uses it while BaseUrl only gets a value that passed CanParseURI.
                string baseUrl = null;
                if (parent != null)
                {
                    baseUrl = RestClientDescriptor.BaseURLProperty.GetValue(parent);
                    if (RestClientDescriptor.CanParseURI(baseUrl))
                    {
                        BaseUrl = baseUrl;
                    }
                }

                // Stored as the display text of the client's authentication type, which
                // UpdateAction later compares against display texts to map it back.
                AuthenticationType = null;
                if (parent != null)
                {
                    AuthenticationType = RestClientDescriptor.AuthenticationTypeProperty.GetDisplayValueFor(RestClientDescriptor.AuthenticationTypeProperty.GetValue(parent));
                }

                InputHeaders = new Dictionary<string, object>();
                OutputHeaders = new Dictionary<string, object>();
                ParentHeaders = new Dictionary<string, object>();
                QueryParameters = new Dictionary<string, object>();

                // Client headers start as false so the editor can tell them apart from the
                // action's own headers, which are added as true further down.
                if (parent is ICustomClient client)
                {
                    ClientName = client.Name;
                    // ParentHeaders.Add throws if two extended properties share a name.
                    foreach (var headerName in ((ICustomObjectWithExtendedProperties)client).ExtendedProperties)
                    {
                        ParentHeaders.Add(headerName.Name, false);
                    }
                    // When the OAuth2 feature cannot be loaded, basic-auth settings are always
                    // offered, whatever the client's authentication type is.
                    if (ModelFeaturesExtensions.CanBeLoaded(ModelFeatures.RestConsumeOAuth2))
                    {
                        if (RestClientDescriptor.AuthenticationTypeProperty.GetValue(client) == Enumerations.AuthenticationType.OAuth2)
                        {
                            CreateOAuth2Dictionary(client);
                        }
                        else if (RestClientDescriptor.AuthenticationTypeProperty.GetValue(client) == Enumerations.AuthenticationType.BasicAuthentication)
                        {
                            CreateBasicAuthDictionary(client);
                        }
                    }
                    else
                    {
                        CreateBasicAuthDictionary(client);
                    }
                }

                // Replaced below by the remembered value when the action has test values in
                // testValuesDictionary.
                TestValues = "{ }";

                // With a null action, ClientName is reset to empty even if it was set from the
                // client above.
                if (action == null)
                {
                    ClientName = string.Empty;
                    Url = baseUrl;
                    //We need to ensure that BaseUri ends with /
                    if (Url != null && Url.Length > 0 && !Url.EndsWith("/"))
                    {
                        Url += "/";
                    }
                    // The string "1" is stored under this key only for new actions, so the editor
                    // can tell a new method from an existing one.
                    SetStringValue("new_action", "1");
                    Method = HTTPMethodProperty.DefaultValue;
                    Request = SampleRequestProperty.DefaultValue;
                    Response = SampleResponseProperty.DefaultValue;
                }
                else
                {
                    // Concatenates the text as it is: a base URL ending in '/' and a path starting
                    // with '/' give a double slash, and a null base leaves just the path.
                    Url = baseUrl + URLPathProperty.GetValue(action);

                    Method = HTTPMethodProperty.GetValue(action);

                    Request = SampleRequestProperty.GetValue(action);
                    Response = SampleResponseProperty.GetValue(action);

                    // Test values exist only if UpdateAction has stored them earlier for this
                    // action during the same run.
                    if (testValuesDictionary.ContainsKey(((BridaNia.Model.IObjectSignature)action).GlobalKey))
                    {
                        TestValues = testValuesDictionary[((BridaNia.Model.IObjectSignature)action).GlobalKey];
                    }

                    // The as-cast assumes the action is an ICustomAction; the loops below
                    // dereference it.
                    var customAction = action as ICustomAction;

                    //Header information
                    foreach (var s in customAction.InputParameters.Where(param => RestActionInputDescriptor.InputPlacementProperty.GetValue(param) == InputPlacement.HeaderPlacement && !InputHeaders.ContainsKey(param.Name)))
                    {
                        // The key is the header's original name when there is one, else the
                        // parameter name; the ContainsKey check skips repeats, so the first
                        // parameter with that key wins.
                        string headerName = RestActionInputDescriptor.OriginalNameProperty.GetValue(s) ?? s.Name;
                        if (!InputHeaders.ContainsKey(headerName))
                        {
                            InputHeaders.Add(headerName, true);
                        }
                    }
                    // Output headers are collected the same way as input headers, using the output
                    // descriptor's placement and original-name properties.
                    foreach (var s in customAction.OutputParameters.Where(param => RestActionOutputDescriptor.OutputPlacementProperty.GetValue(param) == OutputPlacement.HeaderPlacement && !OutputHeaders.ContainsKey(param.Name)))
                    {
                        string headerName = RestActionOutputDescriptor.OriginalNameProperty.GetValue(s) ?? s.Name;
                        if (!OutputHeaders.ContainsKey(headerName))
                        {
                            OutputHeaders.Add(headerName, true);
                        }
                    }
                    //Query Params
                    foreach (var s in customAction.InputParameters.Where(param => RestActionInputDescriptor.InputPlacementProperty.GetValue(param) == InputPlacement.UrlPlacement && !QueryParameters.ContainsKey(param.Name)))
                    {
                        // Query parameter values are the inputs' IsMandatory flags. Unlike the
                        // header loops, Add is not guarded against a key that was already added.
                        QueryParameters.Add(RestActionInputDescriptor.OriginalNameProperty.GetValue(s) ?? s.Name, ((BridaNia.Model.IInputParameter)s).IsMandatory);
                    }
                }
            }

            /// <summary>
            /// The dictionaries are returned as stored, not copied, so editing the returned
            /// dictionary changes the context.
            /// </summary>
            public Dictionary<string, object> ParentHeaders
            {
                get { return (Dictionary<string, object>)GetObjectValue(Context_ParentHeaders); }
                set { SetObjectValue(Context_ParentHeaders, value); }
            }

            public Dictionary<string, object> BasicAuth
            {
                get { return (Dictionary<string, object>)GetObjectValue(Context_BasicAuth); }
                set { SetObjectValue(Context_BasicAuth, value); }
            }

            public Dictionary<string, object> OAuth2
            {
                get { return (Dictionary<string, object>)GetObjectValue(Context_OAuth2); }
                set { SetObjectValue(Context_OAuth2, value); }
            }

            public string TestValues
            {
                get { return GetStringValue(Context_TestValues); }
                set { SetStringValue(Context_TestValues, value); }
            }

            public Dictionary<string, object> InputHeaders
            {
                get { return (Dictionary<string, object>)GetObjectValue(Context_InputHeaders); }
                set { SetObjectValue(Context_InputHeaders, value); }
            }

            public Dictionary<string, object> OutputHeaders
            {
                get { return (Dictionary<string, object>)GetObjectValue(Context_OutputHeaders); }
                set { SetObjectValue(Context_OutputHeaders, value); }
            }
            public Dictionary<string, object> QueryParameters
            {
                get { return (Dictionary<string, object>)GetObjectValue(Context_QueryParameters); }
                set { SetObjectValue(Context_QueryParameters, value); }
            }

            public string Url
            {
                get { return GetStringValue(Context_Url); }
                set { SetStringValue(Context_Url, value); }
            }

            public string BaseUrl
            {
                get { return GetStringValue(Context_BaseUrl); }
                set { SetStringValue(Context_BaseUrl, value); }
            }

            public string AuthenticationType
            {
                get { return GetStringValue(Context_AuthenticationType); }
                set { SetStringValue(Context_AuthenticationType, value); }
            }

            public string ClientName
            {
                get { return GetStringValue(Context_ClientName); }
                set { SetStringValue(Context_ClientName, value); }
            }

            public string Errors
            {
                get { return GetStringValue(Context_Errors); }
                set { SetStringValue(Context_Errors, value); }
            }
            public string ExternalRefs
            {
                get { return GetStringValue(Context_ExternalRefs); }
                set { SetStringValue(Context_ExternalRefs, value); }
            }
            public string RESTMethodsToChoose
            {
                get { return GetStringValue(Context_RESTMethodsToChoose); }
                set { SetStringValue(Context_RESTMethodsToChoose, value); }
            }
            /// <summary>
            /// The method is stored as the enum member name, e.g. "POST", and parsed back on every
            /// read.
            /// </summary>
            public HTTPMethod Method
            {
                // Enum.Parse throws on an empty string, so this getter needs Method to have been
                // set; the constructor always sets it.
                get { return (HTTPMethod)Enum.Parse(typeof(HTTPMethod), GetStringValue(Context_Method)); }
                set { SetStringValue(Context_Method, value.ToString()); }
            }

            public string Servers
            {
                get { return GetStringValue(Context_Servers); }
                set { SetStringValue(Context_Servers, value); }
            }
            public string Request
            {
                get { return GetStringValue(Context_Request); }
                set { SetStringValue(Context_Request, value); }
            }

            public string Response
            {
                get { return GetStringValue(Context_Response); }
                set { SetStringValue(Context_Response, value); }
            }

            /// <summary>
            /// Like Method, this getter throws if the key was never set; TryGetImportMethod is the
            /// guarded way to read it.
            /// </summary>
            public ImportFrom ImportMethod
            {
                get { return (ImportFrom)Enum.Parse(typeof(ImportFrom), GetStringValue(Context_ImportFrom)); }
                set { SetStringValue(Context_ImportFrom, value.ToString()); }
            }

            /// <summary>
            /// Reports false with Example as the fallback when no import method has been stored, so
            /// callers can avoid the exception from ImportMethod.
            /// </summary>
            public bool TryGetImportMethod(out ImportFrom importMethod)
            {
                if (GetStringValue(Context_ImportFrom) != string.Empty)
                {
                    importMethod = ImportMethod;
                    return true;
                }
                else
                {
                    importMethod = ImportFrom.Example;
                    return false;
                }
            }

            /// <summary>
            /// Null is stored as an empty string, which keeps the rule that string keys never hold
            /// null.
            /// </summary>
            void SetStringValue(string key, string value)
            {
                this[key] = value ?? string.Empty;
            }

            /// <summary>
            /// A key holding a value that is not a string reads as null here, not as empty.
            /// </summary>
            string GetStringValue(string key)
            {
                object value;
                if (TryGetValue(key, out value))
                    return value as string;

                return string.Empty;
            }

            /// <summary>
            /// Unlike strings, objects may be stored as null, and a missing key also reads as null.
            /// </summary>
            void SetObjectValue(string key, object value)
            {
                this[key] = value ?? null;
            }

            object GetObjectValue(string key)
            {
                object value;
                if (TryGetValue(key, out value))
                    return value;

                return null;
            }

            /// <summary>
            /// Adds the BasicAuth entry only when both username and password are non-empty;
            /// otherwise the key stays absent, and ProcessBasicAuth then leaves the client's
            /// credentials untouched.
            /// </summary>
            private void CreateBasicAuthDictionary(ICustomClient customClient)
            {
                string username = RestClientDescriptor.UsernameProperty.GetValue(customClient);
                string password = RestClientDescriptor.PasswordProperty.GetValue(customClient);

                if (!string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(password))
                {
                    BasicAuth = new Dictionary<string, object>() { { Username, username }, { Password, password } };
                }
            }
            /// <summary>
            /// Always adds the OAuth2 entry, with each missing text value turned into an empty
            /// string and the client authentication mode stored as its display text.
            /// </summary>
            private void CreateOAuth2Dictionary(ICustomClient customClient)
            {
                string clientId = RestClientDescriptor.ClientIDProperty.GetValue(customClient);
                string clientSecret = RestClientDescriptor.ClientSecretProperty.GetValue(customClient);
                string tokenUrl = RestClientDescriptor.AccessTokenURLProperty.GetValue(customClient);
                ClientAuthentication clientAuth = RestClientDescriptor.ClientAuthenticationProperty.GetValue(customClient);
                string scopes = RestClientDescriptor.ScopesProperty.GetValue(customClient);

                OAuth2 = new Dictionary<string, object>()
                {
                    { ClientId, string.IsNullOrEmpty(clientId)? string.Empty : clientId  },
                    { ClientSecret, string.IsNullOrEmpty(clientSecret)? string.Empty : clientSecret  },
                    { TokenUrl, string.IsNullOrEmpty(tokenUrl)? string.Empty : tokenUrl},
                    { ClientAuthentication, RestClientDescriptor.ClientAuthenticationProperty.GetDisplayValueFor(clientAuth) },
                    { Scopes, string.IsNullOrEmpty(scopes)? string.Empty : scopes  }
                };
            }
        }

        /// <summary>
        /// Starts creating a method with no parent client and no module, handing the work to the
        /// same editor flow used by OnBeforeCreate.
        /// </summary>
        internal void NewClientAndAction(CreateCustomObjectDelegate createClientObject, CustomEventArgs e)
        {
            OnBeforeCreate(null, createClientObject, e, null);
        }

        /// <summary>
        /// After the base handling, renames the generated body structures so they follow the
        /// action's new name, as long as they still carry the old generated names.
        /// </summary>
        public override void OnBeforeNameChange(ICustomObject obj, string oldName, string newName)
        {
            base.OnBeforeNameChange(obj, oldName, newName);
            // The comparison is on lower-cased names after WithoutTrailingDigits, so names that
            // differ only in case, or only in trailing digits after it, leave the structures
            // alone.
            if (newName != null && oldName != null && newName.ToLowerInvariant().WithoutTrailingDigits() == oldName.ToLowerInvariant().WithoutTrailingDigits())
            {
                // if only the case changes, don't do anything
                return;
            }

            // The cast assumes obj is an action; a non-action would fail on the next line.
            var action = obj as ICustomAction;

            if (action.InputParameters != null)
            {
                // Only a single body input is treated as the generated one; with zero or several
                // body inputs, no structure is renamed.
                var body = action.InputParameters.Where(param => RestActionInputDescriptor.InputPlacementProperty.GetValue(param) == InputPlacement.BodyPlacement);
                if (body.Count() == 1)
                {
                    var structName = body.First().Type as ICustomStructure;
                    // Example: renaming GetUser to FetchUser renames the structure GetUserRequest
                    // to FetchUserRequest, but leaves a structure the user named differently
                    // unchanged.
                    if (structName != null && structName.Name == oldName + RequestParameterName)
                    {
                        structName.Name = newName + RequestParameterName;
                    }
                }
            }

            if (action.OutputParameters != null)
            {
                var body = action.OutputParameters.Where(param => RestActionOutputDescriptor.OutputPlacementProperty.GetValue(param) == OutputPlacement.BodyPlacement);
                if (body.Count() == 1)
                {
                    var structName = body.First().Type as ICustomStructure;
                    if (structName != null && structName.Name == oldName + ResponseParameterName)
                    {
                        structName.Name = newName + ResponseParameterName;
                    }
                }
            }
        }

        /// <summary>
        /// Creation is handed entirely to the method editor; setting Handled tells the caller that
        /// the creation was dealt with here.
        /// </summary>
        public override void OnBeforeCreate(ICustomObject parent, CreateCustomObjectDelegate createObject, CustomEventArgs e, IESpace espace)
        {
            ObjectEditor.For<IRestAction>().HandleCreate(e.Workspace, parent, e, espace, createObject);

            e.Handled = true;
        }

        /// <summary>
        /// Creates an empty action under the client, fills it from the editor context and allows it
        /// to be renamed from the URL, then sends telemetry for the added method.
        /// </summary>
        internal ICustomAction NewActionFromContext(ICustomClient parentClient, IRestService restService, UIContext context)
        {
            var action = parentClient.CreateAction(null, this);

            // updateName true lets UpdateAction name the action after the HTTP method and URL;
            // forceRefresh false rebuilds the body only from samples that differ from the new
            // action's stored ones.
            UpdateAction(action, restService, context, true, false);

            Telemetry.Telemetry.SendAddRESTSingleMethodResult((IRestAction)action, typeof(RestActionDescriptor));

            return action;
        }

        /// <summary>
        /// Rebuilds an existing action from its own stored state: the context is built from the
        /// action itself, so only the body parameters change, through forceRefresh.
        /// </summary>
        public void RefreshAction(ICustomAction action, IRestService restService)
        {
            // The cast to ICustomClient assumes the action's parent is a REST client.
            var context = new UIContext((ICustomClient)action.GetParent(), action);

            UpdateAction(action, restService, context, false, true);
        }

        /// <summary>
        /// Copies the editor's username and password onto the client, but only when the context has
        /// a BasicAuth entry; the entry is absent when CreateBasicAuthDictionary found no complete
        /// credentials.
        /// </summary>
        void ProcessBasicAuth(ICustomClient customClient, UIContext context)
        {
            // The literal "basicauth" must equal UIContext.Context_BasicAuth.
            if (customClient != null && context != null && context.ContainsKey("basicauth"))
            {
                string username = context.BasicAuth["Username"]?.ToString();
                string password = context.BasicAuth["Password"]?.ToString();

                RestClientDescriptor.UsernameProperty.SetValue(customClient, username);
                RestClientDescriptor.PasswordProperty.SetValue(customClient, password);
            }
        }
        /// <summary>
        /// Copies the OAuth2 settings from the context onto the client when the context has an
        /// OAuth2 entry.
        /// </summary>
        void ProcessOAuth2(ICustomClient customClient, UIContext context)
        {
            if (customClient != null && context != null && context.ContainsKey("OAuth2"))
            {
                string clientId = context.OAuth2["ClientId"]?.ToString();
                string clientSecret = context.OAuth2["ClientSecret"]?.ToString();
                string tokenUrl = context.OAuth2["TokenUrl"]?.ToString();
                var clientAuthentication = context.OAuth2["ClientAuthentication"]?.ToString();
                string scopes = context.OAuth2["Scopes"]?.ToString();
                RestClientDescriptor.ClientIDProperty.SetValue(customClient, clientId);
                RestClientDescriptor.ClientSecretProperty.SetValue(customClient, clientSecret);
                RestClientDescriptor.AccessTokenURLProperty.SetValue(customClient, tokenUrl);
                RestClientDescriptor.ScopesProperty.SetValue(customClient, scopes);

                // The mode comes back as display text: only an exact match with the send-in-body
                // text chooses SendInBody, and any other value, including null, chooses the
                // basic-auth-header mode.
                if (clientAuthentication == RestClientDescriptor.ClientAuthenticationProperty.GetDisplayValueFor(ClientAuthentication.SendInBody))
                {
                    RestClientDescriptor.ClientAuthenticationProperty.SetValue(customClient, ClientAuthentication.SendInBody);
                }
                else
                {
                    RestClientDescriptor.ClientAuthenticationProperty.SetValue(customClient, ClientAuthentication.SendAsBasicAuthHeader);
                }
            }
        }

        /// <summary>
        /// Syncs the action's header inputs and outputs with the editor's lists, first deleting
        /// headers the editor no longer lists and then creating or linking the ones it does.
        /// </summary>
        void ProcessUIHeaders(ICustomAction action, UIContext context)
        {
            // Each header input is identified by its original name, or by its parameter name when
            // there is none; the names the editor no longer has are collected here. Except
            // compares the names by exact case.
            var headerstoDelete = action.InputParameters
                    .Where(inp => (RestActionInputDescriptor.InputPlacementProperty.GetValue(inp) == InputPlacement.HeaderPlacement))
                    .Select(f => string.IsNullOrEmpty(RestActionInputDescriptor.OriginalNameProperty.GetValue(f))? f.Name : RestActionInputDescriptor.OriginalNameProperty.GetValue(f))
                    .Except(context.InputHeaders.Select(headerName => headerName.Key))
                    .ToArray();
            // Deletes the first header input whose name or original name matches the stale header,
            // ignoring case.
            for (int i = 0; i < headerstoDelete.Length; i++)
            {
                var action_input = action.InputParameters
                    .Where(inp => (RestActionInputDescriptor.InputPlacementProperty.GetValue(inp) == InputPlacement.HeaderPlacement))
                    .FirstOrDefault(inp => inp.Name.EqualsIgnoreCase(headerstoDelete[i]) || RestActionInputDescriptor.OriginalNameProperty.GetValue(inp).EqualsIgnoreCase(headerstoDelete[i]));
                if (action_input != null)
                {
                    ((BridaNia.Model.IObjectSignature)action_input).Delete();
                }
            }

            // Only entries whose value converts to false are processed, which leaves out every
            // entry the UIContext constructor added from existing parameters (those are true).
            foreach (var UIHeader in context.InputHeaders.Where(p => !Convert.ToBoolean(p.Value)).Select(k => k.Key))
            {
                var action_input = action.InputParameters
                    .Where(inp => (RestActionInputDescriptor.InputPlacementProperty.GetValue(inp) == InputPlacement.HeaderPlacement))
                    .FirstOrDefault(inp => (RestActionInputDescriptor.OriginalNameProperty.GetValue(inp).EqualsIgnoreCase(UIHeader)));
                // An input with no original name but a matching parameter name is adopted and
                // given the header name, instead of a duplicate being created.
                if (action_input == null)
                {
                    // The second lookup requires the original name to be empty, so an input
                    // already linked to another header is not taken over.
                    action_input = action.InputParameters
                        .Where(inp => (RestActionInputDescriptor.InputPlacementProperty.GetValue(inp) == InputPlacement.HeaderPlacement))
                        .FirstOrDefault(inp => inp.Name.EqualsIgnoreCase(UIHeader) && string.IsNullOrEmpty(RestActionInputDescriptor.OriginalNameProperty.GetValue(inp)));
                    if (action_input != null)
                    {
                        RestActionInputDescriptor.OriginalNameProperty.SetValue(action_input, UIHeader);
                    }
                    else
                    {
                        // New header inputs are Text, mandatory, header-placed, and set to
                        // DontSend by default.
                        action_input = action.CreateActionInput(RestActionInputDescriptor.Instance);
                        action_input.Name = UIHeader;
                        action_input.SetType(TypeKind.Text);
                        ((BridaNia.Model.IInputParameter)action_input).IsMandatory = true;
                        RestActionInputDescriptor.DefaultValueBehaviorProperty.SetValue(action_input, DefaultValueBehavior.DontSend);
                        RestActionInputDescriptor.OriginalNameProperty.SetValue(action_input, UIHeader);
                        RestActionInputDescriptor.InputPlacementProperty.SetValue(action_input, InputPlacement.HeaderPlacement);
                    }
                }
            }

            // Outputs are deleted by the same rule as inputs, comparing the header names by exact
            // case.
            headerstoDelete = action.OutputParameters
                    .Where(inp => (RestActionOutputDescriptor.OutputPlacementProperty.GetValue(inp) == OutputPlacement.HeaderPlacement))
                    .Select(f => string.IsNullOrEmpty(RestActionOutputDescriptor.OriginalNameProperty.GetValue(f)) ? f.Name : RestActionOutputDescriptor.OriginalNameProperty.GetValue(f))
                    .Except(context.OutputHeaders.Select(headerName => headerName.Key))
                    .ToArray();
            for (int i = 0; i < headerstoDelete.Length; i++)
            {
                var action_output = action.OutputParameters
                    .Where(inp => (RestActionOutputDescriptor.OutputPlacementProperty.GetValue(inp) == OutputPlacement.HeaderPlacement))
                    .FirstOrDefault(inp => inp.Name.EqualsIgnoreCase(headerstoDelete[i]) || RestActionOutputDescriptor.OriginalNameProperty.GetValue(inp).EqualsIgnoreCase(headerstoDelete[i]));
                if (action_output != null)
                {
                    ((BridaNia.Model.IObjectSignature)action_output).Delete();
                }
            }

            // Unlike inputs, every output header key is processed, whatever its value; an output
            // already linked by original name is left unchanged.
            foreach (var UIHeader in context.OutputHeaders.Keys)
            {
                var action_output = action.OutputParameters
                    .Where(inp => (RestActionOutputDescriptor.OutputPlacementProperty.GetValue(inp) == OutputPlacement.HeaderPlacement))
                    .FirstOrDefault(inp => (RestActionOutputDescriptor.OriginalNameProperty.GetValue(inp).EqualsIgnoreCase(UIHeader)));
                // Creation mirrors the input case, but outputs get no mandatory or default-value
                // settings.
                if (action_output == null)
                {
                    action_output = action.OutputParameters
                        .Where(inp => (RestActionOutputDescriptor.OutputPlacementProperty.GetValue(inp) == OutputPlacement.HeaderPlacement))
                        .FirstOrDefault(inp => inp.Name.EqualsIgnoreCase(UIHeader) && string.IsNullOrEmpty(RestActionOutputDescriptor.OriginalNameProperty.GetValue(inp)));
                    if (action_output != null)
                    {
                        RestActionOutputDescriptor.OriginalNameProperty.SetValue(action_output, UIHeader);
                    }
                    else
                    {
                        action_output = action.CreateActionOutput(UIHeader, RestActionOutputDescriptor.Instance);
                        action_output.Name = UIHeader;
                        action_output.SetType(TypeKind.Text);
                        RestActionOutputDescriptor.OriginalNameProperty.SetValue(action_output, UIHeader);
                        RestActionOutputDescriptor.OutputPlacementProperty.SetValue(action_output, OutputPlacement.HeaderPlacement);
                    }
                }
            }
        }

        /// <summary>
        /// Applies the editor context to the action and its client. The URL sets the client's base
        /// URL when the client has none, and the action's relative path. Path templates create URL
        /// inputs. Then headers, method, samples, test values and authentication are written, and
        /// the body parameters are regenerated from any changed samples.
        /// </summary>
        internal void UpdateAction(ICustomAction action, IRestService restService, UIContext context, bool updateName, bool forceRefresh)
        {
            // The parent is assumed to be a client; the base URL read below uses it without a null
            // check.
            var client = action.GetParent() as ICustomClient;

            //If no uri is present we accept the client info as is and just update the relative uri
            string uri = (context.Url ?? "").Trim();

            // An unparsable base URL counts as missing below, and is then replaced from the
            // request URL.
            string baseUri = (RestClientDescriptor.BaseURLProperty.GetValue(client) ?? "").Trim();

            // An empty URL from the editor skips all URL handling, and the action's path is left
            // as it was.
            if (!string.IsNullOrEmpty(uri))
            {
                //If we don't have an unified uri (because only exposed the relative part like the simple examples on the site) we need to change base url
                if (!RestClientDescriptor.CanParseURI(uri))
                {
                    //Only need to extract the baseUri if it isn't already preset in the properties
                    if (string.IsNullOrEmpty(baseUri) || !RestClientDescriptor.CanParseURI(baseUri))
                    {
                        //We must match this to skip % percentage encodings that can happen
                        Match m = Regex.Match(uri, @".*://[^/]*");
                        // When no scheme is found, baseUri stays as it was, and the path is set
                        // only if baseUri is non-empty.
                        if (m.Success)
                        {
                            baseUri = m.Value.Trim();
                            RestClientDescriptor.BaseURLProperty.SetValue(client, baseUri);
                        }
                    }

                    if (!string.IsNullOrEmpty(baseUri))
                    {
                        string url;
                        // This comparison is case-sensitive, unlike the one in the parsable
                        // branch.
                        if (uri.StartsWith(baseUri))
                        {
                            url = uri.Substring(baseUri.Length);
                        }
                        else
                        {
                            url = uri;
                        }

                        URLPathProperty.SetValue(action, string.IsNullOrEmpty(url) ? "/" : url);
                    }
                }
                else
                {
                    // new Uri is safe from parse errors here because CanParseURI has just accepted
                    // this text.
                    Uri parsedUri = new Uri(uri);

                    //If this is a new Uri change the name and host, otherwise just update the path
                    if (string.IsNullOrEmpty(baseUri) || !RestClientDescriptor.CanParseURI(baseUri))
                    {
                        // The base URL is reduced to scheme and authority, so any path in the
                        // request URL becomes part of the action's relative path.
                        baseUri = parsedUri.Scheme + "://" + parsedUri.Authority;
                        RestClientDescriptor.BaseURLProperty.SetValue(client, baseUri);

                        // The favicon is fetched only when the client has no icon, so a chosen
                        // icon is never overwritten.
                        var clientIcon = client.Icon;
                        if (clientIcon == null || clientIcon.Length == 0)
                        {
                            byte[] icon;
                            if (FaviconUtils.TryGetFavicon(restService, parsedUri, out icon))
                            {
                                client.Icon = icon;
                            }
                        }
                    }

                    // A client still carrying its default name is renamed after the host, and an
                    // action still named Action... is then renamed from its method and URL.
                    var defaultName = RestClientDescriptor.Instance.GetDefaultName();
                    if (client.Name.StartsWith(defaultName))
                    {
                        client.Name = GetClientNameFromHostname(parsedUri);
                        if (action.Name.StartsWith("Action"))
                        {
                            updateName = true;
                        }
                    }

                    string url;

                    if (uri.ToLowerInvariant().StartsWith(baseUri.ToLowerInvariant()))
                    {
                        url = uri.Substring(baseUri.Length);
                    }
                    else
                    {
                        url = uri;
                    }

                    if (string.IsNullOrEmpty(url))
                    {
                        url = "/";
                    }

                    // Example: GET with path "/v1/users/{id}" gives a name built from Get and the
                    // singular of the last long segment, via GetNameFromMethodAndUri.
                    if (updateName)
                    {
                        action.Name = GetNameFromMethodAndUri(context.Method.ToString(), parsedUri);
                    }

                    // Braces found after the first '?' belong to the query string; the parameters
                    // created from them are optional.
                    var defaultPropertiesLocationIndex = uri.IndexOf('?');
                    //Create missing Input Parameters from path (uri template)
                    foreach (Match m in UriRegexBracesContent.Matches(uri))
                    {
                        // Empty names from "{}" are skipped here; ValidateUrlPath reports them.
                        string name = m.Groups["name"].Value;
                        if (name.Length > 0)
                        {
                            // Existing URL-placed inputs are matched by name ignoring case, so an
                            // existing parameter is reused, not duplicated.
                            var anInput = action.InputParameters
                                .Where(inp => (RestActionInputDescriptor.InputPlacementProperty.GetValue(inp) == InputPlacement.UrlPlacement))
                                .FirstOrDefault(inp => inp.Name.EqualsIgnoreCase(name));

                            if (anInput == null)
                            {
                                anInput = action.CreateActionInput(RestActionInputDescriptor.Instance);
                                anInput.Name = name;
                                // A type outside Text, Integer, Long Integer and Decimal is forced
                                // to Text so the value can go into the URL.
                                if (anInput.Type.TypeKind != TypeKind.Text && anInput.Type.TypeKind != TypeKind.Integer && anInput.Type.TypeKind != TypeKind.LongInteger && anInput.Type.TypeKind != TypeKind.Decimal)
                                {
                                    anInput.SetType(TypeKind.Text);
                                }
                                // Example: in "/items/{id}?limit={limit}", id is before the '?'
                                // and is made mandatory, while limit is after it and is made
                                // optional with DontSend.
                                if (defaultPropertiesLocationIndex != -1 && m.Index > defaultPropertiesLocationIndex)
                                {
                                    ((BridaNia.Model.IInputParameter)anInput).IsMandatory = false;
                                    RestActionInputDescriptor.DefaultValueBehaviorProperty.SetValue(anInput, DefaultValueBehavior.DontSend);
                                }
                                else
                                {
                                    ((BridaNia.Model.IInputParameter)anInput).IsMandatory = true;
                                }
                                // URL placement is what ValidateUrlPath checks for every name in
                                // braces.
                                RestActionInputDescriptor.InputPlacementProperty.SetValue(anInput, InputPlacement.UrlPlacement);

                                // Brings the path template in line with anInput.Name after the
                                // name was assigned, so the template and the parameter keep
                                // matching.
                                url = RestActionInputDescriptor.ReplaceNameUriTemplate(url, name, anInput.Name);
                            }
                        }
                    }

                    // The path is written once after all inputs exist, so it includes any template
                    // changes made in the loop.
                    URLPathProperty.SetValue(action, url);
                }
            }

            // Headers are synced before the samples are processed, so the body parameters created
            // below are not confused with header parameters.
            ProcessUIHeaders(action, context);

            // The old samples are read before they are overwritten, so the comparisons at the end
            // can tell whether each sample changed.
            string previousRequestExample = SampleRequestProperty.GetValue(action);
            string previousResponseExample = SampleResponseProperty.GetValue(action);

            // The method is set before the request sample is parsed, because multipart and form
            // detection depend on it (POST only, and not GET).
            HTTPMethodProperty.SetValue(action, context.Method);
            SampleRequestProperty.SetValue(action, context.Request);
            SampleResponseProperty.SetValue(action, context.Response);
            // Remembered per action for the next UIContext, outside the model's properties.
            testValuesDictionary[((BridaNia.Model.IObjectSignature)action).GlobalKey] = context.TestValues;

            // With OAuth2 available, the editor's display text picks the client's authentication
            // type, and any text that matches neither basic nor OAuth2 resets it to None.
            if (ModelFeaturesExtensions.CanBeUsedInServiceStudio(ModelFeatures.RestConsumeOAuth2, Project.GetContext((BridaNia.Model.IObjectSignature)client)))
            {
                // Both auth branches set the type before copying the credentials, so a context
                // without credential entries still changes the type.
                if (context.AuthenticationType == RestClientDescriptor.AuthenticationTypeProperty.GetDisplayValueFor(AuthenticationType.BasicAuthentication))
                {
                    RestClientDescriptor.AuthenticationTypeProperty.SetValue(client, AuthenticationType.BasicAuthentication);

                    ProcessBasicAuth(client, context);
                }
                else if (context.AuthenticationType == RestClientDescriptor.AuthenticationTypeProperty.GetDisplayValueFor(AuthenticationType.OAuth2))
                {
                    RestClientDescriptor.AuthenticationTypeProperty.SetValue(client, AuthenticationType.OAuth2);

                    ProcessOAuth2(client, context);
                }
                else
                {
                    RestClientDescriptor.AuthenticationTypeProperty.SetValue(client, AuthenticationType.None);
                }
            }
            else
            {
                // Without the OAuth2 feature, only basic-auth credentials are copied, and the
                // authentication type property is left as it was.
                ProcessBasicAuth(client, context);
            }

            // Create Input Parameters from Request sample
            if ((previousRequestExample != context.Request) || forceRefresh)
            {
                // Regenerated only when the request sample changed, or on a forced refresh, so
                // manual edits to body inputs survive an unrelated save.
                CreateRequestBasedOnSamples(action, context.Request);
            }

            // Create Input Parameters from Response sample
            if ((previousResponseExample != context.Response) || forceRefresh)
            {
                CreateResponseBasedOnSamples(action, context.Response);
            }
        }

        /// <summary>
        /// Builds a client name from the host's dot-separated parts longer than three characters;
        /// for the parts "api", "weather", "data" and "com" only "weather" and "data" are kept,
        /// each capitalized, and then joined.
        /// </summary>
        internal static string GetClientNameFromHostname(Uri uri)
        {
            var result = "";

            //We will generate the name from all the parts of the url that are size>3
            foreach (string domainPart in uri.Host.Split('.'))
            {
                // A host made only of short parts, such as an IP address, yields an empty name.
                if (domainPart.Length > 3)
                {
                    result += domainPart.Capitalize();
                }
            }

            return result;
        }

        /// <summary>
        /// Names an action as the capitalized method plus the last path segment that is longer than
        /// three characters and contains a letter. The segment is made singular when a later
        /// segment is a template or a short non-empty segment, and the method prefix is dropped if
        /// the name already starts with it.
        /// </summary>
        internal static string GetNameFromMethodAndUri(string method, Uri uri)
        {
            // Example: "GET" becomes the prefix with Capitalize applied to "get".
            string prefix = method.ToLowerInvariant().Capitalize();
            string uriName = "";

            bool plural = false;

            Regex regexLetters = new Regex("[a-z]", RegexOptions.IgnoreCase);
            char[] invalidNameChars = new char[] { '.', ':' };

            // Example for "/v1/users/{id}": "v1" is short, so plural is set; "users" then becomes
            // uriName and resets plural; "{id}" sets plural again, so the result is the prefix
            // plus the singular of "Users".
            foreach (var segment in uri.Segments)
            {
                // Segments keep their trailing slash and may be percent-encoded, so they are
                // decoded and stripped before being tested.
                string aSegment = Uri.UnescapeDataString(segment).Replace("/", "");
                //remove ( and )
                aSegment = Regex.Replace(aSegment, @"\([^\)]*\)", "");

                // Segments holding a brace are templates; they never give the name, but they make
                // it singular.
                if (aSegment.IndexOf('{') < 0)
                {
                    // Only the last qualifying segment counts, because uriName and plural are
                    // reset each time one is found.
                    if (aSegment.Length > 3 && regexLetters.IsMatch(aSegment))
                    {
                        uriName = "";
                        plural = false;

                        // Underscores split the segment into parts; each part is capitalized and
                        // cut at its first '.' or ':', so "user_list.json" gives "User" followed
                        // by "List".
                        foreach (string subSegment in Uri.UnescapeDataString(aSegment).Split('_'))
                        {
                            //Remove . and : chars from the name
                            string namePart = subSegment.Capitalize().Split(invalidNameChars)[0];
                            uriName += namePart;
                        }
                    }
                    else if (aSegment != "")
                    {
                        //last trailing "slash"
                        plural = true;
                    }
                }
                else
                {
                    // A template after the name segment, as in "/users/{id}", marks a single item,
                    // so the name is made singular.
                    plural = true;
                }
            }

            // If the built name already starts with the prefix, the prefix is not added again.
            return ((uriName.StartsWith(prefix)) ? string.Empty : prefix) + (plural ? uriName.ToSingular() : uriName);
        }

        /// <summary>
        /// Beyond the base checks, compares the non-Unix date formats found in the samples with the
        /// client's date format, and reports an error for a mismatch or for more than one format.
        /// </summary>
        public override void Validate(ICustomObject obj, IValidationMessageCreator validationMessageCreator)
        {
            base.Validate(obj, validationMessageCreator);
            var dateFormats = DateFormatsProperty.GetValue(obj);
            if (!string.IsNullOrEmpty(dateFormats))
            {
                // Example: DateFormats "ISO, UNIX" leaves just "ISO"; Unix is always dropped
                // because it never decides the client's format.
                var dateFormatsDone = dateFormats.Split(',').Select(format => format.Trim()).Where(format => format != JsonParser.DateFormat.UNIX.ToString());
                var client = obj.GetParent() as ICustomClient;
                var dateFormatsDoneCount = dateFormatsDone.Count();
                // The query is lazy and is enumerated again here, but it gives the same single
                // element.
                if (dateFormatsDoneCount == 1)
                {
                    var dateFormatDoneName = dateFormatsDone.Single();
                    var selectedClientDateFormatName = GetDateFormatForValidation(RestClientDescriptor.DateFormatProperty.GetValue(client));
                    // A client format that maps to an empty name, such as one outside the switch
                    // in GetDateFormatForValidation, disables the check; for example client WCF
                    // against sample ISO is reported.
                    if (!string.IsNullOrEmpty(selectedClientDateFormatName) && selectedClientDateFormatName != dateFormatDoneName)
                    {
                        var message = @"'{0}' date format is set to '{1}', but its '{2}' method contains a date in '{3}' format in its request or response examples.";
                        validationMessageCreator.CreateErrorMessage("Incompatible Date Formats",
                            message.F(client.Name, selectedClientDateFormatName, obj.Name, dateFormatDoneName),
                            "17209");
                    }
                }
                else if (dateFormatsDoneCount > 1)
                {
                    // Example: DateFormats "ISO, WCF" leaves two non-Unix formats, so the examples
                    // are reported as inconsistent.
                    validationMessageCreator.CreateErrorMessage("Multiple Date Formats", "'{0}' request and response examples have multiple date formats. Review the examples to use a single date format.".F(obj.Name), "17217");
                }
            }
        }

        /// <summary>
        /// Maps the client's date format to the parser's format name, so it can be compared with
        /// the stored DateFormats strings.
        /// </summary>
        private static string GetDateFormatForValidation(DateFormat format)
        {
            switch (format)
            {
                case DateFormat.ISO:
                    return JsonParser.DateFormat.ISO.ToString();
                case DateFormat.UNIXTimestamp:
                    return JsonParser.DateFormat.UNIX.ToString();
                case DateFormat.WCF:
                    return JsonParser.DateFormat.WCF.ToString();
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Deletes every body-placed input of the action.
        /// </summary>
        void DeleteBodyInputParameters(ICustomAction action)
        {
            var body = action.InputParameters.Where(input => RestActionInputDescriptor.InputPlacementProperty.GetValue(input) == InputPlacement.BodyPlacement);
            // The query is copied into a list first, so deleting inputs does not change the
            // collection while the lazy query is still enumerating it.
            foreach (var input in body.ToList())
            {
                ((BridaNia.Model.IObjectSignature)input).Delete();
            }
        }

        /// <summary>
        /// Types a multipart part's input from the part: JSON and plain-text parts are parsed into
        /// a type, and every other content type becomes Binary.
        /// </summary>
        void SetTypeBasedOnPart(ICustomObjectWithType obj, Part part, StructureHelper helper, HashSet<JsonParser.DateFormat> dateFormats)
        {
            // The comparison trims and lower-cases the content type, so " Application/JSON "
            // counts as JSON.
            if (part.ContentType.Trim().ToLower() == "application/json" || part.ContentType.Trim().ToLower() == "text/plain")
            {
                ParserToken responseToken;
                // The parse result is not checked; a failed parse still passes its token to
                // SetObjectType.
                JsonParser.TryParse(part.Content, dateFormats, out responseToken);
                var objStructure = TypeUtils.GetSelfOrElementStructure(obj.Type);
                helper.SetObjectType(obj, objStructure?.Name ?? part.Name, responseToken);
            }
            else
            {
                // Binary is used for anything that is not JSON or plain text, such as image or
                // octet-stream parts.
                obj.SetType(TypeKind.Binary);
            }
        }

        /// <summary>
        /// A list part is typed as a list of the client's shared request-part structure, which is
        /// created if it does not exist yet.
        /// </summary>
        void SetRequestPartListType(ICustomClient client, ICustomActionInput input)
        {
            var msStructure = RestMultipartStructureHelper.CreateOrReuseRequestPartStructure(client);

            input.SetType(TypeKind.List, msStructure);
        }

        /// <summary>
        /// Detects a part name wrapped in braces, which marks a list of parts, and replaces the
        /// name with its inner text through the ref argument.
        /// </summary>
        bool IsListOfParts(ref string partName)
        {
            // Captures everything between the first '{' and the last '}', so "{files}" yields
            // "files".
            var listSchemeRegex = new Regex(@"(?<=\{)(.*)(?=\})");
            var match = listSchemeRegex.Match(partName);

            if (match.Success)
            {
                partName = match.Value;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Body inputs created from samples are optional and are left out of the request when they
        /// have no value.
        /// </summary>
        void FillDefaultPropertiesInBodyParameter(ICustomActionInput input)
        {
            RestActionInputDescriptor.InputPlacementProperty.SetValue(input, InputPlacement.BodyPlacement);
            ((BridaNia.Model.IInputParameter)input).IsMandatory = false;
            RestActionInputDescriptor.DefaultValueBehaviorProperty.SetValue(input, DefaultValueBehavior.DontSend);
        }

        /// <summary>
        /// Works out the request format from the sample and reshapes the body inputs to match it.
        /// JSON and plain text get a single Request input, form-encoded samples one input per
        /// field, and multipart samples one input per part. Inputs from an earlier format are
        /// removed when the format changes.
        /// </summary>
        private void CreateRequestBasedOnSamples(ICustomAction action, string requestExample)
        {
            var ownerClient = (ICustomClient)action.GetParent();
            var helper = new StructureHelper(ownerClient);
            ParserToken requestToken;
            var dateFormats = new HashSet<JsonParser.DateFormat>();
            List<Part> multipartParts = null;

            // The format from before this call; the branches below use it to decide which old body
            // inputs to clear.
            var actionRequestFormat = RequestFormatProperty.GetValue(action);

            // Starts from the current format, so an empty sample that fails every test below keeps
            // it unchanged.
            var requestFormat = RequestFormatProperty.GetValue(action);
            // The tests run in priority order: valid JSON, then multipart, then form-encoded, then
            // any other non-empty text, which is treated as plain text.
            if (JsonParser.TryParse(requestExample, dateFormats, out requestToken))
            {
                // A JSON scalar such as 42 or "abc" is treated as plain text; only objects and
                // arrays make the format JSON.
                if (requestToken.Type != ParserType.Object && requestToken.Type != ParserType.Array)
                {
                    requestFormat = RequestFormat.PlainText;
                }
                else
                {
                    requestFormat = RequestFormat.JSON;
                }
            }
            else if (ModelFeaturesExtensions.CanBeUsedInServiceStudio(ModelFeatures.MultipartFormat, Project.GetContext((BridaNia.Model.IObjectSignature)action)) &&
                    RestActionDescriptor.HTTPMethodProperty.GetValue(action) == HTTPMethod.POST &&
                    Part.IsMultipartPayload(requestExample, out multipartParts))
            {
                //no focus in multipart/form-data, since by default is attached to body
                requestFormat = RequestFormat.MultipartFormat;

                // The shared part structure is made ready before the per-part inputs below are
                // typed with it.
                RestMultipartStructureHelper.CreateOrReuseRequestPartStructure(ownerClient);
            }
            else if (IsFormURLEncodedRequest(action, requestExample))
            {
                // Reached only for non-GET methods, because IsFormURLEncodedRequest checks the
                // method.
                requestFormat = RequestFormat.FormURLEncoded;
            }
            else if (requestExample != "")
            {
                // Text that is neither JSON, multipart nor form-encoded falls back to plain text.
                requestFormat = RequestFormat.PlainText;
            }

            // Written before the body is rebuilt; the JSON and plain-text branch may still reset
            // it to None if no type can be derived.
            RequestFormatProperty.SetValue(action, requestFormat);

            // With no parsed token and an empty sample, the body inputs are left untouched.
            if (requestToken != null || requestExample != "")
            {
                if (requestFormat == RequestFormat.FormURLEncoded)
                {
                    // Leaving JSON or plain text removes only the first body input, the single
                    // Request parameter those formats use.
                    if (actionRequestFormat == RequestFormat.PlainText || actionRequestFormat == RequestFormat.JSON)
                    {
                        var body = action.InputParameters.FirstOrDefault(input => RestActionInputDescriptor.InputPlacementProperty.GetValue(input) == InputPlacement.BodyPlacement);
                        if (body != null)
                        {
                            ((BridaNia.Model.IObjectSignature)body).Delete();
                        }
                    }
                    else if (actionRequestFormat == RequestFormat.MultipartFormat)
                    {
                        // Leaving multipart removes all body inputs and drops the shared part
                        // structure once no other action uses it.
                        DeleteBodyInputParameters(action);

                        RestMultipartStructureHelper.DeleteMultipartStructureIfNotUsed(ownerClient);
                    }

                    // The closure below captures this variable itself, so each call matches
                    // against the name set in the current loop pass.
                    string parameterName = null;
                    Func<ICustomActionInput, bool> matchFunction = input => MatchInputName(input, parameterName);

                    // Matching runs on the raw sample, so field names keep their case. Example:
                    // "name=Ann&age=30" gives the fields name and age, and each name needs at
                    // least two characters to match.
                    foreach (Match m in UrlEncodedFormat.Matches(requestExample))
                    {
                        parameterName = m.Groups["parameterName"].Value;

                        var anInput = action.InputParameters.FirstOrDefault(matchFunction);

                        if (anInput == null)
                        {
                            // New fields become Text inputs whose original name is the field name.
                            anInput = action.CreateActionInput(parameterName, RestActionInputDescriptor.Instance);
                            RestActionInputDescriptor.OriginalNameProperty.SetValue(anInput, parameterName.Trim());
                            anInput.SetType(TypeKind.Text);
                        }

                        // Existing inputs that match are also moved to the body and made optional,
                        // so they follow the same rules as new ones.
                        FillDefaultPropertiesInBodyParameter(anInput);
                    }
                }
                else if (requestFormat == RequestFormat.MultipartFormat)
                {
                    // Switching to multipart from another format removes the old body inputs
                    // first; staying on multipart keeps them so they can be matched by name.
                    if (actionRequestFormat != RequestFormat.MultipartFormat) DeleteBodyInputParameters(action);

                    var partsNames = new List<string>();

                    foreach (var part in multipartParts)
                    {
                        string parameterName = part.Name;

                        // List parts such as "{files}" are recorded and matched under their inner
                        // name "files".
                        var isList = IsListOfParts(ref parameterName);

                        partsNames.Add(parameterName);

                        // Parts are matched to inputs by original name only, and the name is
                        // trimmed as when the input is created.
                        var input = action.InputParameters.FirstOrDefault(s => RestActionInputDescriptor.OriginalNameProperty.GetValue(s) == parameterName.Trim());
                        bool createInput = input == null;

                        if (createInput)
                        {
                            //name the input the part name
                            input = action.CreateActionInput(parameterName, RestActionInputDescriptor.Instance);
                            RestActionInputDescriptor.OriginalNameProperty.SetValue(input, parameterName.Trim());
                        }

                        if (isList)
                        {
                            //list of something, so create a list of structures (info, dateFormats)
                            //as we can't get information about types inside the list
                            SetRequestPartListType(ownerClient, input);

                            // A list of parts has no single content type, so none is stored on the
                            // input.
                            RestActionInputDescriptor.ContentTypeProperty.SetValue(input, null);
                        }
                        else
                        {
                            // Reuses the input's existing structure name if it has one, otherwise
                            // the part name, for the generated type.
                            SetTypeBasedOnPart(input, part, helper, dateFormats);

                            RestActionInputDescriptor.ContentTypeProperty.SetValue(input, part.ContentType);
                        }

                        FillDefaultPropertiesInBodyParameter(input);
                    }

                    //delete every input that was not in the example anymore
                    var toDelete = action.InputParameters.Where(s => (RestActionInputDescriptor.InputPlacementProperty.GetValue(s) == InputPlacement.BodyPlacement &&
                                        !partsNames.Contains(RestActionInputDescriptor.OriginalNameProperty.GetValue(s) ?? s.Name)))
                                        .ToList();
                    // Removes body inputs whose original name, or name when there is none, no
                    // longer appears among the sample's parts.
                    foreach (var param in toDelete)
                    {
                        ((BridaNia.Model.IObjectSignature)param).Delete();
                    }
                }
                else
                {
                    // Leaving multipart or form removes their per-field inputs before the single
                    // Request input is set up.
                    if (actionRequestFormat == RequestFormat.MultipartFormat || actionRequestFormat == RequestFormat.FormURLEncoded)
                    {
                        RestMultipartStructureHelper.DeleteMultipartStructureIfNotUsed(ownerClient);

                        DeleteBodyInputParameters(action);
                    }

                    // The first body input is reused and renamed to Request, so a JSON sample
                    // change updates its type instead of adding a second input.
                    var anInput = action.InputParameters.FirstOrDefault(input => (RestActionInputDescriptor.InputPlacementProperty.GetValue(input) == InputPlacement.BodyPlacement));

                    if (anInput == null)
                    {
                        // A new Request input gets only body placement here; it keeps whatever
                        // mandatory and default settings the input descriptor gives.
                        anInput = action.CreateActionInput(RequestParameterName, RestActionInputDescriptor.Instance);
                        RestActionInputDescriptor.InputPlacementProperty.SetValue(anInput, InputPlacement.BodyPlacement);
                    }
                    else
                    {
                        // Renaming to Request keeps the structure naming in step with
                        // OnBeforeNameChange, which looks for the action name plus Request.
                        anInput.Name = RequestParameterName;
                    }
                    var anInputStructure = TypeUtils.GetSelfOrElementStructure(anInput.Type);
                    // Example: with no existing structure, an action named GetUser gets a
                    // structure named GetUserRequest.
                    helper.SetObjectType(anInput, anInputStructure?.Name ?? action.Name + RequestParameterName, requestToken);

                    // When no type can be derived from the sample, the input is deleted and the
                    // format goes back to None, so the action does not keep an untyped body.
                    if (anInput.Type == null || anInput.Type.TypeKind == TypeKind.Undefined)
                    {
                        ((BridaNia.Model.IObjectSignature)anInput).Delete();

                        RequestFormatProperty.SetValue(action, RequestFormat.None);
                    }
                }
            }
        }

        /// <summary>
        /// Works out the response format from the sample, keeps a single body output named Response
        /// typed from it, records the date formats the parser met, and may set the client's date
        /// format from them.
        /// </summary>
        private void CreateResponseBasedOnSamples(ICustomAction action, string responseExample)
        {
            var helper = new StructureHelper((ICustomClient)action.GetParent());
            var dateFormats = new HashSet<JsonParser.DateFormat>();
            ParserToken responseToken;

            var responseFormat = ResponseFormatProperty.GetValue(action);
            // As for requests, a JSON scalar counts as plain text; an empty sample that fails
            // parsing keeps the current format.
            if (JsonParser.TryParse(responseExample, dateFormats, out responseToken))
            {
                if (responseToken.Type != ParserType.Object && responseToken.Type != ParserType.Array)
                {
                    responseFormat = ResponseFormat.PlainText;
                }
                else
                {
                    responseFormat = ResponseFormat.JSON;
                }
            }
            else if (responseExample != "")
            {
                responseFormat = ResponseFormat.PlainText;
            }

            // No multipart or binary detection applies to responses; a sample is only ever JSON or
            // plain text.
            ResponseFormatProperty.SetValue(action, responseFormat);

            // Method has sample responses that can be exposed as sample responses!
            if (responseToken != null || responseExample != "")
            {
                // The first body output is reused and renamed to Response, and a new one is
                // created only when none exists.
                var anOutput = action.OutputParameters
                    .FirstOrDefault(output =>
                        (RestActionOutputDescriptor.OutputPlacementProperty.GetValue(output) == OutputPlacement.BodyPlacement));

                if (anOutput == null)
                {
                    anOutput = action.CreateActionOutput(ResponseParameterName, RestActionOutputDescriptor.Instance);
                    RestActionOutputDescriptor.OutputPlacementProperty.SetValue(anOutput, OutputPlacement.BodyPlacement);
                }
                else
                {
                    anOutput.Name = ResponseParameterName;
                }
                var anOutputStructure = TypeUtils.GetSelfOrElementStructure(anOutput.Type);
                // Example: an action named GetUser with no existing structure gets a structure
                // named GetUserResponse.
                helper.SetObjectType(anOutput, anOutputStructure?.Name ?? action.Name + ResponseParameterName, responseToken);

                // An underivable type removes the output and resets the response format to None,
                // mirroring the request side.
                if (anOutput.Type == null || anOutput.Type.TypeKind == TypeKind.Undefined)
                {
                    ((BridaNia.Model.IObjectSignature)anOutput).Delete();

                    ResponseFormatProperty.SetValue(action, ResponseFormat.None);
                }
            }

            // Example: the formats ISO and UNIX serialize to "ISO, UNIX", the form that Validate
            // splits on commas. The HashSet gives no fixed order.
            string serializedDateFormats = "";
            foreach (var format in dateFormats)
            {
                if (serializedDateFormats != "")
                {
                    serializedDateFormats += ", ";
                }
                serializedDateFormats += format.ToString();
            }
            DateFormatsProperty.SetValue(action, serializedDateFormats);

            //Try to define the client's date format

            //Remove UnixTimestamp since all APIs use it in dates by default, so it can never be the one that defines the API
            if (dateFormats.Count > 1 && dateFormats.Contains(JsonParser.DateFormat.UNIX))
            {
                // Unix is removed only after the formats were serialized, so DateFormats still
                // lists it; it is removed only when another format is present.
                dateFormats.Remove(JsonParser.DateFormat.UNIX);
            }

            // Example: {ISO, UNIX} becomes {ISO}, so the client gets ISO; {UNIX} alone stays and
            // sets the Unix timestamp format.
            if (dateFormats.Count == 1)
            {
                var dateFormat = dateFormats.Single();
                ICustomClient client = action.GetParent() as ICustomClient;
                // The client's format is set only when no other action of the client has recorded
                // date formats, so the first action with dates decides it and later actions cannot
                // override it.
                if (!client.Actions.Any(a => a != action && !string.IsNullOrEmpty(DateFormatsProperty.GetValue(a))))
                {
                    // if we are introducing the first dateFormats of this client, update it accordingly
                    if (dateFormat == JsonParser.DateFormat.ISO)
                    {
                        RestClientDescriptor.DateFormatProperty.SetValue(client, DateFormat.ISO);
                    }
                    else if (dateFormat == JsonParser.DateFormat.UNIX)
                    {
                        RestClientDescriptor.DateFormatProperty.SetValue(client, DateFormat.UNIXTimestamp);
                    }
                    else
                    {
                        RestClientDescriptor.DateFormatProperty.SetValue(client, DateFormat.WCF);
                    }
                }
            }
        }

        /// <summary>
        /// A sample counts as form-encoded only for methods other than GET and when it contains at
        /// least one name=value pair; the test runs on the lower-cased sample with line breaks
        /// removed.
        /// </summary>
        bool IsFormURLEncodedRequest(ICustomAction action, string requestExample)
        {
            // GET is excluded because a GET request may not carry body inputs, which
            // ValidateNoInputWithPlacementBody enforces.
            var isNotGetRequest = RestActionDescriptor.HTTPMethodProperty.GetValue(action) != HTTPMethod.GET;
            //ignore case
            //ignore \n\r
            return isNotGetRequest && UrlEncodedFormat.Match(StringUtils.RemoveNewLines(requestExample.ToLower())).Success;
        }

        /// <summary>
        /// The pattern is not anchored, so any name=value pair anywhere in the text is enough;
        /// names start with a letter or underscore and have at least two characters.
        /// </summary>
        static Regex UrlEncodedFormat = new Regex(@"(?<parameterName>[a-z|A-Z|_]+[\w]+)=[^&]*&?");

        /// <summary>
        /// Matches an input to a field name by the stored original name when there is one,
        /// otherwise by the input's own name; both comparisons are case-sensitive.
        /// </summary>
        public bool MatchInputName(ICustomActionInput input, string name)
        {
            var origName = RestStructureAttributeDescriptor.NameInJSONProperty.GetValue(input);

            return (string)origName == name || (origName == null && input.Name == name);
        }

        /// <summary>
        /// Multipart is allowed only when the feature is usable in the action's project; every
        /// other format is always allowed.
        /// </summary>
        private static void SupportsRequestFormatValue(IRestAction obj, RequestFormat value, ref bool isSupported)
        {
            if (value == RequestFormat.MultipartFormat)
            {
                isSupported = ModelFeaturesExtensions.CanBeUsedInServiceStudio(ModelFeatures.MultipartFormat, Project.GetContext(obj));
            }
            else
            {
                isSupported = true;
            }
        }

        /// <summary>
        /// Sends changes to HTTPMethod, RequestFormat and ResponseFormat to their handlers; changes
        /// to other properties are ignored.
        /// </summary>
        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason)
        {
            // Changes made while the object is still being set up are skipped, so the handlers
            // never reshape a half-built action.
            if (!obj.IsInitialized)
            {
                return;
            }

            var restAction = (IRestAction)obj;

            // The cases use each property's internal name, the first argument of its constructor;
            // renaming a property without changing its case here stops its handler from running.
            switch (property.Name)
            {
                case "HTTPMethod":
                    OnHTTPMethodPropertyUpdated(restAction, (HTTPMethod)value, reason);
                    break;
                case "RequestFormat":
                    OnRequestFormatPropertyUpdated(restAction, (RequestFormat)value, reason);
                    break;
                case "ResponseFormat":
                    OnResponseFormatPropertyUpdated(restAction, (ResponseFormat)value, reason);
                    break;
            }
        }

        /// <summary>
        /// Sends property validation by property name; URL Path is matched by its name "URL Path",
        /// and the timeout and sample properties get no extra checks here.
        /// </summary>
        public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator)
        {
            var restAction = (IRestAction)obj;

            switch (property.Name)
            {
                case "URL Path":
                    ValidateURLPathProperty(restAction, (string)value, validationMessageCreator);
                    break;
                case "HTTPMethod":
                    ValidateHTTPMethodProperty(restAction, (HTTPMethod)value, validationMessageCreator);
                    break;
                case "RequestFormat":
                    ValidateRequestFormatProperty(restAction, (RequestFormat)value, validationMessageCreator);
                    break;
                case "ResponseFormat":
                    ValidateResponseFormatProperty(restAction, (ResponseFormat)value, validationMessageCreator);
                    break;
            }
        }

        /// <summary>
        /// Casts to ICustomAction because ValidateUrlPath reads the action's input parameters
        /// through that interface.
        /// </summary>
        private void ValidateURLPathProperty(IRestAction obj, string value, IValidationMessageCreator validationMessageCreator)
        {
            ValidateUrlPath((ICustomAction)obj, value, validationMessageCreator);
        }

        /// <summary>
        /// Switching to GET clears the request format, since GET carries no body and the format is
        /// read-only then.
        /// </summary>
        private void OnHTTPMethodPropertyUpdated(IRestAction obj, HTTPMethod value, UpdateReason reason)
        {
            // On undo the previous request format is already being restored, so resetting it here
            // would undo that work.
            if (reason == UpdateReason.Undo)
            {
                return;
            }

            // Other methods keep whatever request format was set.
            if (value == HTTPMethod.GET)
            {
                obj.RequestFormat = RequestFormat.None;
            }
        }

        /// <summary>
        /// For GET, any body input is an error; other methods pass.
        /// </summary>
        private void ValidateHTTPMethodProperty(IRestAction obj, HTTPMethod value, IValidationMessageCreator validationMessageCreator)
        {
            ValidateNoInputWithPlacementBody(obj, value, validationMessageCreator);
        }

        /// <summary>
        /// Makes sure the shared part structure exists when the format becomes multipart; for any
        /// other format, drops that structure once it is unused and clears the original names of
        /// the body inputs.
        /// </summary>
        private void OnRequestFormatPropertyUpdated(IRestAction obj, RequestFormat value, UpdateReason reason)
        {
            if (reason == UpdateReason.Undo)
            {
                return;
            }

            var action = obj as ICustomAction;
            var client = (ICustomClient)action.GetParent();

            // Reads the format from the action, not from value, so the check sees the value
            // already applied.
            if (RequestFormatProperty.GetValue(action) == RequestFormat.MultipartFormat)
            {
                RestMultipartStructureHelper.CreateOrReuseRequestPartStructure(client);
                return;
            }

            // The structure is removed only if no other action of the client still uses it.
            RestMultipartStructureHelper.DeleteMultipartStructureIfNotUsed(client);

            // Clearing the original names lets the body inputs be matched by plain name again when
            // the next format's fields are built.
            foreach (var input in action.InputParameters.Where(param => RestActionInputDescriptor.InputPlacementProperty.GetValue(param) == InputPlacement.BodyPlacement))
            {
                RestActionInputDescriptor.OriginalNameProperty.SetValue(input, null);
            }
        }

        /// <summary>
        /// For GET the body checks are skipped, because the format is forced to None and body
        /// inputs are reported by the HTTP method check.
        /// </summary>
        private void ValidateRequestFormatProperty(IRestAction obj, RequestFormat value, IValidationMessageCreator validationMessageCreator)
        {
            if (obj.HTTPMethod != HTTPMethod.GET)
            {
                ValidateRequestFormat(obj, value, validationMessageCreator);
            }
        }

        private void OnResponseFormatPropertyUpdated(IRestAction obj, ResponseFormat value, UpdateReason reason)
        {
        }

        /// <summary>
        /// A body format needs its body inputs: JSON, plain text and binary send exactly one, form
        /// URL encoded and multipart at least one.
        /// </summary>
        private void ValidateRequestFormat(IRestAction obj, RequestFormat value, IValidationMessageCreator validationMessageCreator)
        {
            // Counts body-placed inputs through the IRestAction view; format None has no case
            // below, so it needs no body input.
            int bodyInputs = obj.InputParameters.Count(input => input.InputPlacement == InputPlacement.BodyPlacement);
            switch (value)
            {
                case RequestFormat.JSON:
                case RequestFormat.PlainText:
                case RequestFormat.Binary:
                    // Example: JSON with two body inputs, or none, is reported with the data type
                    // text "Structure, List or basic".
                    if (bodyInputs != 1)
                    {
                        validationMessageCreator.CreateErrorMessage(RequiredInputParameter, string.Format(RequiredInputParameterMessage, obj.Name, BodyDataTypeName(value == RequestFormat.JSON, value == RequestFormat.Binary)), RequiredInputParameterHelpUrl);
                    }
                    break;
                case RequestFormat.FormURLEncoded:
                    if (bodyInputs == 0)
                    {
                        validationMessageCreator.CreateErrorMessage(RequiredInputParameter, string.Format(RequiredInputParameterFormUrlEncoded, obj.Name), RequiredInputParameterHelpUrl);
                    }
                    break;
                case RequestFormat.MultipartFormat:
                    if (bodyInputs == 0)
                    {
                        validationMessageCreator.CreateErrorMessage(RequiredInputParameter, string.Format(RequiredInputParameterMultipart, obj.Name), RequiredInputParameterHelpUrl);
                    }
                    break;
            }
        }

        /// <summary>
        /// A JSON, plain text or binary response is read into exactly one body output.
        /// </summary>
        private void ValidateResponseFormat(IRestAction obj, ResponseFormat value, IValidationMessageCreator validationMessageCreator)
        {
            // No body output is required when the response format is None.
            if (value == ResponseFormat.None)
            {
                return;
            }
            // Example: a Binary response with no body output is reported with the data type text
            // "Binary Data".
            int bodyOutputs = obj.OutputParameters.Count(output => output.OutputPlacement == OutputPlacement.BodyPlacement);
            if (bodyOutputs != 1)
            {
                validationMessageCreator.CreateErrorMessage(RequiredOutputParameter, string.Format(RequiredOutputParameterMessage, obj.Name, BodyDataTypeName(value == ResponseFormat.JSON, value == ResponseFormat.Binary)), RequiredOutputParameterHelpUrl);
            }
        }

        // chosen: the tree holds no value for this (the data type names put in the messages above)
        private static string BodyDataTypeName(bool json, bool binary)
        {
            // Given the two flags for the chosen format: JSON wins, then binary, and everything
            // else, plain text for instance, reads as Text.
            return json ? "Structure, List or basic" : binary ? "Binary Data" : "Text";
        }

        /// <summary>
        /// Validation of the response format has no method-based exceptions, unlike the request
        /// format.
        /// </summary>
        private void ValidateResponseFormatProperty(IRestAction obj, ResponseFormat value, IValidationMessageCreator validationMessageCreator)
        {
            ValidateResponseFormat(obj, value, validationMessageCreator);
        }

        /// <summary>
        /// Actions of this descriptor are exposed as IRestAction and created as RestAction
        /// instances.
        /// </summary>
        public override Type ConcreteInterfaceType => typeof(IRestAction);

        public override Type ConcreteClassType => typeof(RestAction);

        /// <summary>
        /// The tree tab comes from the RestAction kind, so actions appear where that kind places
        /// them.
        /// </summary>
        public override string GetESpaceTab() => RestAction.Kind.Instance.ESpaceTreeTab;

        /// <summary>
        /// The casts select the public ICustomObject overrides above, so these private overloads
        /// return the same fixed help ids.
        /// </summary>
        private string GetHelpUrl(IRestAction obj) => GetHelpUrl((ICustomObject)obj);
        private string GetHelpUrlForProperties(IRestAction obj, string propertyName) => GetHelpUrlForProperties((ICustomObject)obj, propertyName);
    }
}
