/*
 * Describes the navigation connector used by web, non-queue SMS and wait-for-message nodes. The
 * nested Kind decides which parent kinds may own it, builds instances for the loader and merge
 * paths, and exposes a Status property next to the target node. A static helper returns collection
 * metadata for a requested type. The scope cache and entry subclasses only call the base link
 * scope classes.
 */
using BridaNia.ObjectKeys;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.DragDrop;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using ServiceStudio.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.ObjectKeys;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using ServiceStudio.Scope;
using ServiceStudio.WeakReferences;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using ServiceStudio.Commands;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Model
{
    public static partial class Links
    {
        public sealed partial class Navigation : AbstractLink
        {
            public sealed partial class Kind : AbstractLinkKind<Links.Navigation.Kind>
            {
                public override Boolean IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // The base check must pass, and one parent test must match. The three type
                    // tests also accept any kind derived from those abstract node kinds.
                    // Wait-for-message is matched by reference to its singleton only. For example,
                    // a concrete web content node kind passes through the first "is" test.
                    return BaseIsAllowedInKind(parentKind)
                        && (parentKind is Nodes.AbstractWebContentNodeKind
                        || parentKind is NRNodes.AbstractWebContentNodeKind
                        || parentKind is Nodes.AbstractNonQueueSMSContentNodeKind
                        || ReferenceEquals(parentKind, AbstractNodeKind<Nodes.WaitForMessage.Kind>.Instance));
                }

                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    // Loading builds the link from its key only; status and target come later from
                    // stored properties.
                    return new Links.Navigation(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    // The merge path creates the same object as the loader path.
                    return new Links.Navigation(key);
                }

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
                {
                    get { return BridaNia.Model.Implementation.SoftwareUnitClass.NLink; }
                }
                public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        // Yields the target node first and then the status.
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(
                            AbstractLink.TargetNodePropertyDescriptor, AbstractLink.TargetNodePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Links.Navigation.StatusPropertyDescriptor, Links.Navigation.StatusPropertyMetadata);
                    }
                }
                public override IEnumerable<Triplet<string, Boolean, string>> RuntimeProperties
                {
                    // Returns an empty sequence rather than null.
                    get { return Enumerable.Empty<Triplet<string, Boolean, string>>(); }
                }
                public override IEnumerable<CollectionMetadata> Children
                {
                    // Metadata is the only child collection for this link.
                    get { yield return AbstractLink.MetadataCollectionMetadata; }
                }
                public Kind() : base()
                {
                }

                public override string TagName => "Links.Navigation";
                public override string DisplayName => "Connector";
                /// <summary>
                /// Always true, so navigation links are excluded from generated documentation.
                /// </summary>
                public override Boolean ExcludeFromAutoDoc
                {
                    get
                    {
                        return true;
                    }
                }
            }

            public static IEnumerable<CollectionMetadata> GetCollectionsMetadata<Type>()
            {
                // Lazy iterator: for IIntermediateObject it yields the metadata collection. For
                // any other type the check runs only once the result is enumerated, and nothing is
                // yielded.
                if (typeof(Type) == typeof(IIntermediateObject))
                    yield return MetadataCollectionMetadata;
                else
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            private class NavigationScopeCache : AbstractLink.AbstractLinkScopeCache
            {
                /// <summary>
                /// Casts the base owner to Links.Navigation; it throws if the owner is a different
                /// link.
                /// </summary>
                private Links.Navigation Owner => (Links.Navigation)owner;

                public NavigationScopeCache(Links.Navigation owner)
                    : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    // Contributes only the base link entries.
                    base.AddEntries();
                }
            }

            class NavigationScopeEntry : AbstractLink.AbstractLinkScopeEntry
            {
                private Links.Navigation Owner => (Links.Navigation)OwnerObject;

                /// <summary>
                /// Forwards all three arguments unchanged to the base link scope entry.
                /// </summary>
                public NavigationScopeEntry(ScopeEntry parent, AbstractObject context, Links.Navigation owner)
                    : base(parent, context, owner)
                {
                }
            }
        }
    }
}
