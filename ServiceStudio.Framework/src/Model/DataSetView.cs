/*
 * Defines the view element of the model and wires it into visitor traversal, scope lookup,
 * metadata-driven property listing and import conversion. New views come from the parent-based
 * constructors, which run OnAfterInit under the write lock. Loading and merging go through the
 * nested Kind singleton, which uses the private key-only constructor and so skips that step. Kind
 * also describes the element's tag, display name, properties and children. The two conversion
 * classes map this kind onto reference kinds when an element is imported as a reference.
 */
namespace ServiceStudio.Model
{
#pragma warning disable 612 // disable obsolete warnings
	public sealed class DataSetView : AbstractReferenceableDatabaseView
	{
		#region ModelElement
	
		public sealed override AbstractReferenceableDatabaseViewKind AbstractReferenceableDatabaseViewKind { get { return Kind.Instance; } }

		[System.Diagnostics.DebuggerNonUserCode]
		public sealed override void Accept(Visitor visitor)
		{
			visitor.Visit(this);
		}
	
		[System.Diagnostics.DebuggerNonUserCode]
		protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
		{
			return visitor.OnEnter(this);
		}
	
		[System.Diagnostics.DebuggerNonUserCode]
		protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
		{
			visitor.OnExit(this);
		}
	
		/// <summary>
		/// This is an iterator, so nothing runs until the caller enumerates it. For
		/// IIntermediateObject it yields the metadata collection alone. For any other type it runs
		/// CheckIfTypeIsInTypesForESpaceElementSelector and then yields nothing.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
		{
			if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
			{
				yield return MetadataCollectionMetadata;
				yield break;
			}
			CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
		}
	
		/// <summary>
		/// The body is the same as the non-direct variant, so both return the same sequence for
		/// every type.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
		{
			if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
			{
				yield return MetadataCollectionMetadata;
				yield break;
			}
			CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
		}
	
		/// <summary>
		/// Collections are yielded in a fixed order: text resources first, then metadata.
		/// </summary>
		public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
		{
			get
			{
				yield return TextResourcesCollectionMetadata;
				yield return MetadataCollectionMetadata;
			}
		}

		#endregion

		#region AbstractReferenceableDatabaseView
		#endregion
	
		#region DataSetView
		/// <summary>
		/// The cast makes the call resolve to the IParent overload below, so an ESpace parent goes
		/// through the same locking and OnAfterInit path.
		/// </summary>
		public DataSetView(ESpace parent, string name)
			: this((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.AbstractReferenceableDatabaseView>)parent, name)
		{
		}

		public DataSetView(ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.AbstractReferenceableDatabaseView> parent, string name)
			: base(parent, name)
		{
			// OnAfterInit runs while the write lock is held. The finally block releases the lock
			// even if initialisation throws.
			this.EnterWriteLock();
			try
			{
				this.OnAfterInit();
			}
			finally
			{
				this.ExitWriteLock();
			}
		}

		/// <summary>
		/// Used only by Kind when loading or merging. It takes neither the lock nor calls
		/// OnAfterInit, leaving the base to set up state from the key.
		/// </summary>
		private DataSetView(BridaNia.ObjectKeys.ObjectKey key)
			: base(key)
		{
		}

		/// <summary>
		/// Same as the public parent constructor, except that the caller supplies the object key
		/// instead of the base producing one.
		/// </summary>
		[ModelAPIConstructor]
		internal DataSetView(ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.AbstractReferenceableDatabaseView> parent, BridaNia.ObjectKeys.ObjectKey key, System.String name)
			: base(parent, key, name)
		{
			this.EnterWriteLock();
			try
			{
				this.OnAfterInit();
			}
			finally
			{
				this.ExitWriteLock();
			}
		}

		/// <summary>
		/// Rebuilds the object from undo data. Unlike the parent-based constructors, it does not
		/// call OnAfterInit.
		/// </summary>
		public DataSetView(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader)
		{
		}
	
		/// <summary>
		/// Each call builds a new entry bound to the given parent scope and context, with this view
		/// as its owner.
		/// </summary>
		public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
		{
			return new DataSetViewScopeEntry(parent, context, this);
		}
	
		protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
		{
			return new DataSetViewScopeCache(this);
		}

		private class DataSetViewScopeCache : AbstractReferenceableDatabaseView.AbstractReferenceableDatabaseViewScopeCache
		{
			private DataSetView Owner { get { return ((DataSetView)(this.owner)); } }
	
			public DataSetViewScopeCache(DataSetView owner)
				: base(owner)
			{
			}
	
			/// <summary>
			/// Only delegates to the base, so this cache adds no entries beyond those the base
			/// class adds.
			/// </summary>
			protected override void AddEntries()
			{
				base.AddEntries();
			}
		}

		private class DataSetViewScopeEntry : AbstractReferenceableDatabaseView.AbstractReferenceableDatabaseViewScopeEntry
		{
			private DataSetView Owner { get { return (DataSetView)OwnerObject; } }
	
			public DataSetViewScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, DataSetView owner)
				: base(parent, context, owner)
			{
			}
		}

		#endregion

		#region Convenience Methods

		#endregion

		/// <summary>
		/// Singleton descriptor for this element type, reached through Kind.Instance. It is what
		/// the visitor, import and metadata code consult instead of the instance itself.
		/// </summary>
		public sealed class Kind : AbstractReferenceableDatabaseViewKind<Kind>
		{
			public override string TagName { get { return "DataSetView"; } }

			public override string DisplayName { get { return "View"; } }

			/// <summary>
			/// Loader and merge both build a bare instance from the key through the private
			/// constructor, with no parent attached here.
			/// </summary>
			protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
			{
				return new DataSetView(key);
			}
	
			protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
			{
				return new DataSetView(key);
			}

			/// <summary>
			/// The base lookup wins when it returns a non-null result. Only when it returns null
			/// does the import fall back to resolving a top-level reference from the referer, the
			/// original identifier and the importer.
			/// </summary>
			public override AbstractObject CreateReferenceOnImport(ServiceStudio.Import.CreateReferenceOnImportArgs args)
			{
				return base.CreateReferenceOnImport(args) ??
					ServiceStudio.Import.ImportExtensions.GetTopLevelReferenceOrReferenceElementOnImport(args.Referer, args.OriginallyReferedObjectIdentifier, args.Importer);
			}
	
			/// <summary>
			/// Base data is set first, then the top-level element data. The cast throws
			/// InvalidCastException if self is not an ITopLevelReferenceableElement.
			/// </summary>
			protected override void SetAdditionalData(AbstractObject self, System.Action<ServiceStudio.Import.IImportAdditionalData> additionalDataSetter, bool forReference)
			{
				base.SetAdditionalData(self, additionalDataSetter, forReference);
				ServiceStudio.Import.ImportExtensions.SetAdditionalData((ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement)self, additionalDataSetter, forReference);
			}

			public override BridaNia.MetaModel.ModelFeatures.ModelFeature ModelFeature { get { return ServiceStudio.ModelFeatures.ModelFeatures.DataSetView; } }
	
			public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass { get { return BridaNia.Model.Implementation.SoftwareUnitClass.DataSetView; } }

			#region Metadata
	
			/// <summary>
			/// Yields name, description, folder, public, then the created, modified and merged
			/// audit fields, in that order. Description uses its default metadata variant, while
			/// the others use their plain metadata.
			/// </summary>
			public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
			{
				get
				{
					yield return BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)AbstractDatabaseView.NamePropertyDescriptor, AbstractDatabaseView.NamePropertyMetadata);
					yield return BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)AbstractDatabaseView.DescriptionPropertyDescriptor, AbstractDatabaseView.DescriptionPropertyMetadataDefault);
					yield return BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)AbstractDatabaseView.FolderPropertyDescriptor, AbstractDatabaseView.FolderPropertyMetadata);
					yield return BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)AbstractReferenceableDatabaseView.PublicPropertyDescriptor, AbstractReferenceableDatabaseView.PublicPropertyMetadata);
					yield return BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)AbstractReferenceableDatabaseView.CreatedByPropertyDescriptor, AbstractReferenceableDatabaseView.CreatedByPropertyMetadata);
					yield return BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)AbstractReferenceableDatabaseView.LastModifiedByPropertyDescriptor, AbstractReferenceableDatabaseView.LastModifiedByPropertyMetadata);
					yield return BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)AbstractReferenceableDatabaseView.LastModifiedDatePropertyDescriptor, AbstractReferenceableDatabaseView.LastModifiedDatePropertyMetadata);
					yield return BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)AbstractReferenceableDatabaseView.LastMergedByPropertyDescriptor, AbstractReferenceableDatabaseView.LastMergedByPropertyMetadata);
					yield return BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)AbstractReferenceableDatabaseView.LastMergedDatePropertyDescriptor, AbstractReferenceableDatabaseView.LastMergedDatePropertyMetadata);
				}
			}
			public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
			{
				get
				{
					// This kind declares no runtime properties, so callers get an empty sequence
					// rather than null.
					return System.Linq.Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
				}
			}
	
			public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children
			{
				get
				{
					// Kind lists only the metadata collection, while the instance's
					// ChildCollections also yields text resources.
					yield return MetadataCollectionMetadata;
				}
			}
 	
			#endregion	
		}
		
		/// <summary>
		/// Converts this kind into a ReferenceDatabaseView when an element is imported as a
		/// top-level reference.
		/// </summary>
		public sealed class FromDataSetViewToReferenceDatabaseViewConversion : ServiceStudio.Import.FromTopLevelReferenceableElementToTopLevelReferenceElementConversion<FromDataSetViewToReferenceDatabaseViewConversion>
		{
			public override AbstractObjectKind SourceKind { get { return Kind.Instance; } }

			public override AbstractObjectKind TargetKind { get { return ServiceStudio.Model.AbstractDatabaseViewKind<ServiceStudio.Model.ReferenceDatabaseView.Kind>.Instance; } }
		}
		
		public sealed class FromDataSetViewToReferenceConversion : ServiceStudio.Import.FromTopLevelReferenceableElementToReferenceConversion<FromDataSetViewToReferenceConversion>
		{
			public override AbstractObjectKind SourceKind { get { return Kind.Instance; } }

			/// <summary>
			/// The actual target is the generic Reference kind. PerceivedTargetKind reports
			/// ReferenceDatabaseView, so the result is presented as a view reference even though it
			/// is built as a plain Reference.
			/// </summary>
			public override AbstractObjectKind TargetKind { get { return ServiceStudio.Model.AbstractObjectKind<Model.Reference.Kind>.Instance; } }

			public override AbstractObjectKind PerceivedTargetKind { get { return ServiceStudio.Model.AbstractDatabaseViewKind<ServiceStudio.Model.ReferenceDatabaseView.Kind>.Instance; } }
		}
	}

#pragma warning restore 612 // re-enable obsolete warnings
}
