/*
 * Builds or updates a REST client from the parsed specification and reports what went wrong.
 * TryCreateOrUpdateRestClient calls swaggerInfo.Create, which yields the client and a list of
 * warnings. When that list is non-empty, ShowErrorsAndWarnings traces each message, handles
 * exception-level failures, and then shows every message in a dialog before the client is
 * returned.
 */
#region

using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using BridaNia.RuntimeCommon;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Model.Integration;

#endregion

namespace ServiceStudio.Plugin.REST.UI.RestClientCreators {
    public class RestClientCreator : IRestClientCreator {
        private const string ConsumeAllRestApiMethods = "Consume REST API methods";
        public IRestClient TryCreateOrUpdateRestClient(IWorkspace workspace, IESpace eSpace, ISwaggerInfo swaggerInfo, BridaNia.Model.IKey key = null, string endpoint = null, RefreshRest refresh = null, IRestClient client = null) {
            // Item1 is the client and Item2 the warnings and errors collected while creating it.
            var restClientAndExceptions = swaggerInfo.Create(workspace, eSpace, swaggerInfo, key, endpoint, refresh, client);
            if (!restClientAndExceptions.Item2.IsNullOrEmpty()) {
                ShowErrorsAndWarnings(workspace, (ICustomClient)restClientAndExceptions.Item1, restClientAndExceptions.Item2);
            }
            return restClientAndExceptions.Item1;
        }

        private void ShowErrorsAndWarnings(IWorkspace workspace, ICustomClient client, IEnumerable<Warning> messages) {
            TraceWarningsAndErrors(messages);

            // Only ExceptionWarning entries trigger the ProcessingError status check, the deletion
            // of the client through IObjectSignature, and the call to RestHelper.SendToSauron;
            // plain warnings reach only the log and the dialog.
            if (messages.OfType<ExceptionWarning>().Any()) {
                RestHelper.CheckStatusWithErrors(workspace, "ProcessingError", string.Empty);
                ((BridaNia.Model.IObjectSignature)client)?.Delete();
                RestHelper.SendToSauron(messages);
            }
            var messagesDialog = new Messages();
            // The dialog pulls one row per message, keeping its title, text and error flag.
            messagesDialog.GetMessages += () => {
                return messages.Select(w => new Message {
                    title = w.Title,
                    message = w.Message,
                    isError = w.IsError
                }).ToArray();
            };
            messagesDialog.ContinueButtonClicked += () => {
                messagesDialog.Close();
            };

            workspace.ShowDialog(messagesDialog, "SwaggerImportErrors", ConsumeAllRestApiMethods);
        }

        /// <summary>
        /// Errors go to OSTrace.Error and everything else to OSTrace.Warning, each formatted as
        /// "Title: Message".
        /// </summary>
        private void TraceWarningsAndErrors(IEnumerable<Warning> messages) {
            foreach (var message in messages) {
                if (message.IsError) {
                    OSTrace.Error($"{message.Title}: {message.Message}");
                } else {
                    OSTrace.Warning($"{message.Title}: {message.Message}");
                }
            }
        }
    }
}
