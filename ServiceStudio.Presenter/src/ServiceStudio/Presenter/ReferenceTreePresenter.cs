/*
 * Presents a checkbox tree of reference matches, where each node wraps a Match between a local and
 * a foreign model object, so the user can pick which referenced elements to keep, remove or
 * refresh. Tree shape comes from overrides the base tree presenter calls: GetChildren and
 * GetFolderChildren group matches under folder nodes, and IsShown filters which matches appear at
 * all. Check changes go through ReferencesManager inside a read-only command and a slow operation,
 * then raise CheckChanged. The mode provider and the read-only flag decide which nodes stay
 * visible and which checkboxes and buttons are enabled.
 */
#nullable disable
using BridaNia.Model.DependenciesProviders;
using BridaNia.Model.Implementation;
using BridaNia.Model.Presenter;
using BridaNia.RuntimeCommon;
using Newtonsoft.Json;
using BridaNia.ServiceStudio.ShortcutKeys;
using BridaNia.Spreadsheet;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.CrashAPI;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Presenter.AddRemoveReferences;
using ServiceStudio.ProcessWatcher;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.View;
using ServiceStudio.BuiltInBehaviors;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using ServiceStudio.UserSettings;
using MatchType = ServiceStudio.Merge.MatchType;

namespace ServiceStudio.Presenter
{
    public sealed class ReferenceTreePresenter : AbstractTreeEditorPresenter<Match>, IReferenceTreePresenter
    {
        private const string title = "Reference Tree";
        private const string searchPlaceholder = "Search public elements";
        /// <summary>
        /// Receives every check change and refresh, and supplies the application information that
        /// most visibility and permission tests pass on to ReferenceUtils.
        /// </summary>
        private readonly ReferencesManager referencesManager;
        /// <summary>
        /// Read on each visibility test, so switching the mode changes which nodes pass the next
        /// time visibility is evaluated.
        /// </summary>
        private readonly IReferenceTreeModeProvider referenceTreeModeProvider;

        #region Events --------------------------------------------------------------------------------

        /// <summary>
        /// Raised from SetIsChecked inside the slow operation, after the manager has stored the new
        /// value, so handlers see the updated state.
        /// </summary>
        public event Action<TreeViewNode<Match>> CheckChanged;

        public event Action<TreeViewNode<Match>> NodeExpanded;

        public event Action<TreeViewNode<Match>> NodeCollapsed;

        #endregion

        #region Constructors ------------------------------------------------------------------------

        public ReferenceTreePresenter(IPresenter parentPresenter, ITreeView view, 
            ReferencesManager referencesManager,
            IReferenceTreeModeProvider referenceTreeModeProvider, bool openFromReference, 
            ButtonGroupFilter[] buttonGroupFilters = null, double initialButtonGroupFilterSelected = 0)
            : base(title, parentPresenter, MergeContext.LocalPresenter, view, TreeType.Navigation, false, false, true, searchPlaceholder, openFromReference,
                  string.Empty, string.Empty, null, buttonGroupFilters, initialButtonGroupFilterSelected)
        {
            // Combined with |= so a read-only parent makes this tree read-only, while a tree
            // already read-only stays so whatever the parent says.
            ReadOnlyMode |= parentPresenter.ReadOnlyMode;
            this.referencesManager = referencesManager;
            this.referenceTreeModeProvider = referenceTreeModeProvider;
        }

        #endregion

        #region Overrides ---------------------------------------------------------------------------

        public override InteractionType ContextMenuInteractionType => InteractionType.ReferenceTreeContextMenu;

        protected override InteractionType NodeActionsInteractionType => InteractionType.ReferenceTreeButton;

        protected override bool AllowDrag => false;

        protected override bool AllowDrop => false;

        protected override bool ShowIconDecorations => false;

        #endregion

        #region Interface ---------------------------------------------------------------------------

        public IEnumerable<TreeViewNode<Match>> SafeGetChildrenEvenWhenCollapsed(TreeViewNode<Match> parentNode)
        {
            return base.SafeGetChildrenEvenWhenCollapsed(parentNode);
        }

        public bool? IsChecked(TreeViewNode<Match> node)
        {
            return base.IsChecked(node);
        }

        /// <summary>
        /// Clearing first drops the old nodes before the selection is emptied and the single new
        /// root is added, so no stale node stays selected.
        /// </summary>
        public void SetRoot(Match match)
        {
            Clear();
            Selection = Enumerable.Empty<ICommandTarget>();

            AddRoots(match.ToEnumerable());
        }

        public override bool IsShown(AbstractObject obj) => false;

        public void TriggerSetIsChecked(Match match, bool value) => SetIsChecked(match, value);

        /// <summary>
        /// Hidden for matches that are neither a reference unit nor a reference, and in read-only
        /// mode; otherwise the node-level overload decides from check state and decoration.
        /// </summary>
        public bool ShowRemoveButton(Match match)
        {
            if ((!ReferenceUtils.IsReferenceUnitOrReference(match, referencesManager.ApplicationInformation)) ||
                ReadOnlyMode)
            {
                return false;
            }

            var node = GetNode(match, false);

            return ShowRemoveButton(node);
        }

        public bool ShowRefreshButton(Match match)
        {
            if ((!ReferenceUtils.IsReferenceUnitOrReference(match, referencesManager.ApplicationInformation)) ||
                ReadOnlyMode)
            {
                return false;
            }

            var node = GetNode(match, false);

            return ShowRefreshButton(node);
        }

        /// <summary>
        /// Selects the match as if the user had chosen it, then refreshes the one selected node;
        /// when the selection comes out empty nothing is refreshed.
        /// </summary>
        public void RefreshMatch(Match match)
        {
            var targets = match.ToEnumerable<ICommandTarget>();

            SetSelectionAsChangedByUser(targets);

            if (!SelectedNodes.IsNullOrEmpty())
            {
                RefreshElementFromReferenceTree(SelectedNodes.Single());
            }
        }

        public void RefreshMatch(TreeFolder<Match> folder)
        {
            var targets = folder.ToEnumerable<ICommandTarget>();

            SetSelectionAsChangedByUser(targets);

            if (!SelectedNodes.IsNullOrEmpty())
            {
                RefreshElementFromReferenceTree(SelectedNodes.Single());
            }
        }

        /// <summary>
        /// Decides in order: read-only or hidden checkbox disables it, and any match that is not a
        /// conflict enables it. Conflicts and nodes without an object fall through to their
        /// children: all read-only children disable it, and any enabled child enables it, which
        /// recurses down the subtree. A leftover object node is enabled unless it is unavailable
        /// and incompatible or has load errors; a leftover node without an object stays disabled.
        /// </summary>
        public bool IsCheckBoxEnabled(TreeViewNode<Match> node)
        {
            if (ReadOnlyMode)
            {
                return false;
            }

            if (!IsCheckBoxVisible(node))
            {
                return false;
            }

            var match = node.Object;
            if (match != null && match.MatchType != MatchType.CONFLICT)
            {
                return true;
            }

            if (node.HasChildren)
            {
                var children = SafeGetChildrenEvenWhenCollapsed(node);

                if (children.All(n => n.IsReadOnly))
                {
                    return false;
                }

                if (children.Any(IsCheckBoxEnabled))
                {
                    return true;
                }
            }

            if (node.Object != null)
            {
                return !(ReferenceUtils.IsUnavailableAndIncompatible(node.Object) || ReferenceUtils.IsReferenceWithLoadErrors(node.Object));
            }

            return false;
        }

        public bool ShowRemoveButton(TreeFolder<Match> folder)
        {
            if ((!ReferenceUtils.IsReferenceUnitOrReference(folder.Parent, referencesManager.ApplicationInformation)) ||
                ReadOnlyMode)
            {
                return false;
            }
            // Node lookup for a folder may throw; the error is handled silently and turned into
            // null, which the node-level overload treats as no button.
            var node = Safe.Function(() => GetNode(folder, false))
                .OnError(exception => null)
                .ExecuteWithSilentErrorHandling(StringResources.LookupString(40809), ExceptionType.TreeView, null, null);

            return ShowRemoveButton(node);
        }

        public bool ShowRefreshButton(TreeFolder<Match> folder)
        {
            if ((!ReferenceUtils.IsReferenceUnitOrReference(folder.Parent, referencesManager.ApplicationInformation)) ||
                ReadOnlyMode)
            {
                return false;
            }
            var node = Safe.Function(() => GetNode(folder, false))
                .OnError(exception => null)
                .ExecuteWithSilentErrorHandling(StringResources.LookupString(40836), ExceptionType.TreeView, null, null);

            return ShowRefreshButton(node);
        }

        #endregion

        #region IReferenceTreePresenter -------------------------------------------------------------

        void IReferenceTreePresenter.Clear() => Clear();

        #endregion

        #region AbstractTreeEditorPresenter and AbstractWorkflowAndTimerItem ------------------------

        /// <summary>
        /// Folder nodes and nodes whose object is a top-level reference element parent expand on
        /// their own unless their subtree holds nothing but read-only nodes; every other node waits
        /// for the user.
        /// </summary>
        protected override bool ShouldAutoExpand(TreeViewNode<Match> node)
        {
            var children = SafeGetChildrenEvenWhenCollapsed(node);

            if (node.IsFolder)
            {
                return !IsCompletelyEmpty(children);
            }
            if (node.Object.GetObject() is ITopLevelReferenceElementParent)
            {
                return !IsCompletelyEmpty(children);
            }

            return false;
        }

        protected override Match GetParent(Match match)
        {
            return match.Parent;
        }

        protected override bool RootNodeIsValid(TreeViewNode<Match> rootNode)
        {
            return true;
        }

        /// <summary>
        /// Three cases: a folder node lists the visible children of its nearest match whose folder
        /// has the same name; a node over a model folder lists its raw children without the
        /// visibility filter; any other node lists only visible children that belong to no folder,
        /// since foldered ones appear under folder nodes instead.
        /// </summary>
        protected override IEnumerable<Match> GetChildren(TreeViewNode<Match> parentNode, bool sort)
        {
            IEnumerable<Match> children;

            if (parentNode.IsFolder)
            {
                var match = GetMatch(parentNode);
                children = GetMatchVisibleChildren(match).Where(child =>
                {
                    var folder = GetFolder(child);
                    return folder != null && folder.Name == parentNode.Folder.Name;
                });
            }
            else if (parentNode.Object.AnyObject is AbstractModelFolder)
            {
                children = parentNode.Object.Children;
            }
            else
            {
                children = GetMatchVisibleChildren(parentNode.Object).Where(child => GetFolder(child) == null);
            }

            if (sort)
                return children.OrderBy(m => m, MatchComparer.ForAddRemoveReferences);
            else
                return children;
        }

        /// <summary>
        /// For object nodes, lists one folder per distinct non-empty folder name declared by the
        /// object's child collections, keeping only names with at least one visible child. The Not
        /// Used folder is added when either side has a user-visible entity and it is not already
        /// present. Inside folders, only Not Used has subfolders; every other folder returns none.
        /// </summary>
        protected override IEnumerable<TreeFolder<Match>> GetFolderChildren(TreeViewNode<Match> parentNode, bool sort)
        {
            var match = GetMatch(parentNode);

            if (parentNode.IsFolder)
            {
                if (parentNode.Folder.Name == ESpaceTreeFolderWebScreenDev.NotUsed)
                {
                    var notUsedFolders = new List<TreeFolder<Match>>();

                    // Screens is added when either side holds a user-visible entity that is not a
                    // client entity, and Actions when either side holds a user-visible client
                    // entity; both can appear together.
                    if (IsClientDependent(match.LocalObject) || IsClientDependent(match.ForeignObject))
                    {
                        notUsedFolders.Add(new TreeFolder<Match>(ESpaceTreeFolderWebScreenDev.Screens, match) { Icon = Icons.WebScreenIcon });
                    }

                    if (IsServerDependent(match.LocalObject) || IsServerDependent(match.ForeignObject))
                    {
                        notUsedFolders.Add(new TreeFolder<Match>(ESpaceTreeFolderServerDev.Actions, match) { Icon = Icons.ServerActionIcon });
                    }

                    return notUsedFolders;
                }

                return Enumerable.Empty<TreeFolder<Match>>();
            }

            IEnumerable<string> usedFolderNames = match.GetObject()
                    .ChildCollections.Select(metadata => metadata.ESpaceTreeFolder).Where(folder => !StringUtils.IsEmpty(folder)).Distinct().Where(folder =>
                        !GetMatchVisibleChildren(match).Where(child =>
                        {
                            var childFolder = GetFolder(child);
                            return childFolder != null && childFolder.Name == folder;
                        }).IsEmpty()
                    );

            if (!usedFolderNames.Contains(ESpaceTreeFolderWebScreenDev.NotUsed) &&
                (IsDependentFromClientOrServer(match.LocalObject) || IsDependentFromClientOrServer(match.ForeignObject)))
            {
                usedFolderNames = usedFolderNames.Concat(new[] { ESpaceTreeFolderWebScreenDev.NotUsed });
            }

            if (sort)
                return usedFolderNames.OrderBy(ESpaceTreeFoldersOrder.GetOrder).Select(usedFolder => new TreeFolder<Match>(usedFolder, match));
            else
                return usedFolderNames.Select(usedFolder => new TreeFolder<Match>(usedFolder, match));
        }

        /// <summary>
        /// Both generation values come straight from the underlying model object's view counters.
        /// </summary>
        protected override long GetGeneration(Match match)
        {
            return match.GetObject().ViewGeneration;
        }

        protected override long GetChildCollectionsGeneration(Match match)
        {
            return match.GetObject().ChildCollectionsViewGeneration;
        }

        protected override void Decorate(TreeViewNode<Match> node)
        {
            ReferenceUtils.Decorate(Aggregator, node, SafeGetChildrenEvenWhenCollapsed, referencesManager.ApplicationInformation);
        }

        /// <summary>
        /// Ignores the folder name: whether a match appears depends only on IsShown.
        /// </summary>
        protected override bool IsShownInTree(Match match, string folderName)
        {
            return IsShown(match, referencesManager.ApplicationInformation);
        }

        protected override string GetDisplayName(Match match)
        {
            return match.GetObject().DisplayName;
        }

        /// <summary>
        /// The folder name comes from the object's kind; a non-empty name yields a folder owned by
        /// the match's parent, and an empty one means the match sits directly under its parent.
        /// </summary>
        protected override TreeFolder<Match> GetFolder(Match match)
        {
            var modelObject = match.GetObject();

            var folder = modelObject.AbstractObjectKind.GetESpaceTreeFolderForObject(modelObject);

            if (!StringUtils.IsEmpty(folder))
                return new TreeFolder<Match>(folder, GetParent(match));

            return null;
        }

        protected override string GetNodeTypeDescription(TreeViewNode<Match> node)
        {
            return node.Kind;
        }

        protected override Icon GetIcon(Match match)
        {
            return match.GetObject().IconForTree;
        }

        /// <summary>
        /// Conflicts cannot be checked one at a time; every other difference type can.
        /// </summary>
        protected override bool IsIndividuallyCheckable(Match match)
        {
            return match.VisibleDifference != DifferenceType.Conflict;
        }

        protected override bool? IsObjectNodeChecked(TreeViewNode<Match> node)
        {
            DebugExtensions.MustBeFalse(node.IsFolder);
            return ReferenceUtils.IsChecked(node.Object);
        }

        /// <summary>
        /// A folder node shows a checkbox only when its parent object is a top-level reference
        /// element parent, and an object node only when its match is a reference unit.
        /// </summary>
        protected override bool IsCheckBoxVisible(TreeViewNode<Match> node)
        {
            return node.IsFolder ? node.Folder.Parent.GetObject() is ITopLevelReferenceElementParent :
                node.Object.IsReferenceUnit(referencesManager.ApplicationInformation);
        }

        protected override AbstractObject GetAbstractObjectFromNode(TreeViewNode<Match> treeViewNode)
        {
            return treeViewNode.Object.GetObject();
        }

        /// <summary>
        /// Builds the command title from the first child's ancestors, innermost last: with
        /// ancestors App and Module and value true it becomes "Check App -&gt; Module -&gt;
        /// children". Only children whose checkbox is enabled are passed on, and the manager
        /// updates them all in one slow operation inside a read-only command.
        /// </summary>
        protected override void SetFolderIsChecked(IEnumerable<Match> children, bool? value)
        {
            string parentNodePath = string.Empty;
            var firstChild = children.FirstOrDefault();
            if (firstChild != null)
            {
                var node = GetNode(firstChild, false);
                if (node != null)
                {
                    var parentNode = node.GetParent();
                    while (parentNode != null)
                    {
                        parentNodePath = $"{parentNode.DisplayName} -> {parentNodePath}";
                        parentNode = parentNode.GetParent();
                    }
                    parentNodePath = $"{(value.GetValueOrDefault() ? "Check":"Uncheck")} {parentNodePath}{"children"}";
                }
            }
            else 
            {
                parentNodePath = $"{(value.GetValueOrDefault() ? "Check" : "Uncheck")} {"children"}";
            }

            // Evaluated lazily, so the nodes are looked up and filtered only when the manager call
            // enumerates them inside the operation.
            var nodeChildren = children.Select(child => GetNode(child, false)).Where(IsCheckBoxEnabled);
            void ActionWriteSync()
            {
                Command.ExecuteReadOnly(GetPresenterContext(), parentNodePath, () =>
                {
                    Runtime.Instance.DoSlowOperation(Aggregator, () => referencesManager.SetIsChecked(nodeChildren.Select(child => child.Object), value.Value));
                }, false, false);
            }

            Runtime.SafeExecute(ExceptionType.AddRemoveReferences, ActionWriteSync, GetPresenterContext());
        }

        /// <summary>
        /// A node whose checkbox is disabled is left alone, but a match with no node still goes
        /// through, titled from its ToString. The title joins ancestors with dots, so leaf Foo
        /// under App and Module unchecked gives "Unchecked App.Module.Foo".
        /// </summary>
        protected override void SetIsChecked(Match match, bool? value)
        {
            string propertyTitle = string.Empty;
            var node = GetNode(match, false);
            if (node != null && !IsCheckBoxEnabled(node))
            {
                return;
            }
            propertyTitle = node?.DisplayName ?? match.ToString();
            var parentNode = node?.GetParent();
            while (parentNode != null)
            {
                propertyTitle = $"{parentNode.DisplayName}.{propertyTitle}";
                parentNode = parentNode.GetParent();
            }
            propertyTitle = $"{(value.GetValueOrDefault() ? "Checked":"Unchecked")} {propertyTitle}";

            void ActionWriteSync()
            {
                Command.ExecuteReadOnly(GetPresenterContext(), propertyTitle, () =>
                {
                    Runtime.Instance.DoSlowOperation(Aggregator, () =>
                    {
                        referencesManager.SetIsChecked(match, value.GetValueOrDefault());
                        CheckChanged?.Invoke(node);

                        // When the parent is a model folder and none of its child nodes is still
                        // checked, the parent is unchecked too through this same method, so the
                        // rule repeats up the chain. A mixed child counts as not unchecked and
                        // stops it.
                        if (match.Parent?.AnyObject is AbstractModelFolder)
                        {
                            if (GetNode(match.Parent, false).Children.All(x => IsChecked(x) == false))
                            {
                                SetIsChecked(match.Parent, false);
                            }
                        }
                    });
                }, false, false);
            }

            Runtime.SafeExecute(ExceptionType.AddRemoveReferences, ActionWriteSync, GetPresenterContext());
        }

        /// <summary>
        /// Folders and nodes without an object get no tooltip; allowed matches show the editor
        /// tooltip of their object, and disallowed ones show why they are incompatible.
        /// </summary>
        protected override string GetToolTip(TreeViewNode<Match> node)
        {
            if (node.IsFolder)
            {
                return null;
            }

            if (node.Object?.AnyObject == null)
            {
                return null;
            }

            if (ReferenceUtils.IsAllowed(node.Object, referencesManager.ApplicationInformation))
            {
                return node.Object.GetObject().GetToolTipForEditor(this, false, true);
            }

            return ReferenceUtils.GetIncompatibilityMessage(node.Object, Aggregator, null);
        }

        protected override void OnNodeExpanded(TreeViewNode<Match> node)
        {
            base.OnNodeExpanded(node);

            NodeExpanded?.Invoke(node);
        }

        protected override void OnNodeCollapsed(TreeViewNode<Match> node)
        {
            base.OnNodeCollapsed(node);

            NodeCollapsed?.Invoke(node);
        }

        /// <summary>
        /// A match is read-only when the base says so, when the tree is read-only, or when it is
        /// not allowed. It also inherits read-only from a read-only parent, unless it is itself a
        /// reference unit, which is judged on its own.
        /// </summary>
        protected override bool IsReadOnly(Match obj)
        {
            return base.IsReadOnly(obj) || ReadOnlyMode || !ReferenceUtils.IsAllowed(obj, referencesManager.ApplicationInformation)
                || (obj.Parent != null && IsReadOnly(obj.Parent) && !obj.IsReferenceUnit(referencesManager.ApplicationInformation));
        }

        /// <summary>
        /// Writes a text description of the node, used by the base to describe the tree. An
        /// invisible node, or one whose children, after one level of folder expansion, are all
        /// hidden and which is neither a new version nor changed in properties, gets a single short
        /// line. Other nodes add check state and decoration, then their detail message lines
        /// indented below.
        /// </summary>
        protected override void WriteNodeDescription(TreeViewNode<Match> node, IndentedWriter writer, bool compactMode)
        {
            string checkBoxMessage = string.Empty;

            var childrenEvenWhenCollapsed = SafeGetChildrenEvenWhenCollapsed(node).SelectMany(child => VisibleChildrenDFS(child));

            if (!node.IsVisible || (node.HasChildren && childrenEvenWhenCollapsed.All(child => !child.IsVisible)
                && node.Object.VisibleDifference != DifferenceType.NEW_VERSION && !node.Object.HasDifferencesInProperties))
            {
                writer.WriteLine("<Node=\"" + node.DisplayName + "\"/>");
                return;
            }

            if (IsCheckBoxVisible(node))
            {
                checkBoxMessage = node.IsChecked == true ? "<Node checked=\"True\" "
                    : node.IsChecked == false ? "<Node checked=\"False\" "
                    : "<Node checked=\"Mixed\" ";
            }
            writer.WriteLine("<Node=\"" + node.DisplayName + "\"" + checkBoxMessage + " decoration=\"" + node.Decoration.ToString() + "\">");
            if (node.Object != null)
            {
                writer.IncrIndent("\t\t\t");
                string details = string.Empty;
                MessageType isErrorRefresh = MessageType.Error;
                ReferenceUtils.GetDetailMessages(Aggregator, this, node, ref details, ref isErrorRefresh, referencesManager.Hostname, referencesManager.ApplicationInformation);
                details = details.TrimEnd(new[] { '\r', '\n' });
                if (!StringUtils.IsEmpty(details))
                {
                    // The message type leads the first line: with type Error and details "a\nb",
                    // the lines written are Error' message="a and b. Null characters are removed
                    // from each line.
                    var lines = (isErrorRefresh + "' message=\"" + details).Split('\n');
                    for (var ln = 0; ln < lines.Length; ln++)
                    {
                        var line = lines[ln];
                        writer.WriteLine(line.Replace("\0", null));
                    }
                }
                writer.DecrIndent();
            }
        }

        /// <summary>
        /// The visibility filter passes only nodes whose checkbox is enabled, on top of the base
        /// condition.
        /// </summary>
        protected override bool VisibilityFilterAdditionalCondition(TreeViewNode<Match> node)
        {
            return node.IsCheckBoxEnabled && base.VisibilityFilterAdditionalCondition(node);
        }

        protected override bool IsVisibleAdditionalCondition(TreeViewNode<Match> node)
        {
            if (ReferenceUtils.ShouldShowNode(node, ParentPresenter.OwnerESpace))
            {
                return false;
            }

            // Nodes without a checkbox are always visible. With one, Everything shows all of them,
            // ChangesOnly shows only decorated nodes, and any other mode hides only nodes that are
            // explicitly unchecked, so mixed nodes stay.
            if (!node.IsCheckBoxVisible)
            {
                return true;
            }

            if (referenceTreeModeProvider.ReferenceTreeMode == ReferenceTreeMode.Everything)
            {
                return true;
            }

            if (referenceTreeModeProvider.ReferenceTreeMode == ReferenceTreeMode.ChangesOnly)
            {
                return node.Decoration != Decoration.None;
            }

            var nodeChecked = node.IsChecked;

            return nodeChecked != false;
        }

        protected override void OnNodeInteractionItemClicked(InteractionItem interactionItem)
        {
            interactionItem.Action?.Invoke();
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// True when every node is read-only and its own subtree is also completely empty; an empty
        /// sequence counts as empty, so read-only leaves qualify.
        /// </summary>
        private bool IsCompletelyEmpty(IEnumerable<TreeViewNode<Match>> nodes)
        {
            return nodes.All(node => node.IsReadOnly && IsCompletelyEmpty(SafeGetChildrenEvenWhenCollapsed(node)));
        }

        /// <summary>
        /// Walks up from the node to the first ancestor, or the node itself, that carries a match,
        /// so folder nodes resolve to the match that owns them; null when none does.
        /// </summary>
        private Match GetMatch(TreeViewNode<Match> node)
        {
            while (node != null)
            {
                var match = node.Object;
                if (match != null)
                {
                    return node.Object;
                }
                node = node.Parent;
            }

            return null;
        }

        /// <summary>
        /// Get the <see cref="Match"/> children that should be visible on the reference tree
        /// </summary>
        private IEnumerable<Match> GetMatchVisibleChildren(Match parentMatch)
        {
            // Custom view children of both sides are merged with the match's own children and
            // duplicates removed before IsShown filters them.
            return parentMatch.Children.Concat(GetMatchCustomViewChildren(parentMatch)).Distinct().Where(match => IsShown(match, referencesManager.ApplicationInformation));
        }

        /// <summary>
        /// Get the all custom view children from a reference match
        /// </summary>
        /// <returns>list of child elements</returns>
        private IEnumerable<Match> GetMatchCustomViewChildren(Match parentMatch)
        {
            if (parentMatch.LocalObject != null)
            {
                foreach (var child in parentMatch.LocalObject.CustomViewChildren(false, null, MergeContext.LocalPresenter))
                {
                    yield return child.Match;
                }
            }
            if (parentMatch.ForeignObject != null)
            {
                foreach (var child in parentMatch.ForeignObject.CustomViewChildren(false, null, MergeContext.LocalPresenter))
                {
                    yield return child.Match;
                }
            }
        }

        /// <summary>
        /// The user setting to show everything bypasses all rules below. Extension content that is
        /// new under a parent without load errors is hidden. Top-level elements show unless hidden,
        /// with one exception: an entity with the test case key under the parent with the fixed key
        /// constant, while that parent's protected setting is off. New non-unit matches with the
        /// new-reuse merge action are hidden, and anything else shows only if it is a user-visible
        /// reference element or a Reference.
        /// </summary>
        private bool IsShown(Match match, IApplicationInformationService copy)
        {
            if (UserSettings.Settings.Instance.ShowEverythingInESpaceTree)
            {
                return true;
            }

            var matchObject = ReferenceUtils.GetVisibleObject(match);
            if (matchObject is ReferenceExtensionContent)
            {
                if (match.MatchType == MatchType.NEW && ReferenceUtils.IsReferenceWithLoadErrors(match.Parent) == false)
                {
                    return false;
                }

                // Otherwise extension content is shown only when no other sibling that is not new
                // and is not extension content is itself shown. Extension content siblings are
                // skipped so the recursion never returns to this rule.
                return !match.Parent.Children.Any(child => child.Equals(match) == false && child.MatchType != MatchType.NEW && !(ReferenceUtils.GetVisibleObject(child) is ReferenceExtensionContent) && IsShown(child, copy));
            }

            var visibleTopLevel = matchObject as ITopLevelReferenceElement;

            if (visibleTopLevel != null)
            {
                if (visibleTopLevel.Hidden)
                {
                    return false;
                }

                var visibleReference = matchObject as ReferenceEntity;
                if (visibleReference != null && visibleReference.Parent.ReferenceKey == BridaNia.RuntimeCommon.Constants.ServiceCenterESpaceKey && !UserSettings.Settings.Instance.AllowProtectedESpacesAndExtensions(visibleReference.Parent.ReferenceKey) && visibleReference.OriginalKey == FixedKeys.TestCase)
                {
                    return false;
                }

                return true;
            }
            else if (!match.IsReferenceUnit(copy) &&
                match.MatchType == MatchType.NEW && match.MergeAction == MergeAction.NEW_REUSE)
            {
                return false;
            }

            return matchObject is IUserVisibleReferenceElement || matchObject is Reference;
        }

        private bool IsClientDependent(AbstractObject obj)
        {
            bool predicate(AbstractEntity entity)
            {
                return !entity.IsClientEntity;
            }

            return IsClientOrServerDependent(obj, predicate);
        }

        /// <summary>
        /// A null object never counts; otherwise the object counts when any user-visible entity
        /// among all its children passes the condition, and a null condition accepts every
        /// user-visible entity.
        /// </summary>
        private bool IsClientOrServerDependent(AbstractObject obj, Func<AbstractEntity, bool> entityCondition)
        {
            if (obj != null)
            {
                return obj.GetAllChildrenOfType<AbstractEntity>().Any(entity => entity.IsUserVisible && (entityCondition == null || entityCondition(entity)));
            }

            return false;
        }

        private bool IsServerDependent(AbstractObject obj)
        {
            return IsClientOrServerDependent(obj, entity => entity.IsClientEntity);
        }

        private bool IsDependentFromClientOrServer(AbstractObject obj)
        {
            return IsClientOrServerDependent(obj, null);
        }

        /// <summary>
        /// Unchecked or missing nodes get no remove button; mixed nodes continue. Deleted and
        /// unused decorations always offer it, and other object nodes offer it only when the match
        /// is not allowed.
        /// </summary>
        private bool ShowRemoveButton(TreeViewNode<Match> node)
        {
            if (node == null || IsChecked(node) == false)
            {
                return false;
            }

            if (node.Decoration == Decoration.Deleted || node.Decoration == Decoration.Unused)
            {
                return true;
            }

            if (node.Object != null)
            {
                return !ReferenceUtils.IsAllowed(node.Object, referencesManager.ApplicationInformation);
            }

            return false;
        }

        /// <summary>
        /// The refresh button needs a node that is not unchecked and carries a decoration other
        /// than none, unavailable reference or incompatible reference.
        /// </summary>
        private bool ShowRefreshButton(TreeViewNode<Match> node)
        {
            if (node == null || IsChecked(node) == false ||
                node.Decoration == Decoration.None || node.Decoration == Decoration.UnavailableReference)
            {
                return false;
            }

            return node.Decoration != Decoration.IncompatibleReference;
        }

        /// <summary>
        /// Logs the operation and may record load-error telemetry, then refreshes the node's
        /// editable-decorated children depth first before the node itself; only object nodes reach
        /// the manager. The node's match becomes the selection afterwards.
        /// </summary>
        private void RefreshElementFromReferenceTree(TreeViewNode<Match> node)
        {
            IGeneralLogger log = TopLevelPresenter.GetGeneralLogger();
            string operationName = "RefreshReferenceFromReferenceTree";
            string propNames = node.DisplayName;
            Dictionary<string, object> propValues = null;
            log.LogOperation(operationName, propNames, propValues);

            TrackLoadErrorTelemetry(node);

            if (node.HasChildren)
                SafeGetChildrenEvenWhenCollapsed(node).Where(HasEditableDecoration).Apply(RefreshElementFromReferenceTree);

            if (!node.IsFolder)
                referencesManager.Refresh(node.Object);
            Selection = ((ICommandTarget)node.Object).ToEnumerable();
        }

        /// <summary>
        /// Updated nodes are always refreshed and undecorated or unavailable nodes never are; any
        /// other decoration is refreshed only when the node is not read-only.
        /// </summary>
        private static bool HasEditableDecoration(TreeViewNode<Match> node)
        {
            if (node.Decoration == Decoration.Updated)
            {
                return true;
            }

            if (node.Decoration == Decoration.None || node.Decoration == Decoration.UnavailableReference)
            {
                return false;
            }

            return !node.IsReadOnly;
        }

        /// <summary>
        /// Sends telemetry only for matches with no local side whose foreign side is a structure
        /// attribute of a type that is not basic or an entity reference. A failure while gathering
        /// details is caught and its stack trace recorded, and the event is still sent in finally
        /// with whatever had been written before the failure.
        /// </summary>
        private void TrackLoadErrorTelemetry(TreeViewNode<Match> node)
        {
            if (node.Object?.LocalObject != null)
            {
                return;
            }

            var structAttrIncompatibility = node.Object?.ForeignObject as ReferenceStructureAttribute;
            if (structAttrIncompatibility == null || structAttrIncompatibility.Type == null ||
                ReferenceCompatibility.IsBasicOrEntityReference(structAttrIncompatibility.Type))
            {
                return;
            }

            string stackTrace = "";
            string inputStructureType = "";
            var listOfInputStructures = new List<string>();

            try
            {
                GetInformationAboutInputStructure(structAttrIncompatibility, out inputStructureType, out listOfInputStructures);
            }
            catch (Exception e)
            {
                stackTrace = e.GetStackTrace();
            }
            finally
            {
                ITelemetryParameters extraData = new TelemetryParameters
                {
                    { "Input Structure", inputStructureType },
                    { "List", listOfInputStructures.Distinct() },
                    { StringResources.LookupString(40690), stackTrace },
                };
                SSTelemetry.Statistics.Generic(TelemetryActions.ESpacesRefresh, extraData);
            }
        }

        /// <summary>
        /// The input type starts as the kind of the attribute's type. An anonymous structure lists
        /// the kind name of each typed attribute, and a list type lists its anonymous element's
        /// attribute kinds or its single element kind. Any other type replaces the input type with
        /// its kind display name and leaves the list empty; for example, a list of a plain record
        /// yields one entry, the record's kind name.
        /// </summary>
        private void GetInformationAboutInputStructure(ReferenceStructureAttribute structAttr, out string inputType, out List<string> listStructures)
        {
            AbstractSerializableType structType = structAttr.Type;

            inputType = structType.AbstractObjectKind.ToString();
            listStructures = new List<string>();
            if (structType is AnonymousStructure isAnonymousStruct)
            {
                foreach (var attr in isAnonymousStruct.Attributes)
                {
                    if (attr.Type != null)
                    {
                        listStructures.Add((attr.Type.AsAbstractObject().KindDisplayName()));
                    }
                }
            }
            else if (structType is ListType isAListType)
            {
                if (isAListType.ElementType is AnonymousStructure)
                {
                    foreach (var attr in isAListType.GetElementAttributes())
                    {
                        if (attr.AttributeType != null)
                        {
                            listStructures.Add((attr.AttributeType.AsAbstractObject().KindDisplayName()));
                        }
                    }
                }
                else
                {
                    listStructures.Add(isAListType.ElementType.AsAbstractObject().KindDisplayName());
                }
            }
            else
            {
                inputType = structType.AsAbstractObject().KindDisplayName();
            }
        }
        #endregion
        #region Auxiliary Methods
        /// <summary>
        /// Expands one level only: an object node yields itself, a folder without children yields
        /// nothing, and a folder with children yields its direct children, folders among them
        /// included.
        /// </summary>
        private IEnumerable<TreeViewNode<Match>> VisibleChildrenDFS(TreeViewNode<Match> parentNode)
        {
            if (!parentNode.IsFolder)
                return parentNode.ToEnumerable();

            if (!parentNode.HasChildren)
                return Enumerable.Empty<TreeViewNode<Match>>();

            return SafeGetChildrenEvenWhenCollapsed(parentNode);
        }
        #endregion

        /// <summary>
        /// The synthetic folders of the dependencies tree: elements no module uses, split into the
        /// screens and the server actions they hold.
        /// </summary>
        private static class ESpaceTreeFolderWebScreenDev
        {
            // chosen: the tree holds no value for this
            public const string NotUsed = "Not Used";
            public const string Screens = "Screens";
        }

        private static class ESpaceTreeFolderServerDev
        {
            // chosen: the tree holds no value for this
            public const string Actions = "Actions";
        }

        /// <summary>
        /// The icons of those folders: the icons of the kinds they hold.
        /// </summary>
        private static class Icons
        {
            /// <summary>
            /// Each icon is read from the kind's shared instance on every access.
            /// </summary>
            public static Icon WebScreenIcon => ServiceStudio.Model.NRNodes.WebScreen.Kind.Instance.Icon;
            public static Icon ServerActionIcon => ServiceStudio.Model.Flows.UserAction.Kind.Instance.Icon;
        }
    }
}
