/*
 * Declares the contract for a database list: a View accessor, one query event for the list
 * information, and one event for a change of the selected database. It has no commands.
 */
namespace ServiceStudio.View
{
    public interface IDatabaseListViewModule
    {
        /*—————————————————————————————————————————————————————————————————————————*/
        /* PROPERTIES */
        /*—————————————————————————————————————————————————————————————————————————*/
        IDatabaseListView View { get; }

        event DatabaseListViewSelectedDatabaseChangedEventHandler SelectedDatabaseChanged;
        event DatabaseListViewGetDatabaseListInformationEventHandler GetDatabaseListInformation;
    }
}
