using BridaNia.ObjectKeys;

namespace ServiceStudio.View
{
    /// <summary>
    /// Pane sizes for the add/remove references dialog, exchanged with the web view as strings.
    /// </summary>
    public struct AddRemoveReferencesDimensions
    {
        public string topAreaHeight { get; set; }
        public string bottomAreaHeight { get; set; }
        public string leftAreaWidth { get; set; }
        public string rightAreaWidth { get; set; }
    }

    public struct AdvancedQueryEditorDimensions
    {
        public AdvancedQueryEditorHeights heights { get; set; }
        public QueryTreeAndPropertiesWidths widths { get; set; }
    }

    public struct AdvancedQueryEditorHeights
    {
        // controls the top area of the query editor, that contains the query tree and the node properties
        public string queryTreeAndPropertiesHeight { get; set; }

        // controls the bottom area of the query editor, that contains the Query, Join, Output, ... tabs
        public string tabsHeight { get; set; }
    }

    public struct QueryTreeAndPropertiesWidths
    {
        // controls the left area of the query editor, that contains the query tree
        public string queryTreeWidth { get; set; }

        // controls the right area of the query editor, that contains the node properties
        public string propertiesWidth { get; set; }
    }

    /// <summary>
    /// Menu definition sent to the web view; each entry reports the chosen action by its actionKey.
    /// </summary>
    public struct MenuEntriesList
    {
        public MenuEntry[] entries { get; set; }
    }

    public struct MenuEntry
    {
        public string actionKey { get; set; }
        public string label { get; set; }
        public string tooltip { get; set; }
        public string icon { get; set; }
        public string kind { get; set; }
        public bool isHighlighted { get; set; }
    }
}
