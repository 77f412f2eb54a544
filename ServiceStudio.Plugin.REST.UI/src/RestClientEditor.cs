/*
 * Drives the Service Studio dialogs for creating a REST client and for refreshing an existing one
 * from a Swagger/OpenAPI definition. HandleCreate shows a fork that either hands off to the
 * single-action editor or opens the consume-all dialog. HandleRefresh opens the same dialog
 * preloaded with the client's stored URL. Each dialog keeps its current URL in a captured local,
 * which the dialog reads and writes through events. Its primary button records the URL as recent,
 * turns it into a Uri, fetches and parses the definition inside a wait dialog, and passes the
 * parsed info to a client creator. File URIs are read from disk, other URLs go through the server,
 * and one retry is made at swagger.json beside the given URL.
 */
using BridaNia.Communication.Rest;
using BridaNia.Communication.Rest.Exceptions;
using BridaNia.Model;
using BridaNia.RuntimeCommon;
using ServiceStudio.Plugin.REST.Enumerations;
using ServiceStudio.Plugin.REST.UI.RestClientCreators;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Common;
using ServiceStudio.PluginAPI.Editors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.PluginAPI.View;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
namespace ServiceStudio.Plugin.REST.UI
{
    public class RestClientEditor : ObjectEditor<RestClientEditor, IRestClient>
    {
        private const String DialogTitleConsumeSingleAPI = "Consume Single API";
        private const String ConsumeAllRestApiMethods = "Consume REST API methods";
        private const String RefreshRestApiMethods = "Refresh REST API";
        private const string FetchingServiceDocumentation = "Fetching Service Documentation";
        private const string CreateNewRestClientThroughSwagger = "Create new REST Client through swagger";
        private const string ChooseAFile = "Choose a File";
        /// <summary>
        /// Recent-URL store for the dialogs opened from this editor; a URL is added on every
        /// primary-button click and the list is read once when a dialog opens.
        /// </summary>
        private readonly IRestSettings settings = new RestSettings();
        /// <summary>
        /// Filter for the upload file picker, offering only files with the json extension.
        /// </summary>
        private static readonly Dictionary<string, string[]> jsonsFileFilter = new Dictionary<string, string[]>
            {
                {"JSON Files", new [] {"json"}}
            };
        /// <summary>
        /// Refresh flow: reopens the consume-all dialog for an existing client, prefilled from its
        /// Swagger definition URL or, when that is null, its base URL. On confirm, the existing
        /// client is passed to the creator to be updated.
        /// </summary>
        public override void HandleRefresh(IWorkspace workspace, ICustomObject parent, CustomEventArgs e, IESpace eSpace, CreateCustomObjectDelegate createObject)
        {
            var consumeAll = new RestActionFromSwagger
            {
                IsRefreshing = true,
                IsRecessed = true
            };

            consumeAll.HelpButtonClicked += () => workspace.OpenDocumentation(30398);
            consumeAll.CancelButtonClicked += consumeAll.Close;

            var url = RestClientDescriptor.SwaggerDefinitionURLProperty.GetValue(parent) ?? RestClientDescriptor.BaseURLProperty.GetValue(parent);

            // The lambdas share the captured url variable, so dialog edits, an uploaded file and
            // the primary button all see the latest value; the button reads it at click time, not
            // when it is subscribed.
            consumeAll.UrlChanged += (newUrl) => url = newUrl;
            consumeAll.GetUrl += () => url;

            // Picking a file ignores the typed URL; on a valid pick, the file's absolute file URI
            // replaces url and RefreshUrl tells the dialog to take the new value.
            consumeAll.UploadFileButtonClicked += () =>
            {
                Uri definitionURI;
                var IsValid = CreateSwaggerDefinitionURI(workspace, true, out definitionURI, url);

                if(IsValid)
                {
                    url = definitionURI.AbsoluteUri;
                    consumeAll.RefreshUrl();
                }
            };

            consumeAll.PrimaryButtonClicked += () => OnRefreshMethodsClicked(workspace, parent, e, eSpace, consumeAll, url);

            consumeAll.RecentUrls = GetRecentUrls();
            workspace.ShowDialog(consumeAll, "ConsumeAll", RefreshRestApiMethods);
        }

        /// <summary>
        /// Create flow: the fork dialog lets the user pick one method typed by hand or all methods of a
        /// Swagger/OpenAPI definition.
        /// </summary>
        public override void HandleCreate(IWorkspace workspace, ICustomObject parent, CustomEventArgs e, IESpace espace, CreateCustomObjectDelegate createObject)
        {
            var fork = new RestForkView();
            fork.HelpClicked += () => workspace.OpenDocumentation(HelpIds.ConsumeRestApiHelpId);
            fork.CancelClicked += fork.Close;
            // Any option other than Simple or FromSwagger just closes the fork; the fork is always
            // closed before the next dialog opens.
            fork.ContinueClicked += option =>
            {
                fork.Close();
                if (option == ConsumeOption.Simple)
                {
                    OnSingleMethodChosen(workspace, parent, HelpIds.ConsumeRestApiHelpId, createObject, e, espace);
                }
                else if (option == ConsumeOption.FromSwagger)
                {
                    OnAllMethodsChosen(workspace, e, espace, HelpIds.ConsumeRestApiHelpId);
                }
            };
            workspace.ShowDialog(fork, "RestFork", ConsumeAllRestApiMethods);
        }

        /// <summary>
        /// Body posted to the server's GetSwaggerDefinition endpoint: the current login, the
        /// connection's encrypted password and the definition URL as text.
        /// </summary>
        public class SwaggerDefinitionRequest
        {
            public String SCLogin;
            public String SCPassword;
            public String SwaggerURL;
        }

        /// <summary>
        /// Hands creation to the editor registered for IRestAction, using the workspace carried by
        /// the event args.
        /// </summary>
        private void OnSingleMethodChosen(IWorkspace workspace, ICustomObject parent, int helpId, CreateCustomObjectDelegate createObject, CustomEventArgs e, IESpace espace)
        {
            ObjectEditor.For<IRestAction>().HandleCreate(e.Workspace, parent, e, espace, createObject);
        }

        /// <summary>
        /// Create-from-Swagger flow: the same dialog wiring as HandleRefresh, but it starts with an
        /// empty URL and on confirm creates a new client.
        /// </summary>
        private void OnAllMethodsChosen(IWorkspace workspace, CustomEventArgs e, IESpace espace, int helpId)
        {
            var url = String.Empty;
            var consumeAll = new RestActionFromSwagger();

            consumeAll.HelpButtonClicked += () => workspace.OpenDocumentation(helpId);
            consumeAll.CancelButtonClicked += consumeAll.Close;

            consumeAll.UrlChanged += (newUrl) => url = newUrl;
            consumeAll.GetUrl += () => url;

            consumeAll.UploadFileButtonClicked += () =>
            {
                Uri definitionURI;
                var IsValid = CreateSwaggerDefinitionURI(workspace, true, out definitionURI, url);

                if(IsValid)
                {
                    url = definitionURI.AbsoluteUri;
                    consumeAll.RefreshUrl();
                }
            };

            consumeAll.PrimaryButtonClicked += () => OnAddAllMethodsClicked(workspace, e, espace, consumeAll, url);

            consumeAll.RecentUrls = GetRecentUrls();
            workspace.ShowDialog(consumeAll, "ConsumeAll", ConsumeAllRestApiMethods);
        }

        /// <summary>
        /// Refresh confirm handler. Each path that yields no client (invalid URI, failed fetch,
        /// invalid definition, creator returning null) leaves the dialog open and re-enables its
        /// primary button.
        /// </summary>
        private void OnRefreshMethodsClicked(IWorkspace workspace, ICustomObject parent, CustomEventArgs e, IESpace espace, RestActionFromSwagger consumeAll, string url)
        {
            var client = parent as ICustomClient;
            // Snapshot of the client's actions before the update, so RefreshRest can compare them
            // with the new definition's methods; it is null when parent is not an ICustomClient.
            var actionsBeforeRefresh = (parent as ICustomClient)?.Actions.ToList();
            Uri definitionURI;
            IRestPluginService pluginService;
            ISwaggerInfo swaggerInfo;
            String status;
            String errorMessage;

            // The URL is stored in the recent list before validation, so any parseable URL is
            // remembered, even an unreachable one.
            AddRecentUrlToSettings(consumeAll, url);

            var restRefresh = new RefreshRest(false);
            restRefresh.SetActionsBeforeRefresh(actionsBeforeRefresh);

            var addAllMethodsIsEnabled = true;

            // false selects the typed url rather than a file picker; see
            // CreateSwaggerDefinitionURI for how the text is normalized.
            var IsValid = CreateSwaggerDefinitionURI(workspace, false, out definitionURI, url);

            if(IsValid)
            {
                var workspaceConnection = workspace.ServerConnection;
                // Defaults that remain if the fetch fails without an exception, such as a
                // definition that downloads but does not parse as valid.
                status = "Error";
                errorMessage = null;
                swaggerInfo = null;
                pluginService = workspace.Context.ModelServices.GetPluginService<IRestPluginService>();

                // The fetch runs under the wait dialog; when that reports failure, the status and
                // message written by the fetch are logged and shown to the user.
                if (!workspace.ShowWaitDialog(FetchingServiceDocumentation, () => GetJSONDefinitionAndSetResult(espace, workspace, pluginService, definitionURI, ref swaggerInfo, ref status, ref errorMessage)))
                {
                    if (errorMessage != null) OSTrace.Error(errorMessage);
                    RestHelper.CheckStatusWithErrors(workspace, status, errorMessage);
                }
                else if (swaggerInfo.IsValid)
                {
                    // The method difference is computed before the creator runs and is handed to
                    // it through restRefresh, together with the existing client to update.
                    restRefresh.SetMethodsDifferenceAfterRefresh(swaggerInfo.Methods);
                    var restObject = RestClientCreatorFactory.CreateRestClientCreator(swaggerInfo).TryCreateOrUpdateRestClient(workspace, espace, swaggerInfo, null, null, restRefresh, parent as IRestClient);

                    if (restObject != null)
                    {
                        consumeAll.Close();
                        addAllMethodsIsEnabled = false;
                    }
                }
                else
                {
                    // The definition was fetched but is not a valid Swagger/OpenAPI document, so
                    // its own error status is reported.
                    RestHelper.CheckStatusWithErrors(workspace, swaggerInfo.ErrorStatus);
                }
            }

            if(addAllMethodsIsEnabled) consumeAll.RefreshAddAllMethodsIsEnabled();
        }

        /// <summary>
        /// Create confirm handler. It mirrors OnRefreshMethodsClicked without the before/after
        /// comparison and registers the new client in e.Result.NewObjects so the caller receives it
        /// as created.
        /// </summary>
        private void OnAddAllMethodsClicked(IWorkspace workspace, CustomEventArgs e, IESpace eSpace, RestActionFromSwagger consumeAll, String url)
        {
            Uri definitionURI;
            IRestPluginService pluginService;
            ISwaggerInfo swaggerInfo;
            String status;
            String errorMessage;

            var addAllMethodsIsEnabled = true;

            AddRecentUrlToSettings(consumeAll, url);

            var IsValid = CreateSwaggerDefinitionURI(workspace, false, out definitionURI, url);

            if (IsValid)
            {
                var workspaceConnection = workspace.ServerConnection;
                status = "Error";
                errorMessage = null;
                swaggerInfo = null;
                pluginService = workspace.Context.ModelServices.GetPluginService<IRestPluginService>();

                if (!workspace.ShowWaitDialog(FetchingServiceDocumentation, () => GetJSONDefinitionAndSetResult(eSpace, workspace, pluginService, definitionURI, ref swaggerInfo, ref status, ref errorMessage)))
                {
                    if (errorMessage != null) OSTrace.Error(errorMessage);
                    RestHelper.CheckStatusWithErrors(workspace, status, errorMessage);
                }
                else if (swaggerInfo.IsValid)
                {
                    // No existing client or refresh data is passed, so the creator builds a new
                    // client.
                    var restObject = RestClientCreatorFactory.CreateRestClientCreator(swaggerInfo).TryCreateOrUpdateRestClient(workspace, eSpace, swaggerInfo);

                    if (restObject != null)
                    {
                        e.Result.NewObjects.Add((restObject as ICustomClient) as IModelObject);
                        consumeAll.Close();
                        addAllMethodsIsEnabled = false;
                    }
                }
                else
                {
                    RestHelper.CheckStatusWithErrors(workspace, swaggerInfo.ErrorStatus);
                }
            }

            if (addAllMethodsIsEnabled) consumeAll.RefreshAddAllMethodsIsEnabled();
        }


        private void AddRecentUrlToSettings(RestActionFromSwagger consumeAll, string url)
        {
            // Bare paths such as C:\api.json are turned into file URIs. Any string starting with
            // "http" is taken as a URL. A result that cannot be parsed is not stored.
            Uri recentURI;
            if (Uri.TryCreate((url.StartsWith("http") || url.StartsWith("file:/")) ? url : "file://" + url, UriKind.Absolute, out recentURI))
                settings.AddRecentUrl(recentURI);
        }

        private String[] GetRecentUrls()
        {
            return settings.GetRecentUrls().ToArray();
        }

        /// <summary>
        /// Builds the definition Uri either from a picked file (isImportFromFile, where url is
        /// ignored) or from the typed url. It returns false with a null Uri when the picker is
        /// cancelled or the text is not an absolute URI.
        /// </summary>
        private static bool CreateSwaggerDefinitionURI(IWorkspace workspace, bool isImportFromFile, out Uri definitionURI, string url)
        {
            if (isImportFromFile)
            {
                var filename = workspace.ShowOpenFileDialog(ChooseAFile, "", jsonsFileFilter);

                if (!String.IsNullOrEmpty(filename))
                {
                    return Uri.TryCreate(filename, UriKind.Absolute, out definitionURI);
                }
                else
                {
                    definitionURI = null;
                    return false;
                }
            }

            // When the last segment has no dot, the URL is treated as a folder: whitespace and
            // trailing slashes are removed and one slash is added, so .../api// or .../api becomes
            // .../api/. The retry resolves swagger.json relative to this URI, which then gives
            // .../api/swagger.json rather than replacing the api segment. Text ending in a file
            // name such as .../swagger.json is left as typed.
            if (url.LastIndexOf("/") > url.LastIndexOf("."))
            {
                url = url.Trim().TrimEnd('/').Trim() + "/";
            }

            return Uri.TryCreate(url, UriKind.Absolute, out definitionURI);
        }

        /// <summary>
        /// Fetches and parses the definition, returning true only when the parsed info is valid,
        /// with status set to Found. Otherwise, if the path is empty or does not end in .json, it
        /// calls itself once with inRetry set, for swagger.json resolved against the URI. The retry
        /// writes its own status and message, which replace the caller's only on success, so a
        /// failed retry keeps the first attempt's error. swaggerInfo is shared by ref and holds
        /// whichever attempt last parsed a definition.
        /// </summary>
        private static bool GetJSONDefinitionAndSetResult(IESpace espace, IWorkspace workspace, IRestPluginService service, Uri definitionURI, ref ISwaggerInfo swaggerInfo, ref String status,
            ref String errorMessage, bool inRetry = false)
        {
            OSTrace.Info(nameof(RestClientEditor) + ": Get JSON Definition: " + definitionURI.AbsoluteUri);
            var definition = GetJSONDefinition(workspace, definitionURI, ref status, ref errorMessage);

            if (definition != null)
            {
                swaggerInfo = service.GetSwaggerInfo(espace, definition, definitionURI);
                if (swaggerInfo.IsValid)
                {
                    status = "Found";
                    return true;
                }
            }

            if (!inRetry)
            {
                if (StringUtils.IsEmpty(definitionURI.AbsolutePath) || !definitionURI.AbsolutePath.ToLowerInvariant().EndsWith(".json"))
                {
                    //Trying again relative to the swagger.json file
                    var retryStatus = "Error";
                    String retryErrorMessage = null;
                    if (GetJSONDefinitionAndSetResult(espace, workspace, service, new Uri(definitionURI, "swagger.json"), ref swaggerInfo, ref retryStatus, ref retryErrorMessage, inRetry: true))
                    {
                        status = retryStatus;
                        errorMessage = retryErrorMessage;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the raw definition text, or null on failure. Success leaves status and
        /// errorMessage untouched. Caught exceptions set them: not-found and I/O errors give
        /// InvalidLocation, HTTP request failures give RemoteError, and anything else gives Error.
        /// The general catch comes last so it only gets what the others did not take.
        /// </summary>
        internal static string GetJSONDefinition(IWorkspace workspace, Uri definitionURI, ref string status, ref string errorMessage, bool fromLocalFile = false)
        {
            String definition = null;

            try
            {
                if (definitionURI.Scheme == Uri.UriSchemeFile)
                {
                    // File URIs are read straight from disk with Encoding.Default, without going
                    // through any server.
                    definition = File.ReadAllText(definitionURI.LocalPath, Encoding.Default);
                }
                else if (fromLocalFile)
                {
                    definition = LocallyGetJSONDefinitionString(workspace.RestService, definitionURI);
                }
                else
                {
                    // Otherwise the server fetches the URL on the user's behalf, through the
                    // connection's AuthenticatedOperation.
                    definition = workspace.ServerConnection.AuthenticatedOperation(() => RemotelyGetJSONDefinitionString(workspace, definitionURI),
                        ServerConnection.IsInvalidTokenException500);
                }
            }
            catch (NotFoundException e)
            {
                status = "InvalidLocation";
                errorMessage = e.Message;
            }
            catch (Exception e) when (e.IsHttpRequestException())
            {
                status = "RemoteError";
                errorMessage = e.Message;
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

            return definition;
        }

        /// <summary>
        /// Fetches the URL directly through the workspace's REST service. Any exception yields
        /// null, so GetJSONDefinition sets no status for it.
        /// </summary>
        private static String LocallyGetJSONDefinitionString(IRestService restService, Uri definitionURI)
        {
            try
            {
                var response = restService.Get(new HttpRequestParameters(definitionURI));
                return response.GetStringResult();
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Asks the server's GetSwaggerDefinition endpoint to fetch the definition, sending the
        /// connection's user name, encrypted password and the URL with a 30-second timeout, and
        /// returns the response body as text.
        /// </summary>
        private static String RemotelyGetJSONDefinitionString(IWorkspace pluginUtils, Uri definitionURI)
        {
            var workspaceConnection = pluginUtils.ServerConnection;

            var request = new SwaggerDefinitionRequest
            {
                SCLogin = workspaceConnection.UserName,
                SCPassword = workspaceConnection.EncryptedPassword,
                SwaggerURL = definitionURI.ToString()
            };

            var parameters = new HttpRequestParameters(
                uri: RestHelper.GetRestUrl(pluginUtils.ServerConnection, "GetSwaggerDefinition"),
                requestBody: request,
                timeout: TimeSpan.FromSeconds(30));

            var response = pluginUtils.RestService.Post(parameters);
            return response.GetStringResult();
        }
    }
}
