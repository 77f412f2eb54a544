
/*
 * Declares the contract for a two-panel view with local and foreign sides. It has events for data,
 * editor and properties height changes, panel width changes and a select-all change. It has four
 * string size properties and a single RefreshView command. Each side has its own properties panel
 * submodule.
 */
namespace ServiceStudio.View
{
    public interface IDoubleViewModule
    {
        /*—————————————————————————————————————————————————————————————————————————*/
        /* PROPERTIES */
        /*—————————————————————————————————————————————————————————————————————————*/
        IDoubleView View { get; }

        event DoubleViewGetDataEventHandler GetData;
        event DoubleViewEditorAndPropertiesHeightChangedEventHandler EditorAndPropertiesHeightChanged;
        event DoubleViewPanelsWidthChangedEventHandler PanelsWidthChanged;
        /// <summary>
        /// SelectAllChanged is declared with no matching command.
        /// </summary>
        event DoubleViewSelectAllChangedEventHandler SelectAllChanged;

        /// <summary>
        /// Widths and heights are strings rather than numbers, so their units or format are up to
        /// the implementation.
        /// </summary>
        string LocalPanelWidth { get; set; }
        string ForeignPanelWidth { get; set; }
        string EditorHeight { get; set; }
        string PropertiesHeight { get; set; }

        /*—————————————————————————————————————————————————————————————————————————*/
        /* METHODS */
        /*—————————————————————————————————————————————————————————————————————————*/
        void RefreshView();

        /*—————————————————————————————————————————————————————————————————————————*/
        /* SUBMODULES */
        /*—————————————————————————————————————————————————————————————————————————*/
        IPropertiesPanelViewModule LocalPropertiesPanel { get; }
        IPropertiesPanelViewModule ForeignPropertiesPanel { get; }
    }
}
