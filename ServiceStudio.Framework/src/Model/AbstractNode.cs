/*
 * Defines the base for flow nodes: a node has canvas coordinates, a disabled flag and an owned
 * collection of outgoing links, while incoming links are found through the objects that refer to
 * it. The link rules share one check, CheckIfValidLinkDestination, and LinkCardinalityAllowed
 * reads the special negative cardinality codes for it. Verification, scope caching and in-link
 * rerouting on delete all read the same Links and InLinks views, so changes to either affect them
 * all. The X, Y and IsDisabled properties all follow one pattern: a no-op on an equal value, a
 * write lock, a recorded change, the field assignment and an update event. Persistence, undo
 * serialization and merge each handle the same three fields and the link collection in a fixed
 * order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using C5;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.Model.Logic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using IFlowNode = BridaNia.Model.IFlowNode;

namespace ServiceStudio.Model {
    public abstract partial class AbstractNode : AbstractObject, IFlowNode, INode, IParent<AbstractLink> {
        /// <summary>
        /// Default hooks for subclasses: no widget collection, no style sheet and no previous names
        /// unless a subclass overrides them.
        /// </summary>
        protected virtual global::ServiceStudio.Model.CollectionMetadata GetWidgetsCollectionMetadata() => null;
        public virtual global::ServiceStudio.Model.HtmlModel.CombinedWebStyleSheet ApplicableStyleSheet => null;
        public virtual global::System.Collections.Generic.IEnumerable<string> GetPreviousNames() => global::System.Linq.Enumerable.Empty<string>();
        /// <summary>
        /// Per-instance cache of the descriptor array built lazily by Properties.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Static, so a single list is shared by every instance of every subclass that reaches this
        /// getter; built once by SpecificPropertyCollection.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        /// <summary>
        /// Static and shared like specificProperties; PropertyCollection creates it as an empty
        /// list before copying it into propertyCollection.
        /// </summary>
        private static List<IPropertyDescriptor> inheritedProperties;
        /// <summary>
        /// Static merged list built once inside the lock in PropertyCollection and then returned to
        /// every caller.
        /// </summary>
        private static List<IPropertyDescriptor> propertyCollection;

        #region IFlowNode API implementation

        /// <summary>
        /// Get the target of the link to the specific link. 
        /// Returns null when no link is found or there are multiple links.
        /// </summary>
        protected IFlowNode GetTarget<LinkType>() where LinkType : AbstractLink {
            // FirstIfSingleOrDefault yields null both for zero and for several links of this type,
            // so one ambiguous case and one missing case look the same to the caller.
            var link = Links.OfType<LinkType>().FirstIfSingleOrDefault();
            return link == null ? null : link.TargetNode;
        }

        /// <summary>
        /// Keeps at most the single link of this type in step with the wanted target: it creates a
        /// link through the callback, retargets the link, or deletes it when the target is null.
        /// </summary>
        protected void SetTarget<LinkType>(IFlowNode target, Action createLink) where LinkType : AbstractLink {
            var toNode = (AbstractNode)target;
            var currentLink = Links.OfType<LinkType>().FirstIfSingleOrDefault();
            // No single link found; a new one is made only when there is a target to point at. A
            // null target with no link is a no-op.
            if (currentLink == null) {
                if (toNode != null) {
                    createLink();
                }
                return;
            }
            if (toNode == null) {
                currentLink.Delete();
                return;
            }
            // An existing link is reused and only its target moves, so the link object and its
            // identity are kept.
            currentLink.TargetNode = toNode;
        }

        /// <summary>
        /// Builds the wrapper lazily and caches it in the caller's field through ref. The lambdas
        /// read Links on each access, so the wrapper always shows the live link list. Adding an
        /// item creates a link through LinkTo. The casts go through object because T is only
        /// constrained to IFlowNode.
        /// </summary>
        internal System.Collections.Generic.ICollection<T> GetTargets<T>(ref API.CollectionOfModelObjects<AbstractLink, T> targetsWrapper)
            where T : IFlowNode {
            if (targetsWrapper == null)
                targetsWrapper = new API.CollectionOfModelObjects<AbstractLink, T>(() => Links, l => (T)(object)l.TargetNode,
                    item => LinkTo((AbstractNode)(object)item));
            return targetsWrapper;
        }

        /// <summary>
        /// Same lazy ref-cached wrapper as GetTargets, over the node's permissions. The cast to
        /// INodeWithPermissions throws InvalidCastException if the concrete node does not implement
        /// it. Adding a role creates a Permission whose parent is this node.
        /// </summary>
        internal System.Collections.Generic.ICollection<IRoleSignature> GetPermissions(ref API.CollectionOfModelObjects<Permission, IRoleSignature> permissionsWrapper) {
            if (permissionsWrapper == null) {
                var nodeWithPermissions = (INodeWithPermissions)this;
                permissionsWrapper = new API.CollectionOfModelObjects<Permission, IRoleSignature>(() => nodeWithPermissions.Permissions, p => (IRoleSignature)p.Role,
                    item => new Permission((IParent<Permission>)this, (AbstractRole)item));
            }
            return permissionsWrapper;
        }

        /// <summary>
        /// The flow-node API names the canvas coordinates HorizontalPosition and VerticalPosition;
        /// they map straight onto X and Y, so setting them goes through the recorded property
        /// setters.
        /// </summary>
        int IFlowNode.HorizontalPosition {
            get => X;
            set => X = value;
        }

        bool IFlowNode.IsDisabled {
            get => IsDisabled;
            set => IsDisabled = value;
        }

        IEnumerable<string> IFlowNode.TextResourcesIds => GetTextResourcesIds();

        int IFlowNode.VerticalPosition {
            get => Y;
            set => Y = value;
        }

        /// <summary>
        /// Falls back to an empty sequence so API callers never see null when the node has no text
        /// resources.
        /// </summary>
        IEnumerable<ITextResource> IFlowNode.TextResources =>
            TextResources?.Resources ?? Enumerable.Empty<ITextResource>();

        // The node's metadata children, read from its direct children (CreateMetadata above adds them there).
        BridaNia.Model.ISequence<BridaNia.Model.IMetadata> IFlowNode.Metadata =>
            new API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => DirectChildren.OfType<AbstractMetadata>(), c => c);

        T IFlowNode.CreateMetadata<T>(string name, string managedBy) => API.ModelFactory.Create<T>(this, null, name, managedBy);

        /// <summary>
        /// Converts the API culture to a CultureInfo before delegating.
        /// </summary>
        void IFlowNode.CreateOrUpdateTranslation(Culture culture, string id, string value) =>
            CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);

        void IFlowNode.SetTranslationBehavior(string id, TranslationBehavior behavior) =>
            CreateOrUpdateTranslationBehavior(id, behavior);

        #endregion

        /// <summary>
        /// Sealed so that no subclass can skip the disabled check: a disabled node yields no verify
        /// messages at all, not even the base object checks. Subclasses add rules in
        /// InnerVerifyNode instead.
        /// </summary>
        internal sealed override void InnerVerify(Action<VerifyMessage> addMessage) {
            if (IsDisabled) {
                return;
            }
            InnerVerifyNode(addMessage);
        }

        /// <summary>
        /// Runs the base object verification first, then out-link and in-link cardinality.
        /// Overrides should call this to keep those checks.
        /// </summary>
        protected virtual void InnerVerifyNode(Action<VerifyMessage> addMessage) {
            base.InnerVerify(addMessage);

            VerifyOutLinks(addMessage);
            VerifyInLinks(addMessage);
        }

        /// <summary>
        /// Compares the count of non-comment incoming links with the kind's allowed value. The
        /// count is passed as a lambda, so it is only computed if VerifyCardinality needs it. The
        /// message arguments are the parent's kind name, this node's name, the expected count text,
        /// an "s" suffix when plural, and the parent's name with its kind.
        /// </summary>
        protected virtual void VerifyInLinks(Action<VerifyMessage> addMessage) {
            var expectedCardinality = AbstractNodeKind.AllowedNonCommentInLinks;
            if (!VerifyUtils.VerifyCardinality(() => NonCommentInLinks.Count(), expectedCardinality)) {
                var isPlural = false;
                var expectedCardinalityValueDescription =
                    VerifyUtils.GetExpectedCardinalityValueDescription(expectedCardinality, out isPlural);
                addMessage(new VerifyMessage(this, VerifyMessageId.RequiredConnector_In, GetParent().AbstractObjectKind.GetDisplayName(GetParent()),
                    DisplayName, expectedCardinalityValueDescription, isPlural ? "s" : string.Empty, Parent.DisplayNameWithKind()));
            }
        }

        /// <summary>
        /// Counts every outgoing link, comment links included, against AllowedOutLinks. The message
        /// arguments follow the same layout as VerifyInLinks.
        /// </summary>
        protected virtual void VerifyOutLinks(Action<VerifyMessage> addMessage) {
            var expectedCardinality = AbstractNodeKind.AllowedOutLinks;
            if (!VerifyUtils.VerifyCardinality(() => Links.Count(), expectedCardinality)) {
                var isPlural = false;
                var expectedCardinalityValueDescription =
                    VerifyUtils.GetExpectedCardinalityValueDescription(expectedCardinality, out isPlural);
                addMessage(new VerifyMessage(this, VerifyMessageId.RequiredConnector_Out, GetParent().AbstractObjectKind.GetDisplayName(GetParent()),
                    DisplayName, expectedCardinalityValueDescription, isPlural ? "s" : string.Empty, Parent.DisplayNameWithKind()));
            }
        }

        /// <summary>
        /// Incoming links are not stored on the node; they are derived each time from the links
        /// that refer to it, so the result reflects the current referer set.
        /// </summary>
        public IEnumerable<AbstractLink> InLinks => this.ReferersOfType<AbstractLink>();

        /// <summary>
        /// Comment links do not count toward in-link cardinality, so every cardinality check uses
        /// this view rather than InLinks.
        /// </summary>
        public IEnumerable<AbstractLink> NonCommentInLinks =>
            InLinks.Where(link => !(link is Links.Comment));

        public bool IsLinkedTo(AbstractNode node) {
            return Links.Any(link => link.TargetNode == node);
        }

        public IEnumerable<AbstractLink> GetLinksTo(AbstractNode node) {
            return Links.Where(link => link.TargetNode == node);
        }

        /// <summary>
        /// Splices the node out of the flow. First, incoming links that can legally move are
        /// retargeted to the node chosen by GetTargetNodeForInLinksRerouting. Then every remaining
        /// incoming link, including comments and those that could not move, is deleted, followed by
        /// all outgoing links. ToArray snapshots each sequence because deleting or retargeting
        /// changes the collection being enumerated.
        /// </summary>
        public void Disconnect() {
            AbstractNode newTarget;
            var inLinks = GetInLinksToReroute(out newTarget);
            foreach (AbstractLink inLink in inLinks.ToArray()) {
                inLink.TargetNode = newTarget;
            }
            // Rerouted links no longer point here, so this pass only sees links that were left
            // behind.
            foreach (AbstractLink inLink in InLinks.ToArray()) {
                inLink.Delete();
            }
            foreach (AbstractLink link in Links.ToArray()) {
                link.Delete();
            }
        }

        public void ToggleDisabled() {
            if (IsDisabled) {
                Enable();
            } else {
                Disable();
            }
        }

        /// <summary>
        /// The recursive invalidation runs before the flag is set, and in Enable it runs after the
        /// flag is cleared. In both cases it runs while the node is enabled.
        /// </summary>
        private void Disable() {
            this.RecursiveInvalidateVerifyCache();
            IsDisabled = true;

            InvalidateVerifyCaches();
        }

        private void Enable() {
            IsDisabled = false;

            this.RecursiveInvalidateVerifyCache();

            InvalidateVerifyCaches();
        }

        /// <summary>
        /// Because a disabled node is skipped in verification and excluded from scope, objects
        /// referenced by its expressions and those of its intermediate descendants may have stale
        /// messages. The expressions are gathered into a HashSet, and the referenced objects are
        /// deduplicated with Distinct so each cache is invalidated once.
        /// </summary>
        public void InvalidateVerifyCaches() {
            var expressions = new System.Collections.Generic.HashSet<ParsedExpression>();
            expressions.AddRange(GetParsedExpressions());
            expressions.AddRange(this.GetAllChildrenOfType<IIntermediateObject>().SelectMany(obj => obj.AsAbstractObject.GetParsedExpressions()));

            expressions.SelectMany(e => e.ReferedObjects).Distinct().Apply(obj => obj.InvalidateSelfVerifyCache());

            // Node and widget referers both have their own verify cache invalidated.
            Referers.Where(r => r is AbstractNode || r is AbstractWidget).Apply(r => ((AbstractObject)r).InvalidateSelfVerifyCache());
        }

        /// <summary>
        /// Keeps outgoing links whose target does not lead only back to this node, and returns
        /// their target only if exactly one distinct target remains. Example: A links to B and B
        /// links to C, so B's single distinct target is C, not A; B is returned. If B links only
        /// back to A, that link is dropped and the result is null. If A links to both B and C,
        /// there are two targets and the result is null.
        /// </summary>
        protected virtual AbstractNode GetTargetNodeForInLinksRerouting() {
            return (from link in Links.Where(link => link.TargetNode.Links.Select(l => l.TargetNode).Distinct().FirstIfSingleOrDefault() != this)
                    select link.TargetNode).Distinct().FirstIfSingleOrDefault();
        }

        /// <summary>
        /// Returns no links when no single reroute target exists. Otherwise it returns the
        /// non-comment incoming links that CanChangeLinkTarget allows to move to that target; the
        /// rest stay on this node.
        /// </summary>
        private IEnumerable<AbstractLink> GetInLinksToReroute(out AbstractNode newTarget) {
            newTarget = GetTargetNodeForInLinksRerouting();
            if (newTarget == null) {
                return Enumerable.Empty<AbstractLink>();
            }
            // Copied into a local because a lambda cannot capture an out parameter.
            var newLinkTarget = newTarget;
            return InLinks.Where(
                link => link.AbstractLinkKind != AbstractLinkKind<Links.Comment.Kind>.Instance && CanChangeLinkTarget(link, newLinkTarget)
            );
        }

        /// <summary>
        /// On delete, incoming links are only retargeted; nothing is removed here. When the parent
        /// flow is a zombie, no rerouting is done.
        /// </summary>
        protected override void OnStartingToDelete() {
            base.OnStartingToDelete();
            if (Parent.AsAbstractObject.IsZombie) {
                return;
            }

            AbstractNode newTarget;
            var inLinks = GetInLinksToReroute(out newTarget);
            foreach (AbstractLink inLink in inLinks.ToArray()) {
                inLink.TargetNode = newTarget;
            }
        }

        /// <summary>
        /// Default outgoing link is a Sequence link. Subclasses with other link kinds override this
        /// together with GetNextLinkKindAndDisplayName.
        /// </summary>
        public virtual AbstractLink LinkTo(AbstractNode destination) {
            return new Links.Sequence(this, destination);
        }

        public virtual Pair<AbstractLinkKind, string> GetNextLinkKindAndDisplayName() {
            return Pair.Create<AbstractLinkKind, string>(AbstractLinkKind<Links.Sequence.Kind>.Instance, string.Empty);
        }

        /// <summary>
        /// Rechecks an existing link. The counts are taken as they are, not plus one, because a
        /// link that is already made is counted in both the target's in-links and the source's
        /// Links.
        /// </summary>
        public static bool LinkAllowed(AbstractLink link) {
            return link.SourceNode.CheckIfValidLinkDestination(link.AbstractLinkKind, link.TargetNode,
                             () => link.TargetNode.NonCommentInLinks.Count()) &&
                       LinkCardinalityAllowed(link.SourceNode.AbstractNodeKind.AllowedOutLinks, () => link.SourceNode.Links.Count);
        }

        /// <summary>
        /// Default rule: a destination kind that allows zero non-comment in-links can never be a
        /// target. Negative cardinality codes pass this check.
        /// </summary>
        public virtual bool CheckIfValidLinkTarget(AbstractLinkKind linkKind, AbstractNodeKind destinationNodeKind) {
            return destinationNodeKind.AllowedNonCommentInLinks != 0;
        }

        public virtual bool CheckIfValidLinkSource(AbstractLinkKind linkKind, AbstractNodeKind sourceNodeKind) {
            return sourceNodeKind.AllowedOutLinks != 0;
        }

        /// <summary>
        /// The single gate shared by all link checks. Both ends must have the same disabled state
        /// and the same parent. A self-link is allowed only for loop-back kinds. The source must
        /// accept the destination kind and the destination must accept the source kind. The
        /// destination's in-link count, supplied by the caller with or without the pending link,
        /// must fit its cardinality.
        /// </summary>
        protected virtual bool CheckIfValidLinkDestination(AbstractLinkKind linkKind, AbstractNode destination, Func<int> currentCount) {
            // never connect to an object in a different flow (flows don't share scopes) and to commments attached to a disabled model node
            return IsDisabled == destination.IsDisabled &&
                (linkKind.AllowLoopBack || destination != this) &&
                Parent == destination.Parent &&
                CheckIfValidLinkTarget(linkKind, destination.AbstractNodeKind) &&
                destination.CheckIfValidLinkSource(linkKind, AbstractNodeKind) &&
                LinkCardinalityAllowed(destination.AbstractNodeKind.AllowedNonCommentInLinks, currentCount);
        }

        /// <summary>
        /// Adds one for the link about to be made. Example: with AllowedOutLinks 1 and one existing
        /// link, the check is 2 &lt;= 1, which is false. With -3 (exactly one) it passes only when
        /// no link exists yet, since 0 + 1 == 1.
        /// </summary>
        public bool MoreOutLinksAllowed() {
            return LinkCardinalityAllowed(AbstractNodeKind.AllowedOutLinks, () => Links.Count() + 1);
        }

        /// <summary>
        /// Uses the link kind this node would create next and counts that pending link on the
        /// destination. Unlike CanChangeLinkTarget, it rejects a second link to the same
        /// destination whatever AllowRepetition says, and it also checks this node's own out-link
        /// limit.
        /// </summary>
        public virtual bool CanBeLinkedTo(AbstractNode destination) {
            return
                CheckIfValidLinkDestination(GetNextLinkKindAndDisplayName().First, destination,
                    () => destination.NonCommentInLinks.Count() + 1)
                && !Links.Any(l => l.TargetNode == destination)
                && MoreOutLinksAllowed();
        }

        /// <summary>
        /// Current counts are used, without adding the link, because the link being checked is not
        /// added to the target here.
        /// </summary>
        public static bool IsValidLinkTarget(AbstractLink link, AbstractNode targetNode) {
            return link.SourceNode.CheckIfValidLinkDestination(link.AbstractLinkKind, targetNode,
                        () => targetNode.NonCommentInLinks.Count());
        }

        /// <summary>
        /// Moving a link adds one in-link to the new target, hence the + 1. The repetition test
        /// looks for any existing in-link of the new target from the same source.
        /// </summary>
        public static bool CanChangeLinkTarget(AbstractLink link, AbstractNode newTargetNode) {
            return
                (link.AbstractLinkKind.AllowLoopBack || newTargetNode != link.TargetNode) &&
                (link.AbstractLinkKind.AllowRepetition || !newTargetNode.InLinks.Any(l => l.SourceNode == link.SourceNode)) &&
                link.SourceNode.CheckIfValidLinkDestination(link.AbstractLinkKind, newTargetNode, () => newTargetNode.NonCommentInLinks.Count() + 1);
        }

        /// <summary>
        /// Moving the source leaves the target's in-link count unchanged, so that count is not
        /// incremented; the new source gains one outgoing link, so its count is. The new source
        /// must differ from both ends, share the target's parent and be allowed to own this link
        /// kind.
        /// </summary>
        public static bool CanChangeLinkSource(AbstractLink link, AbstractNode newSourceNode) {
            return
                newSourceNode != link.SourceNode &&
                newSourceNode != link.TargetNode &&
                newSourceNode.Parent == link.TargetNode.Parent &&
                link.AbstractLinkKind.IsAllowedIn(newSourceNode) &&
                (link.AbstractLinkKind.AllowRepetition || !link.TargetNode.InLinks.Any(l => l.SourceNode == newSourceNode)) &&
                LinkCardinalityAllowed(newSourceNode.AbstractNodeKind.AllowedOutLinks, () => newSourceNode.Links.Count() + 1) &&
                newSourceNode.CheckIfValidLinkDestination(link.AbstractLinkKind, link.TargetNode, () => link.TargetNode.NonCommentInLinks.Count());
        }

        /// <summary>
        /// Negative values are codes rather than limits: -2 unlimited, -3 exactly one, -1 one or
        /// more; zero and positive values are maximums. Example: allowed 2 with current 3 gives
        /// false. For -2 the count lambda is never invoked.
        /// </summary>
        private static bool LinkCardinalityAllowed(int allowed, Func<int> current) {
            switch (allowed) {
                case -2:
                    // unlimited
                    return true;
                case -3:
                    // exactly one
                    return current() == 1;
                case -1:
                    // one or more
                    return current() >= 1;
                default:
                    return current() <= allowed;
            }
        }

        AbstractNode INode.AsAbstractNode => this;

        #region INode API Implementation

        public IBreakpointable BreakpointTarget {
            // The cast throws InvalidCastException for node types that do not implement
            // IBreakpointable.
            get { return (IBreakpointable)this; }
        }

        #endregion

        #region Data validation

        /// <summary>
        /// A link that starts referring to this node changes the flow graph, so a parent flow with
        /// scope is told to recompute. Other referers do not trigger this.
        /// </summary>
        internal override void OnAfterRefererAdded(IReferer referer) {
            base.OnAfterRefererAdded(referer);
            if (referer is AbstractLink) {
                (Parent as AbstractFlowWithScope)?.OnGraphChanged();
            }
        }

        internal override void OnAfterRefererRemoved(IReferer referer) {
            base.OnAfterRefererRemoved(referer);

            if (referer is AbstractLink) {
                (Parent as AbstractFlowWithScope)?.OnGraphChanged();
            }
        }

        #endregion

        #region scope invalidation methods

        /// <summary>
        /// Invalidates the caches of the possible referers of any referable object if its scope is a flow. The invalidation of scope caches
        /// isn't optimized at this moment and due to that all the scope should be invalidated. This is more expensive for htis scope but ensures
        /// no inconsistency is created. 
        /// Since the invcariants of ModelScopeEntries changed, this also affects the invariants of all entries within the scope.
        /// </summary>
        public virtual void InvalidateTopLevelScopeEntriesCachesOfPossibleReferers() {
            // Only nodes that can be referred to in scope affect other objects' scope entries;
            // other nodes return at once.
            var referedInScopeNode = this as IReferedInScope;
            if (referedInScopeNode == null) {
                return;
            }
            var parentFlow = Parent as AbstractFlowWithScope;
            if (parentFlow != null) {
                parentFlow.InvalidateTopLevelScopeEntriesCaches();
                // Beyond the flow's own caches, every object the flow reports as depending on this
                // node's scope is invalidated too.
                parentFlow.GetScopeDependentObjectsOfNode(referedInScopeNode).Apply(obj => obj.InvalidateTopLevelScopeEntriesCaches());
            }
        }

        /// <summary>
        /// A disabled node is never offered in scope, whatever the base rules say.
        /// </summary>
        public override bool ExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition) {
            return IsDisabled || base.ExcludeFromScope(context, propertyInEdition);
        }

        /// <summary>
        /// Breadth-first walk from this node. By default it follows incoming links back to their
        /// sources; with forwards set, it follows outgoing links to their targets and also visits
        /// the sources of comment links attached to each node. Nodes failing extraCondition are
        /// neither returned nor expanded. The HashSet stops cycles from being visited twice. If
        /// this node fails the condition, the result is empty.
        /// </summary>
        public System.Collections.Generic.HashSet<AbstractNode> GetSelfAndPreviousOrNextNodes(Predicate<AbstractNode> extraCondition = null, bool forwards = false) {
            if (extraCondition == null) {
                extraCondition = n => true;
            }

            var result = new System.Collections.Generic.HashSet<AbstractNode>();
            var inspectionQueue = new Queue<AbstractNode>();

            if (extraCondition(this)) {
                result.Add(this);
                inspectionQueue.Enqueue(this);
            }

            while (!inspectionQueue.IsEmpty()) {
                var queueHead = inspectionQueue.Dequeue();
                var links = forwards ? queueHead.Links : queueHead.InLinks;
                // Comments point into the node they annotate, so only a forward walk reaches them
                // through incoming comment links.
                var comments = forwards ? queueHead.InLinks.OfType<Links.Comment>().Select(link => link.SourceNode) : Enumerable.Empty<AbstractNode>();
                foreach (var nextNode in links.Select(link => forwards ? link.TargetNode : link.SourceNode).Concat(comments)) {
                    if (!extraCondition(nextNode) || result.Contains(nextNode)) {
                        continue;
                    }

                    result.Add(nextNode);
                    inspectionQueue.Enqueue(nextNode);
                }
            }

            return result;
        }

        public virtual bool AllowsLinks { get { return true; } }

        /// <summary>
        /// True when exactly one link leaves the node.
        /// </summary>
        public bool HasOneLink => Links.IsSingle();

        #endregion

        #region Icon

        public override Icon Icon {
            // The icon depends on the parent object, so the same node kind can show different
            // icons in different containers.
            get { return AbstractNodeKind.GetIconForObject(Parent.AsAbstractObject, false); }
        }
        #endregion

        #region Importing

        /// <summary>
        /// After a refresh that set IsDisabled, the parent flow's async state and graph are
        /// recomputed, because disabled nodes change what the flow executes.
        /// </summary>
        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
            base.RefreshState(reason, wasSet, additionalDataGetter);
            if (wasSet(IsDisabledPropertyMetadata)) {
                var parentFlowWithScope = Parent as AbstractFlowWithScope;
                if (parentFlowWithScope != null) {
                    (parentFlowWithScope as IAsyncAction)?.InvalidateIsAsync();
                    parentFlowWithScope.OnGraphChanged();
                }
            }
        }

        /// <summary>
        /// Compares positions on a 228-unit grid by rounding each coordinate's cell index. Example:
        /// X 1000 gives 4.39, which rounds to 4, while X 1050 gives 4.61, which rounds to 5, so
        /// these differ; X 1050 and X 1100 (4.82, rounding to 5) match. Math.Round rounds halves to
        /// even, so 342/228 = 1.5 goes to 2.
        /// </summary>
        public static bool NodesHaveSamePosition(AbstractNode node1, AbstractNode node2) {
            double increment = 228;

            return Math.Round(node1.X / increment) == Math.Round(node2.X / increment) && Math.Round(node1.Y / increment) == Math.Round(node2.Y / increment);
        }

        #endregion

        #region Scope cache function and entry

        protected class AbstractNodeScopeCache : AbstractObjectScopeCache {
            /// <summary>
            /// Adds to the owner's scope the other nodes visible from it in its flow. In action
            /// flows, queries are added as direct children of the flow, regardless of visibility.
            /// The feature flag chooses which flows do this: traditional web ones when it is on,
            /// and non-new-runtime ones when it is off. Those queries are then filtered out of the
            /// visible-node pass, so each is added once.
            /// </summary>
            protected override void AddExtraEntries() {
                base.AddExtraEntries();
                var abstractFlow = Owner.Parent as AbstractFlow;
                if (abstractFlow != null) {
                    // By default no node is excluded; it is replaced only when queries were
                    // already added above.
                    var excludeNodeFromScope = new Func<IReferedInScope, bool>(node => false);

                    var abstractActionFlow = abstractFlow as AbstractActionFlow;
                    if (abstractActionFlow != null) {
                        if (FeaturesProvider.Values.ServiceModulesWithErrorOnFormerAggregateAccess) {
                            if (abstractFlow.IsTraditionalWeb()) {
                                abstractActionFlow.GetDirectChildrenOfType<Nodes.AbstractQuery>()
                                    .Apply(query => Add(query));
                                excludeNodeFromScope = node => node is Nodes.AbstractQuery;
                            }
                        } else if (!abstractFlow.IsNewRuntimeObject()) {
                            abstractActionFlow.GetDirectChildrenOfType<Nodes.AbstractQuery>()
                                .Apply(query => Add(query));
                            excludeNodeFromScope = node => node is Nodes.AbstractQuery;
                        }
                    }

                    var flowWithScope = abstractFlow as AbstractFlowWithScope;
                    if (flowWithScope != null) {
                        flowWithScope.GetVisibleNodeListForNode(Owner)
                                     .OfType<IReferedInScope>()
                                     .Where(node => node != Owner && !excludeNodeFromScope(node))
                                     .Apply(node => Add(node));
                    }
                }
            }
            
            public override ScopeCache GetParent(AbstractObject context, PropertyDescriptors.PropertyDescriptor property) {
                Owner.GetParent();
                return base.GetParent(context, property);
            }

            /// <summary>
            /// The cast assumes the cache is only built by AbstractNodeScopeCache's constructor,
            /// which takes an AbstractNode.
            /// </summary>
            private AbstractNode Owner {
                get { return (AbstractNode)owner; }
            }

            public AbstractNodeScopeCache(AbstractNode owner) : base(owner) { }
            
            protected override void AddEntries() {
                base.AddEntries();
            }
        }

        protected class AbstractNodeScopeEntry : AbstractObjectScopeEntry {
        /// <summary>
        /// Node scope entries contribute no child entries by default.
        /// </summary>
        public virtual global::System.Collections.Generic.IEnumerable<global::ServiceStudio.Scope.ScopeEntry> EnumerateChildren() => global::System.Linq.Enumerable.Empty<global::ServiceStudio.Scope.ScopeEntry>();
            private AbstractNode Owner {
                get { return (AbstractNode)OwnerObject; }
            }

            public AbstractNodeScopeEntry(ScopeEntry parent, AbstractObject context, AbstractNode owner) : base(parent, context, owner) {
            }
        }

        #endregion

        /// <summary>
        /// Only node kinds shown in the module tree are merged as separate units.
        /// </summary>
        public override bool IsMergeUnit {
            get { return AbstractObjectKind.IsShownInESpaceTree; }
        }

        /// <inheritdoc/>
        public override bool SupportsFind {
            // A node can be found by search if its kind is a top-level scope entry or is shown in
            // the module tree.
            get { return AbstractObjectKind.IsTopLevelScopeEntry || AbstractObjectKind.IsShownInESpaceTree; }
        }

        #region Properties

        #region Fields for basic implementation

        private int _x;
        /// <summary>
        /// Static accessor pairs shared by all instances; they give Operations.CreateChangeField
        /// read and write access to each private field when a change is recorded.
        /// </summary>
        private static Func<AbstractNode, int> _xGetter = obj => obj._x;
        private static Action<AbstractNode, int> _xSetter = (obj, val) => obj._x = val;
        private int _y;
        private static Func<AbstractNode, int> _yGetter = obj => obj._y;
        private static Action<AbstractNode, int> _ySetter = (obj, val) => obj._y = val;
        private bool _isDisabled;
        private static Func<AbstractNode, bool> _isDisabledGetter = obj => obj._isDisabled;
        private static Action<AbstractNode, bool> _isDisabledSetter = (obj, val) => obj._isDisabled = val;

        #endregion

        #region XPropertyMetadata

        /// <summary>
        /// Its string default "1000" matches XDefaultValue.
        /// </summary>
        public static readonly PropertyMetadata XPropertyMetadata = new PropertyMetadata("X", "X", true, "1000", false, false, false, false, true, false, true, false, false, false, true, false, true, false, null);

        #endregion

        #region XPropertyDescriptor

        public static readonly IntegerPropertyDescriptor<AbstractNode> XPropertyDescriptor = new IntegerPropertyDescriptor<AbstractNode>(
                    info: new PropertyDescriptorInfo(
                                        BridaNia.MetaModel.Enumerations.PropertyType.Generic,
                                        name: "X",
                                        displayName: "Horizontal Position",
                                        null,
                                        default,
                                        default,
                                        false,
                                        false,
                                        false,
                                        false,
                                        false,
                                        false,
                                        defaultValue: obj => ((AbstractNode)obj).XDefaultValue,
                                        default
                                    ),
                    o => XPropertyMetadata,
                    obj => obj.X,
                    (obj, val) => obj.X = val);

        #endregion

        public int X {
            get { return _x; }
            set { SetX(value, SetReason.PropertyChanged); }
        }
        /// <summary>
        /// Equal values are a no-op, so no change is recorded and no event fires. The change is
        /// recorded before the field is written, while the old value is still readable. The finally
        /// block releases the write lock even if recording or the update event throws.
        /// </summary>
        private void SetX(int value, SetReason reason) {
            if(_x != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _xGetter, _xSetter, XPropertyDescriptor.PropertyCSharpType);
                    _x = value;
                    OnPropertyUpdate(XPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        #region YPropertyMetadata

        /// <summary>
        /// Its string default "1000" matches YDefaultValue.
        /// </summary>
        public static readonly PropertyMetadata YPropertyMetadata = new PropertyMetadata("Y", "Y", true, "1000", false, false, false, false, true, false, true, false, false, false, true, false, true, false, null);

        #endregion

        #region YPropertyDescriptor

        public static readonly IntegerPropertyDescriptor<AbstractNode> YPropertyDescriptor = new IntegerPropertyDescriptor<AbstractNode>(
                    info: new PropertyDescriptorInfo(
                                        BridaNia.MetaModel.Enumerations.PropertyType.Generic,
                                        name: "Y",
                                        displayName: "Vertical Position",
                                        null,
                                        default,
                                        default,
                                        false,
                                        false,
                                        false,
                                        false,
                                        false,
                                        false,
                                        defaultValue: obj => ((AbstractNode)obj).YDefaultValue,
                                        default
                                    ),
                    o => YPropertyMetadata,
                    obj => obj.Y,
                    (obj, val) => obj.Y = val);

        #endregion

        public int Y {
            get { return _y; }
            set { SetY(value, SetReason.PropertyChanged); }
        }
        /// <summary>
        /// Same pattern as SetX: skip when equal, record the change, assign, notify, then always
        /// release the lock.
        /// </summary>
        private void SetY(int value, SetReason reason) {
            if(_y != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _yGetter, _ySetter, YPropertyDescriptor.PropertyCSharpType);
                    _y = value;
                    OnPropertyUpdate(YPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        #region IsDisabledPropertyMetadata
        public static readonly PropertyMetadata IsDisabledPropertyMetadata = new PropertyMetadata("IsDisabled", "IsDisabled", false, string.Empty, true, false, false, false, false, false, true, false, false, false, false, false, true, false, null);

        #endregion IsDisabledPropertyMetadata

        #region IsDisabledPropertyDescriptor
        public static readonly BooleanPropertyDescriptor<AbstractNode> IsDisabledPropertyDescriptor = new BooleanPropertyDescriptor<AbstractNode>(
                    info: new PropertyDescriptorInfo(
                                        BridaNia.MetaModel.Enumerations.PropertyType.UserVisible,
                                        name: "IsDisabled",
                                        displayName: "IsDisabled",
                                        null,
                                        default,
                                        default,
                                        false,
                                        false,
                                        false,
                                        false,
                                        false,
                                        false,
                                        defaultValue: obj => false,
                                        default
                                    ),
                    o => IsDisabledPropertyMetadata,
                    obj => obj.IsDisabled,
                    (obj, val) => obj.IsDisabled = val);
        #endregion

        public bool IsDisabled {
            get { return _isDisabled; }
            set { SetIsDisabled(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// Same pattern as SetX. ToggleDisabled and the IFlowNode mapping both write through here,
        /// so every disabled change is recorded and raises the update event.
        /// </summary>
        private void SetIsDisabled(bool value, SetReason reason) {
            if(_isDisabled != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _isDisabledGetter, _isDisabledSetter, IsDisabledPropertyDescriptor.PropertyCSharpType);
                    _isDisabled = value;
                    OnPropertyUpdate(IsDisabledPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Built once per instance: the base descriptors followed by X, Y and IsDisabled,
        /// materialized with ToArray so later reads do not re-enumerate the base sequence.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get {
                return properties ?? (properties = base.Properties.Concat(new PropertyDescriptor[] {
                    XPropertyDescriptor, YPropertyDescriptor, IsDisabledPropertyDescriptor }).ToArray());
            }
        }

        /// <summary>
        /// Resolves this class's three names directly and defers every other name to the base
        /// class.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name) {
            if (name == XPropertyDescriptor.Name)
                return XPropertyDescriptor;
            if (name == YPropertyDescriptor.Name)
                return YPropertyDescriptor;
            if (name == IsDisabledPropertyDescriptor.Name)
                return IsDisabledPropertyDescriptor;
            return base.GetPropertyByName(name);
        }


        protected override void ValidateProperties(Action<VerifyMessage> addMessage) {

            base.ValidateProperties(addMessage);
        }
        #endregion  //Properties

        #region ObjectKind

        /// <summary>
        /// Sealed so that a node's object kind is always its node kind; the link and verify rules
        /// read cardinalities from that kind.
        /// </summary>
        public sealed override AbstractObjectKind AbstractObjectKind {
            get { return AbstractNodeKind; }
        }

        #endregion

        #region Links

        /// <summary>
        /// Zero is treated as unset: a node at X 0 is moved to 1000. The assignment goes through
        /// the setter, so it is recorded like any edit.
        /// </summary>
        private void InitializeDefaultValues() {
            if (X == 0) {
                X = XDefaultValue;
            }
            if (Y == 0) {
                Y = YDefaultValue;
            }
        }

        public int XDefaultValue { get { return 1000; } }

        public int YDefaultValue { get { return 1000; } }

        /// <summary>
        /// Starts as a shared empty collection; a real collection is created when the first child
        /// is added or the links are loaded.
        /// </summary>
        private ISSCollection<AbstractLink> _links = Collections.EmptyCollection<AbstractLink>();

        private static Func<AbstractNode, ISSCollection<AbstractLink>> _linksGetter = obj => obj._links;

        private static Action<AbstractNode, ISSCollection<AbstractLink>> _linksSetter = (obj, val) => obj._links = val;

        /// <summary>
        /// The private setter records the swap only when the reference changes, as happens when
        /// AddChild replaces the empty collection.
        /// </summary>
        public ISSCollection<AbstractLink> Links {
            get { return _links; }
            private set {
                if(_links != value) {
                    Operations.CreateChangeField(this, _linksGetter, _linksSetter);
                    _links = value;
                }
            }
        }

        public static readonly CollectionMetadata LinksCollectionMetadata = new CollectionMetadata(
            CollectionIndex.Links,
            "Connectors",
            true,
            false,
            false,
            false,
            false,
            false,
            false,
            null,
            "All",
            false,
            typeof(AbstractLinkKind),
            false, false,
            false,
            true,
            false,
            true,
            false);

        /// <summary>
        /// The Links collection accepts only link kinds that allow themselves in this node; other
        /// collections defer to the base class.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
            return collectionIndex == CollectionIndex.Links ? childKind is AbstractLinkKind && childKind.IsAllowedIn(this) :
            base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
            return collectionIndex == CollectionIndex.Links ? _links :
            base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        /// <summary>
        /// During load, the current collection is expected to be the read-only empty one, unless
        /// the feature flag allows collections that may hold system objects. If it is empty, a
        /// collection of the requested capacity is created. Otherwise its existing items must all
        /// come from the system structure and are copied into a larger one. Example: capacity 5
        /// with 2 existing links gives capacity 7.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
            if(collectionIndex == CollectionIndex.Links) {
                if(!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                    DebugExtensions.MustBeTrue(_links.IsReadOnly);
                } else {
                    DebugExtensions.MustBeTrue(_links.IsReadOnly || collectionIndex.MayContainSystemObjects());
                }

                if(Collections.IsEmpty(_links)) {
                    _links = Collections.CreateSSCollection<AbstractLink>(this, LinksCollectionMetadata, capacity);
                } else {
                    DebugExtensions.MustBeTrue(_links.All(x => x.FromSystemStructure));
                    var auxCollection = _links;
                    _links = Collections.CreateSSCollection<AbstractLink>(this, LinksCollectionMetadata, capacity + auxCollection.Count);
                    _links.AddAll(auxCollection);
                }
            } else {
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }
        }

        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
            return collectionIndex == CollectionIndex.Links ?
                Collections.IsEmpty(Links) :
                base.ChildCollectionIsEmpty(collectionIndex);
        }

        #region IParent<AbstractLink> Members

        /// <summary>
        /// The swap to a real collection and the add both run inside the module's scope-cache
        /// change wrapper. Add must report success, which AndCheckResult checks. The child-added
        /// and collection-updated events fire afterwards, outside the wrapper.
        /// </summary>
        void IParent<AbstractLink>.AddChild(AbstractLink child, bool isLazyLoading) {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate {
                Links = Collections.Initialize<AbstractLink>(Links, this, LinksCollectionMetadata);
                DebugExtensions.AndCheckResult(Links.Add(child));
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(LinksCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        /// <summary>
        /// Removal is also wrapped for scope caches. Here the collection update event fires before
        /// the child-removed hook, the reverse of the order in AddChild.
        /// </summary>
        void IParent<AbstractLink>.RemoveChild(AbstractLink child) {

            var position = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => DebugExtensions.AndCheckResult(Links.Remove(child)));

            OnCollectionUpdate(LinksCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, position);
        }

        void IParent<AbstractLink>.OnChildUpdate(AbstractLink child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {

            OnCollectionUpdate(LinksCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<AbstractLink>.GetChildCollectionMetadata(AbstractLink child) {
            return LinksCollectionMetadata;
        }

        ISSCollection<AbstractLink> IParent<AbstractLink>.GetChildCollection(AbstractLink child) {
            return Links;
        }

        #endregion

        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
            return (kind is AbstractLinkKind) ?
                LinksCollectionMetadata :
                base.GetChildCollectionMetadataForKind(kind);
        }

        #endregion

        #region Parent

        /// <summary>
        /// The cast throws InvalidCastException if the parent is not a node container.
        /// </summary>
        public IParent<AbstractNode> Parent => (IParent<AbstractNode>)GetParent();

        #endregion

        #region Reset model site properties

        public sealed override void Execute(ParentDependentAction action) {
            action.Execute(Parent, this);
        }

        #endregion

        #region Constructors

        /// <summary>
        /// The typed overloads only choose the container type; each funnels into the IParent
        /// constructor, which starts with no links.
        /// </summary>
        protected AbstractNode(AbstractEntity parent)
            : this((IParent<AbstractNode>)parent) { }

        protected AbstractNode(AbstractFlow parent)
            : this((IParent<AbstractNode>)parent) { }

        protected AbstractNode(NRNodes.AbstractWebInteractiveContentNode parent)
            : this((IParent<AbstractNode>)parent) { }

        protected AbstractNode(BridaNia.ObjectKeys.ObjectKey key) : base(key) {
            _links = Collections.EmptyCollection<AbstractLink>();
        }

        protected AbstractNode(IParent<AbstractNode> parent) : base(parent.AsAbstractObject) {
            _links = Collections.EmptyCollection<AbstractLink>();
        }

        protected internal AbstractNode(IParent<AbstractNode> parent, BridaNia.ObjectKeys.ObjectKey key) : base(parent.AsAbstractObject, key) {
            _links = Collections.EmptyCollection<AbstractLink>();
        }

        /// <summary>
        /// Reads in the order Serialize writes: X, Y, disabled flag, then links. A null link
        /// collection from the reader is replaced with the shared empty one, so Links is never
        /// null.
        /// </summary>
        protected AbstractNode(IUndoDeserializer reader) : base(reader) {
            _links = Collections.EmptyCollection<AbstractLink>();

            reader.Read(out _x);
            reader.Read(out _y);
            reader.Read(out _isDisabled);
            reader.Read(out _links);
            if(_links == null) {
                _links = Collections.EmptyCollection<AbstractLink>();
            }
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Each value is written only when the writer asks for it; the field order must stay in
        /// step with the undo constructor.
        /// </summary>
        public override void Serialize(IBinarySerializer writer) {
            base.Serialize(writer);

            if(writer.ShouldSerialize(XPropertyMetadata)) {
                writer.Write(_x);
            }

            if(writer.ShouldSerialize(YPropertyMetadata)) {
                writer.Write(_y);
            }

            if(writer.ShouldSerialize(IsDisabledPropertyMetadata)) {
                writer.Write(_isDisabled);
            }

            if(writer.ShouldSerialize(LinksCollectionMetadata)) {
                writer.Write(Links);
            }
        }
        #endregion

        #region Persistence

        /// <summary>
        /// Assigns the fields directly, bypassing the setters, so loading records no change and
        /// raises no event.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
            base.LoadPropertyAttributes(loader);

            _x = loader.GetInteger(XPropertyMetadata);
            _y = loader.GetInteger(YPropertyMetadata);
            _isDisabled = loader.GetBoolean(IsDisabledPropertyMetadata);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver) {
            base.SavePropertyAttributes(saver);

            if(saver.ShouldSave(this, XPropertyMetadata)) {
                saver.AddAttribute(XPropertyMetadata, _x);
            }

            if(saver.ShouldSave(this, YPropertyMetadata)) {
                saver.AddAttribute(YPropertyMetadata, _y);
            }

            if(saver.ShouldSave(this, IsDisabledPropertyMetadata)) {
                saver.AddAttribute(IsDisabledPropertyMetadata, _isDisabled);
            }

        }

        protected override void InnerLoadChildren(IXmlDeserializer loader) {
            base.InnerLoadChildren(loader);

            if(loader.ShouldLoad(LinksCollectionMetadata)) {
                loader.LoadChildren(this, CollectionIndex.Links);
            }
        }

        public override void SaveChildren(IXmlSerializer saver) {
            base.SaveChildren(saver);


            if(saver.ShouldSave(this, LinksCollectionMetadata)) {
                // Links are ordered by Key so saved output does not depend on the order links were
                // added.
                saver.SaveChildren(
                    this,
                    LinksCollectionMetadata,
                    Links.OrderBy(o => o.Key),
                    Links.Count
                );
            }
        }
        #endregion //Persistence

        #region Call events for merged properties

        /// <summary>
        /// Merged values are written without the usual setter events, so the update event is raised
        /// here for each property the merge set.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
            base.CallEventsForMergedProperties(wasSet);

            if (wasSet(XPropertyMetadata)) {
                OnPropertyUpdate(XPropertyMetadata);
            }

            if (wasSet(YPropertyMetadata)) {
                OnPropertyUpdate(YPropertyMetadata);
            }

            if (wasSet(IsDisabledPropertyMetadata)) {
                OnPropertyUpdate(IsDisabledPropertyMetadata);
            }
        }

        #endregion

        #region Merge

        /// <summary>
        /// Copies X, Y and the disabled flag from the matched foreign node through the recorded
        /// setters. Properties the match says to skip are added to skippedProperties instead of
        /// being copied.
        /// </summary>
        internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties) {
            base.MergeRegularProperties(skippedProperties);

            var foreignObject = (AbstractNode)Match.ForeignObject;

            if (Match.SkipProperty(XPropertyMetadata)) {
                skippedProperties.Add(XPropertyMetadata);
            } else {
                SetX(foreignObject.X, SetReason.Merge);
            }

            if (Match.SkipProperty(YPropertyMetadata)) {
                skippedProperties.Add(YPropertyMetadata);
            } else {
                SetY(foreignObject.Y, SetReason.Merge);
            }

            if (Match.SkipProperty(IsDisabledPropertyMetadata)) {
                skippedProperties.Add(IsDisabledPropertyMetadata);
            } else {
                SetIsDisabled(foreignObject.IsDisabled, SetReason.Merge);
            }
        }

        #endregion

        #region SpecificPropertyCollection

        /// <summary>
        /// Lazily built static list with no lock of its own; in the shown code it is first reached
        /// from inside the lock in PropertyCollection. It includes a wrapper descriptor for the
        /// Links collection.
        /// </summary>
        protected override List<PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection {
            get {
                if (specificProperties == null) {
                    specificProperties = new List<PropertyDescriptors.IPropertyDescriptor>() {
                        XPropertyDescriptor, YPropertyDescriptor, IsDisabledPropertyDescriptor,
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.Links, "Links")
                    };
                }
                return specificProperties;
            }
        }
        #endregion // SpecificPropertyCollection

        #region PropertyCollection

        /// <summary>
        /// Locks on the type object so the shared list is built once across threads.
        /// inheritedProperties is empty here, so the result is the specific descriptors after
        /// CustomizePropertiesOrder.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection {
            get {
                lock (typeof(AbstractNode)) {
                    if (inheritedProperties == null) {
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }
                    if (propertyCollection == null) {
                        propertyCollection = new List<PropertyDescriptors.IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }
        #endregion

        #region ClearCachedValues

        /// <summary>
        /// Any change to the link collection invalidates this node's own verify cache, because
        /// VerifyOutLinks counts Links.
        /// </summary>
        protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata) {
            base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);
            if (metadata == LinksCollectionMetadata) {
                InvalidateSelfVerifyCache();
                return; 
            }
        }
        #endregion
    }
}
