/*
 * Implements how a synthetic entity keeps its Folder reference, and describes the entity's kind to
 * the rest of the model. SetFolder swaps the folder inside the write lock. Along the way it
 * records an undo change, moves the referer registration from the old folder to the new one, and
 * raises a property update. Serialization, XML loading and saving, merge, reference replacement
 * and cleanup each read or write that same field. Changing Public invalidates the verification
 * caches of objects that refer to this entity, directly or through anonymous structures and list
 * types. The nested Kind fixes the tag, tree placement, allowed parent kind, instance creation and
 * property serialization order. Conversion classes map this kind onto reference kinds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.API;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using BridaNia.Model;
using BridaNia.Model.Types;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Model
{
    public sealed partial class SyntheticEntity
    {
#region Global Root properties

        /// <summary>
        /// The Metadata collection is handed over as a delegate together with an identity mapping,
        /// rather than copied into a new list.
        /// </summary>
        ISequence<IMetadata> IType.Metadata
        {
            get
            {
                return new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c);
            }
        }
		
        /// <summary>
        /// The new metadata is created with this entity as its parent and null as the second
        /// factory argument.
        /// </summary>
        T IType.CreateMetadata<T>(string name, string managedBy)
        {
            return ModelFactory.Create<T>(this, null, name, managedBy);
        }

#endregion

#region IRecordType properties

        IEnumerable<IAttribute> IRecordType.Attributes
        {
            // Attributes that do not implement IAttribute are silently dropped from this view.
            get { return Attributes.OfType<IAttribute>(); }
        }

        IEnumerable<IAttributeSignature> IRecordTypeSignature.Attributes
        {
            get { return Attributes.OfType<IAttributeSignature>(); }
        }

#endregion

		/// <summary>
		/// Every synthetic entity reports the single shared Kind instance.
		/// </summary>
		public sealed override AbstractCoreEntityKind AbstractCoreEntityKind
		{
			get
			{
				return Kind.Instance;
			}
		}
		
       /// <summary>
       /// Setting the same reference is a no-op: no lock is taken, no undo change is recorded and
       /// no event is raised. Otherwise the steps run in this order: optional validation, the undo
       /// record, the assignment, referer registration on the new folder, referer removal from the
       /// old one, and finally the update notification.
       /// </summary>
       private void SetFolder(AbstractModelFolder value, SetReason reason)
        {
            if (!ReferenceEquals(this._folder, value))
            {
                this.EnterWriteLock();
                try
                {
                    // Only a user-driven change is validated. Merge and reference replacement pass
                    // their value through unchecked.
                    if (reason == SetReason.PropertyChanged)
                    {
                        // Passed by ref, so validation may substitute a different folder than the
                        // one requested.
                        this.ValidateFolderChange(ref value);
                    }

                    var oldValue = this._folder;
                    // Called while _folder still holds the old folder, so a read through the
                    // getter at this point sees the previous value.
                    Operations.CreateChangeField(this, _folderGetter, _folderSetter, FolderPropertyDescriptor.PropertyCSharpType);
                    this._folder = value;
                    if (this._folder != null)
                    {
                        this._folder.AddReferer(this);
                    }
                    if (oldValue != null)
                    {
                        oldValue.RemoveReferer(this);
                    }
                    OnPropertyUpdate(FolderPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
		
        /// <summary>
        /// Gets or sets the folder where the object is located.
        /// </summary>
        public AbstractModelFolder Folder
        {
            get { return _folder; }
            // Every assignment through the property is treated as a user change, so it is
            // validated.
            set { SetFolder(value, SetReason.PropertyChanged); }
        }

            

        #region IReadOnlyable

        public override bool IsReadOnly
        {
            get
            {
                // Synthetic entities are read-only.
                return true;
            }
        }

        #endregion

        #region ISSSerializable

        /// <summary>
        /// Base state is written first. The folder is written only when the writer asks for its
        /// metadata.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
			if (writer.ShouldSerialize(FolderPropertyMetadata))
			{
				writer.Write((ISSSerializable)_folder);
			}
        }

        #endregion

        #region ISSXMLSerializable
        /// <summary>
        /// Loads the object attributes.
        /// </summary>
        /// <param name="loader"></param>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
	        // Assigned directly, so loading registers no referer and records no undo change.
	        this._folder = loader.LoadReference<AbstractModelFolder>(this, FolderPropertyMetadata);
        }

        /// <summary>
        /// Saves the object attributes.
        /// </summary>
        /// <param name="saver"></param>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
			// Saved only when the saver asks for it. The folder is stored as a reference to
			// another object.
			if (saver.ShouldSave(this, FolderPropertyMetadata))
			{
				saver.SaveReference(this, FolderPropertyMetadata, null, _folder);
			}
		}
        #endregion

        #region ReferedObjects

        /// <summary>
        /// Only a folder that is the replaced object is touched. If newObject is not a folder, the
        /// as-cast yields null and the folder is cleared. SetReason.ReferenceReplaced skips
        /// validation.
        /// </summary>
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            base.ReplaceReferences(previousObject, newObject);
            if (this._folder != null && ReferenceEquals(previousObject, this._folder))
            {
                var folder = newObject as AbstractModelFolder;
                SetFolder(folder, SetReason.ReferenceReplaced);
            }
		}

        /// <summary>
        /// Clears the field directly. No undo change is recorded, no referer is removed and no
        /// update event is raised.
        /// </summary>
        public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);
            if (this._folder != null && ReferenceEquals(previousObject, this._folder))
            {
                this._folder = null;
            }
        }

        /// <summary>
        /// Base references come first. The folder follows only when one is set.
        /// </summary>
        public override IEnumerable<AbstractObject> ReferedObjects
        {
            get
            {
                foreach (var referedObjects in base.ReferedObjects)
				{
					yield return referedObjects;
				}
                if (null != this._folder)
				{
					yield return this._folder;
				}
            }
        }

        #endregion
        #region IMerge
        /// <summary>
        /// The folder update event fires only when the merge actually set the folder.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
		{
			base.CallEventsForMergedProperties(wasSet);
			if (wasSet(FolderPropertyMetadata))
			{
				OnPropertyUpdate(FolderPropertyMetadata);
			}
        }
		
        /// <summary>
        /// A skipped folder is reported back to the caller in skippedProperties. Otherwise the
        /// foreign entity's folder is mapped to its local counterpart. For example, a null foreign
        /// folder gives a null local folder, which clears this entity's folder.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            SyntheticEntity foreignEntity = (SyntheticEntity)Match.ForeignObject;
            if (Match.SkipProperty(FolderPropertyMetadata))
            {
                skippedProperties.Add(FolderPropertyMetadata);
            }
            else
            {
                var foreignFolder = foreignEntity.Folder;
                // Hard cast: the mapped object must be a folder or this throws.
                var localFolder = foreignFolder == null ? null : (AbstractModelFolder)MatchTree.ForeignToLocal(foreignFolder);
				//it shouldn't be a zombie so it can't be set as Folder, but if it is a zombie we just set it to null anyway
				if (localFolder != null && localFolder.IsZombie)
				{
					localFolder = null;
				}
                // SetReason.Merge skips folder validation.
                this.SetFolder(localFolder, SetReason.Merge);
            }
        }
		#endregion

		#region ScopeSpecific
		// Scope entry

		public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
		{
			// Scope entries for this entity use the nested entry class, which adds nothing to its
			// base.
			return new SyntheticEntityScopeEntry(parent, context, this);
		}
		
		// Caches the scope entries of the top-level object
		protected override ScopeCache CreateTopLevelScopeEntriesCache()
		{
			// The top-level scope cache for this entity is the nested SyntheticEntityScopeCache.
			return new SyntheticEntityScopeCache(this);
		}

		#endregion

		#region Other Methods

		protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            
            // When the public property is changed, also invalidate the dependent AnonymousStructures and ListType verification caches
            if (wasSet(PublicPropertyMetadata))
			{
				// Distinct collapses structures reached through several attributes, so each
				// structure and its list type is invalidated once. The referers of the structure
				// and of its list type are invalidated, not the structure itself.
				foreach (var anonymousStructure in ReferersOfType<AnonymousStructureAttribute>().Select(attr => attr.Parent).Distinct())
				{
					anonymousStructure.Referers.Apply(referer => referer.InvalidateSelfVerifyCache());
					//Get List type to invalidate
					if (anonymousStructure.ListType != null)
					{
						anonymousStructure.ListType.Referers.Apply(referer => referer.InvalidateSelfVerifyCache());
					}
				}
				foreach (var listType in ReferersOfType<ListType>())
				{
					listType.Referers.Apply(referer => referer.InvalidateSelfVerifyCache());
				}
				// Direct referers of this entity are invalidated last, after the indirect ones.
				Referers.Apply(referer => referer.InvalidateSelfVerifyCache()); 
			}
			
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                // Only imported or merged objects have their folder coerced. The previous value is
                // kept as part of the coercion.
                SyntheticEntity.FolderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
            }
        }

        #endregion

		#region IObjectWithModelFolder
		
		/// <summary>
		/// Exposes the same static Folder metadata through the interface.
		/// </summary>
		BridaNia.MetaModel.IPropertyMetadata Interfaces.IObjectWithModelFolder.FolderPropertyMetadata { get { return SyntheticEntity.FolderPropertyMetadata; } }

		#endregion

		#region CustomViewParent
		/// <summary>
		/// Views group the entity under its folder. This is null when no folder is set.
		/// </summary>
		public override AbstractObject CustomViewParent
		{
			get
			{
				return Folder;
			}
		}
		#endregion

		#region IReferer members
		
		/// <summary>
		/// The folder name is prefixed with a backslash. For example, folder "Core" and base name
		/// "Customer" give "Core\Customer". Without a folder, the base name is returned unchanged.
		/// </summary>
		public override string GetDisplayNameUsedInReference(AbstractObject referer)
		{
			if (Folder != null)
			{
				return Folder.DisplayName + "\\" + base.GetDisplayNameUsedInReference(referer);
			}
			return base.GetDisplayNameUsedInReference(referer);
		}
		#endregion

		#region Specific and inherited properties
		/// <summary>
		/// Built lazily, outside the lock used by PropertyCollection, and holds only the Folder
		/// descriptor.
		/// </summary>
		protected override List<IPropertyDescriptor> SpecificPropertyCollection
		{
			get
			{
				if (specificProperties == null)
				{
					specificProperties = new List<IPropertyDescriptor>() {
						FolderPropertyDescriptor
					};
				}
				return specificProperties;
			}
		}

		/// <summary>
		/// Lazy building happens under a lock on the type object. The inherited list omits several
		/// descriptors that Kind.Properties serializes, such as UniqueId, IsStaticEntity,
		/// IsClientEntity and the created and modified fields.
		/// </summary>
		protected override List<IPropertyDescriptor> PropertyCollection
		{
			get
			{
				lock (typeof(SyntheticEntity))
				{
					if (inheritedProperties == null)
					{
						inheritedProperties = new List<IPropertyDescriptor>() {
							DescriptionPropertyDescriptor,
							UpdateBehaviorPropertyDescriptor,
							ExposeProcessEventsPropertyDescriptor,
							IsMultitenantPropertyDescriptor,
							ShowTenantIdentifierPropertyDescriptor,
							UseTranslationsPropertyDescriptor,
							PrettyNamePropertyDescriptor,
							PrettyNamePluralPropertyDescriptor,
							IsRestrictedInQueriesPropertyDescriptor,
							PublicPropertyDescriptor,
							ExposeReadOnlyPropertyDescriptor,
							IdentifierPropertyDescriptor,
							LabelPropertyDescriptor,
							OrderByPropertyDescriptor,
							IsActivePropertyDescriptor,
							NamePropertyDescriptor
						};
					}

					// Only create inherited + specific once. After that it never changes.
					if (propertyCollection == null)
					{
						propertyCollection = new List<IPropertyDescriptor>();
						propertyCollection.AddRange(inheritedProperties);
						// Specific properties come after inherited ones. CustomizePropertiesOrder
						// may then reorder the combined list in place before it is cached.
						propertyCollection.AddRange(SpecificPropertyCollection);
						CustomizePropertiesOrder(propertyCollection);
					}
					return propertyCollection;
				}
			}
		}

		#endregion
		
		#region Kind

		/// <summary>
		/// Per-kind description shared by all synthetic entities: tag, tree placement, allowed
		/// parent, instance creation and property order.
		/// </summary>
		public sealed class Kind : AbstractCoreEntityKind<Kind>
		{
			#region Properties

			public override string TagName { get { return "SyntheticEntity"; } }
			/// <summary>
			/// Shown to users as a plain entity; the tag name stays SyntheticEntity.
			/// </summary>
			public override string DisplayName { get { return "Entity"; } }

			#endregion

			#region Methods

			/// <summary>
			/// Loader and merge both use the key-only constructor, which skips OnAfterInit.
			/// </summary>
			protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) { return new SyntheticEntity(key); }
			protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) { return new SyntheticEntity(key); }

			protected override string ESpaceTreeFolder
			{
				get { return "Entities"; }
			}

			public override string ESpaceTreeTab
			{
				get { return "Data"; }
			}

			public override string GetESpaceTreeTabForObject(AbstractObject obj)
			{
				return ESpaceTreeTab;
			}

			public override bool IsAllowedInKind(AbstractObjectKind parentKind)
			{
				// Both the base rule and an exact match on the Process kind are required. Any
				// other parent kind, even one the base allows, is rejected.
				return BaseIsAllowedInKind(parentKind) && ReferenceEquals(parentKind, Flows.AbstractFlowWithScopeKind<Flows.Process.Kind>.Instance);
			}

			public override AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args)
			{
				// When the base creates no reference, the referer looks up a top-level reference
				// or reference element by the original identifier.
				return base.CreateReferenceOnImport(args) ??
					args.Referer.GetTopLevelReferenceOrReferenceElementOnImport(args.OriginallyReferedObjectIdentifier, args.Importer);
			}

			protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
			{
				// The instance must implement ITopLevelReferenceableElement, otherwise the cast
				// throws.
				base.SetAdditionalData(self, additionalDataSetter, forReference);
				((Interfaces.ITopLevelReferenceableElement)self).SetAdditionalData(additionalDataSetter, forReference);
			}

			public override bool StoresTextResources { get { return false; } }

			public override global::BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass { get { return global::BridaNia.Model.Implementation.SoftwareUnitClass.ClientEntities; } }

			#endregion

			#region Properties

			public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
			{
				get
				{
					// Always serialize the key properties first as they serve to identify this object when referenced.
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractType.UniqueIdPropertyDescriptor, AbstractType.UniqueIdPropertyMetadata);
					// The remaining properties follow in a fixed order. Folder is serialized last.
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractType.IsDisabledPropertyDescriptor, AbstractType.IsDisabledPropertyMetadata);

					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadataDefault);

					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsStaticEntityPropertyDescriptor, IsStaticEntityPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(UpdateBehaviorPropertyDescriptor, UpdateBehaviorPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ExposeProcessEventsPropertyDescriptor, ExposeProcessEventsPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsMultitenantPropertyDescriptor, IsMultitenantPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ShowTenantIdentifierPropertyDescriptor, ShowTenantIdentifierPropertyMetadataDefault);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(UseTranslationsPropertyDescriptor, UseTranslationsPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(PrettyNamePropertyDescriptor, PrettyNamePropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(PrettyNamePluralPropertyDescriptor, PrettyNamePluralPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsClientEntityPropertyDescriptor, IsClientEntityPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsRestrictedInQueriesPropertyDescriptor, IsRestrictedInQueriesPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(PublicPropertyDescriptor, PublicPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ExposeReadOnlyPropertyDescriptor, ExposeReadOnlyPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IdentifierPropertyDescriptor, IdentifierPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LabelPropertyDescriptor, LabelPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(OrderByPropertyDescriptor, OrderByPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsActivePropertyDescriptor, IsActivePropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(FolderPropertyDescriptor, FolderPropertyMetadata);
				}
			}

			public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
			{
				// This kind has no runtime properties.
				get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
			}

			#endregion

			#region Children

			/// <summary>
			/// The same eight collections as ChildCollections, but with view data first.
			/// </summary>
			public override IEnumerable<CollectionMetadata> Children
			{
				get
				{
					yield return AbstractEntity.ViewDataCollectionMetadata;
					yield return AbstractEntity.EntityActionsCollectionMetadata;
					yield return AbstractEntity.IdentifierTypeCollectionMetadata;
					yield return AbstractReferenceableEntity.EntityIndicesCollectionMetadata;
					yield return AbstractReferenceableEntity.SampleRecordCollectionMetadata;
					yield return AbstractReferenceableEntity.MetadataCollectionMetadata;
					yield return AbstractCoreEntity.AttributesCollectionMetadata;
					yield return AbstractCoreEntity.StaticRecordsCollectionMetadata;
				}
			}

			public override bool IsSyntheticEntityKind
			{
				get
				{
					// Always true for this kind.
					return true;
				}
			}

			#endregion
		}

		/// <summary>
		/// Before the base conversion runs, the original ShowTenantIdentifier metadata is mapped
		/// from the object's current one. The object must already be a ReferenceEntity for the cast
		/// to succeed.
		/// </summary>
		public sealed class FromSyntheticEntityToReferenceEntityConversion : FromTopLevelReferenceableElementToTopLevelReferenceElementConversion<FromSyntheticEntityToReferenceEntityConversion>
		{
			public override AbstractObjectKind SourceKind { get { return AbstractCoreEntityKind<Kind>.Instance; } }
			public override AbstractObjectKind TargetKind { get { return AbstractEntityKind<ReferenceEntity.Kind>.Instance; } }

			public override void Convert(AbstractObject obj, IObjectConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings)
			{
				converter.MapProperty(ReferenceEntity.OriginalShowTenantIdentifierPropertyMetadata, ((ReferenceEntity)obj).GetShowTenantIdentifierPropertyMetadata());
				base.Convert(obj, converter, sourceAdditionalData, warnings);
			}
		}

		public sealed class FromSyntheticEntityToReferenceConversion : FromTopLevelReferenceableElementToReferenceConversion<FromSyntheticEntityToReferenceConversion>
		{
			public override AbstractObjectKind SourceKind { get { return AbstractCoreEntityKind<Kind>.Instance; } }
			public override AbstractObjectKind TargetKind { get { return AbstractObjectKind<Reference.Kind>.Instance; } }
			/// <summary>
			/// The actual target is a generic reference, but it is perceived as a reference entity.
			/// </summary>
			public override AbstractObjectKind PerceivedTargetKind { get { return AbstractEntityKind<ReferenceEntity.Kind>.Instance; } }
		}
		#endregion

		#region Scope

		private class SyntheticEntityScopeCache : AbstractCoreEntityScopeCache
		{
			private new SyntheticEntity Owner { get { return (SyntheticEntity)owner; } }

			public SyntheticEntityScopeCache(SyntheticEntity owner)
				: base(owner)
			{
			}

			/// <summary>
			/// Adds only the base entity entries; no entries are specific to synthetic entities.
			/// </summary>
			protected override void AddEntries()
			{
				base.AddEntries();
			}
		}

		// Scope entry; Implement scopable properties and collections of the object in module scope

		private class SyntheticEntityScopeEntry : AbstractCoreEntityScopeEntry
		{
			/// <summary>
			/// Same owner as the base entry, typed as SyntheticEntity.
			/// </summary>
			private new SyntheticEntity Owner { get { return (SyntheticEntity)OwnerObject; } }

			public SyntheticEntityScopeEntry(ScopeEntry parent, AbstractObject context, SyntheticEntity owner)
				: base(parent, context, owner)
			{
			}
		}

		#endregion
    }
}
