/*
 * Supplies the shared kind behaviour for flow nodes and chiefly resolves which object an imported
 * reference should point to. Link referers are limited to nodes under the link source's parent. A
 * screen destination in another screen flow is redirected to a GoTo-destination node in the
 * referer's server screen flow, which is reused or created, announced through a hook and arranged
 * beside the referer. The lookup runs wrapped in every node's load-or-import execution. The kind
 * also adds origin data behind a feature flag and declares parent and link limits.
 */
using static global::ServiceStudio.Model.Flows;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using BridaNia.RuntimeCommon;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using System;
using System.Linq;
using ServiceStudio.Common.FeatureManagement;


namespace ServiceStudio.Model
{
    public abstract class AbstractNodeKind : AbstractObjectKind, IDraggableKind, IDraggableObject
    {
        /// <summary>
        /// The hook told of each GoTo-destination node that picking a destination created (see
        /// DestinationPropertyDescriptor.LinkIndirectlyCreated for the links).
        /// </summary>
        public static Action<Nodes.AbstractGoToDestinationNode> GoToDestinationIndirectlyCreated;

        public virtual string FriendlyName => null;
        /// <summary>
        /// True for any nonzero limit, including AnyNumber: the default 1 gives true, -1 gives
        /// true, and only 0 gives false.
        /// </summary>
        public bool CanLink => AllowedOutLinks != 0;

        public override AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args)
        {
            var referenceToBeCreate = base.CreateReferenceOnImport(args);
            // When the base finds nothing to reference, no further scope or destination handling
            // is attempted.
            if (referenceToBeCreate == null) return null;

            var refererLink = args.Referer as AbstractLink;

            if (refererLink != null)
            {
                // Non-navigation links whose target lies outside the parent of the link's source
                // return null here, so no reference object is made for them. Navigation links
                // continue on.
                if (!(refererLink is Links.Navigation))
                {
                    var destinationNode = referenceToBeCreate as AbstractNode;
                    if (destinationNode != null && destinationNode.Parent != refererLink.SourceNode.Parent)
                        return null;
                }
            }

            // A GoTo-destination node referer gets the base result unchanged, skipping the scope
            // checks and any redirection to another destination.
            if (args.Referer is Nodes.AbstractGoToDestinationNode) return referenceToBeCreate;


            // By default every object counts as in scope; only link referers narrow this to
            // objects sharing the parent of the link's source node.
            Func<AbstractObject, bool> scopeVerificationCondition = _ => true;

            if (refererLink != null)
            {
                scopeVerificationCondition = refObj =>
                {
                    var refNode = refObj as AbstractNode;
                    if (refNode != null && refNode.Parent != refererLink.SourceNode.Parent)
                        return false;

                    return true;
                };
            }

            // The destination is either the referenced object itself or, for a GoTo-destination
            // node, the destination that node points to.
            var destination =
                referenceToBeCreate as IDestinationWithUrl ??
                ((referenceToBeCreate as Nodes.AbstractGoToDestinationNode)?.GetDestination());

            //Not a destination
            if (destination == null)
            {
                if (scopeVerificationCondition(referenceToBeCreate) == false)
                    return null;
                return referenceToBeCreate;
            }

            // A frequent destination is returned directly when it is in scope; otherwise
            // resolution continues through the referer's flow.
            if (destination.IsFrequentDestination
                && scopeVerificationCondition(destination.AsAbstractObject))
                return destination.AsAbstractObject;

            // Without an enclosing screen flow node there is no flow to redirect into, so the
            // plain reference is returned if it is in scope.
            var refererNode = args.Referer.AsAbstractObject.FindParentOrSelf<IScreenFlowNode>() as AbstractNode;
            if (refererNode == null)
            {
                if (scopeVerificationCondition(referenceToBeCreate) == false)
                    return null;
                return referenceToBeCreate;
            }

            IScreenFlowNode result = null;
            // The wrappers are built from the inside out: for flow nodes A then B, execute becomes
            // B's ExecuteDuringLoadOrImport around A's around GetValidDestination.
            System.Action execute = () => { result = GetValidDestination(destination, refererNode); };

            if (refererNode.Parent is AbstractFlow refererFlow)
                foreach (var node in refererFlow.Nodes)
                {
                    // Capturing the previous wrapper in a local makes each new lambda call the one
                    // before it; capturing execute directly would make the lambda call itself
                    // endlessly.
                    var previousAction = execute;
                    var currentNode = node;
                    execute = () => { currentNode.ExecuteDuringLoadOrImport(previousAction); };
                }

            execute();
            // Stays null if the innermost action never ran or no valid destination was found, so
            // the reference is dropped.
            return result?.AsAbstractObject;
        }

        public static IScreenFlowNode GetValidDestination(IDestinationWithUrl originalDestination,
                                                          AbstractNode refererNode)
        {
            var refererFlow = refererNode.FindParent<AbstractScreenFlow>();
            // A destination already in the referer's screen flow is used as is; only destinations
            // in another flow need a GoTo node.
            if (refererFlow == originalDestination.AsAbstractObject.GetParent())
                return originalDestination;

            return TryGetGoToDestinationNode(refererFlow, originalDestination, refererNode);
        }

        private static IScreenFlowNode TryGetGoToDestinationNode(AbstractScreenFlow refererFlow,
                                                                 IDestinationWithUrl originalDestination,
                                                                 AbstractNode refererNode)
        {
            var refererServerScreenFlow = refererFlow as AbstractServerScreenFlow;

            // Only server screen flows can hold GoTo-destination nodes; any other flow yields
            // null.
            if (refererServerScreenFlow == null)
                return null;

            // An existing GoTo node for the same destination is reused, so repeated references
            // share one node instead of creating duplicates.
            var goToDestinationNode =
                refererFlow.GetDirectChildrenOfType<Nodes.AbstractGoToDestinationNode>().FirstOrDefault(
                    node => node.GetDestination() == originalDestination);

            if (goToDestinationNode != null) return goToDestinationNode;

            var goToDestinationNodeKind = refererServerScreenFlow.AbstractServerScreenFlowKind.GoToDestinationNodeKind;

            if (goToDestinationNodeKind.IsValidDestination(originalDestination) == false)
                return null;

            goToDestinationNode =
                (Nodes.AbstractGoToDestinationNode)goToDestinationNodeKind.CreateInstanceInParent(refererFlow);

            goToDestinationNode.SetDestination(originalDestination);

            // The hook is told before the new node is positioned around the referer node.
            GoToDestinationIndirectlyCreated?.Invoke(goToDestinationNode);
            FlowArrange.ArrangeNodesInFlowAroundSource(refererNode, ((AbstractNode)goToDestinationNode).ToEnumerable());

            return goToDestinationNode;
        }

        protected override void SetAdditionalData(AbstractObject self,
                                                  System.Action<IImportAdditionalData> additionalDataSetter,
                                                  bool forReference)
        {
            base.SetAdditionalData(self, additionalDataSetter, forReference);
            // Origin data is recorded only while the traditional-to-reactive migration feature is
            // enabled.
            if(FeaturesProvider.Values.EnableTraditionalToReactiveMigration)
                additionalDataSetter(new ObjectOriginAdditionalData(self));
        }

        public override bool IsAllowedInKind(AbstractObjectKind parentKind)
        {
            // The base rules must pass and the parent must be an entity, flow or web interactive
            // content node kind.
            return BaseIsAllowedInKind(parentKind) && (parentKind is AbstractEntityKind || parentKind is AbstractFlowKind || parentKind is NRNodes.AbstractWebInteractiveContentNodeKind);
        }
        /// <summary>Creates a new node of this kind inside the given parent.</summary>
        public abstract AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent);

        AbstractObject IDraggableKind.CreateInstanceInParent(AbstractObject parent)
        {
            // The parent must implement IParent<AbstractNode>, or the cast throws
            // InvalidCastException.
            return CreateInstanceInParent((IParent<AbstractNode>)parent);
        }
        AbstractObjectKind IDraggableKind.AsAbstractObjectKind => this;

        public virtual bool MustBeMatchedByKey => false;
        public virtual bool DefinesParentScope => false;
        public virtual bool IgnoreInScope => false;
        public virtual bool IsUnique => false;
        /// <summary>
        /// Link count that stands for no limit (AllowedNonCommentInLinks, AllowedOutLinks).
        /// </summary>
        public const int AnyNumber = -1;
        /// <summary>
        /// Defaults allow unlimited non-comment in-links (AnyNumber) and one out-link.
        /// </summary>
        public virtual int AllowedNonCommentInLinks => -1;
        public virtual int AllowedOutLinks => 1;
        public virtual bool DotNetOnly => false;

        public virtual AbstractLinkKind DefinesParentScopeLinkKind => Links.Sequence.Kind.Instance;

        public virtual bool AllowDropFromDefaultPropertyDrag => true;

        public override bool KindIsShownInTools => true;
    }

}
