/*
 * Presents a list of database catalogs in a view and reports which one the user selects. The
 * constructor turns the catalogs into a DTO and marks the current entry by matching Id. It then
 * subscribes to view events and only after that asks the view to load. When the view reports a
 * selection, SelectedEntry is looked up by Id and SelectionChanged is raised.
 */
using ServiceStudio.View;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Presenter
{
    public class DatabaseListCatalogPresenter : IDatabaseListCatalogPresenter
    {
        // View
        IDatabaseListView view;

        // Catalogs
        IEnumerable<DatabaseListEntry> catalogs;

        // Define auxiliary messages attributes
        DatabaseListMessages messages;

        // Define SelectionChanged delegate
        public event Action? SelectionChanged;

        // Define Selected Catalog
        public DatabaseListEntry? SelectedEntry { get; private set; }

        public DatabaseListCatalogPresenter(
            string id,
            IEnumerable<DatabaseListEntry> catalogs,
            DatabaseListEntry? currentSelection,
            IDatabaseListView view,
            DatabaseListMessages databaseListMessages)
        {

            Id = id;
            this.view = view;
            this.catalogs = catalogs;

            // Assign database list messages
            this.messages = databaseListMessages;

            DatabasesMessages databasesMessages = GetDatabasesMessages();
            // ToArray takes a snapshot at construction, so later changes to catalogs are not shown
            // in the view's list, although selection lookups still read catalogs.
            DatabaseEntry[] databaseEntries = catalogs
                .Select(
                    entry => new DatabaseEntry
                    {
                        id = entry.Id,
                        name = entry.Name,
                        description = entry.Description,
                        isCurrent = currentSelection != null && currentSelection.Id == entry.Id
                    }
                )
                .ToArray();

            DatabaseList databaseList = new DatabaseList
            {
                databasesList = databaseEntries,
                messages = databasesMessages
            };
            // Subscribing before view.Load() means the view's request for list information and its
            // selection events already have handlers when it loads.
            SubscribeDatabaseList(databaseList);

            // Calls module load
            view.Load();
        }

        public string Id { get; }

        private DatabasesMessages GetDatabasesMessages()
        {
            return new DatabasesMessages
            {
                captionMessage = messages.CaptionMessage,
                noteLinkPlaceHolder = messages.NoteLinkPlaceHolder,
                noteLink = messages.NoteLink,
                message = messages.Message
            };
        }

        private void SubscribeDatabaseList(DatabaseList databaseList)
        {
            // Bind Database List events
            view.SelectedDatabaseChanged += (selectedValue) =>
            {
                // An id that matches no catalog sets SelectedEntry to null, and SelectionChanged
                // is still raised; with duplicate ids, the first match wins.
                SelectedEntry = catalogs.Where(db => db.Id == selectedValue).FirstOrDefault();

                SelectionChanged?.Invoke();
            };
            // Always returns the same DatabaseList built in the constructor.
            view.GetDatabaseListInformation += () => databaseList;
        }
    }
}
