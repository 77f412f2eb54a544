/*
 * Describes the delete-entity action through three parts: a scope cache and a scope entry bound to
 * a DeleteEntity owner, and a Kind that supplies its tag, display and doc names, signature index
 * and unit class, and creates instances from a key. The Kind's Properties and RuntimeProperties
 * are empty, so the action exposes no properties of its own. Its Children are the same three
 * signature collections as the delete-all action's.
 */
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PropertyDescriptor = ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;
using BridaNia.MetaModel;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class EntityActions
    {
        public sealed partial class DeleteEntity : AbstractEntityAction
        {

            #region FormScopes
            private class DeleteEntityScopeCache : AbstractEntityActionScopeCache
            {
                /// <summary>
                /// Casts the base owner field back to the concrete type; the constructor only takes
                /// a DeleteEntity.
                /// </summary>
                private DeleteEntity Owner { get { return (DeleteEntity)owner; } }

                public DeleteEntityScopeCache(DeleteEntity owner) : base(owner)
                {
                }

                /// <summary>
                /// Adds nothing beyond the base entries.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            private class DeleteEntityScopeEntry : AbstractEntityActionScopeEntry
            {
                /// <summary>
                /// Throws InvalidCastException if OwnerObject is not a DeleteEntity.
                /// </summary>
                private DeleteEntity Owner { get { return (DeleteEntity)OwnerObject; } }

                public DeleteEntityScopeEntry(ScopeEntry parent, AbstractObject context, DeleteEntity owner) : base(parent, context, owner) { }
            }
            #endregion

            public sealed partial class Kind : AbstractEntityActionKind<Kind>
            {

                public override string TagName { get { return "EntityActions.DeleteEntity"; } }

                public override string DisplayName { get { return "Delete Entity"; } }

                public override bool ExcludeFromAutoDoc { get { return true; } }

                /// <summary>
                /// Loading and merging both build a plain DeleteEntity from the key, so the two
                /// paths give the same result.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) { return new DeleteEntity(key); }

                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) { return new DeleteEntity(key); }

                /// <summary>
                /// Fixed local key that marks this action among signature elements.
                /// </summary>
                public override BridaNia.ObjectKeys.LocalKeyValue SignatureElementIndex { get { return LocalKeyValue.DeleteEntityAction; } }

                public override string DocName { get { return "DeleteEntity"; } }

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass { get { return BridaNia.Model.Implementation.SoftwareUnitClass.EntityAction; } }

                /// <summary>
                /// Returns empty sequences rather than null, so callers can enumerate them without
                /// checks.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get { return Enumerable.Empty<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>>(); }
                }

                public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
                {
                    get { return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>(); }
                }

                /// <summary>
                /// Same three collections, in the same order, as the delete-all action's Children.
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
            }
        }
    }
}
