/*
 * Lets the user pick which REST methods to consume before a client is built or refreshed.
 * TryCreateOrUpdateRestClient collects the candidate methods and opens the ChooseMethods dialog
 * through ChooseMethods. If the user confirms, it replaces swaggerInfo.Methods with the chosen
 * subset and hands everything to RestClientCreator. If the user cancels, it returns null. Each
 * dialog row shows the method's state and a default selection computed by IsMethodSelected.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using BridaNia.RuntimeCommon;
using ServiceStudio.PluginAPI;

namespace ServiceStudio.Plugin.REST.UI.RestClientCreators {
    public class RestClientChooseMethodsCreator : IRestClientCreator {
        private const string ConsumeRestApiMethods = "Consume REST API methods";
        public IRestClient TryCreateOrUpdateRestClient(IWorkspace workspace, IESpace eSpace, ISwaggerInfo swaggerInfo, BridaNia.Model.IKey key = null, string endpoint = null, RefreshRest refresh = null, IRestClient client = null) {
            // During a refresh the list comes from the refresh's post-refresh methods, so added
            // and removed methods can be shown; otherwise the methods parsed from the
            // specification are used.
            IEnumerable<RESTMethod> restMethods = refresh?.GetMethodsAfterRefresh()  ?? swaggerInfo.Methods;
            IEnumerable<RESTMethod> chosenMethods;

            bool continueImport = ChooseMethods(workspace, restMethods, refresh is not null, out chosenMethods);

            if (continueImport) {
                // Overwrites the shared swaggerInfo so the creator below sees only the confirmed
                // methods, each carrying only Id and Name.
                swaggerInfo.Methods = chosenMethods;
                IRestClientCreator restClientCreator = new RestClientCreator();

                return restClientCreator.TryCreateOrUpdateRestClient(workspace, eSpace, swaggerInfo, key, endpoint, refresh, client);
            }

            OSTrace.Info("RestClient: User canceled import on ChooseMethods popup ChooseMethods");
            return null;
        }

        /// <summary>
        /// Maps the model's Added and Removed states to the view's states; any other state is shown
        /// as None.
        /// </summary>
        private static MethodState ConvertMethodStateToViewMethodState(RESTMethod.MethodState state) {
            MethodState viewState;
            switch (state) {
                case RESTMethod.MethodState.Added:
                    viewState = MethodState.Added;
                    break;

                case RESTMethod.MethodState.Removed:
                    viewState = MethodState.Removed;
                    break;

                default:
                    viewState = MethodState.None;
                    break;
            }
            return viewState;
        }

        bool ChooseMethods(IWorkspace workspace, IEnumerable<RESTMethod> methods, bool isRefreshing, out IEnumerable<RESTMethod> chosenMethods) {
            bool confirmed = false;
            IEnumerable<RESTMethod> selectedMethods = null;

            var chooseMethodsView = new ChooseMethods { IsRecessed = true };
            // The view pulls its rows through this callback, one row per method, sorted by name.
            chooseMethodsView.GetMethods += () => {
                return methods.Select(m => new RestMethod {
                    id = m.Id,
                    name = m.Name,
                    path = m.Path,
                    state = ConvertMethodStateToViewMethodState(m.State),
                    selected = IsMethodSelected(isRefreshing, m)
                })
                .OrderBy(m => m.name)
                .ToArray();
            };
            chooseMethodsView.FinishButtonClicked += (viewSelectedMethods) => {
                confirmed = true;
                // Rebuilds model methods from the rows the view reports as selected, keeping only
                // their id and name.
                selectedMethods = viewSelectedMethods.Select(m => new RESTMethod { Id = m.id, Name = m.name });
                chooseMethodsView.Close();
            };
            chooseMethodsView.CancelButtonClicked += () => {
                chooseMethodsView.Close();
            };

            // The handlers' flags are read only after ShowDialog returns; cancelling or closing
            // the dialog leaves confirmed false and chosenMethods null.
            workspace.ShowDialog(chooseMethodsView, nameof(ChooseMethods), ConsumeRestApiMethods);

            chosenMethods = selectedMethods;
            return confirmed;
        }

        /// <summary>
        /// On a first import every method starts selected; on refresh, removed methods start
        /// unselected and the rest keep their ToImport flag.
        /// </summary>
        private static bool IsMethodSelected(bool isRefreshing, RESTMethod m) {
            if (!isRefreshing) {
                return true;
            }
            if (m.State == RESTMethod.MethodState.Removed) {
                return false;
            }
            return m.ToImport;
        }
    }
}
