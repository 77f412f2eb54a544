/*
 * Declares the contract for an entity editor. It covers an entity type, events for property
 * changes, editor info, predefined values, index creation and deletion, importing from a database
 * and a no-indexes link, and commands to refresh property values or the whole view. It holds three
 * submodules: an index list, a grid for predefined records and a properties panel for the selected
 * index.
 */
namespace ServiceStudio.View
{
    public interface IEntityEditorViewModule
    {
        /*—————————————————————————————————————————————————————————————————————————*/
        /* PROPERTIES */
        /*—————————————————————————————————————————————————————————————————————————*/
        IEntityEditorView View { get; }
        /// <summary>
        /// EntityType is settable on the module.
        /// </summary>
        EntityType EntityType { get; set; }
        event EntityEditorViewPropertyValueChangedEventHandler PropertyValueChanged;
        event EntityEditorViewGetEntityEditorInfoEventHandler GetEntityEditorInfo;
        /// <summary>
        /// PredefinedValuesRequested is the query for predefined values.
        /// </summary>
        event EntityEditorViewPredefinedValuesRequestedEventHandler PredefinedValuesRequested;
        /// <summary>
        /// Index creation and deletion are click events, and the index list is a separate submodule
        /// below.
        /// </summary>
        event EntityEditorViewNewIndexClickedEventHandler NewIndexClicked;
        event EntityEditorViewDeleteIndexClickedEventHandler DeleteIndexClicked;
        event EntityEditorViewImportFromDatabaseClickedEventHandler ImportFromDatabaseClicked;
        event EntityEditorViewNoIndexesLinkClickedEventHandler NoIndexesLinkClicked;

        /*—————————————————————————————————————————————————————————————————————————*/
        /* METHODS */
        /*—————————————————————————————————————————————————————————————————————————*/
        void RefreshPropertiesValues();
        void RefreshView();
        
        /*—————————————————————————————————————————————————————————————————————————*/
        /* SUBMODULES */
        /*—————————————————————————————————————————————————————————————————————————*/
        IListViewModule IndexesList { get; }
        IDataGridViewModule PredefinedRecords { get; }
        IPropertiesPanelViewModule IndexPropertiesPanel { get; }
    }
}
