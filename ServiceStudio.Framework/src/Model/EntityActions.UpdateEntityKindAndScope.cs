/*
 * Declares the UpdateEntity entity action and its Kind, which supplies the metadata the model
 * reads for it: tag, display and documentation names, factory methods that build an UpdateEntity
 * from an ObjectKey, and the child collections it owns. The kind reports no properties or runtime
 * properties, so its data lives only in the input, output and metadata collections taken from the
 * action signature. Two private nested classes link UpdateEntity into scope handling, adding
 * nothing to their base types beyond a typed Owner accessor. GetEntityForUpdate is also declared
 * here with an empty body.
 */
#nullable disable
using System.Linq;
using System.Collections.Generic;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Model
{
    #region Actions

    public static partial class EntityActions
    {
        #region Kind classes

        #region GetEntityForUpdate

        ///<summary>The details of the kind GetEntityForUpdate.</summary>
        public sealed partial class GetEntityForUpdate: AbstractEntityAction, ServiceStudio.Model.Interfaces.IEntityAction
        {

        }

        #endregion

        #region UpdateEntity

        ///<summary>The details of the kind UpdateEntity.</summary>
        public sealed partial class UpdateEntity: AbstractEntityAction, ServiceStudio.Model.Interfaces.IEntityActionUpdate
        {

            /// <summary>
            /// The Kind of UpdateEntity.
            /// </summary>
            public sealed partial class Kind : AbstractEntityActionKind<Kind>
            {

                /// <summary>
                /// The main tag of this kind.
                /// </summary>
                public override string TagName { get { return "EntityActions.UpdateEntity"; } }

                /// <summary>
                /// The name of this kind to display in the user interface.
                /// </summary>
                public override string DisplayName { get { return "Update Entity"; } }

                /// <summary>
                /// Whether this kind is left out of the automatic documentation.
                /// </summary>
                public override bool ExcludeFromAutoDoc { get { return true; } }

                /// <summary>
                /// Used when an element is read by the loader; this factory and
                /// CreateInstanceOnMerge both build a plain UpdateEntity from the key, so loading
                /// and merging yield the same type.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new UpdateEntity(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new UpdateEntity(key);
                }


                /// <summary>
                /// The unique identifier for the element index in the C5 signature model.
                /// </summary>
                public override LocalKeyValue SignatureElementIndex { get { return (LocalKeyValue)(290); } }

                /// <summary>
                /// Name used in documentation, without the space found in DisplayName.
                /// </summary>
                public override string DocName { get { return "UpdateEntity"; } }

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass { get { return (BridaNia.Model.Implementation.SoftwareUnitClass)(301); } }

                #region Properties

                /// <summary>
                /// Yields an empty sequence, so code that walks a kind's property descriptors finds
                /// nothing to read or write here.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        return Enumerable.Empty<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>>();
                    }
                }

                #endregion
                /// <summary>
                /// Also empty, so no runtime property is reported for this kind.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string,bool,string>>();
                    }
                }

                #region Children Collections
                /// <summary>
                /// Gets the collections of children of this kind.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        // Callers enumerating Children see the collections in this order: input
                        // parameters, output parameters, then metadata.
                        yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                        yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                        yield return AbstractElementActionSignature.MetadataCollectionMetadata;
                    }
                }
                #endregion

            }
            /// <summary>
            /// Scope cache for UpdateEntity; because AddEntries only calls the base, its entries
            /// are those of any entity action.
            /// </summary>
            private class UpdateEntityScopeCache : AbstractEntityActionScopeCache
            {
                /// <summary>
                /// The cast holds because the constructor only accepts an UpdateEntity as owner.
                /// </summary>
                private UpdateEntity Owner { get { return (UpdateEntity)owner; } }

                public UpdateEntityScopeCache(UpdateEntity owner)
                    : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    base.AddEntries();
                }

            }

            private class UpdateEntityScopeEntry : AbstractEntityActionScopeEntry
            {
                /// <summary>
                /// Casts OwnerObject back to UpdateEntity; the constructor only takes an
                /// UpdateEntity owner, which it passes to the base.
                /// </summary>
                private UpdateEntity Owner { get { return (UpdateEntity)OwnerObject; } }

                public UpdateEntityScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, UpdateEntity owner)
                    : base(parent, context, owner)
                {
                }
            }

        }

        #endregion
        #endregion

    }

    #endregion
}
