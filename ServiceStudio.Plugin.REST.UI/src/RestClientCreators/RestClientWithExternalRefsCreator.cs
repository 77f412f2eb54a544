/*
 * Puts a confirmation dialog listing the Swagger document's external references in front of REST
 * client creation. The constructor picks a follow-on creator from the endpoint and method counts.
 * TryCreateOrUpdateRestClient shows the dialog first, and only after Continue does it forward its
 * arguments unchanged. They go to the picked creator or, when none was picked, to a new
 * RestClientCreator. Cancelling logs a trace line and returns null.
 */
using ServiceStudio.Plugin.REST.UI.RestClientCreators;
using ServiceStudio.PluginAPI;
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Plugin.REST.UI.RestClientCreators
{
    public class RestClientWithExternalRefsCreator : IRestClientCreator
    {
        private readonly IRestClientCreator restClient;
        private const string ConsumeAllRestApiMethods = "Consume REST API methods";

        public RestClientWithExternalRefsCreator(ISwaggerInfo swaggerInfo)
        {
            // Endpoints are checked before methods. With 2 endpoints and 5 methods, the endpoints
            // creator is used. With 1 endpoint and 5 methods, the choose-methods creator is used.
            // With at most one of each, or with null collections, restClient stays null.
            if (swaggerInfo.Endpoints != null && swaggerInfo.Endpoints.Count() > 1)
                restClient = new RestClientWithEndpointsCreator(swaggerInfo);
            else if (swaggerInfo.Methods != null && swaggerInfo.Methods.Count() > 1)
                restClient = new RestClientChooseMethodsCreator();
        }

        public IRestClient TryCreateOrUpdateRestClient(IWorkspace workspace, IESpace eSpace, ISwaggerInfo swaggerInfo,
            IKey key = null, string endpoint = null, RefreshRest refresh = null, IRestClient client = null)
        {
            if (ConfirmExternalRefs(workspace, swaggerInfo.ExternalReferences))
            {
                if (restClient != null)
                    return restClient.TryCreateOrUpdateRestClient(workspace, eSpace, swaggerInfo, key, endpoint, refresh, client);
                // Reached only when the constructor picked no creator, and a fresh
                // RestClientCreator is built on each such call.
                return new RestClientCreator().TryCreateOrUpdateRestClient(workspace, eSpace, swaggerInfo, key, endpoint, refresh, client);
            }
            else
            {
                OSTrace.Info("RestClient: User canceled import on ExternalRefs popup ConfirmExternalRefs");
                // Null tells the caller that the user did not continue past the
                // external-references dialog.
                return null;
            }
        }
        
        private bool ConfirmExternalRefs(IWorkspace workspace, IEnumerable<string> externalRefs)
        {
            // This starts false and only the Continue handler sets it. Cancel, or closing the
            // dialog any other way, therefore yields false.
            bool confirmed = false;
            var externalRefsView = new ExternalRefs();
            externalRefsView.ContinueButtonClicked += () =>
            {
                confirmed = true;
                externalRefsView.Close();
            };
            externalRefsView.CancelButtonClicked += () => { externalRefsView.Close(); };
            // A null reference list reaches the view as an empty array, not as null.
            externalRefsView.GetExternalRefs += () => externalRefs?.ToArray() ?? Array.Empty<string>();
            workspace.ShowDialog(externalRefsView, nameof(ExternalRefs), ConsumeAllRestApiMethods);
            
            // This is read after ShowDialog returns, so it reflects a Continue click only if that
            // click happened before the call returned.
            return confirmed;
        }
    }
}
