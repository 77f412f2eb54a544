/*
 * Refreshes a SOAP client through the SOAP client editor's refresh handling, then exposes the
 * refresh error and returns any objects the refresh created.
 */
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Editors;
using ServiceStudio.PluginAPI.Model.Integration;

namespace ServiceStudio.Plugin.SOAP.Commands
{
    [CustomCommand (DisplayName = "Refresh SOAP web service...", Icon = "Refresh.ico", InGroupOrder = 100)]
    class RefreshServiceCommand : CustomClientCommand<RefreshServiceCommand, SOAPClientDescriptor>
    {
        /// <summary>
        /// Copied from the editor after each execution. GetEditor must return a SOAPClientEditor,
        /// or the cast in InnerExecute throws.
        /// </summary>
        internal SoapWebServiceRefresh.RefreshError Error { get; set; }

        protected override bool IsVisible (ICustomCommandTarget target)
        {
            return true;
        }

        protected override CustomCommandResult InnerExecute (ICustomClient client, CustomCommandArgs args)
        {
            IWorkspace workspace = args.Workspace;
            ObjectEditor editor = GetEditor();
            BridaNia.Model.IESpace eSpace = ((BridaNia.Model.IObjectSignature)client).GetESpace();
            CustomEventArgs customEArgs = new CustomEventArgs(workspace);
            editor.HandleRefresh(workspace, client, customEArgs, eSpace, null);

            Error = ((SOAPClientEditor)editor).RefreshService.Error;

            // New objects are passed on only when the refresh produced a list; otherwise an empty
            // result is returned.
            if (customEArgs.Result.NewObjects != null)
                return new CustomCommandResult(customEArgs.Result.NewObjects);
            return new CustomCommandResult ();
        }

        protected virtual ObjectEditor GetEditor ()
        {
            return ObjectEditor.For<ISOAPClient>();
        }
    }
}
