/*
 * Defines the type metadata for the web Destination node: its tag and display names, icon,
 * factories for loading, merging and inserting into a parent, the flow kinds allowed to contain
 * it, and its properties and child collections. The Kind also decides which destinations the node
 * may target from a given screen flow. Whether the node lies inside client-side code changes the
 * screen kind created for an empty destination and, in mobile eSpaces, the icon shown. The scope
 * cache and scope entry classes reuse the base destination scope behaviour unchanged and only add
 * typed access to the owner.
 */
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Logic.Nodes;
using BridaNia.ObjectKeys;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.Interfaces;
using System.Linq;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio;
using System.Collections.Generic;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class WebDestination : AbstractDestinationNode
        {
            #region TypeStaticInfo

            public sealed partial class Kind : AbstractDestinationNodeKind<Kind>
            {
                /// <summary>
                /// Loaded once and shared by every instance; the Icon property returns it unless
                /// GetIconForObject picks the mobile icon.
                /// </summary>
                private static readonly Icon _icon = "ServiceStudio.Framework/Images/WebLink.ico".ToIcon();

                public override string TagName => "Nodes.WebDestination";
                public override string DisplayName => "Destination";
                public override Icon Icon => _icon;
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) => new WebDestination(key);
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) => new WebDestination(key);
                public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent) => new WebDestination(parent);
                /// <summary>
                /// The base check must pass and the parent must be one of the listed kinds. The
                /// ReferenceEquals tests match only the exact singleton kinds, while the "is" tests
                /// also admit any derived client screen action flow kind or client exception
                /// handling flow kind.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return BaseIsAllowedInKind(parentKind) && (
                        ReferenceEquals(parentKind, Flows.WebPreparation.Kind.Instance) ||
                        ReferenceEquals(parentKind, Flows.WebScreenAction.Kind.Instance) ||
                        (parentKind is NRFlows.AbstractClientScreenActionFlowKind) ||
                        (parentKind is NRFlows.AbstractClientExceptionHandlingFlowKind) ||
                        ReferenceEquals(parentKind, Flows.ServerFlowExceptionHandlingFlow.Kind.Instance));
                }
                public override RuntimeKind RuntimeKind => RuntimeKind.Transition;
                public override string DocName { get { return "Destination"; } }
                /// <summary>
                /// Destination is both the property selected by default and the one used for
                /// navigation.
                /// </summary>
                public sealed override PropertyDescriptor DefaultPropertyForKind => WebDestination.DestinationPropertyDescriptor;
                public sealed override PropertyDescriptor NavigationProperty => WebDestination.DestinationPropertyDescriptor;
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass => BridaNia.Model.Implementation.SoftwareUnitClass.WebDestination;
                /// <summary>
                /// Yields the inherited X, Y and disabled properties first, then the node's own
                /// destination and transition properties.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(WebDestination.DestinationPropertyDescriptor, WebDestination.DestinationPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(WebDestination.TransitionPropertyDescriptor, WebDestination.TransitionPropertyMetadata);
                    }
                }
                /// <summary>
                /// The node exposes no runtime properties.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties => Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
                /// <summary>
                /// Children are outgoing links, the metadata collection inherited from terminal
                /// nodes, and the argument list passed to the destination.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return AbstractNode.LinksCollectionMetadata;
                        yield return Nodes.AbstractTerminalNode.MetadataCollectionMetadata;
                        yield return WebDestination.ArgumentsCollectionMetadata;
                    }
                }

                /// <summary>
                /// This applies only when the destination property is empty. A node inside
                /// client-side code gets the client-side web screen kind, and any other node gets
                /// the server-side web screen kind. Every other property falls through to the base
                /// rule.
                /// </summary>
                public override AbstractObjectKind GetKindToCreateForEmptyProperty(AbstractObject owner, PropertyDescriptor prop)
                {
                    if (ReferenceEquals(prop, WebDestination.DestinationPropertyDescriptor))
                    {
                        return (owner.IsInsideClientSide)
                            ? NRNodes.AbstractWebInteractiveContentNodeKind<NRNodes.WebScreen.Kind>.Instance
                            : Nodes.AbstractWebInteractiveContentNodeKind<Nodes.WebScreen.Kind>.Instance;
                    }

                    return base.GetKindToCreateForEmptyProperty(owner, prop);
                }

                /// <summary>
                /// The checks run in order. The destination must be an IWebDestination, but it is
                /// rejected if it is a client-side action destination or a screen action flow. A
                /// GoToWebDestination passes only when its parent is the same object as
                /// parentScreenFlow. For example, one whose parent is flow A, tested against flow
                /// B, returns false. Any other web destination returns true.
                /// </summary>
                public override bool IsValidDestination(IDestination destination, Flows.AbstractScreenFlow parentScreenFlow)
                {
                    if (!(destination is IWebDestination))
                        return false;
                    if (destination is IClientSideActionDestination)
                        return false;
                    if(destination is Flows.AbstractScreenActionFlow)
                        return false;

                    var gotoWebDestination = destination as GoToWebDestination;
                    // A null result from the "as" cast short-circuits the test, so the parent
                    // comparison runs only for GoToWebDestination instances and compares object
                    // identity.
                    return (gotoWebDestination == null || ReferenceEquals((Flows.WebFlow)(object)gotoWebDestination.Parent, (Flows.WebFlow)(object)parentScreenFlow));   // allow webdestinations 
                }

                /// <summary>
                /// The mobile link icon is used only when both conditions hold. Client-side objects
                /// in non-mobile eSpaces, and all server-side objects, get the base icon.
                /// </summary>
                public override Icon GetIconForObject(AbstractObject sourceObject, bool isForObjectKind = false)
                {
                    if (sourceObject.IsInsideClientSide && sourceObject.OwnerESpace.IsMobileEspace)
                    {
                        return "ServiceStudio.Framework/Images/MobileLink.ico".ToIcon();
                    }
                    return base.GetIconForObject(sourceObject);
                }
            }
            #endregion TypeStaticInfo

            #region Scope

            /// <summary>
            /// Adds no scope entries of its own. Owner only recasts the base owner field to
            /// WebDestination.
            /// </summary>
            private class WebDestinationScopeCache : AbstractDestinationNodeScopeCache
            {
                private WebDestination Owner => (WebDestination)owner;

                public WebDestinationScopeCache(WebDestination owner)
                    :
                    base(owner) { }

                /// <summary>
                /// Delegates entirely to the base entries; node-specific entries would belong after
                /// this call.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// The constructor passes the parent entry, context and owner straight to the base
            /// entry.
            /// </summary>
            private class WebDestinationScopeEntry : AbstractDestinationNodeScopeEntry
            {
                private WebDestination Owner => (WebDestination)OwnerObject;

                public WebDestinationScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, WebDestination owner)
                    :
                    base(parent, context, owner) { }
            }
            #endregion Scope
        }
    }
}
