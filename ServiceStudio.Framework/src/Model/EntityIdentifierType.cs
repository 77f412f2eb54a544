/*
 * Models the type of an entity's identifier as a child object of that entity. Its name, icon and
 * underlying kind are all derived from the parent entity's identifier attribute, with Text,
 * Integer and LongInteger final types mapped onto the matching identifier kinds. Equality for
 * comparison rests on EntityKey and EntityOwnerKey, which for a reference entity come from its
 * OriginalKey and its parent's ReferenceKey instead of the local objects. When the identifier
 * changes, OnIdentifierChanged notifies referring top-level elements through the owning eSpace and
 * recurses into entities whose identifier attribute uses this type. The nested Kind supplies
 * import, load, merge and property metadata, and the scope classes plug the type into scope
 * lookup.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Scope;
using ServiceStudio.UserSettings;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using ServiceStudio.Undo;
using BridaNia.Model.Types;
using BridaNia.Model;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using IType = BridaNia.Model.Types.IType;
using BridaNia.Model.Data;
using ServiceStudio.PluginAPI.Commands;

#endregion

namespace ServiceStudio.Model
{
	public sealed class EntityIdentifierType : AbstractConstantDBType, IEntityReferenceType, IIdentifierType
	{
		/// <summary>
		/// The direct cast of Parent throws InvalidCastException if the parent entity does not
		/// implement IEntitySignature.
		/// </summary>
		IEntitySignature IIdentifierType.Entity { get
		{
			return (IEntitySignature) Parent;
		}}

        #region IType Members

        /// <summary>
        /// Builds a new sequence on each call whose delegate reads Metadata when enumerated,
        /// projecting each element onto IMetadata unchanged.
        /// </summary>
        ISequence<IMetadata> IType.Metadata { get { return new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, m => m); } }

        T IType.CreateMetadata<T>(string name, string managedBy)
        {
            // Creates a metadata child of type T under this type with a null second argument,
            // passing managedBy as the only extra constructor argument.
            return ModelFactory.Create<T>(this, null, name, new object[] { managedBy });
        }

        #endregion

        #region AbstractType implementation

        /// <summary>
        /// Produces "identifierTypeKey:EntityKey"; when the final identifier type is null the
        /// prefix is empty, giving ":" followed by the entity key.
        /// </summary>
        public override string GetCompatibleReferenceKey()
        {
            AbstractType identifierType = AbstractType.GetFinalType(IdentifierType);
            return String.Format("{0}:{1}", identifierType != null ? identifierType.Key.ToString() : String.Empty, EntityKey);
        }


        #endregion 

        #region Properties

        /// <summary>
        /// Represents the type of the entity identifier; 
        /// </summary>
        public AbstractType IdentifierType
		{
			get
			{
                // Null when the entity has no identifier attribute; UnderlyingType then reports
                // Undefined.
                AbstractAttribute identifier = Parent.GetIdentifier();
                return identifier != null ? identifier.AttributeType : null;
			}
		}

        public ObjectKey EntityKey
        {
            get 
            {
                // For a reference entity the key is its OriginalKey rather than its own local key;
                // any other entity uses its own Key.
                ReferenceEntity referenceEntity = this.Parent as ReferenceEntity;
                if (referenceEntity != null)
                    return referenceEntity.OriginalKey;
                else
                    return this.Parent.Key;
                
            }
        }

        public ObjectKey EntityOwnerKey
        {
            get 
            {
                // For a reference entity the owner is identified by its parent's ReferenceKey;
                // otherwise by the owning eSpace key. EntityKey and this key together form the
                // identity used by EntityIdentifierTypeComparer.
                ReferenceEntity referenceEntity = this.Parent as ReferenceEntity;
                if (referenceEntity != null)
                    return referenceEntity.Parent.ReferenceKey;
                else
                    return this.OwnerESpace.Key;
                
            }
        }

        public override TypeKind UnderlyingType
        {
            get
            {
                // The type is resolved with GetFinalType before its kind is checked; for example,
                // a final type of kind Integer gives IntegerIdentifier, and any kind other than
                // the three handled falls through to Undefined.
                AbstractType identifierType = AbstractType.GetFinalType(IdentifierType);

                if (identifierType == null)
                {
                    return TypeKind.Undefined;
                }
                else if (identifierType.UnderlyingType == TypeKind.Text)
                {
                    return TypeKind.TextIdentifier;
                }
                else if (identifierType.UnderlyingType == TypeKind.Integer)
                {
                    return TypeKind.IntegerIdentifier;
                }
                else if (identifierType.UnderlyingType == TypeKind.LongInteger)
                {
                    return TypeKind.LongIntegerIdentifier;
                }

                return TypeKind.Undefined;
            }
        }

        public override Icon Icon
        {
            get
            {
                // Reuses the icon of the parent entity's identifier attribute.
                return Parent.GetIdentifier().Icon;
            }
        }

		internal override String TypeNameForConversionBuiltInFunction
		{
			// Name used when this type is the target of a conversion built-in function.
			get { return "Identifier"; }
		}

        public sealed override AbstractConstantDBTypeKind AbstractConstantDBTypeKind
        {
            get { return Kind.Instance; }
        }

        public override bool IsMergeUnit
        {
            // Reported as not a merge unit in its own right.
            get { return false; }
        }

        public sealed override string Name
        {
            get
            {
                // Derivation: with no parent the name is "Unknown"; for a parent named "Customer"
                // it is "Customer Identifier", with the name first passed through FixName when the
                // parent kind has extended names; an empty parent name falls back to base.Name.
                var parent = GetParent();
                if (parent == null)
                {
                    return "Unknown";
                }
                string parentName = parent.AbstractObjectKind.HasExtendedName ? StringUtils.FixName(parent.Name, false) : parent.Name;
                if (!StringUtils.IsEmpty(parentName))
                {
                    return parentName + " Identifier";
                }
                return base.Name;
            }
        }

        public AbstractEntity Parent
        {
            // Direct cast, so a parent that is not an AbstractEntity throws here.
            get { return (AbstractEntity)GetParent(); }
        }

        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            // The metadata collection is the only child collection.
            get { yield return AbstractDatabaseType.MetadataCollectionMetadata; }
        }

        #endregion

        internal void OnIdentifierChanged()
        {
            // Nothing is propagated when there is no identifier or its type is not Text, Integer
            // or LongInteger.
            if (UnderlyingType == TypeKind.Undefined)
            {
                return;
            }

            // no need to call DiffModel as we are sure that this type cannot be an extension (All entity identifier types are declared in an entity)
            // and as so, references will always be in the same eSpace
            foreach (var referer in Referers.OfType<IReferenceableElement>())
            {
                // Finds the referer itself or its nearest top-level referenceable ancestor and
                // reports it as changed to the eSpace, with a fresh visited set for each referer.
                var topLevelParent = referer.AsAbstractObject.FindParentOrSelf<ITopLevelReferenceableElement>();
                if (topLevelParent != null)
                {
                    OwnerESpace.OnTopLevelReferenceableElementChanged(topLevelParent, new HashSet<ITopLevelReferenceableElement>());
                }
                var attribute = referer as AbstractEntityAttribute;
                // An identifier attribute of another entity that refers to this type makes that
                // entity's identifier type change too, so the notification recurses along chains
                // of identifier attributes.
                if (attribute != null && attribute.IsIdentifierAttribute)
                {
                    attribute.GetParent().IdentifierType.OnIdentifierChanged();
                }
            }
        }

        #region Visitors and actions

        public sealed override void Execute(ParentDependentAction action)
        {
            // The action runs with the parent entity as its context.
            action.Execute<EntityIdentifierType>(Parent, this);
        }

        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        [DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            // Dispatches to the visitor overload typed for EntityIdentifierType.
            return visitor.OnEnter(this);
        }

        [DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }

        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            // Only IIntermediateObject children are possible, in the metadata collection. Because
            // this is an iterator, the type check for any other type runs only when the result is
            // enumerated, and it yields nothing.
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return AbstractDatabaseType.MetadataCollectionMetadata;
                yield break;
            }
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            // Same rule as the previous method, applied to direct children.
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return AbstractDatabaseType.MetadataCollectionMetadata;
                yield break;
            }
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        #endregion

        #region Kind

        public new sealed class Kind : AbstractConstantDBTypeKind<Kind>
        {
            public override AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args)
            {
                // The base lookup is tried first; only when it finds nothing does the
                // import-specific resolution of an entity identifier type run.
                AbstractObject ret = base.CreateReferenceOnImport(args);
                if (ret == null)
                {
                    ret = ServiceStudio.Import.ImportExtensions.GetEntityIdentifierTypeOnImport(args);
                }
                return ret;
            }

            protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
            {
                // Base data is set before the instance-specific data; self must be an
                // EntityIdentifierType or the cast throws.
                base.SetAdditionalData(self, additionalDataSetter, forReference);
                ((EntityIdentifierType)self).SetAdditionalData(additionalDataSetter, forReference);
            }

            public override string TagName                                         { get { return "EntityIdentifierType"; } }
            public override string DisplayName                                      { get { return "EntityIdentifierType";} }
            public override bool ExcludeFromAutoDoc                                 { get { return true; } }

            /// <summary>
            /// Loading and merging use the private key constructor, which skips the write lock and
            /// OnAfterInit.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) { return new EntityIdentifierType(key); }
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) { return new EntityIdentifierType(key); }
            protected override string ESpaceTreeFolder                              { get { return null; } }

            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // Allowed only under entity kinds, and the ESpace kind is excluded explicitly even
                // when the other checks pass.
                return BaseIsAllowedInKind(parentKind)
                    && parentKind is AbstractEntityKind
                    && !(parentKind == ESpace.Kind.Instance);
            }

            public override bool IsStatelessObject    { get { return true; } }
            /// <summary>
            /// Matches Name, which is built from the parent's name.
            /// </summary>
            public override bool NameDependsOnParent  { get { return true; } }

            public override global::BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
            {
                get { return global::BridaNia.Model.Implementation.SoftwareUnitClass.DOMAIN | global::BridaNia.Model.Implementation.SoftwareUnitClass.INTERNAL_PROD; }
            }

            public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    // Only the unique id and the disabled flag are exposed as properties.
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractType.UniqueIdPropertyDescriptor, AbstractType.UniqueIdPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractType.IsDisabledPropertyDescriptor, AbstractType.IsDisabledPropertyMetadata);
                }
            }
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get
                {
                    // The type has no runtime properties.
                    return Enumerable.Empty<Triplet<string, bool, string>>();
                }
            }

            public override IEnumerable<CollectionMetadata> Children
            {
                get { yield return AbstractDatabaseType.MetadataCollectionMetadata; }
            }

        }
        #endregion

        /// <summary>
        /// Compares identifier types by the entity they identify and its owner, not by object
        /// identity.
        /// </summary>
        public class EntityIdentifierTypeComparer
		{
			/// <summary>
			/// Single shared instance; the private constructor prevents others.
			/// </summary>
			public static readonly EntityIdentifierTypeComparer Instance = new EntityIdentifierTypeComparer();
			private EntityIdentifierTypeComparer()
			{
			}

			public bool Equals(EntityIdentifierType x, EntityIdentifierType y)
			{
				// Object.Equals tolerates null keys, so two types with null keys in both positions
				// compare equal.
				return (Object.Equals(x.EntityKey, y.EntityKey) && Object.Equals(x.EntityOwnerKey, y.EntityOwnerKey));
			}

			public int GetHashCode(EntityIdentifierType obj)
			{
				// XOR of null-tolerant hashes keeps equal pairs hashing equally, as Equals
				// requires.
				return ObjectUtils.SafeGetHashCode(obj.EntityKey) ^ ObjectUtils.SafeGetHashCode(obj.EntityOwnerKey);
			}
		}

        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            // A new scope entry is built on each call for the given parent and context.
            return new EntityIdentifierTypeScopeEntry(parent, context, this);
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new EntityIdentifierTypeScopeCache(this);
        }

        private class EntityIdentifierTypeScopeCache : AbstractConstantDBTypeScopeCache
        {
            private new EntityIdentifierType Owner { get { return (EntityIdentifierType)owner; } }

            public EntityIdentifierTypeScopeCache(EntityIdentifierType owner)
                : base(owner) { }

            protected override void AddEntries()
            {
                // Adds only the entries of the base constant type; no identifier-specific entries.
                base.AddEntries();
            }

        }

        private class EntityIdentifierTypeScopeEntry : AbstractConstantDBTypeScopeEntry
        {
            /// <summary>
            /// Narrows the owner to EntityIdentifierType; the cast throws for any other owner.
            /// </summary>
            private new EntityIdentifierType Owner { get { return (EntityIdentifierType)OwnerObject; } }

            public EntityIdentifierTypeScopeEntry(ScopeEntry parent, AbstractObject context, EntityIdentifierType owner)
                : base(parent, context, owner) { }
        }

        #region Constructor

        public EntityIdentifierType(AbstractEntity parent)
			: this((IParent<EntityIdentifierType>)parent)
		{
		}

        public EntityIdentifierType(IParent<EntityIdentifierType> parent)
            : base(parent.AsAbstractObject)
        {
            // OnAfterInit runs under the write lock, which the finally block releases even if
            // initialization throws.
            EnterWriteLock();
            try
            {
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Used only by Kind for loading and merging.
        /// </summary>
        private EntityIdentifierType(ObjectKey key)
            : base(key)
        { }

        /// <summary>
        /// Same initialization as the public constructor, but with a caller-supplied key.
        /// </summary>
        [ModelAPIConstructorAttribute]
        internal EntityIdentifierType(IParent<EntityIdentifierType> parent, ObjectKey key)
            : base(parent.AsAbstractObject, key)
        {
            EnterWriteLock();
            try
            {
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Restores state from an undo reader, without the write lock or OnAfterInit.
        /// </summary>
        public EntityIdentifierType(IUndoDeserializer reader)
            : base(reader)
        { }

        #endregion

    }
}
