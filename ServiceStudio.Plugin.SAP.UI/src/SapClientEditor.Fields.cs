/*
 * Resets the wizard's per-run state and wires the delegates its dialogs call: opening links and
 * documentation, showing nested dialogs, continuing past the evaluation notice and saving the
 * chosen functions. The starting connection comes from the descriptor's UI context, which also
 * sets the gateway's current connection. Evaluation acknowledgements are kept per host as a JSON
 * string array in the workspace settings; IsHostAlreadyAcknowledgedForEvaluation reads them and
 * AcknowledgeHostForEvaluation appends to them. InitializeFields must run before any of these
 * delegates is invoked.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;

namespace ServiceStudio.Plugin.SAP.UI
{
    /// <summary>
    /// The half of SapClientEditor that prepares each run of the wizard (written for the build: the
    /// first commit calls InitializeFields and IsHostAlreadyAcknowledgedForEvaluation but does not hold
    /// them): the window actions the dialogs use, the connection they start from and the saving of the
    /// chosen functions.
    /// </summary>
    partial class SapClientEditor
    {
        private const string PricingUrl = "https://www.bridania.com/pricing"; // chosen: the tree holds no value for this

        private void InitializeFields(IWorkspace workspace, ICustomObject parent, CustomCommandResult result, CreateCustomObjectDelegate createObject, SapEntryPoint entryPoint)
        {
            // Only the NewConnection entry point creates a client; editing a connection and adding
            // functions both count as updates.
            isUpdate = entryPoint != SapEntryPoint.NewConnection;
            // These are cleared so each run starts with no close handled, the checkbox unticked
            // and no window shown.
            isCloseHandled = false;
            DontShowAgainChecked = false;
            CurrentWindow = null;

            var context = CustomObjectDescriptor<SapClientDescriptor>.Instance.UiContext;
            // With no UI context, ConnectionInfo stays null and the gateway's current connection
            // is left unchanged.
            ConnectionInfo = context == null ? null : new SapConnectionInfo
            {
                application = context.AppServerHost,
                client = context.Client,
                instance = context.InstanceNumber,
                language = context.Language,
                password = context.Password,
                route = context.SAPRouter,
                system = context.SystemId,
                username = context.User
            };
            if (context != null)
            {
                SapApiGateway.CurrentConnection = SapApiGateway.GetConnection(context);
            }

            // NewConnection gives TitleConsumeFunctions, EditConnection gives TitleEditConnection,
            // and any other entry point gives TitleAddFunctions; every dialog shown in this run
            // uses that title.
            var windowTitle = entryPoint == SapEntryPoint.NewConnection ? TitleConsumeFunctions
                : entryPoint == SapEntryPoint.EditConnection ? TitleEditConnection : TitleAddFunctions;

            OpenInBrowser = workspace.OpenInBrowser;
            CloseWindow = () => CurrentWindow?.Close();
            OpenDocumentation = () => workspace.OpenDocumentation(HelpIds.RefreshRestMethodsHelpId);
            ShowDialog = (id, view) =>
            {
                // Dialogs nest (a confirmation over the wizard): the window shown last is the one
                // the dialog buttons close, until it returns.
                var previous = CurrentWindow;
                CurrentWindow = view;
                try
                {
                    workspace.ShowDialog(view, id, windowTitle);
                }
                finally
                {
                    // Restoring in finally also covers a dialog that throws, so CloseWindow then
                    // targets the outer window again.
                    CurrentWindow = previous;
                }
            };
            OpenPricingInBrowser = () =>
            {
                OpenInBrowser(new Uri(PricingUrl));
                CloseWindow();
            };
            ContinueEvaluation = () =>
            {
                // The host is remembered only when the checkbox was ticked; either way the notice
                // closes and connection creation goes on.
                if (DontShowAgainChecked)
                {
                    AcknowledgeHostForEvaluation(workspace.ServerConnection.HostName);
                }
                CloseWindow();
                OnCreateConnection(workspace);
            };
            HelpButton = new DialogButton(ButtonTextHelp, ref OpenDocumentation);
            SaveFunctions = view =>
            {
                var uiContext = CustomObjectDescriptor<SapClientDescriptor>.Instance.UiContext;
                // Functions the client already has are filtered out, so only the new ones are
                // stored and added.
                var selected = GetSelectedKeys().Where(name => !ExistingFunctions.Contains(name)).ToArray();
                // The selection is written to the shared UI context as a JSON array before the
                // client is built or updated.
                uiContext.SelectedFunctions = JsonConvert.SerializeObject(selected);

                // For a new connection the client is created; otherwise the parent is cast, so it
                // must be a custom client.
                var client = entryPoint == SapEntryPoint.NewConnection ? (ICustomClient)createObject() : (ICustomClient)parent;
                if (entryPoint == SapEntryPoint.NewConnection)
                {
                    OnUpdateClient(client, uiContext);
                    SapClientDescriptor.ClientProperty.SetValue(client, uiContext.Client);
                    result?.NewObjects.Add((IModelObject)client);
                }
                // AddFunctions runs under a wait dialog. Its actions are reported as new objects
                // only when adding to an existing client, because for a new connection the client
                // itself was already reported.
                var added = workspace.ShowWaitDialog(FetchingData, () => SapApiGateway.AddFunctions(client, workspace, selected));
                if (entryPoint != SapEntryPoint.NewConnection)
                {
                    foreach (var action in added)
                    {
                        result?.NewObjects.Add((IModelObject)action);
                    }
                }
                isCloseHandled = true;
                view.Close();
            };
        }

        private static string[] GetAcknowledgedHosts()
        {
            var setting = WorkspaceProvider.Settings.GetSetting(CustomObjectDescriptor<SapClientDescriptor>.Instance, SapClientDescriptor.LicenseAcknowledgeServersKey);
            // An empty setting and a JSON null both give an empty array.
            return string.IsNullOrEmpty(setting) ? Array.Empty<string>() : JsonConvert.DeserializeObject<string[]>(setting) ?? Array.Empty<string>();
        }

        /// <summary>
        /// Whether the user asked not to see the evaluation notice again for this server.
        /// </summary>
        private static bool IsHostAlreadyAcknowledgedForEvaluation(string hostName)
        {
            // Host names are compared ignoring case, so "Srv" and "srv" count as one host.
            return GetAcknowledgedHosts().Contains(hostName, StringComparer.OrdinalIgnoreCase);
        }

        private static void AcknowledgeHostForEvaluation(string hostName)
        {
            // Returning early for a known host keeps the stored list free of duplicates; otherwise
            // the host is appended, so ["a"] becomes ["a","b"] for host "b".
            if (IsHostAlreadyAcknowledgedForEvaluation(hostName))
            {
                return;
            }
            WorkspaceProvider.Settings.SetSetting(CustomObjectDescriptor<SapClientDescriptor>.Instance, SapClientDescriptor.LicenseAcknowledgeServersKey,
                JsonConvert.SerializeObject(GetAcknowledgedHosts().Append(hostName).ToArray()));
        }
    }
}
