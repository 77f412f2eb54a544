/*
 * Defines the SMS go-to destination node. Its kind allows it only under SMS flows, uses the
 * destination as both the default and the navigation property, and lists its properties and child
 * collections. The scope cache and scope entry connect the node to scope lookup without adding
 * entries. Previous names come from the previous destination value, and the explicit
 * ISMSDestination implementation returns the node's own Destination.
 */
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Model;
using ServiceStudio.Properties;
using ServiceStudio.Undo;
using Interfaces = ServiceStudio.Model.Interfaces;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.ModelFeatures;
using RuntimeKind = BridaNia.MetaModel.Enumerations.RuntimeKind;
using ServiceStudio.Scope;
using ServiceStudio.Common;
using ServiceStudio.Import;
using ServiceStudio.ProcessWatcher;
using BridaNia.RuntimeCommon;
using System.Collections.Generic;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class GoToSMSDestination :
            AbstractGoToDestinationNode,
            ISMSDestination
        {
            public sealed partial class Kind : AbstractGoToDestinationNodeKind<Nodes.GoToSMSDestination.Kind>
            {
                /// <summary>
                /// Set once in the static constructor below, so ToIcon is called only once for the
                /// type.
                /// </summary>
                private static readonly Icon _icon;
                public override string TagName => "Nodes.GoToSMSDestination";
                public override string DisplayName => "Go To SMS Destination";
                public override Icon Icon => _icon;

                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) { return new GoToSMSDestination(key); }

                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) { return new GoToSMSDestination(key); }

                /// <summary>
                /// The loader and merge paths build the node from an ObjectKey, while this one
                /// creates it directly under the given parent.
                /// </summary>
                public override AbstractNode CreateInstanceInParent(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent) { return new GoToSMSDestination(parent); }

                /// <summary>
                /// Requires the base rules plus a parent kind equal to the SMSFlow
                /// server-screen-flow kind instance; every other flow kind is rejected.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return BaseIsAllowedInKind(parentKind) &&
                            parentKind == Flows.AbstractServerScreenFlowKind<Flows.SMSFlow.Kind>.Instance;
                }

                public override RuntimeKind RuntimeKind { get { return RuntimeKind.SMS; } }
                public override int HelpId => 5009;
                public override bool GenerateScriptingMetadata { get { return false; } }
                public override string DocName => "GoToDestination";

                /// <summary>
                /// The default property and the navigation property both resolve to the
                /// destination, and sealing them stops derived kinds from choosing another
                /// property.
                /// </summary>
                public sealed override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor DefaultPropertyForKind => DestinationPropertyDescriptor;

                public sealed override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor NavigationProperty => DestinationPropertyDescriptor;

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass => BridaNia.Model.Implementation.SoftwareUnitClass.GoToSMSDestination;

                // Properties, children, destination check and icon (GoToSMSDestination.Destination.cs holds them beside members of another
                // generator).
                /// <summary>
                /// Properties exposed by a Link Destination, in the order they are enumerated:
                /// position, disabled flag, then the destination.
                /// </summary>
                public override IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return new Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(XPropertyDescriptor, XPropertyMetadata);
                        yield return new Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(YPropertyDescriptor, YPropertyMetadata);
                        yield return new Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                        yield return new Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(DestinationPropertyDescriptor, DestinationPropertyMetadata);
                    }
                }

                /// <summary>
                /// There are no runtime properties, so an empty sequence is returned rather than
                /// null.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        return System.Linq.Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                /// <summary>
                /// Links are enumerated before metadata.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return LinksCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                    }
                }

                /// <summary>
                /// Returns false for any destination, null included, without looking at it, so no
                /// candidate passes this check.
                /// </summary>
                public override bool IsValidDestination(IDestination destination)
                {
                    return false;
                }

                static Kind()
                {
                    _icon = "ServiceStudio.Framework/Images/SMSLink.ico".ToIcon();
                }

            }

            #region Scope

            /// <summary>
            /// Scope cache of a Link Destination
            /// </summary>
            private class GoToSMSDestinationScopeCache : AbstractGoToDestinationNodeScopeCache
            {
                private GoToSMSDestination Owner
                {
                    get
                    {
                        // The constructor takes a GoToSMSDestination owner, which keeps this cast
                        // valid.
                        return (GoToSMSDestination)owner;
                    }
                }

                public GoToSMSDestinationScopeCache(GoToSMSDestination owner) : base(owner) { }

                /// <summary>
                /// Adds nothing beyond the base entries.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            private class GoToSMSDestinationScopeEntry : AbstractGoToDestinationNodeScopeEntry
            {
                private GoToSMSDestination Owner
                {
                    get
                    {
                        // The constructor takes a GoToSMSDestination owner, which keeps this cast
                        // of OwnerObject valid.
                        return (GoToSMSDestination)OwnerObject;
                    }
                }

                public GoToSMSDestinationScopeEntry(ScopeEntry parent, AbstractObject context, GoToSMSDestination owner) :
                    base(parent, context, owner)
                {
                }

            }
            #endregion

            #region IGoToHelper

            /// <summary>
            /// Previous names
            /// </summary>
            public override IEnumerable<string> GetPreviousNames()
            {
                // Yields at most one name: none when no previous destination value is held,
                // otherwise its PreviousName, which is passed on even when it is null or empty.
                if(PreviousDestinationValue is not null)
                    yield return PreviousDestinationValue.PreviousName;
            }

            #endregion

            #region ISMSDestination

            /// <summary>
            /// SMS Destination
            /// </summary>
            ISMSDestination ISMSDestination.Destination
            {
                get
                {
                    // Reachable only through an ISMSDestination reference; it returns the node's
                    // own Destination, so both views report the same target.
                    return Destination;
                }
            }
            #endregion


        }
    }
}
