/*
 * Defines the "Links.Cycle" connector, a plain link rather than a switch link, whose Kind allows
 * it only under a ForEach node and marks it unique. Kind supplies instance creation by key for
 * both loading and merging, the tag, link label and doc name, a single target-node property and
 * one child collection for metadata. The scope cache and scope entry subclasses add nothing and
 * defer entirely to the link base.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Scope;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.ObjectKeys;
using ServiceStudio.Serialization;

namespace ServiceStudio.Model
{
    public static partial class Links
    {
        public sealed partial class Cycle : AbstractLink,
            BridaNia.Model.Processes.IProcessConnector
        {
            public sealed partial class Kind : AbstractLinkKind<Cycle.Kind>
            {
                public override string TagName => "Links.Cycle";

                public override string DisplayName => "Connector";

                public override bool ExcludeFromAutoDoc => true;

                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new Cycle(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new Cycle(key);
                }

                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // Both checks must pass. The base check runs first and short-circuits, then
                    // the parent must be exactly the ForEach node kind's shared instance, so any
                    // other parent kind is rejected even when the base allows it.
                    return BaseIsAllowedInKind(parentKind) && parentKind == AbstractNodeKind<Nodes.ForEach.Kind>.Instance;
                }

                /// <summary>
                /// Condition leaves uniqueness to its base class, while this kind overrides it to
                /// true.
                /// </summary>
                public override bool IsUnique => true;

                /// <summary>
                /// The link label "Cycle" and the doc name "ConnectorCycle" keep this link distinct
                /// from the generic "Connector" display name that it shares with Condition.
                /// </summary>
                public override string LinkLabel => "Cycle";

                public override string DocName => "ConnectorCycle";

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass =>
                    BridaNia.Model.Implementation.SoftwareUnitClass.Links_Cycle;

                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        // Only the target node is declared here; the index and label properties
                        // that Condition lists are absent because this kind derives from the plain
                        // link kind.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TargetNodePropertyDescriptor, TargetNodePropertyMetadata);
                    }
                }

                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties =>
                    Enumerable.Empty<Triplet<string, bool, string>>();

                /// <summary>
                /// Declares a single child collection, the metadata collection, whereas Condition
                /// declares no children of its own.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return MetadataCollectionMetadata;
                    }
                }
            }

            private class CycleScopeCache : AbstractLinkScopeCache
            {
                private Cycle Owner => (Cycle)owner;

                public CycleScopeCache(Cycle owner)
                    : base(owner)
                { }

                /// <summary>
                /// Only the base call runs, so a Cycle's scope contains just the entries added by
                /// the link base.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            private class CycleScopeEntry : AbstractLinkScopeEntry
            {
                private Cycle Owner => (Cycle)OwnerObject;

                public CycleScopeEntry(ScopeEntry parent, AbstractObject context, Cycle owner) : base(parent, context, owner) { }
            }
        }
    }
}
