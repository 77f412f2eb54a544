/*
 * Provides the menu command that refreshes a REST client from its latest definition. It first
 * shows a warning dialog with Continue and Don't Refresh buttons. Only a Yes result lets it pass
 * the client, with the module obtained by casting the client to an object signature, to the
 * refresh handling of the generic object editor for REST clients. RestRefreshTextResources keeps
 * the dialog title, captions, message and help id as constants, so the command attribute can build
 * its display name from them.
 */
namespace ServiceStudio.Plugin.REST.Commands
{
    using ServiceStudio.PluginAPI;
    using ServiceStudio.PluginAPI.Commands;
    using ServiceStudio.PluginAPI.Editors;
    using ServiceStudio.PluginAPI.Model;
    using ServiceStudio.PluginAPI.Model.Integration;

    /// <summary>
    /// Attribute arguments must be compile-time constants, which is why Title is a const and the
    /// ellipsis is joined by plain concatenation.
    /// </summary>
    [CustomCommand(DisplayName = RestRefreshTextResources.Title + "...", Icon = "Refresh.ico", InGroupOrder = 100)]
    class RefreshRestCommand : CustomClientCommand<RefreshRestCommand, RestClientDescriptor>
    {
        public virtual bool isTest { get; set; }

        protected override CustomCommandResult InnerExecute(ICustomClient client, CustomCommandArgs args)
        {
            // Declining returns an empty result before any editor is created, so nothing is
            // refreshed.
            if (!ShowConfirmationDialog(args)) return new CustomCommandResult();

            ObjectEditor editor = ObjectEditor.For<IRestClient>();
            editor.HandleRefresh(args.Workspace, client, null, ((BridaNia.Model.IObjectSignature)client).GetESpace(), null);

            return new CustomCommandResult();
        }

        private static bool ShowConfirmationDialog(CustomCommandArgs args)
        {
            MessageButton[] buttons = new MessageButton[] {
                new MessageButton(MessageButtonResult.Yes, RestRefreshTextResources.Continue),
                new MessageButton(MessageButtonResult.No, RestRefreshTextResources.DontRefresh)
            };

            var dialogResult = args.Workspace.ShowMessage(
                                    RestRefreshTextResources.Title,
                                    RestRefreshTextResources.RefreshConfirm,
                                    DialogMessageType.Warning,
                                    buttons,
                                    RestRefreshTextResources.HelpId.ToString()
                                    );

            // Any result other than Yes counts as declining.
            return dialogResult == MessageButtonResult.Yes;
        }
    }

    class RestRefreshTextResources
    {
        /// <summary>
        /// Passed to ShowMessage as its string form.
        /// </summary>
        internal const int HelpId = 30398;
        internal const string Title = "Refresh REST API";
        public const string DontRefresh = "Don't Refresh";
        public const string Continue = "Continue";
        public const string RefreshConfirm = "This REST API will be refreshed with the latest definition. " +
                                    "Existing data structures and the respective properties will be replaced with the new ones. " +
                                    "Your changes might be lost.";
    }
}
