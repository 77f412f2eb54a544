/*
 * Describes the connector that leaves an If node on its false branch. The nested Kind says which
 * parent kind may own it, builds instances for the loader and merge paths, and reports the link's
 * properties, child collections, labels and doc settings. The static helpers return the collection
 * metadata for a requested type. The scope cache and scope entry subclasses only hand their
 * arguments to the base link scope classes.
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
        public sealed partial class False : AbstractLink
        {
            public sealed partial class Kind : AbstractLinkKind<Links.False.Kind>
            {
                public override Boolean IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // Both conditions must hold, and the parent must be the exact singleton
                    // instance of the If node kind. Because this is reference equality, any other
                    // kind object fails, even one derived from the If kind.
                    return BaseIsAllowedInKind(parentKind)
                        && ReferenceEquals(parentKind, AbstractNodeKind<Nodes.If.Kind>.Instance);
                }

                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    // Objects read from storage are built only from their key, with no further
                    // setup here.
                    return new Links.False(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    // Merging builds the same object as loading, so a merged false link looks the
                    // same as a loaded one at creation.
                    return new Links.False(key);
                }

                /// <summary>
                /// Set to true here, while the Named and Navigation kinds leave this value to the
                /// base class.
                /// </summary>
                public override Boolean IsUnique => true;
                public override string LinkLabel => "False";
                public override string DocName => "ConnectorFalse";

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
                {
                    get { return BridaNia.Model.Implementation.SoftwareUnitClass.FalseLink; }
                }
                public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        // The only property is the target node, so a false link carries no name or
                        // status of its own.
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(
                            AbstractLink.TargetNodePropertyDescriptor, AbstractLink.TargetNodePropertyMetadata);
                    }
                }
                public override IEnumerable<Triplet<string, Boolean, string>> RuntimeProperties
                {
                    // Returns an empty sequence rather than null, so callers can enumerate it
                    // without a null check.
                    get { return Enumerable.Empty<Triplet<string, Boolean, string>>(); }
                }
                public override IEnumerable<CollectionMetadata> Children
                {
                    get { yield return AbstractLink.MetadataCollectionMetadata; }
                }
                public Kind() : base()
                {
                }

                public override string TagName => "Links.False";
                public override string DisplayName => "Connector";
                /// <summary>
                /// Always true, so the kind is kept out of generated documentation even though
                /// DocName is set.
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
                // This is an iterator, so nothing runs until it is enumerated. For
                // IIntermediateObject it yields the metadata collection. For any other type the
                // check call runs and the sequence ends empty.
                if (typeof(Type) == typeof(IIntermediateObject))
                    yield return MetadataCollectionMetadata;
                else
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            public static IEnumerable<CollectionMetadata> GetAuxiliarDataMetadata<Type>()
            {
                // Same branches as GetCollectionsMetadata<Type>, so both give the same sequence
                // for the same type argument.
                if (typeof(Type) == typeof(IIntermediateObject))
                    yield return MetadataCollectionMetadata;
                else
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            public static IEnumerable<CollectionMetadata> GetCollectionsMetadata()
            {
                // Yields two collections, text resources first and then metadata; callers that
                // index the result depend on this order.
                yield return AbstractObject.TextResourcesCollectionMetadata;
                yield return MetadataCollectionMetadata;
            }
            private class FalseScopeCache : AbstractLink.AbstractLinkScopeCache
            {
                /// <summary>
                /// Casts the base owner field to the concrete link type; the cast throws if the
                /// owner is some other link.
                /// </summary>
                private Links.False Owner => (Links.False)owner;

                public FalseScopeCache(Links.False owner)
                    : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    // Adds only the entries the base link cache defines, and no false-specific
                    // ones.
                    base.AddEntries();
                }
            }

            class FalseScopeEntry : AbstractLink.AbstractLinkScopeEntry
            {
                private Links.False Owner => (Links.False)OwnerObject;

                public FalseScopeEntry(ScopeEntry parent, AbstractObject context, Links.False owner)
                    : base(parent, context, owner)
                {
                }
            }
        }
    }
}
