/*
 * Shows a modal dialog that lets the user pick one database entry from a supplied list and returns
 * the pick, or null. Display builds the dialog's texts, creates the dialog and a catalog presenter
 * over the entries, and wires events between them. Footer actions are built by GetFooterActions,
 * and DatabaseListMessages is the read-only bundle of texts handed to the catalog presenter.
 */
namespace ServiceStudio.Presenter
{
    using System.Collections.Generic;
    using System.Linq;

    using ServiceStudio.Framework;
    using ServiceStudio.Model;
    using ServiceStudio.Presenter.DialogWindows;
    using ServiceStudio.View;
    using ServiceStudio.ServerCommunications.ServiceCenter;
    using BridaNia.RuntimeCommon;

    public static class DatabaseListCatalogProvider
    {
        private const string OKText = "Ok";
        private const string CancelText = "Cancel";
        private const string OKButtonId = "ok";
        private const string CancelButtonId = "cancel";
        private const string DialogTitle = "Select Database";
        private const string Instructions = "This environment has multiple databases available.\nSelect a database where the application will store its data.";
        private const string Note = "Learn more about dependencies between applications in different databases.";
        private const string DatabaseChangeWarningMessage = "Changing the database will impact this and other applications.";

        private const string DialogCaption = "Select Database {0}";
        private const string CaptionMessageOnFirstPublish = "This {0} is being published for the first time and has multiple Database {1}s available.\nChoose the Database {1} where this {2} entities should be stored.";

        private const string DatabaseListDialogTitle = "DatabaseListDialog";
        private const string DatabaseListViewName = "databaseListView";

        private const string PresenterTitle = "DatabaseListCatalogPresenter";
        /// <summary>
        /// Passed twice to ConfigureLayout, as both size pairs.
        /// </summary>
        private const int DialogWidth = 560;
        private const int DialogHeight = 438;
        
        /// <summary>
        /// The result is the catalog presenter's selection copied by the footer handler, or null
        /// when the dialog closes any other way; defaultListEntry, when given, is handed to the
        /// catalog presenter.
        /// </summary>
        public static DatabaseListEntry Display(ITopLevelPresenter topLevelPresenter, IEnumerable<DatabaseListEntry> catalogs, DatabaseListEntry defaultListEntry = null)
        {
            //Acquire the reference to the current active IServerPagePresenter
            IServerPagePresenter currentServerPagePresenter = topLevelPresenter as IServerPagePresenter;

            DatabaseListMessages catalogViewMessages;
            string dialogTitle;
            // Both server-page branches use the same title and note texts; they differ only in the
            // help link and in the fourth message.
            if (currentServerPagePresenter != null)
            {
                //Check if current published application has modules
                if (currentServerPagePresenter.ActiveApplicationInfo.Modules.Count == 0)
                {
                    dialogTitle = StringResources.LookupString(12470);
                    //No modules were found then no message related with dependencies
                    catalogViewMessages = new DatabaseListMessages(StringResources.LookupString(12486),
                                                                   StringResources.LookupString(13110),
                                                                   Documentation.GetHelpUrl(DocumentationIdentifiers.Configurer.DatabaseSelector));
                }
                else
                {
                    dialogTitle = StringResources.LookupString(12470);
                    //There are modules then should show the message related with dependencies
                    catalogViewMessages = new DatabaseListMessages(StringResources.LookupString(12486),
                                                                   StringResources.LookupString(13110),
                                                                   Documentation.GetHelpUrl(DocumentationIdentifiers.Configurer.DatabaseSelectorImpact),
                                                                   StringResources.LookupString(13187));
                }
            }
            else
            {
                // In this branch the presenter must also be an IAggregatorPresenter, since the
                // as-cast result is dereferenced without a null check.
                DatabaseProviderKey dbProviderInEnv = (topLevelPresenter as IAggregatorPresenter).ServerCommunicationsProvider.DatabaseProviderKey;
                // The serialized provider key must exist in DBKindSchemaName or the dictionary
                // indexer throws KeyNotFoundException.
                dialogTitle = string.Format(StringResources.LookupString(13260), StringUtils.Capitalize(ServerProcessOrchestrationConstants.DBKindSchemaName[dbProviderInEnv.Serialize()]));
                string dbProvider = ServerProcessOrchestrationConstants.DBKindSchemaName[topLevelPresenter.ServerCommunicationsProvider.DatabaseProviderKey.Serialize()];
                // Only the caption is set here; note placeholder, note link and message stay null.
                catalogViewMessages = new DatabaseListMessages(string.Format(StringResources.LookupString(13264), AbstractObjectKind<ESpace.Kind>.Instance.DisplayName, dbProvider, AbstractObjectKind<ESpace.Kind>.Instance.DisplayName));
            }

            // Captured by the footer handler, which is the only place it is assigned.
            DatabaseListEntry selectedEntry = null;

            (IDialogPresenter dialogPresenter, IDialogView selectionView, IDatabaseListView databaseListView) = topLevelPresenter.CreateDialog<IDatabaseListView>(StringResources.LookupString(12924), dialogTitle);
            selectionView.ConfigureLayout(DialogWidth, DialogHeight, DialogWidth, DialogHeight, false);
            IDatabaseListCatalogPresenter catalogPresenter = PresenterFactory.Current.CreateDatabaseListCatalogPresenter(StringResources.LookupString(12929), catalogs, defaultListEntry, databaseListView, catalogViewMessages);
            // Each selection change rebuilds the footer so the first action's enabled state
            // follows the new selection.
            catalogPresenter.SelectionChanged += () => selectionView.RefreshFooter();
            // The first action is enabled only while the catalog presenter has a non-null
            // SelectedEntry.
            selectionView.GetFooterActions += () => GetFooterActions(catalogPresenter.SelectedEntry != null).ToArray();
            selectionView.FooterActionTriggered += actionId =>
                {
                    // A triggered action with this id copies the current selection before closing;
                    // any id matching neither check is ignored and leaves the dialog open.
                    if (actionId == StringResources.LookupString(12972))
                    {                        
                        selectedEntry = catalogPresenter.SelectedEntry;
                        dialogPresenter.Close(false);
                    }
                    else if (actionId == StringResources.LookupString(12961))
                    {                        
                        // This path closes without assigning, so the method returns null.
                        dialogPresenter.Close(false);
                    }                    
                };
            // Built once before showing so the initial enabled state reflects a default entry, if
            // any.
            selectionView.RefreshFooter();
            dialogPresenter.DisplayModal(false);
           
            return selectedEntry;
        }

        /// <summary>
        /// Lazy iterator yielding two actions, both right-aligned; the caller materializes it with
        /// ToArray on every footer refresh.
        /// </summary>
        private static IEnumerable<DialogFooterAction> GetFooterActions(bool isEnabled)
        {
            yield return new DialogFooterAction
            {
                id = StringResources.LookupString(12986),
                label = StringResources.LookupString(12991),
                actionType = DialogFooterActionType.Primary,
                alignment = DialogFooterActionAlignment.Right,
                isEnabled = isEnabled
            };

            // Always enabled so the dialog can be dismissed with nothing selected.
            yield return new DialogFooterAction
            {
                id = StringResources.LookupString(12988),
                label = StringResources.LookupString(12981),
                actionType = DialogFooterActionType.Tertiary,
                alignment = DialogFooterActionAlignment.Right,
                isEnabled = true
            };
        }
    }

    /// <summary>
    /// Immutable holder for the optional texts; every constructor argument defaults to null, and
    /// the getters return exactly what was passed.
    /// </summary>
    public class DatabaseListMessages
    {
        private readonly string captionMessage;
        private readonly string noteLink;
        private readonly string noteLinkPlaceHolder;
        private readonly string message;

        /// <summary>
        /// Positional order is caption, note placeholder, note link, message, which differs from
        /// the field order; the server-page calls pass the help URL third, so it becomes NoteLink.
        /// </summary>
        public DatabaseListMessages(string captionMessage = null, string noteLinkPlaceHolder = null, string noteLink = null, string message = null)
        {
            this.captionMessage = captionMessage;
            this.noteLinkPlaceHolder = noteLinkPlaceHolder;
            this.noteLink = noteLink;
            this.message = message;
        }

        public string CaptionMessage
        {
            get
            {
                return this.captionMessage;
            }
        }

        public string NoteLink
        {
            get
            {
                return this.noteLink;
            }
        }

        public string NoteLinkPlaceHolder
        {
            get
            {
                return this.noteLinkPlaceHolder;
            }
        }

        public string Message
        {
            get
            {
                return this.message;
            }
        }
    }
}
