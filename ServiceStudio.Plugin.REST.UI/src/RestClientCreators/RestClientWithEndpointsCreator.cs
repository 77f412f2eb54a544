/*
 * Shows a dialog for choosing the server endpoint, then builds the REST client with the chosen
 * URL. The builder is picked once, when the object is constructed, from how many methods the
 * Swagger info lists. If the user cancels the dialog, nothing is created and null is returned.
 */
using System.Linq;
using BridaNia.Model;
using BridaNia.RuntimeCommon;
using ServiceStudio.PluginAPI;

namespace ServiceStudio.Plugin.REST.UI.RestClientCreators {
    public class RestClientWithEndpointsCreator : IRestClientCreator {
        /// <summary>
        /// Stays null unless the constructor's Swagger info had more than one method. The Swagger
        /// info passed to later calls does not change this choice.
        /// </summary>
        private readonly IRestClientCreator restClient;

        private const string ConsumeAllRestApiMethods = "Consume REST API methods";
        /// <summary>
        /// When there are several methods, the chosen endpoint is passed on to the method chooser.
        /// Otherwise the client is created directly.
        /// </summary>
        public RestClientWithEndpointsCreator(ISwaggerInfo swaggerInfo) {
            // A null method list or a single method leaves restClient null. For example, two
            // methods select the method chooser, while one method creates the client directly.
            if (swaggerInfo.Methods != null && swaggerInfo.Methods.Count() > 1) {
                restClient = new RestClientChooseMethodsCreator();
            }
        }

        public IRestClient TryCreateOrUpdateRestClient(IWorkspace workspace, IESpace eSpace, ISwaggerInfo swaggerInfo, BridaNia.Model.IKey key = null, string endpoint = null, RefreshRest refresh = null, IRestClient client = null) {
            string selectedEndpoint;
            // The endpoint argument is never used. The URL the user picks in the dialog replaces
            // it.
            bool continueImport = ConfirmEndpoint(workspace, swaggerInfo.ApiName, swaggerInfo.Endpoints, out selectedEndpoint);

            if (continueImport) {
                IRestClientCreator restClientCreator = this.restClient;
                if (restClientCreator is not null) {
                    return restClientCreator.TryCreateOrUpdateRestClient(workspace, eSpace, swaggerInfo, key, selectedEndpoint, refresh, client);
                }
                // A new RestClientCreator is built on each call, so no state is kept between
                // imports.
                return new RestClientCreator().TryCreateOrUpdateRestClient(workspace, eSpace, swaggerInfo, key, selectedEndpoint, refresh, client);
            }

            OSTrace.Info("RestClient: User canceled import on ChooseEndpoint popup ConfirmEndpoint");
            // Callers must treat null as a cancelled import, not as a failure.
            return null;
        }

        /// <summary>
        /// Returns true only when Finish is clicked. Any other way of closing leaves
        /// selectedEndpoint null.
        /// </summary>
        bool ConfirmEndpoint(IWorkspace workspace, string apiName, System.Collections.Generic.IEnumerable<IEndpoint> endpoints, out string selectedEndpoint) {
            bool confirmedEndpoint = false;

            var chooseEndpoints = new ChooseEndpoint();
            chooseEndpoints.GetApiName += () => {
                return apiName;
            };
            chooseEndpoints.GetEndpoints += () => {
                return endpoints
                .Select(e => new Endpoint {
                    server = e.Url,
                    description = e.Description
                })
                .ToArray();
            };
            string endpointToUse = null;
            // The handler sets captured locals, which are read once ShowDialog returns.
            chooseEndpoints.FinishButtonClicked += (endpoint) => {
                confirmedEndpoint = true;
                endpointToUse = endpoint;
                chooseEndpoints.Close();
            };

            workspace.ShowDialog(chooseEndpoints, "ChooseServer", ConsumeAllRestApiMethods);

            selectedEndpoint = endpointToUse;
            return confirmedEndpoint;
        }
    }
}
