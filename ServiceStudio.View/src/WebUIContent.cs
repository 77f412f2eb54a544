/*
 * Models widget content for a web UI canvas. ContentTreeModel gathers widget definitions, display
 * toggles, the widget tree, blocks and stylesheets. Each WidgetModel holds its property values,
 * grid attributes, icons and placeholders. A placeholder's children are again widgets, so the tree
 * nests through placeholders. BlockModel holds its own widget children and stylesheets.
 * SelectionState, WidgetChangedEventResult and KeyboardEventArgs carry the selection with caret
 * position, a changed widget id with its operation, and key state. Most types here are classes, so
 * their unset references are null, while the few structs are copied by value.
 */
using BridaNia.Model.Implementation;

using BridaNia.MetaModel;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;


namespace ServiceStudio.View
{
    public class ContentTreeModel
    {
        public WidgetDefinition[] widgetDefinitions { get; set; }
        public WidgetDisplayTogglesValues[] widgetDisplayToggles { get; set; }
        public WidgetModel[] widgets { get; set; }
        public BlockModel[] blocks { get; set; }
        public StylesheetModel[] stylesheets { get; set; }
    }

    /// <summary>
    /// Text, number and boolean slots sit side by side with valueKind. Unset slots default to null,
    /// 0 and false, so a 0 or false alone does not show that the slot was set.
    /// </summary>
    public class PropertyValue
    {
        public PropertyValueKind valueKind { get; set; }
        public string valueText { get; set; }
        public double valueNumber { get; set; }
        public bool valueBoolean { get; set; }
    }

    public class WidgetProperty
    {
        public string name { get; set; }
        public PropertyValue value { get; set; }
    }

    public class WidgetDefinition
    {
        public string[] scriptsUrls { get; set; }
        public string stylesheetUrl { get; set; }
        public string moduleName { get; set; }
        public string className { get; set; }
        public WidgetKind kind { get; set; }
        public bool supportsChildrenWidgets { get; set; }
    }

    public struct WidgetDisplayTogglesValues
    {
        public string id { get; set; }
        public double displayToggleValue { get; set; }
    }

    public class PlaceholderContentProvider {
        public string id { get; set; }
        public string name { get; set; }
        public PlaceholderKind kind { get; set; }
        /// <summary>
        /// Children are WidgetModel objects that may hold placeholders again, so walking the
        /// content is recursive.
        /// </summary>
        public WidgetModel[] children { get; set; }
        public bool isVisible { get; set; }
        public string displayName { get; set; }
    }

    public class GridAttributes {
        public string classes { get; set; }
        public string width { get; set; }
        public string marginLeft { get; set; }
    }

    public struct SelectionState
    {
        public string[] selectedWidgetIds { get; set; }
        /// <summary>
        /// The caret is placed relative to one widget, by id and a RelativePosition, separately
        /// from the selected ids.
        /// </summary>
        public string caretRelativeWidgetId { get; set; }
        public RelativePosition caretRelativePosition { get; set; }
    }

    public class WidgetIcon 
    {
        public string path { get; set; }
        public bool isCustomResource { get; set; }
    }

    public class WidgetModel
    {
        public string id { get; set; }
        public double generation { get; set; }
        public double childrenGeneration { get; set; }
        public WidgetKind widgetKind { get; set; }
        public string name { get; set; }
        public ViewDecoration[] decorations { get; set; }
        public string description { get; set; }
        public string displayName { get; set; }
        public WidgetIcon icon { get; set; }
        public WidgetIcon actionIcon { get; set; }
        public WidgetProperty[] properties { get; set; }
        public WidgetProperty[] extendedProperties { get; set; }
        /// <summary>
        /// Being a class, this may be null; its classes, width and marginLeft are all strings.
        /// </summary>
        public GridAttributes gridProperties { get; set; }
        public string customStyle { get; set; }
        public PlaceholderContentProvider[] placeholders { get; set; }
        public WidgetErrorState errorState { get; set; }
        public bool isResizable { get; set; }
        public bool containsBlockPlaceholders { get; set; }
        public bool canBeDeleted { get; set; }
    }

    public class StylesheetModel
    {
        public string key { get; set; }
        public string url { get; set; }
    }

    public class BlockModel
    {
        public string key { get; set; }
        /// <summary>
        /// Blocks hold widgets directly, not through placeholders, and carry their own stylesheets
        /// apart from the tree-level list.
        /// </summary>
        public WidgetModel[] children { get; set; }
        public StylesheetModel[] stylesheets { get; set; }
        public double generation { get; set; }
    }

    public struct WidgetChangedEventResult
    {
        public string widgetId { get; set; }
        public WidgetChangeOperation operationType { get; set; }
    }

    public struct KeyboardEventArgs
    {
        /// <summary>
        /// The key is held as a number, with each modifier key as its own flag.
        /// </summary>
        public double key { get; set; }
        public bool ctrlPressed { get; set; }
        public bool altPressed { get; set; }
        public bool shiftPressed { get; set; }
        public bool metaPressed { get; set; }        
    }
}
