/*
 * Defines the model kind and scope plumbing for a create-or-update entity action, built on an
 * abstract create-entity base. The nested Kind returns fixed metadata: tag, display and doc names,
 * signature index and software unit class. It builds new instances from an ObjectKey for both
 * loading and merging. It declares no properties or runtime properties of its own, only three
 * child collections taken from the shared action signature. At each level, the scope cache and
 * scope entry pass their owner to the base type and read it back through a private Owner property,
 * and each AddEntries simply defers to the base.
 */
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using System.Collections.Generic;
using System.Linq;
using BridaNia.MetaModel;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Commands;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;

namespace ServiceStudio.Model;

public static partial class EntityActions
{
    public sealed partial class GetEntity : AbstractEntityAction, IExecuteScriptActionTarget, IAction, ICallable, global::ServiceStudio.Model.Interfaces.IObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, IDraggableType, ICustomCommandTarget, IObjectSignature, IInputParametersProvider, IReferedByName, IReferedInScope, IEntityAction
    {
    }

    public abstract partial class AbstractCreateEntity : AbstractEntityAction
    {
        protected class AbstractCreateEntityScopeCache : AbstractEntityAction.AbstractEntityActionScopeCache
        {
            /// <summary>
            /// Reads the base's owner field as the concrete type; the constructor only accepts an
            /// AbstractCreateEntity, which it hands to the base, so the cast matches what was
            /// supplied.
            /// </summary>
            private AbstractCreateEntity Owner
            { get { return (AbstractCreateEntity)owner; } }

            public AbstractCreateEntityScopeCache(AbstractCreateEntity owner) : base(owner)
            {
            }

            protected override void AddEntries()
            {
                // No entries beyond those the base cache adds are registered at this level.
                base.AddEntries();
            }
        }

        protected class AbstractCreateEntityScopeEntry : AbstractEntityAction.AbstractEntityActionScopeEntry
        {
            /// <summary>
            /// Same pattern as the cache, but reads OwnerObject, which the entry receives through
            /// its base constructor.
            /// </summary>
            private AbstractCreateEntity Owner
            { get { return (AbstractCreateEntity)OwnerObject; } }

            public AbstractCreateEntityScopeEntry(ScopeEntry parent, AbstractObject context, AbstractCreateEntity owner) : base(parent, context, owner)
            {
            }
        }
    }

    public sealed partial class CreateOrUpdateAllEntity : EntityActions.AbstractCreateEntity, IEntityActionUpdate, IAction, ICallable, global::ServiceStudio.Model.Interfaces.IObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, IDraggableType, ICustomCommandTarget, IObjectSignature, IEntityAction
    {
        public sealed partial class Kind : EntityActions.AbstractCreateEntityKind<EntityActions.CreateOrUpdateAllEntity.Kind>
        {
            public override string TagName
            {
                get { return "EntityActions.CreateOrUpdateAllEntity"; }
            }

            public override string DisplayName
            {
                get { return "Create Or Update Some Entity"; }
            }

            public override bool ExcludeFromAutoDoc
            {
                get { return true; }
            }

            /// <summary>
            /// Loading and merging both build the same concrete object from the key, so an action
            /// gets the same type whichever path creates it.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new CreateOrUpdateAllEntity(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new CreateOrUpdateAllEntity(key);
            }

            public override LocalKeyValue SignatureElementIndex
            {
                get { return LocalKeyValue.CreateOrUpdateAllEntitySignature; }
            }

            public override string DocName
            {
                get { return "CreateOrUpdateAllEntity"; }
            }

            public override SoftwareUnitClass SoftwareUnitClass
            {
                get { return SoftwareUnitClass.EntityActions_CreateOrUpdateAllEntity; }
            }

            /// <summary>
            /// Returns an empty sequence rather than null, so enumerating the kind's own properties
            /// yields nothing without a null check.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get { return Enumerable.Empty<Pair<PropertyDescriptor, PropertyMetadata>>(); }
            }

            /// <summary>
            /// Also empty: this kind exposes no runtime properties.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
            }

            /// <summary>
            /// An iterator, so the three collections are produced lazily and in a fixed order
            /// (input parameters, then output parameters, then metadata), and each enumeration
            /// starts again from the first.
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

            public Kind()
            {
            }
        }

        /// <summary>
        /// A private cache specific to this sealed action; it chains to the create-entity cache,
        /// which in turn chains to the entity-action cache.
        /// </summary>
        private class CreateOrUpdateAllEntityScopeCache : EntityActions.AbstractCreateEntity.AbstractCreateEntityScopeCache
        {
            /// <summary>
            /// The cast holds because the only constructor takes a CreateOrUpdateAllEntity.
            /// </summary>
            private CreateOrUpdateAllEntity Owner
            { get { return (CreateOrUpdateAllEntity)owner; } }

            public CreateOrUpdateAllEntityScopeCache(CreateOrUpdateAllEntity owner) : base(owner)
            {
            }

            protected override void AddEntries()
            {
                // Like its parent, it adds nothing beyond the base entries.
                base.AddEntries();
            }
        }

        private class CreateOrUpdateAllEntityScopeEntry : EntityActions.AbstractCreateEntity.AbstractCreateEntityScopeEntry
        {
            /// <summary>
            /// The cast matches because the constructor below only accepts a
            /// CreateOrUpdateAllEntity as owner.
            /// </summary>
            private CreateOrUpdateAllEntity Owner
            { get { return (CreateOrUpdateAllEntity)OwnerObject; } }

            /// <summary>
            /// The parent entry and context pass through unchanged, so this entry sits in the scope
            /// tree wherever the caller places it.
            /// </summary>
            public CreateOrUpdateAllEntityScopeEntry(ScopeEntry parent, AbstractObject context, CreateOrUpdateAllEntity owner) : base(parent, context, owner)
            {
            }
        }
    }
}
