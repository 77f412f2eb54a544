/*
 * Bridges a tree view whose rendering runs in script with the host code, in both directions.
 * TreeView is the control the host uses, and each of its events, settings and methods passes
 * straight through to its TreeViewModule, so handlers attached to TreeView end up on the module's
 * own events. Calls from the host become named script calls through ExecutionEngine.ExecuteMethod.
 * The nested Properties object, created as the module's native object, raises the module's
 * matching event for each call made into it and returns the handler's result. The Events list and
 * PropertiesValues spell out, in camel case and in the same order, the 16 callbacks of IProperties
 * and the 10 stored settings.
 */
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;
using System.Collections.Generic;

namespace ServiceStudio.WebViewImplementation
{
    public class TreeView : ExtendedReactView, ITreeViewModule
    {
        /// <summary>
        /// Cache for View; null until View is first read.
        /// </summary>
        private ITreeView view;
        /// <summary>
        /// Builds the adapter around this control on the first read; later reads return the same
        /// instance, so every caller shares one adapter.
        /// </summary>
        public ITreeView View => view ?? (view = new TreeViewAdapter(this));

        /// <summary>
        /// Hands a fresh TreeViewModule to the base as its main module; the cast in MainModule
        /// relies on that, and every member below reads or writes its state there.
        /// </summary>
        public TreeView() : base(new TreeViewModule())
        {
        }

        /// <summary>
        /// Hides the base property with a typed view of the same object; the cast would throw
        /// InvalidCastException if the base held a module of another type.
        /// </summary>
        protected new TreeViewModule MainModule => (TreeViewModule)base.MainModule;

        /// <summary>
        /// The events here have no storage of their own: add and remove go to the module's event,
        /// so a handler runs when Properties raises it, and removing one needs the same delegate
        /// instance that was added.
        /// </summary>
        public event TreeViewNodeNameChangedEventHandler NodeNameChanged
        {
            add => MainModule.NodeNameChanged += value;
            remove => MainModule.NodeNameChanged -= value;
        }

        public event TreeViewNodeExpandedEventHandler NodeExpanded
        {
            add => MainModule.NodeExpanded += value;
            remove => MainModule.NodeExpanded -= value;
        }

        public event TreeViewNodeCollapsedEventHandler NodeCollapsed
        {
            add => MainModule.NodeCollapsed += value;
            remove => MainModule.NodeCollapsed -= value;
        }

        public event TreeViewDoubleClickNodeEventHandler DoubleClickNode
        {
            add => MainModule.DoubleClickNode += value;
            remove => MainModule.DoubleClickNode -= value;
        }

        /// <summary>
        /// Unlike the notification events, this one returns data: the script receives the result of
        /// the last handler attached, or null when none is attached.
        /// </summary>
        public event TreeViewGetTreeDataEventHandler GetTreeData
        {
            add => MainModule.GetTreeData += value;
            remove => MainModule.GetTreeData -= value;
        }

        public event TreeViewAnimateStarsFailureEventHandler AnimateStarsFailure
        {
            add => MainModule.AnimateStarsFailure += value;
            remove => MainModule.AnimateStarsFailure -= value;
        }

        public event TreeViewMouseEnterNodeEventHandler MouseEnterNode
        {
            add => MainModule.MouseEnterNode += value;
            remove => MainModule.MouseEnterNode -= value;
        }

        public event TreeViewMouseLeaveTreeEventHandler MouseLeaveTree
        {
            add => MainModule.MouseLeaveTree += value;
            remove => MainModule.MouseLeaveTree -= value;
        }

        public event TreeViewFilterChangedEventHandler FilterChanged
        {
            add => MainModule.FilterChanged += value;
            remove => MainModule.FilterChanged -= value;
        }

        /// <summary>
        /// When no handler is attached, the script receives the default value of
        /// TelemetryInfoLegacy.
        /// </summary>
        public event TreeViewGetTelemetryInfoEventHandler GetTelemetryInfo
        {
            add => MainModule.GetTelemetryInfo += value;
            remove => MainModule.GetTelemetryInfo -= value;
        }
        public event TreeViewNodeCheckChangedEventHandler NodeCheckChanged
        {
            add => MainModule.NodeCheckChanged += value;
            remove => MainModule.NodeCheckChanged -= value;
        }

        public event TreeViewNodeInteractionItemClickedEventHandler NodeInteractionItemClicked
        {
            add => MainModule.NodeInteractionItemClicked += value;
            remove => MainModule.NodeInteractionItemClicked -= value;
        }

        public event TreeViewGetButtonsGroupFilterEventHandler GetButtonsGroupFilter
        {
            add => MainModule.GetButtonsGroupFilter += value;
            remove => MainModule.GetButtonsGroupFilter -= value;
        }
        public event TreeViewButtonGroupFilterClickedEventHandler ButtonGroupFilterClicked
        {
            add => MainModule.ButtonGroupFilterClicked += value;
            remove => MainModule.ButtonGroupFilterClicked -= value;
        }
        /// <summary>
        /// With no handler, the script receives 0.0 as the selected filter id.
        /// </summary>
        public event TreeViewGetSelectedButtonGroupFilterEventHandler GetSelectedButtonGroupFilter
        {
            add => MainModule.GetSelectedButtonGroupFilter += value;
            remove => MainModule.GetSelectedButtonGroupFilter -= value;
        }
        /// <summary>
        /// Returns null to the script when no handler is attached.
        /// </summary>
        public event TreeViewGetNodeKeyForStarsAnimationEventHandler GetNodeKeyForStarsAnimation
        {
            add => MainModule.GetNodeKeyForStarsAnimation += value;
            remove => MainModule.GetNodeKeyForStarsAnimation -= value;
        }

        /// <summary>
        /// The settings below are stored on the module only; what reaches the script is the pairs
        /// built in PropertiesValues.
        /// </summary>
        public bool CanRootsCollapse
        {
            get => MainModule.CanRootsCollapse;
            set => MainModule.CanRootsCollapse = value;
        }

        public bool IsMultipleSelectionEnabled
        {
            get => MainModule.IsMultipleSelectionEnabled;
            set => MainModule.IsMultipleSelectionEnabled = value;
        }

        public bool IsDragEnabled
        {
            get => MainModule.IsDragEnabled;
            set => MainModule.IsDragEnabled = value;
        }

        public bool IsDropEnabled
        {
            get => MainModule.IsDropEnabled;
            set => MainModule.IsDropEnabled = value;
        }

        public bool ShowFilter
        {
            get => MainModule.ShowFilter;
            set => MainModule.ShowFilter = value;
        }

        public string FilterPlaceholder
        {
            get => MainModule.FilterPlaceholder;
            set => MainModule.FilterPlaceholder = value;
        }

        public bool SearchAutoFocus
        {
            get => MainModule.SearchAutoFocus;
            set => MainModule.SearchAutoFocus = value;
        }

        public TreeType TreeType
        {
            get => MainModule.TreeType;
            set => MainModule.TreeType = value;
        }
        public bool IsPadded
        {
            get => MainModule.IsPadded;
            set => MainModule.IsPadded = value;
        }

        public bool FixShortcutsAfterTreeEdition
        {
            get => MainModule.FixShortcutsAfterTreeEdition;
            set => MainModule.FixShortcutsAfterTreeEdition = value;
        }

        /// <summary>
        /// Forwards to the module, which calls the script method nodesChanged with the reason; the
        /// method calls below follow the same pattern, each with its own camel-case name.
        /// </summary>
        public void NodesChanged(NodeChangedReason nodeChangedReason)
        {
            MainModule.NodesChanged(nodeChangedReason);
        }

        public void SelectedNodesChanged()
        {
            MainModule.SelectedNodesChanged();
        }

        /// <summary>
        /// The key is handed on unchanged; nothing on this side checks it.
        /// </summary>
        public void SelectNode(string nodeKey)
        {
            MainModule.SelectNode(nodeKey);
        }

        public void BringNodeIntoView(string nodeKey)
        {
            MainModule.BringNodeIntoView(nodeKey);
        }

        public void RefreshScrollPosition()
        {
            MainModule.RefreshScrollPosition();
        }

        public void RefreshNodeInEdition()
        {
            MainModule.RefreshNodeInEdition();
        }

        public void HighlightNode(string nodeKey, DragDropDecoration decoration)
        {
            MainModule.HighlightNode(nodeKey, decoration);
        }

        public void StartStarsAnimation()
        {
            MainModule.StartStarsAnimation();
        }

        public void FocusSelectedNode()
        {
            MainModule.FocusSelectedNode();
        }

        public void SetEmptyMessage(string emptyMessage)
        {
            MainModule.SetEmptyMessage(emptyMessage);
        }

        /// <summary>
        /// Moving to the next or previous node is left to the script; no position is tracked on
        /// this side.
        /// </summary>
        public void SelectNextNode()
        {
            MainModule.SelectNextNode();
        }

        public void SelectPreviousNode()
        {
            MainModule.SelectPreviousNode();
        }

        public void RefreshSelectedButtonGroupFilter()
        {
            MainModule.RefreshSelectedButtonGroupFilter();
        }
    }

    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface ITreeViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.ITreeViewModule
    {
    }

    /// <summary>
    /// Host-side half of the bridge: it owns the event fields, the stored settings and the script
    /// calls that TreeView delegates to.
    /// </summary>
    public class TreeViewModule : ViewModuleContainer, ITreeViewModuleReact
    {
        /// <summary>
        /// Cache for the adapter built by GetViewAdapter.
        /// </summary>
        private ITreeView view;
        /// <summary>
        /// Calls GetViewAdapter with an empty view name, so it shares one cached adapter with any
        /// internal caller.
        /// </summary>
        public virtual ITreeView View => GetViewAdapter(string.Empty);

        /// <summary>
        /// The first call decides the adapter, and later calls return the cached one even when they
        /// pass another viewName. Example: GetViewAdapter("a") followed by GetViewAdapter("b")
        /// yields the adapter made with "a" both times.
        /// </summary>
        internal ITreeView GetViewAdapter(string viewName) => view ?? (view = new TreeViewAdapter(this, viewName));

        /// <summary>
        /// Raised by Properties when the script calls the matching method; a field stays null while
        /// nobody subscribes, and each raise guards against that with ?.Invoke.
        /// </summary>
        public event TreeViewNodeNameChangedEventHandler NodeNameChanged;
        public event TreeViewNodeExpandedEventHandler NodeExpanded;
        public event TreeViewNodeCollapsedEventHandler NodeCollapsed;
        public event TreeViewDoubleClickNodeEventHandler DoubleClickNode;
        public event TreeViewGetTreeDataEventHandler GetTreeData;
        public event TreeViewAnimateStarsFailureEventHandler AnimateStarsFailure;
        public event TreeViewMouseEnterNodeEventHandler MouseEnterNode;
        public event TreeViewMouseLeaveTreeEventHandler MouseLeaveTree;
        public event TreeViewFilterChangedEventHandler FilterChanged;
        public event TreeViewGetTelemetryInfoEventHandler GetTelemetryInfo;
        public event TreeViewNodeCheckChangedEventHandler NodeCheckChanged;

        public event TreeViewNodeInteractionItemClickedEventHandler NodeInteractionItemClicked;
        public event TreeViewGetButtonsGroupFilterEventHandler GetButtonsGroupFilter;
        public event TreeViewButtonGroupFilterClickedEventHandler ButtonGroupFilterClicked;
        public event TreeViewGetSelectedButtonGroupFilterEventHandler GetSelectedButtonGroupFilter;

        public event TreeViewGetNodeKeyForStarsAnimationEventHandler GetNodeKeyForStarsAnimation;

        /// <summary>
        /// Plain stored values: assigning one does not call the script by itself, it only changes
        /// what PropertiesValues reports.
        /// </summary>
        public bool CanRootsCollapse { get; set; }
        public bool IsMultipleSelectionEnabled { get; set; }
        public bool IsDragEnabled { get; set; }
        public bool IsDropEnabled { get; set; }
        public bool ShowFilter { get; set; }
        public string FilterPlaceholder { get; set; }
        public bool SearchAutoFocus { get; set; }
        public TreeType TreeType { get; set; }
        public bool IsPadded { get; set; }
        public bool FixShortcutsAfterTreeEdition { get; set; }
        /// <summary>
        /// The string literal is what picks the script method, so renaming the C# method leaves the
        /// script call unchanged.
        /// </summary>
        public void NodesChanged(NodeChangedReason nodeChangedReason)
        {
            ExecutionEngine.ExecuteMethod(this, "nodesChanged", nodeChangedReason);
        }
        public void SelectedNodesChanged()
        {
            ExecutionEngine.ExecuteMethod(this, "selectedNodesChanged");
        }
        public void SelectNode(string nodeKey)
        {
            ExecutionEngine.ExecuteMethod(this, "selectNode", nodeKey);
        }
        public void BringNodeIntoView(string nodeKey)
        {
            ExecutionEngine.ExecuteMethod(this, "bringNodeIntoView", nodeKey);
        }
        public void RefreshScrollPosition()
        {
            ExecutionEngine.ExecuteMethod(this, "refreshScrollPosition");
        }
        public void RefreshNodeInEdition()
        {
            ExecutionEngine.ExecuteMethod(this, "refreshNodeInEdition");
        }
        public void HighlightNode(string nodeKey, DragDropDecoration decoration)
        {
            // Sends the key and the decoration as two arguments, in that order.
            ExecutionEngine.ExecuteMethod(this, "highlightNode", nodeKey, decoration);
        }
        public void StartStarsAnimation()
        {
            ExecutionEngine.ExecuteMethod(this, "startStarsAnimation");
        }
        public void FocusSelectedNode()
        {
            ExecutionEngine.ExecuteMethod(this, "focusSelectedNode");
        }

        public void SetEmptyMessage(string emptyMessage)
        {
            ExecutionEngine.ExecuteMethod(this, "setEmptyMessage", emptyMessage);
        }
        public void SelectNextNode()
        {
            ExecutionEngine.ExecuteMethod(this, "selectNextNode");
        }
        public void SelectPreviousNode()
        {
            ExecutionEngine.ExecuteMethod(this, "selectPreviousNode");
        }
        public void RefreshSelectedButtonGroupFilter()
        {
            ExecutionEngine.ExecuteMethod(this, "refreshSelectedButtonGroupFilter");
        }

        /// <summary>
        /// Path of the generated script that holds the script side of this module.
        /// </summary>
        protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/Tree.view.js";

        protected override string NativeObjectName => "TreeView";
        protected override string ModuleName => "Tree.view";

        /// <summary>
        /// Builds the Properties object bound to this module; each call into it raises one of the
        /// events above.
        /// </summary>
        protected override object CreateNativeObject() => new Properties(this);

        /// <summary>
        /// The 16 calls the native object answers; each has a same-named event on the module and a
        /// camel-case entry in Events.
        /// </summary>
        internal interface IProperties
        {
            void NodeNameChanged(string nodeKey, string newName);
            void NodeExpanded(string nodeKey, bool expandChildren);
            void NodeCollapsed(string nodeKey, bool collapseChildren);
            void DoubleClickNode(string nodeKey);
            TreeNode[] GetTreeData();
            void AnimateStarsFailure(string message);
            void MouseEnterNode(string nodeKey);
            void MouseLeaveTree();
            void FilterChanged(string filter);
            TelemetryInfoLegacy GetTelemetryInfo();
            void NodeCheckChanged(string nodeKey);
            void NodeInteractionItemClicked(string nodeKey, double interactionItemId);
            ButtonGroupFilter[] GetButtonsGroupFilter();
            void ButtonGroupFilterClicked(double buttonId);
            double GetSelectedButtonGroupFilter();
            string GetNodeKeyForStarsAnimation();
        }

        private class Properties : IProperties
        {
            /// <summary>
            /// Module whose events are raised; set once in the constructor.
            /// </summary>
            protected TreeViewModule Owner { get; }

            public Properties(TreeViewModule owner)
            {
                Owner = owner;
            }

            /// <summary>
            /// Arguments go to the handlers as received, with no checks or copies; with no
            /// subscriber, the call does nothing.
            /// </summary>
            public void NodeNameChanged(string nodeKey, string newName)
            {
                Owner.NodeNameChanged?.Invoke(nodeKey, newName);
            }

            public void NodeExpanded(string nodeKey, bool expandChildren)
            {
                Owner.NodeExpanded?.Invoke(nodeKey, expandChildren);
            }

            public void NodeCollapsed(string nodeKey, bool collapseChildren)
            {
                Owner.NodeCollapsed?.Invoke(nodeKey, collapseChildren);
            }

            public void DoubleClickNode(string nodeKey)
            {
                Owner.DoubleClickNode?.Invoke(nodeKey);
            }

            /// <summary>
            /// With several handlers, C# returns only the last handler's array; with none, the
            /// null-conditional already gives null, so the trailing ?? null changes nothing.
            /// </summary>
            public TreeNode[] GetTreeData()
            {
                return Owner.GetTreeData?.Invoke() ?? null;
            }

            public void AnimateStarsFailure(string message)
            {
                Owner.AnimateStarsFailure?.Invoke(message);
            }

            public void MouseEnterNode(string nodeKey)
            {
                Owner.MouseEnterNode?.Invoke(nodeKey);
            }

            public void MouseLeaveTree()
            {
                Owner.MouseLeaveTree?.Invoke();
            }

            public void FilterChanged(string filter)
            {
                Owner.FilterChanged?.Invoke(filter);
            }

            /// <summary>
            /// With no handler, the result is the default value of TelemetryInfoLegacy, which is
            /// null if it is a reference type.
            /// </summary>
            public TelemetryInfoLegacy GetTelemetryInfo()
            {
                return Owner.GetTelemetryInfo?.Invoke() ?? default;
            }
            public void NodeCheckChanged(string nodeKey)
            {
                Owner.NodeCheckChanged?.Invoke(nodeKey);
            }
            /// <summary>
            /// interactionItemId stays a double and is forwarded without rounding.
            /// </summary>
            public void NodeInteractionItemClicked(string nodeKey, double interactionItemId)
            {
                Owner.NodeInteractionItemClicked?.Invoke(nodeKey, interactionItemId);
            }
            public ButtonGroupFilter[] GetButtonsGroupFilter()
            {
                return Owner.GetButtonsGroupFilter?.Invoke() ?? null;
            }

            public void ButtonGroupFilterClicked(double buttonId)
            {
                Owner.ButtonGroupFilterClicked?.Invoke(buttonId);
            }

            /// <summary>
            /// No handler gives 0.0; with several handlers, the last one's value wins. Example:
            /// handlers returning 2 and 5 give the script 5.
            /// </summary>
            public double GetSelectedButtonGroupFilter()
            {
                return Owner.GetSelectedButtonGroupFilter?.Invoke() ?? 0.0;
            }

            public string GetNodeKeyForStarsAnimation()
            {
                // The script gets null when no handler is attached or when the last handler
                // returns null.
                return Owner.GetNodeKeyForStarsAnimation?.Invoke() ?? null;
                    
            }

        }

        /// <summary>
        /// Same order as the IProperties methods, each name being the method name with a lower-case
        /// first letter.
        /// </summary>
        protected override string[] Events => new[] {
            "nodeNameChanged",
            "nodeExpanded",
            "nodeCollapsed",
            "doubleClickNode",
            "getTreeData",
            "animateStarsFailure",
            "mouseEnterNode",
            "mouseLeaveTree",
            "filterChanged",
            "getTelemetryInfo",
            "nodeCheckChanged",
            "nodeInteractionItemClicked",
            "getButtonsGroupFilter",
            "buttonGroupFilterClicked",
            "getSelectedButtonGroupFilter",
            "getNodeKeyForStarsAnimation"

        };

        /// <summary>
        /// A new array is built on each read from the current stored settings, so it reflects the
        /// latest assignments; the 10 pairs match the 10 auto-properties above.
        /// </summary>
        protected override KeyValuePair<string, object>[] PropertiesValues => new[] {
                new KeyValuePair<string, object>("canRootsCollapse", CanRootsCollapse),
                new KeyValuePair<string, object>("isMultipleSelectionEnabled", IsMultipleSelectionEnabled),
                new KeyValuePair<string, object>("isDragEnabled", IsDragEnabled),
                new KeyValuePair<string, object>("isDropEnabled", IsDropEnabled),
                new KeyValuePair<string, object>("showFilter", ShowFilter),
                new KeyValuePair<string, object>("filterPlaceholder", FilterPlaceholder),
                new KeyValuePair<string, object>("searchAutoFocus", SearchAutoFocus),
                new KeyValuePair<string, object>("treeType", TreeType),
                new KeyValuePair<string, object>("isPadded", IsPadded),
                new KeyValuePair<string, object>("fixShortcutsAfterTreeEdition", FixShortcutsAfterTreeEdition),
        };
    }
}
