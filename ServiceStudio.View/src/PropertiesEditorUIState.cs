/*
 * Describes what a properties editor displays. Each ViewProperty is one row: its value as text,
 * its type and group, its indentation and icons, its editing flags, and its warnings, errors and
 * decorations. ViewPropertiesInfo gathers the rows with a sparse-mode flag. Other structs hold the
 * column widths with a resize switch, a header for the selected objects with their status line,
 * and the tree and properties pane heights. These widths and heights are strings, not numbers.
 */
using System.Linq.Expressions;

namespace ServiceStudio.View
{
    public struct ViewProperty
    {
        public string id { get; set; }
        public string displayName { get; set; }
        /// <summary>
        /// The value is always a string whatever the type, so reading a number or a flag means
        /// parsing this text according to type.
        /// </summary>
        public string value { get; set; }
	    public ViewPropertyType type { get; set; }
        public string group { get; set; }
        public bool hasPredefinedValues { get; set; }
        public bool isAnnotation { get; set; }
        public bool readOnly { get; set; }
        public ViewIcon icon { get; set; }
        public bool hasConflicts { get; set; }
        public string placeholder { get; set; }
        public double indentation { get; set; }
	    public double groupIndentation { get; set; }
        public string tooltip { get; set; }
        /// <summary>
        /// The action icon has its own tooltip and hover rules, kept separately from the row's icon
        /// and tooltip.
        /// </summary>
        public PropertyIcon actionIcon { get; set; }
        public string customIndent { get; set; }
        public bool hideLabel { get; set; }
        public bool hasInlineEditing { get; set; }
        /// <summary>
        /// This flag, readOnly and hasInlineEditing are separate fields, and nothing in this type
        /// keeps them consistent with each other.
        /// </summary>
        public bool allowsEdition { get; set; }
        public string externalEditor { get; set; }
        public DescriptorType descriptorType { get; set; }
        public ViewSyntaxHighlightingType syntaxHighlightingType { get; set; }
        public bool hasWarnings { get; set; }
        public bool hasErrors { get; set; }
        public ViewDecoration[] decorations { get; set; }
    }

    public struct PropertyIcon
    {
        public ViewIcon icon { get; set; }
        public string tooltip { get; set; }
        public bool showOnHover { get; set; }
        public bool isAddOrExpandAction { get; set; }
        public bool showAddOrExpandOrRemoveActionOnHover { get; set; }
    }

    public struct ViewPropertiesInfo
    {
        public ViewProperty[] properties { get; set; }
        public bool sparseMode { get; set; }
    }

    public struct PropertiesResizeInfo
    {
        public bool enabled { get; set; }
        public PropertiesWidths widths { get; set; }
    }

    public struct PropertiesWidths
    {
        public string leftColumn { get; set; }
        public string rightColumn { get; set; }
    }

    public struct ObjectsInfo
    {
        public string name { get; set; }
        public string description { get; set; }
        public ViewIcon icon { get; set; }
        public ObjectsStatus status { get; set; }
        public bool isDisabled { get; set; }
        public bool showHeader { get; set; }
        public bool hasCompanionEditor { get; set; }
    }

    public struct ObjectsStatus
    {
        public string description { get; set; }
        public string author { get; set; }
        public string date { get; set; }
        public ViewDecoration[] decorations { get; set; }
        public bool isVisible { get; set; }
    }

    public struct PanesHeight
    {
        public string treeHeight { get; set; }
        public string propertiesHeight { get; set; }
    }
}
