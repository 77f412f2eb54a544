/*
 * Describes trees for display. TreeNode is recursive: each node holds its children as a TreeNode
 * array. Each node also has a key, name, icon and expansion state, plus checkbox state and flags,
 * read-only, active and in-place editing flags, error and warning flags, decorations and
 * interaction items. TreeGroup lists Tree entries, and each entry carries only an id, display
 * name, icon and two flags, not nodes.
 */
using ServiceStudio.Telemetry;

namespace ServiceStudio.View
{
    public struct TreeNode
    {
        public string key { get; set; }
        public bool isReadOnly { get; set; }
        public bool isLeaf { get; set; }
        public string name { get; set; }
        /// <summary>
        /// isLeaf and children are separate fields, so code reading a node cannot infer one from
        /// the other; the nesting has no depth limit in this type.
        /// </summary>
        public TreeNode[] children { get; set; }
        public ViewIcon icon { get; set; }
        public bool isExpanded { get; set; }
        public CheckBoxValue isChecked {get; set;} 
        public bool isCheckboxVisible {get; set;}
        public bool isCheckboxEnabled { get; set; }
        public bool isActive {get; set;}
        public bool supportsInPlaceTextEditing { get; set; }
        public bool hasError { get; set; }
        public bool hasWarning { get; set; }
        public string nodeType { get; set; }
        public ViewDecoration[] decorations { get; set; }
        public ViewInteractionItem[] interactionItems { get; set; }
    }

    public struct TreeGroup
    {
        public string id { get; set; }
        public string tooltip { get; set; }
        public Tree[] trees { get; set; }
    }

    public struct Tree
    {
        public string id { get; set; }
        public string displayName { get; set; }
        public bool hiddenAccessor { get; set; }
        public bool disabled { get; set; }
        public ViewIcon icon { get; set; }
    }
}
