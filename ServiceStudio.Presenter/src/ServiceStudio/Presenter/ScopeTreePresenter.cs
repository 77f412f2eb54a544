/*
 * Presents a scope of variables, properties and functions as a filterable tree, for use in
 * expression editing and in picking assignment targets. The base tree editor asks this class for
 * roots, parents, folders, children, icons and visibility, so most members are callbacks that
 * shape the same ScopeEntry graph into nodes. Entries are grouped under synthetic folders made by
 * GetFolder and GetFolderChildren, and GetChildren and ExpandedChildren decide which entries fall
 * under each folder or entry. In variable mode with an Assign, nodes for variables already
 * targeted by its assignments are decorated, using a set rebuilt whenever the Assign's view
 * generation changes. The showingPopup flag is shared by refresh and IgnoreRefreshIn, so refreshes
 * requested while either one runs are skipped.
 */
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.ScriptFlows;
using ServiceStudio.Scope;
using ServiceStudio.View;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using System;
using System.Collections.Generic;
using System.Linq;
using ExecuteScriptKind = ServiceStudio.Model.ScriptNodes.ExecuteScriptAction.Kind;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Tree presenter over ScopeEntry objects, rooted at the single ScopeEntryRoot passed to the
    /// constructor; GetRoot returns that root for every entry.
    /// </summary>
    public class ScopeTreePresenter : AbstractTreeEditorPresenter<ScopeEntry>, IScopeTreePresenter
    {
        /// <summary>
        /// Raised when the user confirms the current selection with Enter, Return or the primary
        /// action key; InnerOnKeyPressed consumes those keys only while a handler is attached.
        /// </summary>
        public event Action SelectionConfirmed;

        private const string VARIABLES = "Variables";
        private const string SCOPE = "Scope";

        /// <summary>
        /// When true the tree lists assignable variables: read-only entries are hidden unless they
        /// contain writable ones, and the root gets a different display name.
        /// </summary>
        private readonly bool variableMode;
        /// <summary>
        /// Assign statement whose targets are decorated in variable mode; may be null, in which
        /// case IsInVariableMode is false and no decoration happens.
        /// </summary>
        private readonly Assign assign;
        private readonly ScopeEntryRoot scope;
        private readonly InteractionType contextMenuInteractionType;
        /// <summary>
        /// Scope entries resolved from the Variable side of each assignment in assign; rebuilt by
        /// EnsureExpressionEntriesAreProcessed and read by DecorateToSupportAssign.
        /// </summary>
        private readonly HashSet<ScopeEntry> variablesInAssignment = new HashSet<ScopeEntry>();
        /// <summary>
        /// Reentrancy guard: true while a base refresh or an IgnoreRefreshIn action runs, so that
        /// nested refresh requests return early.
        /// </summary>
        private bool showingPopup;
        /// <summary>
        /// Assign.ViewGeneration last used to build variablesInAssignment; the starting value -1
        /// makes the first call rebuild the set unless the generation is also -1.
        /// </summary>
        private long variableModeViewGeneration = -1;
        /// <summary>
        /// Cached result of IsInVariableMode; null means not yet computed, and InnerRefreshView
        /// resets it to null so the assignments are checked again.
        /// </summary>
        private bool? varableModeApplyBecauseAssign;

        public ScopeTreePresenter(string id, IPresenter parentPresenter, MergeContext mergeContext, ITreeView view, ScopeEntryRoot scope, InteractionType contextMenuInteractionType, Assign assign, bool variableMode, string filterPlaceholder, bool rootsAlwaysVisible = true, string? elementsName = null, bool searchAutoFocus = true)
            : base(id, parentPresenter, mergeContext, view, TreeType.Root, false, false, rootsAlwaysVisible, filterPlaceholder, searchAutoFocus, StringResources.LookupString(36281), string.Empty, elementsName, null, 0d)
        {
            this.scope = scope;
            this.variableMode = variableMode;
            this.contextMenuInteractionType = contextMenuInteractionType;
            this.assign = assign;

            // ConfigureFirstUserExpansion reads RootNodes.First(), so it only runs when AddRoots
            // reports that roots were added.
            if (AddRoots(scope.ToEnumerable()))
            {
                ConfigureFirstUserExpansion();
            }
        }

        /// <summary>
        /// Display-name paths passed to ExpandProperty; each element names one level of child to
        /// expand below the node that was first expanded.
        /// </summary>
        private static readonly string[] PathToFunctions = { StringResources.LookupString(36052), StringResources.LookupString(36079) };
        private static readonly string[] PathToUserProperties = { StringResources.LookupString(36071) };

        protected override bool AllowDrag => true;
        protected override bool AllowDrop => false;
        public override InteractionType ContextMenuInteractionType => contextMenuInteractionType;

        /// <summary>
        /// Orders entries by an InteractionItemOrder key and then by the entries' own ordering.
        /// Entries that are not RuntimeProperty all share the default key, two specific property
        /// names get (1,0) and (1,1), and every other runtime property is ranked by
        /// RuntimePropertiesOrder using its display name, qualified by the owner's TagName when the
        /// parent has an owner object.
        /// </summary>
        public static IEnumerable<ScopeEntry> SortScopeChildren(IEnumerable<ScopeEntry> children)
        {
            return children
                .OrderBy(fny =>
                    (fny is not RuntimeProperty) ? default(InteractionItemOrder) :
                    (fny.Name == StringResources.LookupString(36027)) ? new InteractionItemOrder(1, 0) :
                    (fny.Name == StringResources.LookupString(36021)) ? new InteractionItemOrder(1, 1) :
                    (fny.Parent.OwnerObject == null) ? RuntimePropertiesOrder.GetOrder(fny.DisplayName) :
                    RuntimePropertiesOrder.GetOrder(fny.Parent.OwnerObject.TagName, fny.DisplayName) 
                 )
                .ThenBy(fny => fny);
        }

        /// <summary>
        /// The distinct help ids of the selected scope entries go through FirstIfSingleOrDefault;
        /// when that yields 0, the base presenter's help id is used instead.
        /// </summary>
        public override int HelpId => Selection.OfType<ScopeEntry>()
                                               .Select(x => x.HelpId)
                                               .Distinct()
                                               .FirstIfSingleOrDefault() switch
                                               {
                                                   0 => base.HelpId,
                                                   var helpId => helpId
                                               };

        private bool IsInVariableMode
        {
            get
            {
                // Computed once per refresh: variable mode applies only when an Assign exists and
                // each assignment's Variable and Value are null or ParsedExpression, so
                // FindInnerNode can walk them as parsed elements.
                if (!varableModeApplyBecauseAssign.HasValue)
                {
                    varableModeApplyBecauseAssign = variableMode
                        && assign != null
                        && assign.Assignments.All(x => (x.Variable == null || x.Variable is ParsedExpression) && (x.Value == null || x.Value is ParsedExpression));
                }
                return varableModeApplyBecauseAssign.Value;
            }
        }

        /// <summary>
        /// Returning false for every model object means changes to arbitrary model objects never
        /// mark a node of this tree as shown.
        /// </summary>
        public override bool IsShown(AbstractObject obj)
        {
            return false;
        }

        /// <summary>
        /// Runs an action with showingPopup set, so any InnerRefreshView triggered during it
        /// returns without refreshing; the finally block clears the flag even if the action throws.
        /// Calls must not be nested, which the debug assertion checks.
        /// </summary>
        public void IgnoreRefreshIn(Action action)
        {
            DebugExtensions.MustBeFalse(showingPopup);
            showingPopup = true;
            try { action(); }
            finally { showingPopup = false; }
        }

        /// <summary>
        /// Resolves a parsed expression to the deepest scope entry it names by walking it from the
        /// first root node, e.g. a.b[x].c ends at the entry for c if each step resolves. Returns
        /// null for unparsed expressions or an empty tree.
        /// </summary>
        public ScopeEntry? TryGetExpressionLongestScopeEntry(AbstractExpression expr)
        {
            if (expr is not ParsedExpression ||
                RootNodes.IsEmpty()) return null;

            return FindInnerNode(expr.RootExpressionElement, RootNodes.First());
        }

        protected override void InnerRefreshView()
        {
            // In variable mode only forced refreshes proceed; ordinary refresh requests leave the
            // tree and the cached variable-mode flag as they are.
            if (variableMode)
            {
                if (!ForceRefresh)
                {
                    return;
                }
            }

            varableModeApplyBecauseAssign = null;

            if (showingPopup)
            {
                return;
            }

            // Setting the flag around the base refresh makes refreshes requested by callbacks
            // inside it return early instead of recursing.
            showingPopup = true;
            try { base.InnerRefreshView(); }
            finally { showingPopup = false; }
        }

        internal override bool InnerOnKeyPressed(ShortcutKey key, bool checkParent)
        {
            // The null check keeps these keys flowing to the base handler when nobody listens for
            // confirmation.
            if (SelectionConfirmed != null && key.IsOneOf(ShortcutKey.Enter, ShortcutKey.Return, ShortcutKeysMappings.Current.PrimaryActionShortcutKey))
            {
                SelectionConfirmed?.Invoke();
                return true;
            }

            return base.InnerOnKeyPressed(key, checkParent);
        }

        protected override bool IsVisibleAdditionalCondition(TreeViewNode<ScopeEntry> node)
        {
            // Folders and aggregator entries act as groupings, so they are hidden when they have
            // nothing under them; ordinary entries are always visible by this condition.
            if (node.IsFolder || node.Object?.IsAggregatorScopeEntry == true)
            {
                return node.HasChildren;
            }
            return true;
        }

        protected override void Decorate(TreeViewNode<ScopeEntry> node)
        {
            if (IsInVariableMode)
            {
                DecorateToSupportAssign(node);
            }
        }

        protected override string? GetNodeTypeDescription(TreeViewNode<ScopeEntry> node)
        {
            return node.Kind;
        }

        protected override void OnNodeDoubleClicked(object? sender, ObjectHandledEventArgs<TreeViewNode<ScopeEntry>> e)
        {
            var node = e.Object;
            // Double-clicking an aggregator entry toggles its expansion and marks the event
            // handled, and does nothing when it has no children; folders and ordinary entries use
            // the base behavior.
            if (!node.IsFolder && node.Object.IsAggregatorScopeEntry)
            {
                if (node.HasChildren)
                {
                    node.IsExpanded = !node.IsExpanded;
                    e.Handled = true;
                }
            }
            else
            {
                base.OnNodeDoubleClicked(sender, e);
            }
        }

        protected override ScopeEntry? GetRoot(ScopeEntry obj)
        {
            return scope;
        }

        protected override bool HasChildren(TreeViewNode<ScopeEntry> parentNode)
        {
            // One folder, identified by its localized name, and the scope root always report
            // children, so they stay expandable even before their children are computed.
            if (parentNode.IsFolder)
            {
                if (parentNode.Folder.Name == StringResources.LookupString(36278))
                    return true;
            }
            else if (parentNode.Object is ScopeEntryRoot)
                return true;

            return base.HasChildren(parentNode);
        }

        protected override IEnumerable<ScopeEntry> GetChildren(TreeViewNode<ScopeEntry> parentNode, bool sort)
        {
            // Entry nodes get their children from ExpandedChildren; the rest of the method handles
            // folder nodes, whose entries are picked from the folder's parent entry.
            if (!parentNode.IsFolder)
            {
                return ExpandedChildren(parentNode.Object, sort);
            }

            var parent = parentNode.Folder.Parent;
            var owner = ((ScopeTreeFolder)parentNode.Folder).Owner;
            IEnumerable<ScopeEntry> children;
            if (owner != null)
            {
                // Only owners behaving as IRecordCompositeWidget are treated as composite widgets;
                // other widget owners take the else branch below.
                var ownerWidget = owner.BehavesAs<IRecordCompositeWidget>() ? (AbstractWidget)owner : null;
                if (ownerWidget != null)
                {
                    // Widget entries are taken from the grandparent's children because the folder
                    // sits under the composite widget's own entry; those whose first parent
                    // composite widget is the owner are kept.
                    children = parent.Parent.Children
                                .Where(x => IsShownInTree(x, null))
                                .Select(x => new
                                {
                                    Child = x,
                                    Owner = x.OwnerObject as AbstractWidget
                                })
                                .Where(x => x.Owner != null && x.Owner.GetFirstParentCompositeWidget() == ownerWidget)
                                .Select(x => x.Child);
                }
                else
                {
                    // Entity and role folders sit under an aggregator entry while the actions live
                    // beside that aggregator, so their children come from one level higher; the
                    // filter keeps entries whose owner object's parent is the folder owner.
                    children = (owner is AbstractEntity or AbstractRole ? parent.Parent : parent).Children
                                .Where(x => IsShownInTree(x, null) && x.OwnerObject != null && x.OwnerObject.GetParent() == owner);
                }

                var ownerFolder = owner as AbstractModelFolder;
                // Under a model folder, entries assigned to that folder are added; for any other
                // owner, entries that belong to some model folder are dropped so they only appear
                // under their folder.
                if (ownerFolder != null)
                {
                    children = children.Concat(parent.Children.Where(x => x.OwnerObject is IObjectWithModelFolder objectWithModelFolder && objectWithModelFolder.Folder == ownerFolder));
                }
                else
                {
                    children = children.Where(x => x.OwnerObject is not IObjectWithModelFolder objectWithModelFolder || objectWithModelFolder.Folder == null);
                }
            }
            else
            {
                // Folders without an owner keep entries whose root folder name matches this
                // folder, then drop entries whose custom view parent differs from their parent,
                // reference, web reference, role and entity actions, and widgets nested in a
                // composite widget, since GetFolder places those in other folders.
                children = parent.Children
                            .Where(x => IsShownInTree(x, null) && IsParentForParent(parentNode, x))
                            .Select(x => new
                            {
                                Child = x,
                                CustomParent = x as IScopeEntryWithCustomParent
                            })
                            .Where(x => x.CustomParent == null || x.CustomParent.ViewParent == x.Child.Parent)
                            .Select(x => new
                            {
                                x.Child,
                                Owner = x.Child.OwnerObject
                            })
                            .Where(x => !(x.Owner is AbstractReferenceAction || x.Owner is WebReferenceMethod || x.Owner is AbstractRoleAction || x.Owner is AbstractEntityAction))
                            .Select(x => new
                            {
                                x.Child,
                                Widget = x.Owner as AbstractWidget
                            })
                            .Where(x => x.Widget == null || x.Widget.GetFirstParentCompositeWidget() == null)
                            .Select(x => x.Child);
            }

            if (sort)
                children = children.OrderBy(x => x);

            // Hidden entries are removed last, after any sorting, so both sorted and unsorted
            // results exclude them.
            return children.Where(child => !child.IsHidden);
        }

        protected override ScopeEntry? GetParent(ScopeEntry obj)
        {
            // The view parent chosen by the entry overrides every other rule, keeping GetParent
            // consistent with ExpandedChildren, which lists ViewChildren for such entries.
            if (obj is IScopeEntryWithCustomParent entryWithCustomParent)
            {
                return entryWithCustomParent.ViewParent;
            }

            if (obj.OwnerObject is AbstractWidget widget)
            {
                var compositeParent = widget.GetFirstParentCompositeWidget();
                // First throws when no sibling entry belongs to the composite widget, so a widget
                // inside a composite expects that composite's entry among its siblings.
                if (compositeParent != null)
                    return obj.Parent.Children.First(x => x.OwnerObject == compositeParent);
            }

            // Return the main entity/role as the parent
            if (obj.OwnerObject is AbstractEntityAction)
            {
                var parentEntity = (AbstractEntity)obj.OwnerObject.GetParent();
                // Meta entities and ordinary entities use separate aggregators; First throws if
                // the root lacks the matching aggregator. When the parent entity has no entry in
                // it, the aggregator itself becomes the parent.
                AggregatorScopeEntry entitiesAggregator = parentEntity is MetaEntity ?
                            scope.Children.OfType<MetaEntitiesAggregatorScopeEntry>().First() :
                            scope.Children.OfType<EntitiesAggregatorScopeEntry>().First();
                return entitiesAggregator.Children.FirstOrDefault(entity => (entity.OwnerObject == parentEntity)) ?? entitiesAggregator;
            }

            if (obj.OwnerObject is AbstractRoleAction)
            {
                // Role actions are reparented to their role's entry inside the roles aggregator,
                // or to the aggregator itself when that role has no entry; First throws if the
                // root has no roles aggregator.
                var rolesAggregator = scope.Children.OfType<RolesAggregatorScopeEntry>().First();
                var role = (AbstractRole)obj.OwnerObject.GetParent();
                return rolesAggregator.Children.FirstOrDefault(x => x.OwnerObject == role) ?? rolesAggregator;
            }

            return obj.Parent;
        }

        protected override string GetPropertiesToDump(ScopeEntry obj)
        {
            return obj.Type?.DisplayName;
        }

        protected override string? GetToolTip(TreeViewNode<ScopeEntry> node)
        {
            return !node.IsFolder ? PresenterExtensions.GetToolTip(node.Object, this) : null;
        }

        protected override long GetGeneration(ScopeEntry obj)
        {
            return obj.Generation;
        }

        protected override long GetChildCollectionsGeneration(ScopeEntry obj)
        {
            return obj.ChildrenGeneration;
        }

        /// <summary>
        /// Walks propertyNamePath from baseNode, at each level expanding the first child whose
        /// display name matches. Returns false at the first missing or childless step, leaving
        /// earlier steps expanded, and does nothing while the selection is changing. Callers must
        /// pass an already expanded node.
        /// </summary>
        protected virtual bool ExpandProperty(TreeViewNode<ScopeEntry> baseNode, string[] propertyNamePath)
        {
            DebugExtensions.MustBeTrue(baseNode.IsExpanded);
            if (IsChangingSelection)
                return false;

            var node = baseNode;
            for (int i = 0; i < propertyNamePath.Length; i++)
            {
                var child = node.Children.FirstOrDefault(p => p.Object.DisplayName == propertyNamePath[i]);

                if (child == null || !child.HasChildren)
                    return false;

                ExpandNode(child, false);
                node = child;
            }

            return true;
        }

        /// <summary>
        /// Registers handlers on nodes that will expand deeper paths the first time the user opens
        /// them; nothing expands now. Entries under two named folders use ExpandUserFunctions,
        /// entries with an owner under a third use ExpandWidgetFunctions.
        /// </summary>
        protected void ConfigureFirstUserExpansion()
        {
            var filteredNodes = RootNodes.First().Children.Where(child => child.IsFolder && child.HasChildren);

            // Expand some functions by default
            filteredNodes
                .Where(child => child.Folder.Name == StringResources.LookupString(36088) || child.Folder.Name == StringResources.LookupString(36081))
                .SelectMany(x => SafeGetChildrenEvenWhenCollapsed(x))
                .Apply(ExpandUserFunctions);

            filteredNodes
                .Where(child => child.Folder.Name == StringResources.LookupString(36621))
                .SelectMany(x => SafeGetChildrenEvenWhenCollapsed(x))
                .Where(child => child.Object.OwnerObject != null)
                .Apply(ExpandWidgetFunctions);
        }

        protected override bool ShouldAutoExpand(TreeViewNode<ScopeEntry> node)
        {
            // The root node always auto-expands; below it only folders relevant to the scope owner
            // and the property being edited do, and entry nodes never do.
            var parent = node.Parent;
            if (parent != null)
            {
                if (node.IsFolder)
                {
                    var rootOwner = (ParentPresenter as IExpressionEditorPresenter)?.PropertyInEdition;
                    return ScopeUtils.IsRelevantFolderForScope(scope.OwnerObject, rootOwner, node.Folder.Name);
                }
                return false;
            }

            return true;
        }

        protected override bool RootNodeIsValid(TreeViewNode<ScopeEntry> rootNode) => true;

        protected override string GetDisplayName(ScopeEntry obj)
        {
            // The root's caption depends only on the mode, not on the scope entry's own name.
            if (IsRoot(obj))
            {
                return variableMode ? StringResources.LookupString(36317) : StringResources.LookupString(36315);
            }
            return obj.DisplayName;
        }

        protected sealed override Icon GetIcon(ScopeEntry obj)
        {
            // Aggregator entries without their own icon fall back to a folder-style icon from
            // resources; any other entry, or an aggregator with an icon, shows its own icon.
            if (!(obj.IsAggregatorScopeEntry && obj.Icon.IsEmpty()))
            {
                return obj.Icon;
            }
            return StringResources.LookupString(36331).ToIcon();
        }

        protected sealed override Icon GetExpandedIcon(ScopeEntry obj)
        {
            if (!(obj.IsAggregatorScopeEntry && obj.Icon.IsEmpty()))
            {
                return obj.Icon;
            }
            return StringResources.LookupString(35846).ToIcon();
        }

        protected override Icon GetIcon(TreeFolder<ScopeEntry> obj)
        {
            var scopeEntryTreeFolder = (ScopeTreeFolder)obj;

            // A folder's own non-empty icon wins, then its owner's icon unless the owner is null
            // or a record composite widget, and otherwise the base folder icon.
            return scopeEntryTreeFolder.Icon switch
            {
                { } icon when !icon.IsEmpty() => scopeEntryTreeFolder.Icon,
                _ when !UsesDefaultFolderIcon(scopeEntryTreeFolder) => scopeEntryTreeFolder.Owner.Icon,
                _ => base.GetIcon(obj),
            };
        }

        protected override Icon GetExpandedIcon(TreeFolder<ScopeEntry> obj)
        {
            var scopeEntryTreeFolder = (ScopeTreeFolder)obj;

            return scopeEntryTreeFolder.Icon switch
            {
                { } icon when !icon.IsEmpty() => scopeEntryTreeFolder.Icon,
                _ when !UsesDefaultFolderIcon(scopeEntryTreeFolder) => scopeEntryTreeFolder.Owner.Icon,
                _ => base.GetExpandedIcon(obj),
            };
        }

        /// <summary>
        /// Aggregator entries are reported as fake folders, consistent with their folder-like
        /// icons, visibility and double-click handling.
        /// </summary>
        protected override bool IsFakeFolder(TreeViewNode<ScopeEntry> node)
        {
            return node.Object is AggregatorScopeEntry;
        }

        /// <summary>
        /// Chooses the folder an entry is shown under: the model folder of its owner, a folder
        /// named after the parent object for reference, web reference, entity and role actions, a
        /// folder for widgets inside a composite, or a named context folder. Returns null when none
        /// applies.
        /// </summary>
        protected override TreeFolder<ScopeEntry>? GetFolder(ScopeEntry obj)
        {
            switch (obj.OwnerObject)
            {
                case IObjectWithModelFolder objectWithFolder when objectWithFolder.Folder != null:
                    return CreateFolder(objectWithFolder.Folder.Name, objectWithFolder.Folder, GetParent(obj));
                case WebReferenceMethod:
                case AbstractReferenceAction:
                case AbstractEntityAction:
                case AbstractRoleAction:
                    var parent = obj.OwnerObject.GetParent();
                    return CreateFolder(parent.DisplayName, parent, GetParent(obj));
                case AbstractWidget widget:
                    if (widget.GetFirstParentCompositeWidget() is { } owner)
                    {
                        return CreateFolder(StringResources.LookupString(35891), owner, GetParent(obj));
                    }
                    break;
            }

            var folderName = obj.GetScopeTreeFolderForContext();
            if (!folderName.IsEmpty())
                return CreateFolder(folderName, null, GetParent(obj));

            return null;
        }

        protected override IEnumerable<TreeFolder<ScopeEntry>> GetFolderChildren(TreeViewNode<ScopeEntry> parentNode, bool sort)
        {
            // Scopes owned by a lambda expression get an extra root folder; see the root branch
            // below.
            var isLambdaExpression = this.scope.OwnerObject.IsLambdaExpression();

            if (parentNode.IsFolder)
            {
                var parent = parentNode.Folder.Parent;

                // Subfolders of folder nodes are chosen by folder name: one fixed subfolder, one
                // folder per distinct ScopeTreeFolder of builtin functions, one folder per
                // referenced parent object, or model folders of a Reference owner.
                if (parentNode.Folder.Name == StringResources.LookupString(35915))
                {
                    return CreateFolder(StringResources.LookupString(35911), null, parent).ToEnumerable();
                }
                else if (parentNode.Folder.Name == StringResources.LookupString(35935))
                {
                    // A set is used so each folder name appears once even when many builtin
                    // functions share it; every builtin function is expected to have a non-empty
                    // folder name.
                    var treeFolders = new HashSet<string>();
                    foreach (var child in parent.Children.OfType<BuiltinFunction>())
                    {
                        treeFolders.Add(child.ScopeTreeFolder.AndCheckNotEmpty());
                    }

                    var folders = treeFolders.Select(folderName => CreateFolder(folderName, null, parent));
                    return folders;
                }
                else if (parentNode.Folder.Name == StringResources.LookupString(35948))
                {
                    // Collects distinct grouping objects: a web reference method's parent, a
                    // standalone action flow's model folder when it has one, or a reference
                    // action's parent. Each becomes a folder whose name is the object's display
                    // name.
                    var entities = new HashSet<AbstractObject>();

                    foreach (var child in parent.Children)
                    {
                        if (child.OwnerObject is WebReferenceMethod method)
                        {
                            entities.Add(method.Parent);
                        }
                        else if (child.OwnerObject is AbstractStandaloneActionFlow server)
                        {
                            if (server is IObjectWithModelFolder serverModelFolder &&
                                serverModelFolder.Folder != null)
                            {
                                entities.Add(serverModelFolder.Folder);
                            }
                        }
                        else if (child.OwnerObject is AbstractReferenceAction action)
                        {
                            entities.Add(action.GetParent());
                        }
                    }

                    return sort ?
                        entities.OrderBy(x => x).Select(x => CreateFolder(x.DisplayName, x, parent))
                        : entities.Select(x => CreateFolder(x.DisplayName, x, parent));
                }
                else
                {
                    var owner = ((ScopeTreeFolder)parentNode.Folder).Owner;

                    if (owner is Reference)
                    {
                        // Only model folders of entries whose owner's parent is this Reference are
                        // gathered; the set removes duplicates.
                        var folders = new HashSet<AbstractModelFolder>();
                        foreach (var child in parent.Children)
                        {
                            if (child.OwnerObject is IObjectWithModelFolder objectWithModelFolder &&
                                child.OwnerObject.GetParent() == owner &&
                                objectWithModelFolder.Folder != null)
                            {
                                folders.Add(objectWithModelFolder.Folder);
                            }
                        }
                        return sort ?
                            folders.OrderBy(x => x).Select(x => CreateFolder(x.DisplayName, x, parent))
                            : folders.Select(x => CreateFolder(x.DisplayName, x, parent));
                    }
                }

                return Enumerable.Empty<TreeFolder<ScopeEntry>>();
            }

            var parentEntry = parentNode.Object;
            if (parentEntry == (ScopeEntry)scope)
            {
                // Root folder names go into a set, so a name added by more than one rule (a lambda
                // scope inside a data set, for example) yields a single folder.
                var treeFolders = new HashSet<string>();
                if (isLambdaExpression)
                    treeFolders.Add(StringResources.LookupString(35965));
                treeFolders.Add(StringResources.LookupString(35978));

                if (scope.OwnerESpace.IsNewRuntime && scope.OwnerObject.IsOrIsInside<ServiceStudio.Model.NRNodes.AbstractContentNode>())
                {
                    treeFolders.Add(StringResources.LookupString(35915));
                }

                if (scope.OwnerObject.IsInside<ServiceStudio.Model.NRNodes.AbstractContentNode>() || scope.OwnerObject.IsInside<ServiceStudio.Model.Nodes.AbstractContentNode>())
                {
                    treeFolders.Add(StringResources.LookupString(35971));
                }
                if (scope.OwnerObject.IsInside<AbstractDataSet>())
                {
                    treeFolders.Add(StringResources.LookupString(35965));
                }

                // A QueryCondition scope gets only the builtin-function folder from this branch,
                // skipping the script, widget and preparation folders added in the else branch.
                if (scope.OwnerObject is QueryCondition) // filtered expression is inside an attribute filter condition
                {
                    treeFolders.Add(StringResources.LookupString(35935));
                }
                else
                {
                    if (!variableMode)
                    {
                        treeFolders.Add(StringResources.LookupString(35935));

                        // Inside a script flow a folder is added only if the execute-script action
                        // is allowed there; outside any script flow a different folder is added
                        // instead.
                        var ss = scope.OwnerObject.FindParentOrSelf<AbstractScriptActionFlow>();
                        if (ss != null)
                        {
                            if (ExecuteScriptKind.Instance.IsAllowedIn(ss))
                            {
                                treeFolders.Add(StringResources.LookupString(35973));
                            }
                        }
                        else
                        {
                            treeFolders.Add(StringResources.LookupString(35948));
                        }
                    }

                    if (scope.OwnerObject.IsInside<IWidgetOwner>() || scope.OwnerObject is ServiceStudio.Model.Nodes.AbstractContentNode)
                    {
                        if (!scope.OwnerESpace.IsNewRuntime)
                            treeFolders.Add(StringResources.LookupString(35911));
                    }

                    if (ScopeUtils.IsPreparationFolderVisible(scope.OwnerObject))
                    {
                        treeFolders.Add(StringResources.LookupString(36015));
                    }
                }

                return treeFolders.Select(folderName => CreateFolder(folderName, null, parentEntry));
            }

            var ownerObject = parentEntry.OwnerObject;
            // Record composite widgets get one fixed subfolder owned by the widget, which
            // GetChildren fills with widgets whose first parent composite is that widget.
            if (ownerObject != null && ownerObject.BehavesAs<IRecordCompositeWidget>())
            {
                return CreateFolder(StringResources.LookupString(35911), ownerObject, parentEntry).ToEnumerable();
            }

            var aggregatorNode = parentEntry as AggregatorScopeEntry;
            if (aggregatorNode == null)
            {
                return Enumerable.Empty<TreeFolder<ScopeEntry>>();
            }

            var aggregatedObjects = new HashSet<AbstractObject>();
            // Entity aggregators get one folder per entity that has actions at the root, skipping
            // static entities; role aggregators get one per role that is a SystemRole. Entries
            // without such actions produce no folder.
            if (aggregatorNode is EntitiesAggregatorScopeEntry or MetaEntitiesAggregatorScopeEntry)
            {
                foreach (var child in scope.Children)
                {
                    if (child.OwnerObject is AbstractEntityAction action && !action.Parent.IsStaticEntity)
                        aggregatedObjects.Add(action.Parent);
                }
            }
            else if (aggregatorNode is RolesAggregatorScopeEntry)
            {
                foreach (var child in scope.Children)
                {
                    if (child.OwnerObject is AbstractRoleAction action && action.GetParent() is SystemRole)
                        aggregatedObjects.Add(action.GetParent());
                }
            }

            return sort ?
                aggregatedObjects.OrderBy(x => x).Select(x => CreateFolder(x.DisplayName, x, aggregatorNode))
                : aggregatedObjects.Select(x => CreateFolder(x.DisplayName, x, aggregatorNode));
        }

        /// <summary>
        /// Folders are placed last except under the roles aggregator.
        /// </summary>
        protected override bool ShowFoldersLast(TreeViewNode<ScopeEntry> parentNode)
        {
            return parentNode.Object is not RolesAggregatorScopeEntry;
        }

        protected override IEnumerable<object> ExtraSort(TreeViewNode<ScopeEntry> parentNode, IEnumerable<object> allChildrenInOrder)
        {
            // Only root-level children are reordered, by ScopeTreeFoldersOrder keyed on a folder's
            // name or an entry's name; deeper levels keep the order they were given.
            if (parentNode.Parent == null)
                return allChildrenInOrder.OrderBy(fny =>
                    ScopeTreeFoldersOrder.GetOrder((fny is TreeFolder<ScopeEntry> folder) ? folder.Name : ((ScopeEntry)fny).Name));
            return allChildrenInOrder;
        }

        protected override bool IsShownInTree(ScopeEntry scopeEntry, string folderName)
        {
            // In variable mode a read-only entry stays only if some descendant is writable, which
            // allows drilling into records to reach writable members.
            if (variableMode)
            {
                if (scopeEntry.IsReadOnly)
                    return HasWritableDescendant(scopeEntry);

                return true;
            }

            // Top-level widgets are shown only when something beneath them has a type; both checks
            // recurse and can visit a whole subtree.
            if (scopeEntry.OwnerObject is ServiceStudio.Model.NRWebWidgets.AbstractTopLevelWidget)
            {
                return HasTypedDescendant(scopeEntry);
            }
            return true;
        }

        private TreeFolder<ScopeEntry> CreateFolder(string name, AbstractObject? owner, ScopeEntry parent)
        {
            return new ScopeTreeFolder(name, owner, parent);
        }

        /// <summary>
        /// Folder name an entry belongs to at the root: the name of an owning model folder, the
        /// name of the model folder its owner sits in, or the context folder name. An empty result
        /// means the entry sits directly under the root.
        /// </summary>
        private string RootTreeFolderName(ScopeEntry fny)
        {
            if (fny.OwnerObject is AbstractModelFolder modelFolder)
                return modelFolder.Name;

            if (fny.OwnerObject is IObjectWithModelFolder objectWithModelFolder && objectWithModelFolder.Folder != null)
                return objectWithModelFolder.Folder.Name;

            return fny.GetScopeTreeFolderForContext();
        }

        private bool IsParentForParent(TreeViewNode<ScopeEntry> parentNode, ScopeEntry fny)
        {
            // An entry belongs to a folder node only when its root folder name equals the folder's
            // name. For folders under another node, builtin functions go only where that node's
            // display name matches one resource string, and other entries only where it does not.
            if (parentNode.Folder is null)
                return false;
            else if (RootTreeFolderName(fny) != parentNode.Folder.Name)
                return false;
            else if (parentNode.Parent is not null)
                return (parentNode.Parent.DisplayName == StringResources.LookupString(36039)) == (fny is BuiltinFunction);

            return true;
        }

        /// <summary>
        /// Owners that are null or record composite widgets do not provide a folder icon, so the
        /// default one is used.
        /// </summary>
        private bool UsesDefaultFolderIcon(ScopeTreeFolder folder)
        {
            return folder.Owner == null || folder.Owner.BehavesAs<IRecordCompositeWidget>();
        }

        private IEnumerable<ScopeEntry> ExpandedChildren(ScopeEntry obj, bool sort)
        {
            // At the root only entries with no root folder are listed directly; the others are
            // reached through the folders from GetFolderChildren.
            if (obj == (ScopeEntry)scope)
            {
                return obj.Children
                    .Where(child => IsShownInTree(child, null) && RootTreeFolderName(child).IsEmpty() && !child.IsHidden);
            }

            IEnumerable<ScopeEntry> children = obj.Children.Where(child => IsShownInTree(child, null));
            if (obj.Parent is AggregatorScopeEntry)
            {
                // An entity or role entry under an aggregator also lists the actions at the scope
                // root whose owner's parent is that entity or role.
                if (obj.OwnerObject is AbstractRole or AbstractEntity)
                {
                    children = children.Concat(scope.Children.Where(child => child.OwnerObject != null && child.OwnerObject.GetParent() == obj.OwnerObject));
                }
            }
            // Entries with a custom parent replace all children gathered above, including actions
            // concatenated for entities and roles, with their filtered ViewChildren.
            if (obj is IScopeEntryWithCustomParent entryWithCustomParent)
            {
                children = entryWithCustomParent.ViewChildren.Where(child => IsShownInTree(child, null));
            }

            if (sort)
            {
                children = SortScopeChildren(children);
            }

            return children.Where(child => !child.IsHidden);
        }

        private bool HasTypedDescendant(ScopeEntry scopeEntry)
        {
            var children = ExpandedChildren(scopeEntry, false);
            if (children.Any(child => child.Type != null))
                return true;

            return children.Any(child => HasTypedDescendant(child));
        }

        private bool HasWritableDescendant(ScopeEntry scopeEntry)
        {
            var children = ExpandedChildren(scopeEntry, false);
            if (children.Any(child => !child.IsReadOnly))
                return true;

            return children.Any(child => HasWritableDescendant(child));
        }

        /// <summary>
        /// Rebuilds variablesInAssignment only when the assign's view generation differs from the
        /// one last processed, so repeated decoration of many nodes reuses the set. Requires assign
        /// to be set.
        /// </summary>
        private void EnsureExpressionEntriesAreProcessed()
        {
            DebugExtensions.MustBeSet(assign);

            if (variableModeViewGeneration == assign.ViewGeneration) return;
            variableModeViewGeneration = assign.ViewGeneration;
            variablesInAssignment.Clear();

            foreach (var innerAssign in assign.Assignments)
            {
                // A single-variable lookup is tried first; otherwise the longest entry resolved
                // from the parsed expression is used. Assignments that resolve to nothing add no
                // entry.
                var singleVariableScopeEntry = ScopeUtils.TryGetSingleVariableScopeEntry(innerAssign.Variable);
                if (singleVariableScopeEntry == null)
                {
                    singleVariableScopeEntry = TryGetExpressionLongestScopeEntry(innerAssign.Variable);
                }
                if (singleVariableScopeEntry != null)
                {
                    variablesInAssignment.Add(singleVariableScopeEntry);
                }
            }
        }

        private void DecorateToSupportAssign(TreeViewNode<ScopeEntry> node)
        {
            if (!variableMode)
                return;

            if (!node.IsFolder)
            {
                EnsureExpressionEntriesAreProcessed();

                // One decoration is picked for the whole tree from whether the assign is client
                // side; nodes not in the set get 0, which clears a decoration left from an earlier
                // pass.
                var decoration = assign.IsInsideClientSide ? Decoration.AssignClientSideOnly : Decoration.AssignBlockedInSidePopup;

                if (variablesInAssignment.Contains(node.Object))
                    node.Decoration = decoration;
                else
                    node.Decoration = 0;
            }
        }

        /// <summary>
        /// Resolves one expression element against the current entry and recurses on its remainder,
        /// returning the deepest entry reached. When a step cannot be resolved, the last resolved
        /// entry is returned, so a.b.z with no z returns b's entry.
        /// </summary>
        private ScopeEntry? FindInnerNode(ExpressionElement exprElem, TreeViewNode<ScopeEntry> currentNode)
        {
            var currentScopeEntry = currentNode.Object;
            if (currentScopeEntry == null) return null;

            ScopeEntry? scope = null;
            ExpressionElement? restOfExpr = null;
            ExpressionElement? indexerExpr = null;
            if (exprElem is CompoundIdentifier compoundIdentifier)
            {
                scope = compoundIdentifier.GetReferedScope(currentScopeEntry);
                indexerExpr = compoundIdentifier.Indexer;
                restOfExpr = compoundIdentifier.Rest;
            }
            else if (exprElem is Identifier identifier)
            {
                scope = identifier.GetReferedScope(currentScopeEntry);
                indexerExpr = identifier.Indexer;
            }

            if (scope is null) return currentScopeEntry;

            // The node for the resolved entry is requested with the second argument true; if none
            // is returned, resolution stops at the current entry.
            var entryNode = GetNode(scope, true);
            if (entryNode is null) return currentScopeEntry;

            // An indexer is matched by its text against the display names of the node's children;
            // the node is expanded first so they are available. Without a match the indexed entry
            // itself is the result.
            if (indexerExpr != null)
            {
                var name = indexerExpr.GetText();
                entryNode.IsExpanded = true;
                if (!entryNode.HasChildren) return scope;

                entryNode = entryNode.Children.FirstOrDefault(n => n.DisplayName == name);
                if (entryNode == null) return scope;

                scope = entryNode.Object;
            }

            if (restOfExpr == null) return scope;

            return FindInnerNode(restOfExpr, entryNode);
        }

        private void ExpandProperty(TreeViewNode<ScopeEntry> parentNode)
        {
            ExpandProperty(parentNode, PathToFunctions);
        }

        private void ExpandUserRawValues(TreeViewNode<ScopeEntry> parentNode)
        {
            ExpandProperty(parentNode, PathToUserProperties);
        }

        private void ExpandRawValues(TreeViewNode<ScopeEntry> parentNode)
        {
            ExpandProperty(parentNode, PathToFunctions);
        }

        /// <summary>
        /// Query entries register ExpandProperty to run when they are first expanded, which follows
        /// PathToFunctions below them.
        /// </summary>
        private void ExpandUserFunctions(TreeViewNode<ScopeEntry> node)
        {
            if (node.Object.OwnerObject is AbstractQuery)
            {
                node.FirstExpansionOccurred += ExpandProperty;
            }
        }

        private void ExpandWidgetFunctions(TreeViewNode<ScopeEntry> node)
        {
            // The list composite check comes first, so a widget behaving as both list and record
            // composite follows PathToFunctions; record composites follow PathToUserProperties.
            if (node.Object.OwnerObject.BehavesAs<IRecordListCompositeWidget>())
            {
                node.FirstExpansionOccurred += ExpandRawValues;
            }
            else if (node.Object.OwnerObject.BehavesAs<IRecordCompositeWidget>())
            {
                node.FirstExpansionOccurred += ExpandUserRawValues;
            }
        }
    }
}
