using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.PluginAPI.Features;
using BridaNia.Model;

namespace ServiceStudio.Plugin.REST.UI
{
    /// <summary>
    /// The half of RestActionEditor that shows the single-method dialog (written for the build: the
    /// first commit calls ShowEditor from HandleCreate and HandleEdit but does not hold it).
    /// </summary>
    partial class RestActionEditor
    {
        /// <summary>
        /// Shows the "Consume Single API" dialog. A null customObject creates: with a REST client as
        /// parent a method is added to it, otherwise createObject makes the client first. A given
        /// customObject is edited in place.
        /// </summary>
        private System.Action ShowEditor(IWorkspace workspace, ICustomObject parent, ICustomObject customObject, CustomEventArgs e, CreateCustomObjectDelegate createObject, IESpace espace)
        {
            var parentClient = parent as ICustomClient;
            var operationKind = customObject != null ? OperationKind.EDIT : parentClient != null ? OperationKind.ADD : OperationKind.CREATE;

            var view = new SingleRestAction
            {
                OperationKind = operationKind,
                IsOAuth2FeatureEnabled = ModelFeatures.RestConsumeOAuth2.CanBeLoaded()
            };

            view.CancelButtonClicked += view.Close;
            view.HelpButtonClicked += () => workspace.OpenDocumentation(HelpIds.ConsumeRestApiHelpId);
            view.HelpPageRequested += helpId => workspace.OpenDocumentation((int)helpId);
            view.ExamplesRequested += () => workspace.OpenDocumentation(HelpIds.ConsumeRestApiHelpId);
            view.GetRestClientInfo += () => parentClient != null ? OnGetRestClientInfo(parentClient) : new RestClientInfo { isOAuth2FeatureEnabled = view.IsOAuth2FeatureEnabled };
            view.GetRestActionInfo += () => OnGetRestActionInfo(parentClient, customObject);
            view.TestButtonClicked += request => OnTestButtonClicked(request, workspace, espace);
            view.GetAccessTokenFromResponse += OnGetAccessTokenFromResponse;
            view.FinishButtonClicked += info =>
            {
                var client = operationKind == OperationKind.CREATE ? (ICustomClient)createObject() : parentClient;
                var context = RestHelper.ConvertFromView(info, client, customObject);
                if (operationKind == OperationKind.EDIT)
                {
                    RestActionDescriptor.Instance.UpdateAction((ICustomAction)customObject, workspace.RestService, context, false, false);
                }
                else
                {
                    var action = RestActionDescriptor.Instance.NewActionFromContext(client, workspace.RestService, context);
                    e.Result.NewObjects.Add((IModelObject)(operationKind == OperationKind.CREATE ? (object)client : action));
                }
                view.Close();
            };

            workspace.ShowDialog(view, "SingleRestAction", GetDialogTitle(operationKind, customObject as ICustomAction));
            return null;
        }
    }
}
