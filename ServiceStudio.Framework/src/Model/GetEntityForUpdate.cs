/*
 * Describes the get-entity-for-update entity action to the model. Its nested Kind supplies the
 * tag, display and doc names and creates instances for loading and merging. It also declares no
 * properties and three child collections. Two private scope classes narrow the entity action's
 * scope cache and scope entry to this action without adding entries of their own.
 */
using ServiceStudio.Model.Interfaces;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model
{
    public static partial class EntityActions
    {
        public sealed partial class GetEntityForUpdate : AbstractEntityAction
        {

            public sealed partial class Kind : AbstractEntityActionKind<Kind>
            {
                public override string TagName => "EntityActions.GetEntityForUpdate";
                public override string DisplayName => "Get Entity For Update";
                public override bool ExcludeFromAutoDoc => true;

                /// <summary>
                /// Loading and merging both go through the same key-only constructor.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new GetEntityForUpdate(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new GetEntityForUpdate(key);
                }

                public override LocalKeyValue SignatureElementIndex => (LocalKeyValue)289;
                public override string DocName => "GetEntityForUpdate";
                public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.EntityActions_DeleteAllEntity;

                /// <summary>
                /// Both lists are empty, so this kind declares no properties or runtime properties
                /// of its own.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties => Enumerable.Empty<Pair<PropertyDescriptor, PropertyMetadata>>();
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties => Enumerable.Empty<Triplet<string, bool, string>>();

                /// <summary>
                /// Yields the input, output and metadata collections in that order. DeleteEntity's
                /// per-type lookup, by contrast, offers at most two of them for any one type.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                        yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                        yield return AbstractElementActionSignature.MetadataCollectionMetadata;
                    }
                }

            } //Kind

            private class GetEntityForUpdateScopeCache : AbstractEntityAction.AbstractEntityActionScopeCache
            {
                /// <summary>
                /// Hides the base Owner by casting the inherited owner field to the concrete type.
                /// The cast throws InvalidCastException if that field holds any other object.
                /// </summary>
                private new GetEntityForUpdate Owner => (GetEntityForUpdate)owner;

                public GetEntityForUpdateScopeCache(GetEntityForUpdate owner) : base(owner) { }

                /// <summary>
                /// Only delegates to the base, so this scope holds exactly the entries the shared
                /// entity-action cache adds.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }
            private class GetEntityForUpdateScopeEntry : AbstractEntityAction.AbstractEntityActionScopeEntry
            {
                private new GetEntityForUpdate Owner => (GetEntityForUpdate)this.OwnerObject;

                public GetEntityForUpdateScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, GetEntityForUpdate owner) : base(parent, context, owner) { }
            }

        }
    }
}
