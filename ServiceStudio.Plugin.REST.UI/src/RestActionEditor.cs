/*
 * Opens the REST method editor for a new or an existing action and answers the view's data
 * requests. HandleCreate and HandleEdit both route to ShowEditor. The create path passes no
 * existing object; the edit path passes the action with its parent and eSpace taken from it. The
 * private methods build RestClientInfo and RestActionInfo values, run a test call through
 * RestTestClient, and turn an authorization server reply into a header value.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using BridaNia.Model;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Editors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Plugin.REST.Enumerations;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.Plugin.REST.Utils;
using ServiceStudio.Plugin.REST.UI.Utils;
using ServiceStudio.PluginAPI.Features;

namespace ServiceStudio.Plugin.REST.UI
{
    /// <summary>
    /// This ObjectEditor is called by the platform when the user opens the "Edit REST Method".
    /// </summary>
    partial class RestActionEditor : ObjectEditor<RestActionEditor, IRestAction>
    {
        #region Constants

        /// <summary>
        /// Title for the dialog when we are consuming a single API.
        /// </summary>
        private const string DialogTitleConsumeSingleAPI = "Consume Single API";

        /// <summary>
        /// Title for the dialog when we are adding a new REST method to a REST API client.
        /// </summary>
        private const string DialogTitleAddRestMethod = "Add REST API Method";

        #endregion

        /// <summary>
        /// Create passes null for the existing object, so ShowEditor works from the creation
        /// delegate and the event args instead.
        /// </summary>
        public override void HandleCreate(IWorkspace workspace, ICustomObject parent, CustomEventArgs e, IESpace espace, CreateCustomObjectDelegate createObject)
        {
            ShowEditor(workspace, parent, null, e, createObject, espace);
        }

        /// <summary>
        /// The action is cast to IObjectSignature to reach its parent and eSpace, so an object that
        /// does not implement it throws InvalidCastException. The event args and the creation
        /// delegate are null on this path.
        /// </summary>
        public override System.Action HandleEdit(IWorkspace workspace, ICustomObject customObject)
        {
            return ShowEditor(workspace, (ICustomObject)((BridaNia.Model.IObjectSignature)customObject).Parent, customObject, null, null, ((BridaNia.Model.IObjectSignature)customObject).GetESpace());
        }

        #region Private Methods

        /// <summary>
        /// Gets the title of the dialog based on the operation we want to perform.
        /// </summary>
        /// <param name="operationKind">Operation we want to perform (CREATE, ADD, EDIT).</param>
        /// <param name="customAction">Current action if we are editing one. Null, otherwise.</param>
        /// <returns>Title for the dialog.</returns>
        private string GetDialogTitle(OperationKind operationKind, ICustomAction customAction)
        {
            // EDIT reads customAction.Name, so the action must be non-null there; any other kind
            // falls to the default case and gets an empty title.
            switch (operationKind)
            {
                case OperationKind.CREATE:
                    return RestActionEditor.DialogTitleConsumeSingleAPI;
                case OperationKind.ADD:
                    return RestActionEditor.DialogTitleAddRestMethod;
                case OperationKind.EDIT:
                    return customAction.Name;
                default:
                    return string.Empty;
            }
        }

        private RestClientInfo OnGetRestClientInfo(ICustomClient restClient)
        {
            return GetRestClientInfo(restClient);

        }

        /// <summary>
        /// Both arguments feed the UIContext, and the result mirrors the action's stored method,
        /// URLs, request and response texts, headers and credentials.
        /// </summary>
        private RestActionInfo OnGetRestActionInfo(ICustomObject customClient, ICustomObject restAction)
        {
            // The context exposes the action's stored properties; its input headers are changed in
            // place below, before they are converted.
            var context = new RestActionDescriptor.UIContext(customClient, restAction);
            var testValues = GetTestValues(context.TestValues);
            // This must run before ConvertHeadersToView reads context.InputHeaders; otherwise the
            // stored header values would be sent instead of the test ones.
            MapTestValues(testValues, context);
            // Basic credentials are read only when the context has a "basicauth" key, and OAuth2
            // fields only when it has an "OAuth2" key; otherwise each becomes an empty string. A
            // null test body becomes an empty testValue, and the OAuth2 flag is checked at call
            // time.
            return new RestActionInfo()
            {
                method = context.Method.ToString(),
                baseUrl = context.BaseUrl,
                url = context.Url,
                urlParamVariables = RestHelper.ConvertQueryParametersToView(testValues.urlParameters, context.QueryParameters, context.Url),
                request = context.Request,
                requestHeaders = RestHelper.ConvertHeadersToView(context.InputHeaders),
                response = context.Response,
                responseHeaders = RestHelper.ConvertHeadersToView(context.OutputHeaders),
                authentication = new Authentication()
                {
                    basicAuth = new BasicAuth()
                    {
                        username = context.ContainsKey("basicauth") ? context.BasicAuth["Username"].ToString() : string.Empty,
                        password = context.ContainsKey("basicauth") ? context.BasicAuth["Password"].ToString() : string.Empty
                    },
                    oAuth2 = new OAuth2()
                    {
                        clientId = context.ContainsKey("OAuth2") ? context.OAuth2["ClientId"].ToString() : string.Empty,
                        clientSecret = context.ContainsKey("OAuth2") ? context.OAuth2["ClientSecret"].ToString() : string.Empty,
                        tokenUrl = context.ContainsKey("OAuth2") ? context.OAuth2["TokenUrl"].ToString() : string.Empty,
                        clientAuthentication = context.ContainsKey("OAuth2") ? context.OAuth2["ClientAuthentication"].ToString() : string.Empty,
                        scopes = context.ContainsKey("OAuth2") ? context.OAuth2["Scopes"].ToString() : string.Empty
                    },
                    authenticationType = context.AuthenticationType
                },
                isOAuth2FeatureEnabled = ModelFeatures.RestConsumeOAuth2.CanBeLoaded(),
                testValue = testValues.body ?? string.Empty
            };
        }

        /// <summary>
        /// Turns the stored test-values string into a TestValues object through RestHelper; the
        /// result's header map and body may be null.
        /// </summary>
        private TestValues GetTestValues(string sampleTest)
        {
            return RestHelper.DeserializeTestValues(sampleTest);
        }

        private void MapTestValues(TestValues testValues, RestActionDescriptor.UIContext context)
        {
            // Only headers the action already declares are overwritten, and extra test headers are
            // dropped. For example, with declared headers {Accept} and test values {Accept,
            // X-Extra}, only Accept takes the test value.
            if (testValues.inputHeaders != null)
            {
                foreach (KeyValuePair<string, object> pair in testValues.inputHeaders)
                {
                    if (context.InputHeaders.ContainsKey(pair.Key))
                    {
                        context.InputHeaders[pair.Key] = pair.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Every value is read from the client's descriptor properties each time this is called;
        /// nothing is cached.
        /// </summary>
        private RestClientInfo GetRestClientInfo(ICustomClient restClient)
        {
            // For example, a base of "host/v1" gives a url of "host/v1/", and "host/v1/" is kept
            // as it is. A null or empty base stays unchanged, with no slash added.
            string baseUrl = RestClientDescriptor.BaseURLProperty.GetValue(restClient);
            string url = baseUrl;
            if (url != null && url.Length > 0 && !url.EndsWith("/"))
            {
                url += "/";
            }

            string username = RestClientDescriptor.UsernameProperty.GetValue(restClient);
            string password = RestClientDescriptor.PasswordProperty.GetValue(restClient);            

            // baseUrl is emptied when CanParseURI rejects it, while url keeps the raw text.
            // Username and password map null to an empty string, but the OAuth2 values pass
            // through as read and may be null. The authentication type and the client
            // authentication are sent as display values.
            return new RestClientInfo()
            {
                baseUrl = RestClientDescriptor.CanParseURI(baseUrl) ? baseUrl : string.Empty,
                url = url,                
                authentication = new Authentication()
                {
                    basicAuth = new BasicAuth()
                    {
                        username = string.IsNullOrEmpty(username) ? string.Empty : username,
                        password = string.IsNullOrEmpty(password) ? string.Empty : password
                    },
                    oAuth2 = new OAuth2()
                    {
                        clientId = RestClientDescriptor.ClientIDProperty.GetValue(restClient),
                        clientSecret = RestClientDescriptor.ClientSecretProperty.GetValue(restClient),
                        tokenUrl = RestClientDescriptor.AccessTokenURLProperty.GetValue(restClient),
                        clientAuthentication = RestClientDescriptor.ClientAuthenticationProperty.GetDisplayValueFor(RestClientDescriptor.ClientAuthenticationProperty.GetValue(restClient)),
                        scopes = RestClientDescriptor.ScopesProperty.GetValue(restClient)
                    },
                    authenticationType = RestClientDescriptor.AuthenticationTypeProperty.GetDisplayValueFor(RestClientDescriptor.AuthenticationTypeProperty.GetValue(restClient))
                },
                isOAuth2FeatureEnabled = ModelFeatures.RestConsumeOAuth2.CanBeLoaded()
            };
        }

        /// <summary>
        /// Runs a real request: the client is bound to the eSpace, and the view's request is
        /// converted to a context object and invoked with the workspace passed in as utils.
        /// </summary>
        private SingleRestActionViewData OnTestButtonClicked(Request request, IWorkspace utils, IESpace espace)
        {
            RestTestClient client = new RestTestClient()
            {
                eSpace = espace
            };
            var response = client.InvokeRESTService(request.AsContextObject(), utils);

            // The result carries the converted response and the request updated from that same
            // response; bodyTestValue stays null.
            var viewData = new SingleRestActionViewData()
            {
                response = response.AsResponse(),
                request = request.UpdateRequest(response)
            };

            return viewData;
        }

        private string OnGetAccessTokenFromResponse(string response)
        {
            try
            {
                // A null token yields just "Bearer "; any exception while parsing the reply or
                // reading it yields an empty string instead.
                var authServerResponse = JsonConvert.DeserializeObject<AuthServerResponse>(response);
                return "Bearer " + authServerResponse.access_token;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        #endregion
    }
}
