/*
 * Defines the Delete All Entity action and its Kind, which supplies the action's metadata: its
 * tag, display and doc names, how instances are built from an object key, a fixed signature index,
 * and its child collections. Its scope cache and scope entry add nothing to the base entity action
 * scope, apart from typed access to the owner.
 */
namespace ServiceStudio.Model
{
    public static partial class EntityActions
    {
                public sealed partial class DeleteAllEntity : AbstractEntityAction  
                {
                    public sealed partial class Kind : AbstractEntityActionKind<Kind>
                    {
                        public override string TagName { get { return "EntityActions.DeleteAllEntity"; } }
                        public override string DisplayName { get { return "Delete All Entity"; } }
                        public override bool ExcludeFromAutoDoc { get { return true; } }

                        /// <summary>
                        /// Loading and merging both build the action the same way, from the key
                        /// alone, so instances made by either path start out identical.
                        /// </summary>
                        protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
                        {
                            return new DeleteAllEntity(key);
                        }

                        protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                        {
                            return new DeleteAllEntity(key);
                        }

                        /// <summary>
                        /// A fixed integer cast to a local key value, so every instance of this
                        /// kind reports the same signature index.
                        /// </summary>
                        public override BridaNia.ObjectKeys.LocalKeyValue SignatureElementIndex
                        {
                            get { return (BridaNia.ObjectKeys.LocalKeyValue)286; }
                        }

                        public override string DocName
                        {
                            get { return "DeleteAllEntity"; }
                        }

                        public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
                        {
                            get { return BridaNia.Model.Implementation.SoftwareUnitClass.EntityActions; }
                        }

                        /// <summary>
                        /// Both sequences are empty, so this kind declares no properties or runtime
                        /// properties of its own.
                        /// </summary>
                        public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties { get { return System.Linq.Enumerable.Empty<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>>(); } }
                        public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties { get { return System.Linq.Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>(); } }
        
                        /// <summary>
                        /// An iterator that yields the input parameter, output parameter and
                        /// metadata collections in that order, anew on each enumeration.
                        /// </summary>
                        public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children
                        {
                            get
                            {
                                yield return AbstractElementActionSignature.InputParametersCollectionMetadata;
                                yield return AbstractElementActionSignature.OutputParametersCollectionMetadata;
                                yield return AbstractElementActionSignature.MetadataCollectionMetadata;
                            }
                        }
                    }
        
                    private class DeleteAllEntityScopeCache : AbstractEntityActionScopeCache
                    {
                        /// <summary>
                        /// Casts the base owner field without a check; the constructor below
                        /// accepts only a DeleteAllEntity.
                        /// </summary>
                        private DeleteAllEntity Owner { get { return (DeleteAllEntity)owner; } }

                        public DeleteAllEntityScopeCache(DeleteAllEntity owner) : base(owner) { }

                        /// <summary>
                        /// Only calls the base, so the scope holds exactly the base entity action
                        /// entries, with no entries specific to this action.
                        /// </summary>
                        protected override void AddEntries()
                        {
                            base.AddEntries();
                        }
                    }
        
                    private class DeleteAllEntityScopeEntry : AbstractEntityActionScopeEntry
                    {
                        private DeleteAllEntity Owner { get { return (DeleteAllEntity)OwnerObject; } }
        
                        /// <summary>
                        /// Passes parent, context and owner to the base unchanged; the entry adds
                        /// no state beyond the typed Owner view.
                        /// </summary>
                        public DeleteAllEntityScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, DeleteAllEntity owner)
                            : base(parent, context, owner) { }
                    }
                }
    }
}
