 /*
  * Defines an operation node of a data set that points at one data source and keeps that link
  * usable across renames, merges, imports and deletions. When the source can't be resolved, its
  * name is held in a previous-value record so a later rename or refresh can bind it again, and the
  * record is cleared once a source is bound. The same state (source, previous value, preview
  * attribute collection) is handled by the binary undo serializer, the XML save and load paths and
  * the merge code, so these methods must stay in step field by field. Static descriptors and
  * metadata describe the properties to the generic model machinery and are shared by every
  * instance.
  */
 namespace ServiceStudio.Model
{
    using ServiceStudio.CrashAPI;
    using BridaNia.ObjectKeys;
    using ServiceStudio.Undo;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Serialization;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Commands;
    using ServiceStudio.Scope;
    using ServiceStudio.Import;
    using ServiceStudio.DragDrop;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.WeakReferences;
    using System.Collections.Generic;
    using System.Linq;
    using ServiceStudio.Merge;
    using BridaNia.RuntimeCommon;
	using ServiceStudio.Model;
	using static ServiceStudio.Model.AbstractObject;
	
	public static partial class DataSetOperations {
		
			/// <summary>
		/// Operation that adds a data source to the data set.
		/// </summary>
	public sealed partial class AddSource : AbstractTableOperation, BridaNia.Model.Logic.Aggregates.Full.IAddSourceOperation, BridaNia.Model.Logic.Aggregates.Full.IOperation, ServiceStudio.Model.Interfaces.IReferedInScope
	{
		/// <summary>
		/// Lazily built lists shared by all instances: specificProperties is filled by
		/// SpecificPropertyCollection, and the other two are filled by PropertyCollection.
		/// </summary>
		private static List<IPropertyDescriptor> specificProperties;
		private static List<IPropertyDescriptor> inheritedProperties;
		private static List<IPropertyDescriptor> propertyCollection;
		#region Property getter method handlers
		/// <summary>
		/// Static accessor delegates give the generic property machinery field access without
		/// reflection; each one reads or writes the backing field directly.
		/// </summary>
		private static readonly System.Func<AddSource,ServiceStudio.Model.Interfaces.IDataSource> _sourceGetter = obj => obj._source;
		private static readonly System.Func<AddSource,PreviousValue> _previousSourceValueGetter = obj => obj._previousSourceValue;
		private static readonly System.Func<AddSource,ISSCollection<AttributeReference>> _attributesInPreviewGetter = obj => obj._attributesInPreview;
		#endregion

		#region Property setter method handlers
		private static readonly System.Action<AddSource,ServiceStudio.Model.Interfaces.IDataSource> _sourceSetter = (obj, val) => obj._source = val;
		private static readonly System.Action<AddSource,PreviousValue> _previousSourceValueSetter = (obj, val) => obj._previousSourceValue = val;
		private static readonly System.Action<AddSource,ISSCollection<AttributeReference>> _attributesInPreviewSetter = (obj, val) => obj._attributesInPreview = val;
		#endregion

		#region Property metadata
		/// <summary>
		/// Metadata keys that serialization, save, load and merge use to identify the Source
		/// property; the flag arguments are passed through as they stand.
		/// </summary>
		public static readonly PropertyMetadata SourcePropertyMetadata = new PropertyMetadata("Source", "Source", false, string.Empty, true, true, true, true, false, false, false, false, false, false, false, false, false, false, null);
		/// <summary>
		/// Metadata for the record that holds the source's name while no source object is bound.
		/// </summary>
		public static readonly PropertyMetadata PreviousSourceValuePropertyMetadata = new PropertyMetadata("PreviousSourceValue","",false,string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
		#endregion
		
		#region Child Metadata
		/// <summary>
		/// Metadata for the child collection of attribute references kept for preview;
		/// GetChildCollectionMetadataForKind maps the attribute-reference kind to it.
		/// </summary>
		public static readonly CollectionMetadata AttributesInPreviewCollectionMetadata = new CollectionMetadata(
					//CollectionIndex:
					(BridaNia.Model.Implementation.CollectionIndex) (ushort) 43
					, null
					,false
					,false
					,false
					,false
					,false
					,false
					, false
					, null
					, "All"
					, false
					, typeof(AttributeReference.Kind)
					, false
					, false
					, false
					, false
					, false
					, false
					, false
					, false
					, false
			);
		#endregion

		#region Property descriptors
		/// <summary>
		/// Source is referenced by name, so the descriptor is given the PreviousSourceValue
		/// accessors along with the Source ones; this lets it keep a name when the target is
		/// missing and later look the target up from it, as InnerRefreshState does.
		/// </summary>
		public static readonly ReferedByNamePropertyDescriptor<AddSource, ServiceStudio.Model.Interfaces.IDataSource> SourcePropertyDescriptor = new ReferedByNamePropertyDescriptor<AddSource, ServiceStudio.Model.Interfaces.IDataSource>(
			new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.DataSource, "Source", "Source", null, null, false, false, false, true, true, false, false, obj => null, null),
			o => SourcePropertyMetadata,
			obj => obj.Source,
			(obj, val) => obj.Source = val,
			obj => obj.PreviousSourceValue,
			(obj, val) => obj.PreviousSourceValue = val);

		/// <summary>
		/// Links the previous-value property back to SourcePropertyDescriptor, which must stay
		/// declared above this field because static initializers run in textual order and it would
		/// otherwise still be null here.
		/// </summary>
		public static readonly PreviousValuePropertyDescriptor<AddSource> PreviousSourceValuePropertyDescriptor = new PreviousValuePropertyDescriptor<AddSource>(
			new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.PreviousValue, "PreviousSourceValue", "PreviousSourceValue", null, null, true, false, false, false, false, false, false, obj => null, null),
			o => PreviousSourceValuePropertyMetadata,
			obj => obj.PreviousSourceValue,
			SourcePropertyDescriptor);
		#endregion

		/// <summary>
		/// Casts the table to its parent interface so that both public constructors share one body.
		/// </summary>
		public AddSource(DataTable parent, ServiceStudio.Model.Interfaces.IDataSource source) : this((ServiceStudio.Model.Interfaces.IParent<AbstractTableOperation>)parent, source)
		{
		}

		[ModelAPIConstructor]
		public AddSource(ServiceStudio.Model.Interfaces.IParent<AbstractTableOperation> parent, ServiceStudio.Model.Interfaces.IDataSource source) : base(parent)
		{
			// Every constructor sets the preview collection to an empty collection first, so it is
			// never null while the object is used.
			_attributesInPreview = Collections.EmptyCollection<AttributeReference>();
			// Source is assigned through its property, and OnAfterInit runs under the write lock;
			// finally releases the lock even if setting Source throws.
			EnterWriteLock();
			try
			{
				Source = source;
				OnAfterInit();
			}
			finally
			{
				ExitWriteLock();
			}
		}

		/// <summary>
		/// Builds an object from its key alone, with an empty preview collection and Source left
		/// null.
		/// </summary>
		private AddSource(ObjectKey key) : base(key)
		{
			_attributesInPreview = Collections.EmptyCollection<AttributeReference>();
		}

		public AddSource(IUndoDeserializer reader) : base(reader)
		{
			_attributesInPreview = Collections.EmptyCollection<AttributeReference>();
			// Fields are read in the same order Serialize writes them: source, previous value,
			// preview attributes; changing one order without the other misreads the stream.
			var deserializer = (IBinaryDeserializer)reader;
			deserializer.Read<ServiceStudio.Model.Interfaces.IDataSource>(out _source);
			deserializer.Read(out _previousSourceValue);
			deserializer.Read<ISSCollection<AttributeReference>>(out _attributesInPreview);
			// The stream can yield a null collection; falling back to an empty one keeps the
			// non-null rule that the other constructors set up.
			if (_attributesInPreview == null)
			{
				_attributesInPreview = Collections.EmptyCollection<AttributeReference>();
			}
		}

		public override void Serialize(IBinarySerializer writer)
		{
			// Base fields are written first, matching the base constructor reading them before
			// this one's fields.
			base.Serialize(writer);
			if (writer.ShouldSerialize(SourcePropertyMetadata))
			{
				writer.Write((ISSSerializable)_source);
			}
			if (writer.ShouldSerialize(PreviousSourceValuePropertyMetadata))
			{
				writer.Write(_previousSourceValue);
			}
			if (writer.ShouldSerialize(AttributesInPreviewCollectionMetadata))
			{
				writer.Write<AttributeReference>(AttributesInPreview);
			}
		}

		public override void LoadPropertyAttributes(IObjectAttributeReader loader)
		{
			base.LoadPropertyAttributes(loader);
			// Loads the source as a reference and the stored previous value; a null source with a
			// stored name can be bound later by Rebind or InnerRefreshState.
			_source = loader.LoadReference<ServiceStudio.Model.Interfaces.IDataSource>(this, SourcePropertyMetadata);
			_previousSourceValue = loader.GetPreviousValue(PreviousSourceValuePropertyMetadata);
		}

		public override void SavePropertyAttributes(IXmlSerializer saver)
		{
			base.SavePropertyAttributes(saver);
			if (saver.ShouldSave(this, SourcePropertyMetadata))
			{
				// SaveReference receives both metadata entries and the source's model object,
				// which is null when no source is set.
				saver.SaveReference(this, SourcePropertyMetadata, PreviousSourceValuePropertyMetadata, _source?.AsAbstractObject);
			}
			// The previous value is written as its own attribute only when no source is bound, so
			// a saved reference never also carries a stale name.
			if (saver.ShouldSave(this, PreviousSourceValuePropertyMetadata) && _previousSourceValue != null && _source == null)
			{
				saver.AddAttribute(PreviousSourceValuePropertyMetadata, _previousSourceValue);
			}
		}

			/// <summary>
			/// Built on first access from the Source descriptor and a wrapper for the preview
			/// attribute collection.
			/// </summary>
			protected override System.Collections.Generic.List<IPropertyDescriptor> SpecificPropertyCollection {
				get {
					if (specificProperties == null)
					{
						specificProperties = new System.Collections.Generic.List<IPropertyDescriptor>{SourcePropertyDescriptor,
new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.AttributesInPreview, "AttributesInPreview" )
};
					}
					
					return specificProperties;
				}
				}
		protected sealed override System.Collections.Generic.List<IPropertyDescriptor> PropertyCollection
			{
				get 
				{
				    // Locking on the type makes concurrent first calls build the shared list once.
				    lock (typeof(AddSource))
					{
						if (inheritedProperties == null)
						{
							inheritedProperties = new System.Collections.Generic.List<IPropertyDescriptor>();
						}
						if (propertyCollection == null)
						{
							propertyCollection = new System.Collections.Generic.List<IPropertyDescriptor>();
							// The inherited list starts empty here, so the combined list ends up
							// as the specific properties, reordered by CustomizePropertiesOrder.
							propertyCollection.AddRange(inheritedProperties);
							propertyCollection.AddRange(this.SpecificPropertyCollection);
							this.CustomizePropertiesOrder(propertyCollection);
						}
						
						return propertyCollection;
					}
				}
			}
			public override CollectionMetadata GetChildCollectionMetadataForKind (AbstractObjectKind kind)
			{
			if (kind == AbstractObjectKind<AttributeReference.Kind>.Instance) return AttributesInPreviewCollectionMetadata;
			return base.GetChildCollectionMetadataForKind(kind);
			}
		protected override void InnerLoadChildren(IXmlDeserializer loader)
		{
			base.InnerLoadChildren(loader);
			if (loader.ShouldLoad(AttributesInPreviewCollectionMetadata))
				{
				loader.LoadChildren(this, AttributesInPreviewCollectionMetadata.CollectionIndex);
				}
		}

		public override void SaveChildren(IXmlSerializer saver)
		{
			base.SaveChildren(saver);
			if (saver.ShouldSave(this, AttributesInPreviewCollectionMetadata))
			{
				// Children are saved sorted by key, so the saved order doesn't depend on the order
				// inside the collection.
				saver.SaveChildren(this, AttributesInPreviewCollectionMetadata, AttributesInPreview.OrderBy(o => o.Key), AttributesInPreview.Count);
			}
		}

		public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
		{
			base.ReplaceReferences(previousObject, newObject);
			// Matches by reference identity against the source's model object, then rebinds
			// through SetSource with ReferenceReplaced as the reason.
			if (_source != null && ReferenceEquals(previousObject, _source.AsAbstractObject))
			{
				SetSource(newObject as ServiceStudio.Model.Interfaces.IDataSource, SetReason.ReferenceReplaced);
			}
		}

		public override void CleanupReferences(AbstractObject previousObject)
		{
			base.CleanupReferences(previousObject);
			// The field is cleared directly, without going through SetSource.
			if (_source != null && ReferenceEquals(previousObject, _source.AsAbstractObject))
			{
				_source = null;
			}
		}

		public override System.Collections.Generic.IEnumerable<AbstractObject> ReferedObjects
		{
			get
			{
				// Base references are yielded first, then the source when one is set.
				foreach (var referedObject in base.ReferedObjects)
				{
					yield return referedObject;
				}
				if (_source != null)
				{
					yield return _source.AsAbstractObject;
				}
			}
		}

		/// <summary>
		/// Acts only when a name is stored and the renamed object's name equals it ignoring case.
		/// The object must also be a data source, use the same name-in-reference and pass both
		/// validity checks; then Source is set and the stored name cleared. If the name matches but
		/// a check fails, false is returned even when the base rebind succeeded. Example: stored
		/// "Orders", renamed object "ORDERS" that passes every check gets bound.
		/// </summary>
		protected override bool Rebind(ServiceStudio.Model.Interfaces.IReferedByName renamedObj)
		{
			bool rebound = base.Rebind(renamedObj);
			var renamedObject = renamedObj.AsAbstractObject;
			string nameUsedInReference = renamedObject.GetNameUsedInReference(this);
			string name = renamedObject.Name;
			if (PreviousSourceValue != null && StringUtils.EqualsIgnoreCase(name, PreviousSourceValue.PreviousName))
			{
				var newSource = renamedObj as ServiceStudio.Model.Interfaces.IDataSource;
				if (newSource != null
					&& StringUtils.EqualsIgnoreCase(nameUsedInReference, PreviousSourceValue.PreviousNameUsedInReference)
					&& SourcePropertyDescriptor.IsValid(this, renamedObj)
					&& IsValidValueForPropertyRebind(SourcePropertyDescriptor, renamedObj))
				{
					Source = newSource;
					PreviousSourceValue = null;
				}
				else
				{
					rebound = false;
				}
			}
			return rebound;
		}

		protected override System.Collections.Generic.IEnumerable<string> UnboundReferencesNames
		{
			get
			{
				return base.UnboundReferencesNames.Concat(InnerUnboundReferencesNames);
			}
		}

		/// <summary>
		/// Yields the stored name, if any, so it is listed among the unresolved references.
		/// </summary>
		private System.Collections.Generic.IEnumerable<string> InnerUnboundReferencesNames
		{
			get
			{
				if (PreviousSourceValue != null)
				{
					yield return PreviousSourceValue.PreviousName;
				}
			}
		}

		/// <summary>
		/// After a merge, update events are raised only for the properties that the merge actually
		/// set.
		/// </summary>
		protected override void CallEventsForMergedProperties(System.Func<PropertyMetadata, bool> wasSet)
		{
			base.CallEventsForMergedProperties(wasSet);
			if (wasSet(SourcePropertyMetadata))
			{
				OnPropertyUpdate(SourcePropertyMetadata);
			}
			if (wasSet(PreviousSourceValuePropertyMetadata))
			{
				OnPropertyUpdate(PreviousSourceValuePropertyMetadata);
			}
		}

		/// <summary>
		/// Takes the previous value from the foreign object unless it is skipped, then maps the
		/// foreign source to its local match. A zombie match counts as missing. If the foreign
		/// object had a source but there is no live local one, a new previous value built from the
		/// foreign source replaces the one copied earlier, so the name is kept while Source becomes
		/// null. A skipped Source is only recorded in skippedProperties.
		/// </summary>
		internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
		{
			base.MergeRegularProperties(skippedProperties);
			var foreignObject = (AddSource)Match.ForeignObject;
			if (Match.SkipProperty(PreviousSourceValuePropertyMetadata))
			{
				skippedProperties.Add(PreviousSourceValuePropertyMetadata);
			}
			else
			{
				SetPreviousSourceValue(foreignObject.PreviousSourceValue, SetReason.Merge);
			}
			if (Match.SkipProperty(SourcePropertyMetadata))
			{
				skippedProperties.Add(SourcePropertyMetadata);
				return;
			}
			var foreignSource = foreignObject.Source;
			var localSource = foreignSource == null ? null : (ServiceStudio.Model.Interfaces.IDataSource)MatchTree.ForeignToLocal(foreignSource.AsAbstractObject);
			if (localSource != null && localSource.AsAbstractObject.IsZombie)
			{
				localSource = null;
			}
			if (localSource == null && foreignSource != null)
			{
				PreviousSourceValue = new PreviousValue(this, foreignSource);
			}
			SetSource(localSource, SetReason.Merge);
		}

		/// <summary>
		/// Never excluded from scope, whatever the context or property being edited.
		/// </summary>
		protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
		{
			return false;
		}

		public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
		{
			return new AddSourceScopeEntry(parent, context, this);
		}

		protected override ScopeCache CreateTopLevelScopeEntriesCache()
		{
			return new AddSourceScopeCache(this);
		}

		/// <summary>
		/// Runs only after an import or merge. For a live object with a stored name, a valid Source
		/// simply drops the name. Otherwise Source is looked up from the name: if it is found, the
		/// name is cleared; if not, the name is registered with OwnerESpace so it can be bound
		/// later. The descriptor then coerces the value while keeping the previous value.
		/// </summary>
		protected override void InnerRefreshState(RefreshReason reason, System.Func<PropertyMetadata, bool> wasSet, System.Func<string, IImportAdditionalData> additionalDataGetter)
		{
			base.InnerRefreshState(reason, wasSet, additionalDataGetter);
			if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
			{
				if (PreviousSourceValue != null && !IsZombie)
				{
					if (Source != null && SourcePropertyDescriptor.IsValid(this, Source))
					{
						PreviousSourceValue = null;
					}
					else
					{
						Source = SourcePropertyDescriptor.GetValueByPreviousValue(this, PreviousSourceValue);
						if (Source == null)
						{
							OwnerESpace.RegisterNamedReference((IObjectWithPropertiesReferedByName)this, PreviousSourceValue);
						}
						else
						{
							PreviousSourceValue = null;
						}
					}
				}
				SourcePropertyDescriptor.CoerceValueAndKeepPrevious(this);
			}
		}

		/// <summary>
		/// Any change in a preview attribute child is reported as an update of the preview
		/// collection on this object, followed by OnAfterChildUpdated.
		/// </summary>
		void ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.AttributeReference>.OnChildUpdate(ServiceStudio.Model.AttributeReference child, ServiceStudio.Model.Metadata originalChangeMetadata, ServiceStudio.Model.AbstractObject originalChangeMetadataOwner, System.Boolean ignoreChangeTracking)
		{
			this.OnCollectionUpdate(AttributesInPreviewCollectionMetadata, ServiceStudio.Model.UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}

		/// <summary>
		/// All attribute-reference children live in the one preview collection, so the child
		/// argument is not used.
		/// </summary>
		ISSCollection<AttributeReference> ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.AttributeReference>.GetChildCollection(AttributeReference child)
		{
			return this.AttributesInPreview;
		}

		ServiceStudio.Model.CollectionMetadata ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.AttributeReference>.GetChildCollectionMetadata(AttributeReference child)
		{
			return AttributesInPreviewCollectionMetadata;
		}
	}
	}
}
