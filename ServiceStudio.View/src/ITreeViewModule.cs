/*
 * Contract for a tree module. The implementer raises Get events for tree data, telemetry info,
 * button-group filters, the selected filter and the node key for the stars animation. It also
 * raises events for node renames, expansion, collapse, checks, double clicks, interaction items,
 * mouse moves, filter changes and animation failure. Callers configure it through flags and use
 * its methods to report node or selection changes, select, reveal, highlight or focus nodes, step
 * the selection and refresh its state.
 */
using ServiceStudio.Presenter;
using ServiceStudio.Model;
using ServiceStudio.View;

namespace ServiceStudio.View
{
    public interface ITreeViewModule
    {
        ITreeView View { get; }

        // Events
        event TreeViewNodeNameChangedEventHandler NodeNameChanged;
        event TreeViewNodeExpandedEventHandler NodeExpanded;
        event TreeViewNodeCollapsedEventHandler NodeCollapsed;
        event TreeViewDoubleClickNodeEventHandler DoubleClickNode;
        event TreeViewGetTreeDataEventHandler GetTreeData;
        event TreeViewAnimateStarsFailureEventHandler AnimateStarsFailure;
        event TreeViewMouseEnterNodeEventHandler MouseEnterNode;
        event TreeViewMouseLeaveTreeEventHandler MouseLeaveTree;
        event TreeViewFilterChangedEventHandler FilterChanged;
        event TreeViewGetTelemetryInfoEventHandler GetTelemetryInfo;
        event TreeViewNodeCheckChangedEventHandler NodeCheckChanged;
        event TreeViewNodeInteractionItemClickedEventHandler NodeInteractionItemClicked;
        event TreeViewGetButtonsGroupFilterEventHandler GetButtonsGroupFilter;
        event TreeViewButtonGroupFilterClickedEventHandler ButtonGroupFilterClicked;
        event TreeViewGetSelectedButtonGroupFilterEventHandler GetSelectedButtonGroupFilter;
        event TreeViewGetNodeKeyForStarsAnimationEventHandler GetNodeKeyForStarsAnimation;

        // Properties
        bool CanRootsCollapse { get; set; }
        bool IsMultipleSelectionEnabled { get; set; }
        /// <summary>
        /// Drag and drop have separate flags, so a tree can act as a drag source without accepting
        /// drops, or the reverse.
        /// </summary>
        bool IsDragEnabled { get; set; }
        bool IsDropEnabled { get; set; }
        bool ShowFilter { get; set; }
        string FilterPlaceholder { get; set; }
        bool SearchAutoFocus { get; set; }
        TreeType TreeType { get; set; }
        bool IsPadded { get; set; }
        bool FixShortcutsAfterTreeEdition { get; set; }

        // Methods
        void NodesChanged(NodeChangedReason nodeChangedReason);
        void SelectedNodesChanged();
        void SelectNode(string nodeKey);
        void BringNodeIntoView(string nodeKey);
        void RefreshScrollPosition();
        void RefreshNodeInEdition();
        /// <summary>
        /// Highlighting takes a DragDropDecoration, so the mark it shows comes from the drag-drop
        /// decoration type.
        /// </summary>
        void HighlightNode(string nodeKey, DragDropDecoration decoration);
        void StartStarsAnimation();
        void FocusSelectedNode();
        void SetEmptyMessage(string emptyMessage);
        void SelectNextNode();
        void SelectPreviousNode();
        void RefreshSelectedButtonGroupFilter();
    }
}
