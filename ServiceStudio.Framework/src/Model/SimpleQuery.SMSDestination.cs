/*
 * Describes the model kind for an SMS destination node. A nested Kind class supplies the node's
 * tag name, display name, icon, runtime kind, software unit class, four properties and four child
 * collections. Its three factory methods build SMSDestination instances when loading, when
 * merging, or when adding a node under a parent. IsAllowedInKind limits where the node may be
 * placed, and IsValidDestination rejects it as a diagram target. The scope cache and scope entry
 * classes only narrow the owner type and otherwise keep the base destination behavior.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using PaletteProperty = ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class SimpleQuery : AbstractQuery
        {
        }

        public sealed partial class SMSDestination : AbstractDestinationNode, IReferer
        {
            
            public new sealed partial class Kind : AbstractDestinationNodeKind<Kind>
            {
                /// <summary>
                /// Assigned once in the static constructor and returned by every Icon read, so all
                /// SMSDestination instances share one icon object.
                /// </summary>
                private static readonly Icon _icon;

                /// <summary>
                /// A static constructor runs before the class is first used, so _icon is assigned
                /// before any Icon getter can read it.
                /// </summary>
                static Kind()
                {
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/SMSLink.ico");
                }

                public override string TagName
                {
                    get
                    {
                        // This tag carries the "Nodes." prefix, unlike DisplayName and DocName,
                        // which are plain readable labels.
                        return "Nodes.SMSDestination";
                    }
                }

                public override string DisplayName
                {
                    get
                    {
                        return "SMS Destination";
                    }
                }

                public override Icon Icon
                {
                    get
                    {
                        return _icon;
                    }
                }

                /// <summary>
                /// The loader path builds the node from an existing key rather than from a parent.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new SMSDestination(key);
                }

                /// <summary>
                /// Same construction as the loader path, used when nodes are merged.
                /// </summary>
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new SMSDestination(key);
                }

                /// <summary>
                /// The parent-based constructor is used when a new node is created directly under a
                /// parent.
                /// </summary>
                public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent)
                {
                    return new SMSDestination(parent);
                }

                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // Both tests must pass. For example, a parent whose base rules allow the node
                    // but which is neither the non-queue SMS preparation flow kind nor the SMS
                    // screen action flow kind gets false. The kinds are compared with == against
                    // each kind's Instance.
                    return BaseIsAllowedInKind(parentKind) && (parentKind == Flows.AbstractSMSPreparationFlowKind<Flows.NonQueueSMSPreparation.Kind>.Instance || parentKind == Flows.AbstractScreenActionFlowKind<Flows.SMSScreenAction.Kind>.Instance);
                }

                public override RuntimeKind RuntimeKind
                {
                    get
                    {
                        return BridaNia.MetaModel.Enumerations.RuntimeKind.SMSDestination;
                    }
                }

                public override bool GenerateScriptingMetadata
                {
                    get
                    {
                        // Reports false, so this kind does not request scripting metadata.
                        return false;
                    }
                }

                public override string DocName
                {
                    get
                    {
                        return "Destination";
                    }
                }

                public sealed override PaletteProperty DefaultPropertyForKind
                {
                    get
                    {
                        // The default property and the navigation property both resolve to the
                        // Destination descriptor.
                        return DestinationPropertyDescriptor;
                    }
                }

                public sealed override PaletteProperty NavigationProperty
                {
                    get
                    {
                        return DestinationPropertyDescriptor;
                    }
                }

                public override SoftwareUnitClass SoftwareUnitClass
                {
                    get
                    {
                        return SoftwareUnitClass.SmsDestination;
                    }
                }

                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        // Yields four descriptor and metadata pairs in a fixed order: X, Y,
                        // IsDisabled, Destination. Any code that depends on property order sees
                        // Destination last.
                        yield return Pair.Create<PaletteProperty, PropertyMetadata>(XPropertyDescriptor, XPropertyMetadata);
                        yield return Pair.Create<PaletteProperty, PropertyMetadata>(YPropertyDescriptor, YPropertyMetadata);
                        yield return Pair.Create<PaletteProperty, PropertyMetadata>(IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                        yield return Pair.Create<PaletteProperty, PropertyMetadata>(DestinationPropertyDescriptor, DestinationPropertyMetadata);
                    }
                }

                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        // Returns an empty sequence instead of null, so callers can enumerate it
                        // without a null check.
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }


                /// <summary>
                /// Only text resources, links, metadata and arguments are child collections here; an
                /// SMS destination has none of the query collections.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return AbstractObject.TextResourcesCollectionMetadata;
                        yield return LinksCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                        yield return ArgumentsCollectionMetadata;
                    }
                }

                /// <summary>
                /// This does not make sense from a diagram point of view
                /// </summary>
                public override bool IsValidDestination(IDestination destination, Flows.AbstractScreenFlow parentScreenFlow)
                {
                    // Returns false for every destination and parent screen flow, including null
                    // arguments, because the method never reads them.
                    return false;
                }
            }
            

            /// <summary>
            /// Adds no scope entries of its own: AddEntries only calls the base implementation.
            /// </summary>
            private class SMSDestinationScopeCache : AbstractDestinationNodeScopeCache
            {
                private SMSDestination Owner
                {
                    get
                    {
                        // The cast holds because the only constructor accepts an SMSDestination
                        // and passes it to the base class.
                        return (SMSDestination)owner;
                    }
                }
                public SMSDestinationScopeCache(SMSDestination owner) : base(owner)
                {
                }
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }
            /// <summary>
            /// Passes its parent entry, context and owner straight to the base entry. It only adds
            /// a typed Owner view.
            /// </summary>
            private class SMSDestinationScopeEntry : AbstractDestinationNodeScopeEntry
            {
                private SMSDestination Owner
                {
                    get
                    {
                        // Casts OwnerObject back to SMSDestination. This works because the
                        // constructor requires an SMSDestination owner.
                        return (SMSDestination)OwnerObject;
                    }
                }
                public SMSDestinationScopeEntry(ScopeEntry parent, AbstractObject context, SMSDestination owner) : base(parent, context, owner)
                {
                }
            }
        }
    }
}
