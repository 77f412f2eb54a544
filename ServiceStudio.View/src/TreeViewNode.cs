/*
 * Represents one node of a tree shown in the view. The abstract base holds display state (name,
 * icon, check state, expansion, error state) and adds one to a view-state generation counter on
 * every real change. The generic subclass carries exactly one payload, which is a model object, a
 * folder or adhoc data, and links either to a parent node or, for top-level nodes, to the outside
 * list that holds it. Order among nodes comes from sibling lists: a node finds its siblings in its
 * parentCollection, or in its parent's Children, which may only be read while the parent is
 * expanded. The predecessor and successor walks expand collapsed nodes on the way unless a
 * predicate says to skip a node's children, so enumerating them can change IsExpanded and raise
 * IsExpandedChanged.
 */
using ServiceStudio.Common;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.View
{
    /// <summary>
    /// Every setter below compares before storing, so assigning the current value neither bumps
    /// ViewStateGeneration nor raises an event.
    /// </summary>
    public abstract class TreeViewNode : AbstractViewObject, IExpandable
    {
        public abstract bool IsBefore(TreeViewNode other);

        public abstract TreeViewNode GetFirstVisiblePredecessor();
        public abstract TreeViewNode GetFirstVisibleSucessor();

        public abstract IEnumerable<TreeViewNode> GetAllPredecessorsSkipping(Predicate<TreeViewNode> skipChildrenPredicate);
        public abstract IEnumerable<TreeViewNode> GetAllVisiblePredecessors();

        public abstract IEnumerable<TreeViewNode> GetAllSucessorsSkipping(Predicate<TreeViewNode> skipChildrenPredicate);
        public abstract IEnumerable<TreeViewNode> GetAllVisibleSucessors();

        public abstract TreeViewNode GetParent();


        /// <summary>
        /// Both child generations start at -1 and change only through outside assignment, while
        /// ViewStateGeneration starts at 0.
        /// </summary>
        protected TreeViewNode(bool supportsInPlaceTextEditing)
        {
            SupportsInPlaceTextEditing = supportsInPlaceTextEditing;
            ChildrenGeneration = -1;
            ChildCollectionsGeneration = -1;
        }


        private IList<InteractionItem> interactionItems;
        /// <summary>
        /// Created on first read through the view implementation provider and then kept for the
        /// node's life.
        /// </summary>
        public IList<InteractionItem> InteractionItems => interactionItems ??= ViewImplementationProvider.Instance.CreateListBindableToView<InteractionItem>();

        /// <summary>
        /// Grows by one on each effective change to a displayed property, on UpdateObject, on
        /// clearing children, and after the base object's generation or decoration changes; it is
        /// never reset.
        /// </summary>
        public long ViewStateGeneration { get; private set; }

        public long ChildrenGeneration { get; set; }
        public long ChildCollectionsGeneration { get; set; }

        public bool SupportsInPlaceTextEditing { get; }

        private Model.Icon icon;
        public Model.Icon Icon
        {
            get => icon;
            set
            {
                if (!icon.Equals(value))
                {
                    icon = value;
                    IncreaseViewStateGeneration();
                }
            }
        }

        private string displayName;
        public string DisplayName
        {
            get => displayName;
            set
            {
                if (displayName != value)
                {
                    displayName = value;
                    IncreaseViewStateGeneration();
                }
            }
        }

        private bool isReadOnly;
        public bool IsReadOnly
        {
            get => isReadOnly;
            set
            {
                if (isReadOnly != value)
                {
                    isReadOnly = value;
                    IncreaseViewStateGeneration();
                }
            }
        }

        private bool isBold;
        public bool IsBold
        {
            get => isBold;
            set
            {
                if (isBold != value)
                {
                    isBold = value;
                    IncreaseViewStateGeneration();
                }
            }
        }

        private bool isVisible;
        public bool IsVisible
        {
            get => isVisible;
            set
            {
                if (isVisible != value)
                {
                    isVisible = value;
                    IncreaseViewStateGeneration();
                }
            }
        }

        private bool isSelected;
        public bool IsSelected
        {
            get => isSelected;
            set
            {
                if (isSelected != value)
                {
                    isSelected = value;
                    IncreaseViewStateGeneration();
                }
            }
        }

        public event Action<TreeViewNode> IsCheckedChanged;
        /// <summary>
        /// Null is the third, indeterminate check state; the field starts unchecked.
        /// </summary>
        private bool? isChecked = false;
        public bool? IsChecked
        {
            get => isChecked;
            set
            {
                if (isChecked != value) 
                {
                    isChecked = value;
                    IncreaseViewStateGeneration();
                    // Raised after the field and the generation are updated, so handlers already
                    // see the new value.
                    IsCheckedChanged?.Invoke(this);
                }
            }
        }        

        private bool isCheckBoxVisible;
        public bool IsCheckBoxVisible
        {
            get => isCheckBoxVisible;
            set
            {
                if (isCheckBoxVisible != value)
                {
                    isCheckBoxVisible = value;
                    IncreaseViewStateGeneration();
                }
            }
        }

        private bool isCheckBoxEnabled;
        public bool IsCheckBoxEnabled
        {
            get => isCheckBoxEnabled;
            set
            {
                if (isCheckBoxEnabled != value)
                {
                    isCheckBoxEnabled = value;
                    IncreaseViewStateGeneration();
                }
            }
        }

        private ErrorState errorState;
        public ErrorState ErrorState
        {
            get => errorState;
            set
            {
                if (errorState != value)
                {
                    errorState = value;
                    IncreaseViewStateGeneration();
                }
            }
        }

        /// <summary>
        /// Raised only on an actual change, including the collapse forced by a HasChildren change.
        /// </summary>
        public event Action<TreeViewNode> IsExpandedChanged;
        private bool isExpanded;
        public bool IsExpanded
        {
            get => isExpanded;
            set
            {
                if (isExpanded != value)
                {
                    // Expanding a node that has no children is silently ignored: the field, the
                    // generation and the event are all left untouched.
                    if (value && !HasChildren)
                    {
                        return;
                    }

                    isExpanded = value;

                    IncreaseViewStateGeneration();

                    IsExpandedChanged?.Invoke(this);
                }
            }
        }

        private bool hasIndeterminateState;
        public bool HasIndeterminateState
        {
            get => hasIndeterminateState;
            set
            {
                if (hasIndeterminateState != value)
                {
                    hasIndeterminateState = value;
                    IncreaseViewStateGeneration();
                }
            }
        }

        private bool hasChildren;
        public bool HasChildren
        {
            get => hasChildren;
            set
            {
                if (hasChildren != value)
                {
                    hasChildren = value;
                    // Losing children empties the child list before the forced collapse, so the
                    // list is empty if children are later added again.
                    if (!hasChildren)
                    {
                        ClearChildren();
                    }
                    // Any change of HasChildren collapses the node; if it was expanded, this
                    // raises IsExpandedChanged too, so one assignment can raise the generation by
                    // more than one.
                    IsExpanded = false;
                    IncreaseViewStateGeneration();
                }
            }
        }

        public event Action ToolTipChanged;

        /// <summary>
        /// The only place that raises ToolTipChanged; it does not touch the generation.
        /// </summary>
        public void OnToolTipChanged()
        {
            ToolTipChanged?.Invoke();
        }

        /// <summary>
        /// Precondition: childNode is this node or one of its descendants, because the loop climbs
        /// by GetParent until it meets this. Names are pushed from the child upward and
        /// Stack.ToArray returns them top first, so the path runs from just below this node down to
        /// childNode and leaves out this node's own name. Example: for B under A under R, called on
        /// R, it pushes B and then A and returns [A, B]; childNode equal to this gives an empty
        /// array.
        /// </summary>
        public string[] GetPathToChild(TreeViewNode childNode)
        {
            var pathStack = new Stack<string>();
            for (var node = childNode; node != this; node = node.GetParent())
                pathStack.Push(node.DisplayName);
            return pathStack.ToArray();
        }

        /// <summary>
        /// Changes to the base object's generation and decoration also count as view-state changes.
        /// </summary>
        protected override void AfterGenerationChanged()
        {
            IncreaseViewStateGeneration();
        }

        protected override void AfterDecorationChanged()
        {
            IncreaseViewStateGeneration();
        }

        protected void IncreaseViewStateGeneration()
        {
            ViewStateGeneration++;
        }

        protected abstract void ClearChildren();
    }

    public sealed class TreeViewNode<ObjectType> : TreeViewNode, IViewObject<ObjectType> where ObjectType : class, Commands.ICommandTarget
    {
        /// <summary>
        /// Debug checks require exactly one payload, and exactly one of parent and
        /// parentCollection: parent for nested nodes, parentCollection for top-level nodes held in
        /// an outside list. Every node starts out marked as never expanded.
        /// </summary>
        private TreeViewNode(TreeViewNode<ObjectType> parent, IList<TreeViewNode<ObjectType>> parentCollection, ObjectType @object, TreeFolder<ObjectType> folder, IAdhocTreeViewNodeData adhocData, bool supportsInPlaceTextEditing) : base(supportsInPlaceTextEditing)
        {
            DebugExtensions.MustBeEqualTo(((object)@object == null ? 0 : 1)
                                          + (folder == null ? 0 : 1) 
                                          + (adhocData == null ? 0 : 1), 1);

            DebugExtensions.MustNotBeEqualTo((parent == null), (parentCollection == null));

            this.parent = parent;
            this.parentCollection = parentCollection;
            
            this.@object = @object;
            this.folder = folder;
            this.adhocData = adhocData;

            WasNeverExpanded = true;

            isCustomFolder = false;
        }

        /// <summary>
        /// The overloads differ only in how the node is linked; the indeterminate flag is set
        /// through its property, so passing true adds one generation bump.
        /// </summary>
        public static TreeViewNode<ObjectType> ForObject(TreeViewNode<ObjectType> parent, ObjectType @object, bool supportsInPlaceTextEditing, bool hasCheckboxWithIndeterminateState = false)
        {
            return new TreeViewNode<ObjectType>(parent, null, @object, null, null, supportsInPlaceTextEditing) { HasIndeterminateState = hasCheckboxWithIndeterminateState };
        }

        public static TreeViewNode<ObjectType> ForObject(IList<TreeViewNode<ObjectType>> parentCollection, ObjectType @object, bool supportsInPlaceTextEditing, bool hasCheckboxWithIndeterminateState = false)
        {
            return new TreeViewNode<ObjectType>(null, parentCollection, @object, null, null, supportsInPlaceTextEditing) { HasIndeterminateState = hasCheckboxWithIndeterminateState };
        }

        /// <summary>
        /// Folder nodes never support in-place text editing.
        /// </summary>
        public static TreeViewNode<ObjectType> ForFolder(TreeViewNode<ObjectType> parent, TreeFolder<ObjectType> folder)
        {
            return new TreeViewNode<ObjectType>(parent, null, default, folder, null, false);
        }

        public static TreeViewNode<ObjectType> ForFolder(IList<TreeViewNode<ObjectType>> parentCollection, TreeFolder<ObjectType> folder)
        {
            return new TreeViewNode<ObjectType>(null, parentCollection, default, folder, null, false);
        }

        /// <summary>
        /// Needs a non-null parent, because parentCollection is passed as null. The nested
        /// initializer sets Icon on the passed folder object itself, not on the node.
        /// </summary>
        public static TreeViewNode<ObjectType> ForCustomFolder(TreeViewNode<ObjectType> parent, TreeFolder<ObjectType> folder, Model.Icon icon)
        {
            return new TreeViewNode<ObjectType>(parent, null, default, folder, null, false) { isCustomFolder = true, folder = { Icon = icon } };
        }

        /// <summary>
        /// Also needs a non-null parent, since no parent-collection overload exists for adhoc
        /// nodes.
        /// </summary>
        public static TreeViewNode<ObjectType> ForAdhocData(TreeViewNode<ObjectType> parent, IAdhocTreeViewNodeData adhocData, bool supportsInPlaceTextEditing)
        {
            return new TreeViewNode<ObjectType>(parent, null, default, null, adhocData, supportsInPlaceTextEditing);
        }

        private bool isCustomFolder;
        public bool IsCustomFolder
        {
            get { return isCustomFolder; }
        }

        private readonly IList<TreeViewNode<ObjectType>> parentCollection;
        private readonly TreeViewNode<ObjectType> parent;
        public TreeViewNode<ObjectType> Parent => parent;

        private readonly TreeFolder<ObjectType> folder;
        public TreeFolder<ObjectType> Folder => folder;

        private ObjectType @object;
        public ObjectType Object => @object;

        /// <summary>
        /// The debug check requires the new object to equal the current one, so this swaps in an
        /// equal instance without changing the node's equality or hash; the generation bump records
        /// the change.
        /// </summary>
        public void UpdateObject(ObjectType newObject)
        {
            DebugExtensions.MustBeEqualTo(newObject, @object);
            @object = newObject;
            IncreaseViewStateGeneration();
        }

        private IAdhocTreeViewNodeData adhocData;
        /// <summary>
        /// The same equality check applies as in UpdateObject, but the view-state generation is
        /// left unchanged here.
        /// </summary>
        public void UpdateAdhocObject(IAdhocTreeViewNodeData newObject)
        {
            DebugExtensions.MustBeEqualTo(newObject, adhocData);
            adhocData = newObject;
        }

        public bool IsFolder => folder != null;

        public bool IsAdhocNode => AdhocData != null;

        public IAdhocTreeViewNodeData AdhocData
        {
            get => adhocData;
            private set => adhocData = value;
        }

        /// <summary>
        /// Backing list shared by Children and GetChildrenWhenCollapsed; it is created on first
        /// access of either and only emptied, never replaced, by ClearChildren.
        /// </summary>
        private IViewBoundList<TreeViewNode<ObjectType>> children;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public IViewBoundList<TreeViewNode<ObjectType>> Children
        {
            // Debug checks allow this only while the node has children and is expanded, which is
            // why the walks below expand a node before reading it.
            get
            {
                DebugExtensions.MustBeTrue(HasChildren, "HasChildren is False");
                DebugExtensions.MustBeTrue(IsExpanded, "IsExpanded is False");

                return children ??= ViewImplementationProvider.Instance.CreateListBindableToView<TreeViewNode<ObjectType>>();
            }
        }

        /// <summary>
        /// Returns the same list as Children, for callers that fill or inspect it while the node is
        /// collapsed.
        /// </summary>
        public IViewBoundList<TreeViewNode<ObjectType>> GetChildrenWhenCollapsed()
        {
            DebugExtensions.MustBeTrue(HasChildren);
            DebugExtensions.MustBeFalse(IsExpanded);

            return children ??= ViewImplementationProvider.Instance.CreateListBindableToView<TreeViewNode<ObjectType>>();
        }

        protected override void ClearChildren()
        {
            children?.Clear();
            IncreaseViewStateGeneration();
        }

        /// <summary>
        /// Looks for T in a fixed order: the object, the command target wrapped by the object, the
        /// folder, and then the command target wrapped by the folder. Returns null when none match,
        /// which is always the case for adhoc nodes because they hold neither an object nor a
        /// folder.
        /// </summary>
        private T TryCast<T>() where T : class
        {
            var result = @object as T;
            if (result == null)
            {
                if (@object is Commands.ICommandTargetWrapper wrapper)
                {
                    result = wrapper.WrappedCommandTarget as T;
                }
            }

            if (result == null)
            {
                result = folder as T;
                if (result == null)
                {
                    if (folder is Commands.ICommandTargetWrapper wrapper)
                    {
                        result = wrapper.WrappedCommandTarget as T;
                    }
                }
            }

            return result;
        }

        public DragDrop.IDraggableObject AsDraggableObject
        {
            get
            {
                // Adhoc data decides its own drag behaviour and receives this node to do so.
                if (IsAdhocNode)
                {
                    return AdhocData.AsDraggableObject(this);
                }

                return TryCast<DragDrop.IDraggableObject>();
            }
        }

        public DragDrop.IDropTarget AsDropTarget
        {
            get
            {
                // A folder answers through its own drop target, ahead of the adhoc and cast cases.
                if (IsFolder)
                {
                    return Folder.AsDropTarget;
                }

                if (IsAdhocNode)
                {
                    return AdhocData as DragDrop.IDropTarget;
                }

                return TryCast<DragDrop.IDropTarget>();
            }
        }

        public Commands.ICommandTarget AsCommandTarget
        {
            get
            {
                if (IsAdhocNode)
                {
                    return AdhocData.AsCommandTarget();
                }

                return TryCast<Commands.ICommandTarget>();
            }
        }

        public override string ToString()
        {
            string result = "Tree View Node: ";
            if (IsFolder)
            {
                result += folder.ToString();
            }
            else if (IsAdhocNode)
            {
                result += AdhocData.ToString();
            }
            else
            {
                result += @object.ToString();
            }
            return result;
        }

        /// <summary>
        /// Hashes only the payload while Equals also compares parents, so equal nodes share a hash,
        /// and the same object under two parents hashes alike without being equal.
        /// </summary>
        public override int GetHashCode()
        {
            if (IsFolder)
            {
                return folder.GetHashCode();
            }

            if (IsAdhocNode)
            {
                return adhocData.GetHashCode();
            }

            return @object.GetHashCode();
        }

        /// <summary>
        /// Nodes are equal when they hold the same kind of payload, the payloads are equal, and
        /// their parents are equal, compared the same way up the chain. ReferenceEquals covers two
        /// top-level nodes whose parents are both null; parentCollection is not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is not TreeViewNode<ObjectType> other)
            {
                return false;
            }

            bool isSameObject;
            if (IsFolder)
            {
                isSameObject = other.IsFolder && folder.Equals(other.folder);
            }
            else if (IsAdhocNode)
            {
                isSameObject = other.IsAdhocNode && adhocData.Equals(other.adhocData);
            }
            else
            {
                isSameObject = !other.IsFolder && !other.IsAdhocNode &&  @object.Equals(other.@object);
            }

            return isSameObject && (ReferenceEquals(parent, other.parent) || parent != null && parent.Equals(other.parent));
        }

        /// <summary>
        /// Throws InvalidCastException when other is a node for a different object type.
        /// </summary>
        public override bool IsBefore(TreeViewNode other)
        {
            return IsBefore((TreeViewNode<ObjectType>)other);
        }

        /// <summary>
        /// Compares positions in top-to-bottom order. Siblings are compared by searching this
        /// node's successor siblings; otherwise both nodes are lifted to the shallower depth and
        /// then climbed together until their parents match. Example: A has children A1 and A2, and
        /// X is a child of A2; to test A1 before X, X lifts to A2, A1 and A2 share parent A, and A2
        /// is among A1's successor siblings, so the result is true.
        /// </summary>
        private bool IsBefore(TreeViewNode<ObjectType> other)
        {
            // Also true for two top-level nodes, whose parents are both null; their siblings then
            // come from parentCollection.
            if (Parent == other.parent)
            {
                return SuccessorSiblings.Contains(other);
            }

            int depth = Depth;
            int otherDepth = other.Depth;
            int commonAncestorDepth = Math.Min(depth, otherDepth);

            var commonAncestor = this;
            var otherCommonAncestor = other;

            while (commonAncestor.Depth > commonAncestorDepth)
            {
                commonAncestor = commonAncestor.Parent;
            }

            while (otherCommonAncestor.Depth > commonAncestorDepth)
            {
                otherCommonAncestor = otherCommonAncestor.Parent;
            }

            while (commonAncestor.Parent != otherCommonAncestor.Parent)
            {
                if (commonAncestor.Depth == 0)
                {
                    return true; // Ancestors are on the same depth and this one is the root ancestor
                }

                if (otherCommonAncestor.Depth == 0)
                {
                    return false; // Ancestors are on the same depth and the other one is the root ancestor
                }

                commonAncestor = commonAncestor.Parent;
                otherCommonAncestor = otherCommonAncestor.parent;
            }

            if (commonAncestor == otherCommonAncestor)
            {
                return commonAncestor == this; // Ancestors are the same: This one comes first if it is both the least deep, and the top-most
            }

            return commonAncestor.SuccessorSiblings.Contains(otherCommonAncestor); // Ancestors on the same depth siblings
       }

        /// <summary>
        /// Nodes after this one in its sibling list, taken from the holding collection for
        /// top-level nodes, otherwise from the parent's Children, or nothing while the parent is
        /// collapsed. Example: siblings [A, B, C] give [C] for B.
        /// </summary>
        private IEnumerable<TreeViewNode<ObjectType>> SuccessorSiblings => (parentCollection ?? (Parent.IsExpanded ? Parent.Children : Enumerable.Empty<TreeViewNode<ObjectType>>())).SkipWhile(n => n != this).Skip(1);

        /// <summary>
        /// Nodes before this one, nearest first: for C in [A, B, C], TakeWhile yields [A, B] and
        /// Reverse turns it into [B, A].
        /// </summary>
        private IEnumerable<TreeViewNode<ObjectType>> PredecessorSiblings => (parentCollection ?? (Parent.IsExpanded ? Parent.Children : Enumerable.Empty<TreeViewNode<ObjectType>>())).TakeWhile(n => n != this).Reverse();
        
        /// <summary>
        /// Counts parent links up to the top: a top-level node is 0 and its child is 1.
        /// </summary>
        private int Depth
        {
            get
            {
                int result = -1;

                var node = this;
                while (node != null)
                {
                    node = node.parent;
                    result++;
                }

                return result;
            }
        }

        /// <summary>
        /// Pre-order walk of the subtree below this node, not including the node itself. The
        /// predicate is asked about each node before its children; a node with children that is not
        /// skipped is expanded first, because Children may only be read while expanded. Evaluation
        /// is lazy, so the expansions happen as the sequence is consumed.
        /// </summary>
        private IEnumerable<TreeViewNode> GetAllDescendantsSkipping(Predicate<TreeViewNode> skipChildrenPredicate)
        {
            if (HasChildren && !skipChildrenPredicate(this))
            {
                if (!IsExpanded)
                {
                    IsExpanded = true;
                }

                foreach (var child in Children)
                {
                    yield return child;

                    foreach (var node in child.GetAllDescendantsSkipping(skipChildrenPredicate))
                    {
                        yield return node;
                    }
                }
            }
        }

        /// <summary>
        /// Takes the nearest previous sibling and goes down its last child while expanded, which
        /// gives the row drawn just above; with no previous sibling the result is the parent, which
        /// is null for a top-level node. Example: if B's previous sibling A is expanded and its
        /// last child A2 is collapsed, the result is A2.
        /// </summary>
        public override TreeViewNode GetFirstVisiblePredecessor()
        {
            var result = PredecessorSiblings.FirstOrDefault();
            if (result != null)
            {
                while (result.IsExpanded)
                {
                    result = result.Children.Last();
                }

                return result;
            }

            return Parent;
        }

        /// <summary>
        /// Only the next sibling is returned; the last child gets null rather than an ancestor's
        /// next sibling.
        /// </summary>
        public override TreeViewNode GetFirstVisibleSucessor()
        {
            return SuccessorSiblings.FirstOrDefault();
        }

        /// <summary>
        /// A feature flag chooses the loop-based walk or the recursive one; both yield the same
        /// sequence, nearest predecessor first.
        /// </summary>
        public override IEnumerable<TreeViewNode> GetAllPredecessorsSkipping(Predicate<TreeViewNode> skipChildrenPredicate)
        {
            if (Common.FeatureManagement.FeaturesProvider.Values.FixStackOverflowInTreeSiblingWalks)
            {
                return GetAllPredecessorsSkippingIteratively(skipChildrenPredicate);
            }
            else
            {
                return GetAllPredecessorsSkippingRecursively(skipChildrenPredicate);
            }
        }

        /// <summary>
        /// Yields in reverse tree order. For each previous sibling, its descendants come out last
        /// first (Reverse buffers the whole subtree walk), followed by the sibling, and the walk
        /// then continues from that sibling. With no sibling left it climbs to the parent, yields
        /// it and continues from there until a top-level node runs out. Example: with parent P
        /// holding A (children A1, A2) and B, starting at B gives A2, A1, A, P and then P's
        /// predecessors.
        /// </summary>
        private IEnumerable<TreeViewNode> GetAllPredecessorsSkippingIteratively(Predicate<TreeViewNode> skipChildrenPredicate)
        {
            TreeViewNode<ObjectType> node = this;
            while (node != null)
            {
                if (node.PredecessorSiblings.FirstOrDefault() is TreeViewNode<ObjectType> predecessorSibling)
                {
                    foreach (var descendant in predecessorSibling.GetAllDescendantsSkipping(skipChildrenPredicate).Reverse())
                        yield return descendant;

                    yield return predecessorSibling;

                    // Don't recurse up but continue on the same level to avoid a stack overflow
                    node = predecessorSibling;
                }
                else
                {
                    node = node.Parent;
                    if (node != null)
                    {
                        yield return node;
                    }
                }
            }
        }

        /// <summary>
        /// Same order as the loop version, but each sibling or parent step nests one more iterator,
        /// so nesting depth grows with the number of nodes walked past.
        /// </summary>
        private IEnumerable<TreeViewNode> GetAllPredecessorsSkippingRecursively(Predicate<TreeViewNode> skipChildrenPredicate)
        {
            if (PredecessorSiblings.FirstOrDefault() is TreeViewNode<ObjectType> predecessorSibling)
            {
                foreach (var descendant in predecessorSibling.GetAllDescendantsSkipping(skipChildrenPredicate).Reverse())
                    yield return descendant;

                yield return predecessorSibling;

                foreach (var predecessor in predecessorSibling.GetAllPredecessorsSkippingRecursively(skipChildrenPredicate))
                    yield return predecessor;

            }
            else if (Parent is TreeViewNode<ObjectType> parent)
            {
                yield return parent;

                foreach (var predecessor in parent.GetAllPredecessorsSkippingRecursively(skipChildrenPredicate))
                    yield return predecessor;
            }
        }

        /// <summary>
        /// The predicate never skips, so every collapsed node on the way gets expanded.
        /// </summary>
        public IEnumerable<TreeViewNode> GetAllPredecessors()
        {
            return GetAllPredecessorsSkipping(node => false);
        }


        public IEnumerable<TreeViewNode> GetAllSucessors()
        {
            return GetAllSucessorsSkipping(node => false);
        }

        /// <summary>
        /// Skipping collapsed nodes keeps the walk to rows now shown and leaves the expansion state
        /// unchanged.
        /// </summary>
        public override IEnumerable<TreeViewNode> GetAllVisiblePredecessors()
        {
            return GetAllPredecessorsSkipping(node => !node.IsExpanded);
        }

        /// <summary>
        /// Same flag choice as the predecessor walk; both versions yield the same top-to-bottom
        /// sequence.
        /// </summary>
        public override IEnumerable<TreeViewNode> GetAllSucessorsSkipping(Predicate<TreeViewNode> skipChildrenPredicate)
        {
            if(Common.FeatureManagement.FeaturesProvider.Values.FixStackOverflowInTreeSiblingWalks)

            {
                return GetAllSucessorsSkippingIteratively(skipChildrenPredicate);
            }
            else
            {
                return GetAllSucessorsSkippingRecursively(skipChildrenPredicate);
            }
        }

        /// <summary>
        /// Yields this node's descendants first, then each next sibling followed by its
        /// descendants. When a level has no next sibling, the walk moves to the parent without
        /// yielding it, since the parent comes before this node, and tries the parent's next
        /// sibling. It ends at a top-level node with no next sibling. Example: with P holding A
        /// (child A1) and B, and Q after P, starting at A1 gives B, its descendants, then Q and its
        /// descendants.
        /// </summary>
        private IEnumerable<TreeViewNode> GetAllSucessorsSkippingIteratively(Predicate<TreeViewNode> skipChildrenPredicate)
        {
            //Do descendants
            foreach (var descendant in GetAllDescendantsSkipping(skipChildrenPredicate))
                yield return descendant;

            TreeViewNode<ObjectType> node = this;
            while (node != null)
            {
                if (node.SuccessorSiblings.FirstOrDefault() is TreeViewNode<ObjectType> successorSibling)
                {
                    yield return successorSibling;

                    foreach (var descendant in successorSibling.GetAllDescendantsSkipping(skipChildrenPredicate))
                        yield return descendant;

                    // Don't recurse up but continue on the same level to avoid a stack overflow
                    node = successorSibling;  
                }
                else
                {
                    node = node.Parent;
                }
            }
        }

        /// <summary>
        /// After the descendants it either recurses from the next sibling, or finds the nearest
        /// ancestor that has a next sibling, recurses from there and stops, because that recursion
        /// already covers everything after it.
        /// </summary>
        private IEnumerable<TreeViewNode> GetAllSucessorsSkippingRecursively(Predicate<TreeViewNode> skipChildrenPredicate)
        {
            // Descendants
            foreach (var descendant in GetAllDescendantsSkipping(skipChildrenPredicate))
                yield return descendant;

            // Siblings
            if (SuccessorSiblings.FirstOrDefault() is TreeViewNode<ObjectType> successorSibling)
            {
                yield return successorSibling;

                foreach (var next in successorSibling.GetAllSucessorsSkippingRecursively(skipChildrenPredicate))
                    yield return next;
            }
            else
            {
                // Ancestor siblings
                var ancestor = Parent;
                while (ancestor != null)
                {
                    if (ancestor.SuccessorSiblings.FirstOrDefault() is var parentSuccessorSibling && parentSuccessorSibling != null)
                    {
                        yield return parentSuccessorSibling;

                        foreach (var next in parentSuccessorSibling.GetAllSucessorsSkippingRecursively(skipChildrenPredicate))
                            yield return next;

                        yield break;
                    }

                    ancestor = ancestor.Parent;
                }
            }
        }

        /// <summary>
        /// Collapsed nodes are not opened, so only shown rows come out.
        /// </summary>
        public override IEnumerable<TreeViewNode> GetAllVisibleSucessors()
        {
            return GetAllSucessorsSkipping(node => !node.IsExpanded);
        }

        public override TreeViewNode GetParent()
        {
            return parent;
        }

        /// <summary>
        /// Cleared only by MarkAsExpandedAtLeastOnce; setting IsExpanded never changes it.
        /// </summary>
        public bool WasNeverExpanded { get; private set; }

        public event Action<TreeViewNode<ObjectType>> FirstExpansionOccurred;

        public bool HasFirstExpansionEventHandlers()
        {
            return FirstExpansionOccurred != null;
        }

        /// <summary>
        /// Works once: the first call clears the flag and raises FirstExpansionOccurred if it has
        /// handlers, and later calls do nothing.
        /// </summary>
        public void MarkAsExpandedAtLeastOnce()
        {
            if (WasNeverExpanded)
            {
                WasNeverExpanded = false;

                if (HasFirstExpansionEventHandlers())
                {
                    FirstExpansionOccurred(this);
                }
            }
        }

        /// <summary>
        /// Folders report "Folder". Otherwise it uses the kind display name of the object as a
        /// model object, then of the model object inside it when the object is a view object, then
        /// the object's type name. Adhoc nodes have no object, so they give null.
        /// </summary>
        public string Kind
        {
            get
            {
                return IsFolder ? "Folder" : Object is Model.Interfaces.IObject obj && obj.KindDisplayName() is string displayName
                                                ? displayName
                                                : Object is IViewObject<Model.Interfaces.IObject> viewObj && viewObj.Object is Model.Interfaces.IObject viewObjObj && viewObjObj.KindDisplayName() is string viewDisplayName
                                                    ? viewDisplayName
                                                    : Object?.GetType().Name;
            }
        }
    }
}
