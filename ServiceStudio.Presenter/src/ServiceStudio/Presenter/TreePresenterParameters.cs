using System;
using ServiceStudio.Merge;
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// shared parameters between IESpacePickerTreePresenter and IESpaceTreePresenter
    /// </summary>
    public struct TreePresenterParameters
    {
        /// <summary>
        /// to have merge specific features
        /// </summary>
        public MergeContext MergeContext;
        /// <summary>
        /// if root nodes can be collapsed
        /// </summary>
        public bool CanRootsCollapse;
        /// <summary>
        /// if root nodes are always visible
        /// </summary>
        public bool RootsAlwaysVisible;
        /// <summary>
        /// if multiple selection is possible
        /// </summary>
        public bool AllowMultipleSelection;
        /// <summary>
        /// if multiple drag is possible
        /// </summary>
        public bool AllowMultipleDrag;
        /// <summary>
        /// if drag is possible
        /// </summary>
        public bool AllowDrag;
        /// <summary>
        /// if drop is possible
        /// </summary>
        public bool AllowDrop;
        /// <summary>
        /// if tree is in read-only/non dragable mode
        /// </summary>
        public bool ReadOnlyMode;
        /// <summary>
        /// tree type
        /// </summary>
        public TreeType TreeType;
        /// <summary>
        /// filter text placeholder when the filter text box is empty and isn't focused.
        /// if non specified: "Filter {0}" is used
        /// </summary>
        public String FilterPlaceholder;
        /// <summary>
        /// if the filter should have autofocus
        /// </summary>
        public bool SearchAutoFocus;
        /// <summary>
        /// for telemetry, the location in the UI
        /// </summary>
        public string TelemetryArea;
        /// <summary>
        /// for telemetry, extra info that tries to capture which UI component this tree is supporting
        /// </summary>
        public string TelemetryLabel;
        /// <summary>
        /// when filtering the tree, this name of the list/elements group determines the filter text
        /// example: if name == "screens", and the filter text is "text", shows "42 screens with "text""
        /// </summary>
        public string ElementsName;
        /// <summary>
        /// description and value of buttons to filter the tree elements with its corresponding behavior knowledge of the KindsGroup to searh terms mapping
        /// </summary>
        public ButtonGroupFilter[] ButtonGroupFilters;
        /// <summary>
        /// one of the value of the ButtonGroupFilters that should be initially selected on the tree when open
        /// </summary>
        public double InitialButtonGroupFilterSelected;
    }
}
