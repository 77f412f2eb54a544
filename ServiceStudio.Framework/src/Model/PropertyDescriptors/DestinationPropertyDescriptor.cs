/*
 * Drives a property whose value is a screen-flow destination. It builds the ordered list of
 * destinations offered for a node, and it decides which values are valid, hidden from the picker,
 * visible or dimmed. It also gives special labels to the current screen and the previous screen.
 * Before the value is stored, SetValue may link the enclosing flow node to the picked destination,
 * and it reports each new link through the static LinkIndirectlyCreated hook. Picking the previous
 * screen turns a FadeSlide transition into Slide. The predefined values keep the order
 * GetPossibleDestinations builds, because SortPredefinedValues returns them unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ClientScreenActionFlow = ServiceStudio.Model.NRFlows.ClientScreenActionFlow;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model.PropertyDescriptors {

    /// <summary>
    /// What all destination descriptors share: the hook told of each link that picking a destination created
    /// between the node and the destination.
    /// </summary>
    public static class DestinationPropertyDescriptor {
        /// <summary>
        /// Stays null until a listener is assigned, and SetValue invokes it with ?. so an unset
        /// hook skips notification. Because it lives on the non-generic class, one hook serves
        /// every closed generic form of the descriptor.
        /// </summary>
        public static Action<AbstractLink> LinkIndirectlyCreated;
    }

    /// <summary>
    /// ObjectType is the model object holding the destination property, and PropType is the
    /// destination type it can point to. PropType must be a reference type, which lets typed
    /// sequences pass as IEnumerable&lt;IDestination&gt;.
    /// </summary>
    public class DestinationPropertyDescriptor<ObjectType, PropType>
        : ReferedByNamePropertyDescriptor<ObjectType, PropType>, IDestinationPropertyDescriptor
        where ObjectType : AbstractObject, IObjectWithDestinationProperty
        where PropType : class, IDestination {

        public DestinationPropertyDescriptor(PropertyDescriptorInfo info, Func<ObjectType, PropertyMetadata> metadataGetter, Func<ObjectType, PropType> propertyGetter, Action<ObjectType, PropType> propertySetter, Func<ObjectType, PreviousValue> previousValueGetter, Action<ObjectType, PreviousValue> previousValueSetter)
            : base(info, metadataGetter, propertyGetter, propertySetter, previousValueGetter, previousValueSetter) { }

        protected override bool InnerIsValid(ObjectType obj, PropType value) {
            // A null object counts as valid; otherwise the object itself decides through
            // IsValidDestination.
            if (obj == null) {
                return true;
            }

            return obj.IsValidDestination(value);
        }

        /// <summary>
        /// Returns all possible destinations for the given screen flow node
        /// </summary>
        public IEnumerable<PropType> GetPossibleDestinations(IScreenFlowNode screenFlowNode, Func<IDestination, bool> isValidDestination) {
            // Starts empty so that the non-Go To branch can grow it with Append, Union and Concat.
            // All of it is deferred LINQ, evaluated only when the caller enumerates the result.
            IEnumerable<PropType> res = Enumerable.Empty<PropType>();

            // Go To Destination nodes offer every destination that is not frequent and lies outside the node's own flow
            if (screenFlowNode is Nodes.AbstractGoToDestinationNode gotoDestination) {
                // A destination is kept when it is not frequent and its enclosing screen flow
                // differs from the Go To node's parent. The survivors are ordered by the display
                // name used when they are referenced from the node.
                res = screenFlowNode.AsAbstractObject.OwnerESpace
                        .GetAllChildrenOfType<PropType>()
                        .Where(dest => !dest.IsFrequentDestination && (gotoDestination.GetParent() != dest.AsAbstractObject.FindParent<IScreenFlow>()))
                        .OrderBy(
                            prop => prop.AsAbstractObject.GetDisplayNameUsedInReference(screenFlowNode.AsAbstractObject),
                            NaturalStringComparer.Instance);
            } else {
                // Add the current node itself
                if (screenFlowNode is PropType prop) {
                    // The node itself goes first when it is a destination;
                    // InnerGetStringRepresentation later labels it (Current Screen).
                    res = res.Append(prop);
                }

                // Add linked nodes that are not frequent destinations
                AbstractNode abstractNode = screenFlowNode as AbstractNode;
                if (abstractNode != null) {
                    // Union drops entries already present, so a link target that is the node
                    // itself is listed once. Link targets keep their sorted order after the node.
                    res = res.Union(
                        abstractNode.Links.Select(link => link.TargetNode).OfType<PropType>()
                        .Where(destination => !destination.IsFrequentDestination)
                        .OrderBy(
                            prop => prop.AsAbstractObject.GetDisplayNameUsedInReference(screenFlowNode.AsAbstractObject),
                            NaturalStringComparer.Instance));
                }

                // Add frequent destinations
                res = res.Union(screenFlowNode.AsAbstractObject.OwnerESpace
                    .GetAllChildrenOfType<PropType>()
                    .OrderBy(
                        prop => prop.AsAbstractObject.GetDisplayNameUsedInReference(screenFlowNode.AsAbstractObject),
                        NaturalStringComparer.Instance)
                    .Where(dest => dest.IsFrequentDestination));

                // Remove "Previous Screen" if ESpace is using the legacy runtime
                if (!screenFlowNode.AsAbstractObject.OwnerESpace.IsNewRuntime) {
                    // Applied after all unions, so a previous-screen entry is removed whatever
                    // source added it.
                    res = res.Where(dest => !(dest is PreviousScreen));
                }

                // Arm order matters: a node matching IEmailScreen only loses entries and gets no
                // screen actions prepended, even if it also has screen actions. In the other two
                // arms, the node's own actions or events are sorted and placed ahead of everything
                // gathered so far. Concat does not remove duplicates.
                res = abstractNode switch {
                    // Email Layout supports neither Previous Screen nor Client Screen Actions
                    IEmailScreen => res.Where(dest => !(dest is PreviousScreen || dest is ClientScreenActionFlow)),

                    // Screen Actions come first
                    INodeWithScreenActions nodeWithScreenActions => nodeWithScreenActions.ScreenActions.OfType<PropType>()
                        .OrderBy(
                            prop => prop.AsAbstractObject.GetDisplayNameUsedInReference(screenFlowNode.AsAbstractObject),
                            NaturalStringComparer.Instance)
                        .Concat(res),

                    // Custom Events come first
                    ICustomEventsProvider nodeWithCustomEvents => nodeWithCustomEvents.CustomEvents.OfType<PropType>()
                        .OrderBy(
                            prop => prop.AsAbstractObject.GetDisplayNameUsedInReference(screenFlowNode.AsAbstractObject),
                            NaturalStringComparer.Instance)
                        .Concat(res),

                    _ => res,
                };
            }

            // The caller's predicate runs last, on either branch, and keeps the order built above.
            return res.Where(dest => isValidDestination(dest));
        }

        /// <summary>
        /// IEnumerable covariance lets the typed sequence be returned as
        /// IEnumerable&lt;IDestination&gt; without copying, since PropType is a reference type.
        /// </summary>
        IEnumerable<IDestination> IDestinationPropertyDescriptor.GetPossibleDestinations(IScreenFlowNode screenFlowNode, Func<IDestination, bool> isValidDestination)
            => GetPossibleDestinations(screenFlowNode, isValidDestination);

        protected override IEnumerable<PropType> InnerGetPredefinedValues(ObjectType obj) {
            IScreenFlowNode screenFlowNode = obj.FindParentOrSelf<IScreenFlowNode>();
            if (screenFlowNode is not null) {
                // Inside a flow node, the full ordered list is offered, filtered by the object's
                // own IsValidDestination.
                return GetPossibleDestinations(screenFlowNode, destination => obj.IsValidDestination(destination));
            }

            // Outside any flow node, only the frequent destinations of the ESpace are offered.
            // Each one is also checked with IsValidPredefinedValueForProperty.
            return obj.OwnerESpace
                .GetAllChildrenOfType<PropType>()
                .OrderBy(
                    prop => prop.AsAbstractObject.GetDisplayNameUsedInReference(obj.AsAbstractObject),
                    NaturalStringComparer.Instance)
                .Where(dest => dest.IsFrequentDestination)
                .Where(dest => obj.IsValidPredefinedValueForProperty(this, ((IModelObject)dest).AsAbstractObject()));
        }

        /// <summary>
        /// Returned as given, so the order from GetPossibleDestinations survives: actions or
        /// events, then the node, linked targets and frequent destinations.
        /// </summary>
        protected override IEnumerable<PredefinedValue> SortPredefinedValues(IEnumerable<PredefinedValue> predefinedValues)
            => predefinedValues;

        protected override string InnerGetStringRepresentation(ObjectType obj, PropType propValue, IContext context, bool forPredefinedValue, bool withExtraInfo) {
            if (obj == null) {
                return null;
            }

            IScreenFlowNode screenFlow = obj.FindParentOrSelf<IScreenFlowNode>();
            // Reference comparison between the enclosing flow node and the value: pointing at the
            // node you are in shows as the current screen.
            if (screenFlow is not null && screenFlow == propValue) {
                return "(Current Screen)";
            }

            if (propValue is PreviousScreen) {
                return "(Previous Screen)";
            }

            return base.InnerGetStringRepresentation(obj, propValue, context, forPredefinedValue, withExtraInfo);
        }

        /// <summary>
        /// Hidden values are Go To Destination nodes, and the previous screen when the ESpace uses
        /// the legacy runtime or the object is or lies inside an email screen.
        /// </summary>
        public override bool ExcludeFromPicker(IObject obj, IObject value) {
            if (value is Nodes.AbstractGoToDestinationNode) {
                return true;
            }

            // The legacy runtime does not support these Frequent Destinations
            if (!value.AsAbstractObject.OwnerESpace.IsNewRuntime && value is PreviousScreen) {
                return true;
            }

            // Should not be available on Email Layout
            return ((IModelObject)obj).IsOrIsInside<IEmailScreen>() && value is PreviousScreen;
        }

        /// <summary>
        /// Only event handlers and web destinations carry a transition, and any other object
        /// throws. UpdateTransitionIfNecessary calls this only after the value matched the previous
        /// screen.
        /// </summary>
        private static TransitionTypeWithInheritance GetTransitionType(ObjectType obj) {
            return obj switch {
                NRWebWidgetEvents.EventHandler eventHandler => eventHandler.Transition,
                Nodes.WebDestination webDestination => webDestination.Transition,
                _ => throw new InvalidOperationException($"{obj} is not a model object that supports transitions."),
            };
        }

        /// <summary>
        /// Matches the same two kinds as GetTransitionType, but does nothing for any other object
        /// instead of throwing.
        /// </summary>
        private static void SetTransitionType(ObjectType obj, TransitionTypeWithInheritance newTransition) {
            switch (obj) {
                case NRWebWidgetEvents.EventHandler eventHandler:
                    eventHandler.Transition = newTransition;
                    break;
                case Nodes.WebDestination webDestination:
                    webDestination.Transition = newTransition;
                    break;
            }
        }

        private void UpdateTransitionIfNecessary(ObjectType obj, PropType propValue) {
            // The && short-circuits, so the throwing GetTransitionType runs only when the new
            // value is the ESpace's PreviousScreen.
            if (propValue == obj.AsAbstractObject.OwnerESpace.PreviousScreen &&
                GetTransitionType(obj) == TransitionTypeWithInheritance.FadeSlide
            ) {
                SetTransitionType(obj, TransitionTypeWithInheritance.Slide);
            }
        }

        protected override CommandResult SetValue(ObjectType obj, PropType propValue) {
            switch (propValue) {
                // If a destination that is not frequent was selected, links the current node to it (does not apply to Go to Destination)
                case IDestinationWithUrl destinationWithUrl when !destinationWithUrl.IsFrequentDestination && obj is not Nodes.AbstractGoToDestinationNode:
                    // The link starts from the nearest enclosing flow node, not from the object
                    // itself. Without such a node, nothing is linked and the picked value is
                    // stored unchanged.
                    var currentNode = (AbstractNode)obj.FindParent<IScreenFlowNode>();
                    if (currentNode == null) {
                        break;
                    }

                    // GetValidDestination maps the picked destination to the node that should be
                    // linked from currentNode. A link is made only when that node exists, differs
                    // from currentNode and is not already linked, so picking the same destination
                    // again adds no second link.
                    var calculatedDestination = AbstractNodeKind.GetValidDestination(destinationWithUrl, currentNode) as AbstractNode;
                    if (calculatedDestination != null &&
                        currentNode != calculatedDestination && !currentNode.IsLinkedTo(calculatedDestination)) {
                        var newLink = currentNode.LinkTo(calculatedDestination);
                        DestinationPropertyDescriptor.LinkIndirectlyCreated?.Invoke(newLink);
                    }

                    // The stored value becomes the calculated node rather than the picked
                    // destination. When GetValidDestination yields no AbstractNode, the as-cast
                    // gives null and null is what gets stored.
                    propValue = (PropType)(IDestination)calculatedDestination;
                    break;

                // A Go To Destination node is stored as picked, and the enclosing flow node is
                // linked to it once, with the new link reported through the hook.
                case Nodes.AbstractGoToDestinationNode goto_node:
                    var currentNodeFromGoto = (AbstractNode)obj.FindParent<IScreenFlowNode>();
                    if (!currentNodeFromGoto.IsLinkedTo(goto_node)) {
                        var newLink = currentNodeFromGoto.LinkTo(goto_node);
                        DestinationPropertyDescriptor.LinkIndirectlyCreated?.Invoke(newLink);
                    }
                    break;
            }

            // Sees the final value, including the substitution made for a non-frequent
            // destination.
            UpdateTransitionIfNecessary(obj, propValue);

            return base.SetValue(obj, propValue);
        }

        public override bool IsVisibleInProperties(IObject obj) {
            // Hide Events if they are invalid on the current block
            if (obj is WebWidgetEvents.OnNotify onNotify && base.GetValue(obj) == null && GetPreviousValue((ObjectType)obj) == null) {
                // With no current or previous value, OnNotify is shown only when its source web
                // block exists and calls notify widget. Once a value is set, the base rule
                // applies.
                return onNotify.Parent.SourceWebBlock != null && onNotify.Parent.SourceWebBlock.CallsNotifyWidget;
            }

            return base.IsVisibleInProperties(obj);
        }

        public override bool ShowDimmed(IObject obj) {
            // OnNotify is dimmed when its source web block is missing or never calls notify
            // widget. A custom event handler is dimmed when its source block or its event is
            // missing. Every other object is shown normally.
            return obj switch {
                WebWidgetEvents.OnNotify onNotify => onNotify.Parent.SourceWebBlock == null ||
                    !onNotify.Parent.SourceWebBlock.CallsNotifyWidget,

                CustomEventHandler customEvent => customEvent.Parent.SourceWebBlock() == null ||
                    customEvent.Event == null,

                _ => false,
            };
        }

        /// <summary>
        /// Editors appear exactly when the property is not dimmed.
        /// </summary>
        public override bool ShowEditors(IObject obj) => !ShowDimmed(obj);

        protected override IEnumerable<PredefinedValue> GetPredefinedValuesIgnoringProviders(ObjectType obj, IContext context) {
            // Clear values if the event is invalid in the current block
            if (obj is WebWidgetEvents.OnNotify && ShowDimmed(obj)) {
                // A dimmed OnNotify offers only NoValue, so the only choice left is to clear it.
                return NoValue.ToEnumerable();
            }

            return base.GetPredefinedValuesIgnoringProviders(obj, context);
        }

        public override bool OpenOnDoubleClick(IObject obj) {
            // Not Supported
            if (obj is WebWidgetEvents.ContainerOnClick || obj is NREvents.OnAfterFetch) {
                return false;
            }

            return base.OpenOnDoubleClick(obj);
        }

        public override string GetDescriptionOverride(IObject obj, string original) {
            // For lifecycle events, the original description is formatted with F, using the
            // lower-cased display name of the parent content node's kind. The parent goes through
            // AndCheckNotNull with a message expecting an abstract web interactive content node.
            return obj switch {
                NREvents.AbstractLifecycleEvent lifecycleEvent => original.F(
                    DebugExtensions.AndCheckNotNull(lifecycleEvent.GetParent() as NRNodes.AbstractWebInteractiveContentNode,
                        "Was not expecting lifecycle events being defined in an object that is not a abstract web interactive content node")
                    .AbstractContentNodeKind.DisplayName.ToLower()),
                _ => base.GetDescriptionOverride(obj, original),
            };
        }
    }
}
