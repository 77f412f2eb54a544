/*
 * Describes the named connector that leaves a process Decision activity. It is also an import
 * target. The nested Kind limits where the link may sit, builds instances for the loader and merge
 * paths, and exposes a Name property beside the target node. The static helpers return the
 * collection metadata for a requested type. The scope cache and entry subclasses add nothing
 * beyond the base link scope behaviour.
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
        public sealed partial class Named : AbstractLink, ServiceStudio.Import.IImportTarget
        {
            public sealed partial class Kind : AbstractLinkKind<Links.Named.Kind>
            {
                public override Boolean IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // Allowed only when the base check passes and the parent is the exact
                    // singleton of the Decision kind under the named process activity kind.
                    // Reference equality rejects any other kind object, including derived ones.
                    return BaseIsAllowedInKind(parentKind)
                        && ReferenceEquals(parentKind, ProcessNodes.AbstractNamedProcessActivityKind<ProcessNodes.Decision.Kind>.Instance);
                }

                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    // Loading builds the link from its key alone; the name is filled in later from
                    // stored properties.
                    return new Links.Named(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    // Merge creation matches loader creation, so both paths start from the same
                    // object.
                    return new Links.Named(key);
                }


                /// <summary>
                /// True here, unlike the False and Navigation kinds, which leave this to the base.
                /// </summary>
                public override Boolean HasExtendedName => true;

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
                {
                    get { return BridaNia.Model.Implementation.SoftwareUnitClass.NamedLink; }
                }
                public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        // Lists two properties in order: the target node first, then the name.
                        // Anything that walks Properties sees them in that order.
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(
                            AbstractLink.TargetNodePropertyDescriptor, AbstractLink.TargetNodePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Links.Named.NamePropertyDescriptor, Links.Named.NamePropertyMetadata);
                    }
                }
                public override IEnumerable<Triplet<string, Boolean, string>> RuntimeProperties
                {
                    // Empty sequence, not null, so enumeration needs no guard.
                    get { return Enumerable.Empty<Triplet<string, Boolean, string>>(); }
                }
                public override IEnumerable<CollectionMetadata> Children
                {
                    get { yield return AbstractLink.MetadataCollectionMetadata; }
                }
                public Kind() : base()
                {
                }

                public override string TagName => "Links.Named";
                public override string DisplayName => "Connector";
                /// <summary>
                /// Always true, so named links never appear in generated documentation.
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
                // Runs lazily as an iterator. It yields the metadata collection only for
                // IIntermediateObject. For any other type it calls the check and yields nothing.
                if (typeof(Type) == typeof(IIntermediateObject))
                    yield return MetadataCollectionMetadata;
                else
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            public static IEnumerable<CollectionMetadata> GetAuxiliarDataMetadata<Type>()
            {
                // Same logic as GetCollectionsMetadata<Type>; for any type argument the two
                // sequences match.
                if (typeof(Type) == typeof(IIntermediateObject))
                    yield return MetadataCollectionMetadata;
                else
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            public static IEnumerable<CollectionMetadata> GetCollectionsMetadata()
            {
                // Yields two collections, text resources first and then metadata.
                yield return AbstractObject.TextResourcesCollectionMetadata;
                yield return MetadataCollectionMetadata;
            }
            private class NamedScopeCache : AbstractLink.AbstractLinkScopeCache
            {
                /// <summary>
                /// Casts the base owner field to Links.Named; it fails if the owner is another link
                /// type.
                /// </summary>
                private Links.Named Owner => (Links.Named)owner;

                public NamedScopeCache(Links.Named owner)
                    : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    // Adds only the base link entries; the name contributes no scope entries here.
                    base.AddEntries();
                }
            }

            class NamedScopeEntry : AbstractLink.AbstractLinkScopeEntry
            {
                private Links.Named Owner => (Links.Named)OwnerObject;

                /// <summary>
                /// Passes parent, context and owner straight to the base entry, with no extra
                /// state.
                /// </summary>
                public NamedScopeEntry(ScopeEntry parent, AbstractObject context, Links.Named owner)
                    : base(parent, context, owner)
                {
                }
            }
        }
    }
}
