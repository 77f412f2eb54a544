using BridaNia.RuntimeCommon;
namespace ServiceStudio.Model
{
	public static partial class ScriptNodes
	{
		/// <summary>
		/// Execute Tutorial Block
		/// </summary>
		public sealed partial class ExecuteTutorialBlock : AbstractNode, ServiceStudio.Model.Interfaces.ITaskNode, ServiceStudio.Model.Interfaces.INode, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, BridaNia.Model.IObjectSignature, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IReferer, ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>
		{
			private static System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
			private static System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
			private static System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
			/// A utility method implemented by all nodes, flows and entities to add one of their children.
			void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
			{
				// The metadata collection is created and the child added inside the scope-cache
				// change, so caches that depend on scope are refreshed for the new child. The
				// child-added and collection events fire only after that change has finished.
				OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
				{
					// The collection starts as the shared empty sequence, so it must be replaced
					// with a real collection owned by this node before the first add. On later
					// calls the existing collection is kept.
					Metadata = Collections.Initialize(Metadata, (global::ServiceStudio.Model.AbstractObject)this, MetadataCollectionMetadata);
					Metadata.Add(child).AndCheckResult();
				});
				OnAfterChildAdded(child);
				OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
			}

			/// A utility method implemented by all nodes, flows and entities to remove one of their children.
			void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
			{
				// The index is read before the removal because it is passed to OnAfterChildRemoved
				// afterwards, once the child is no longer in the collection. AndCheckResult
				// rejects a child that is not in this collection.
				var indexInParent = Metadata.IndexOf(child).AndCheckResult();
				OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
				{
					Metadata.RemoveAt(indexInParent);
				});
				// The collection event fires before OnAfterChildRemoved, which is the reverse of
				// the order AddChild uses.
				OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
				OnAfterChildRemoved(child, indexInParent);
			}

			/// Generic method to handle the update of a child collection
			void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, ServiceStudio.Model.AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
			{
				OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
				OnAfterChildUpdated(child);
			}

			/// A utility method implemented by all nodes, flows and entities to the collection metadata for given child
			CollectionMetadata ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
			{
				return MetadataCollectionMetadata;
			}

			ISSCollection<AbstractMetadata> ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
			{
				return Metadata;
			}

			/// <summary>
			/// Any metadata kind is routed to the single Metadata collection. Other kinds fall back
			/// to the base type.
			/// </summary>
			public override CollectionMetadata GetChildCollectionMetadataForKind(global::ServiceStudio.Model.AbstractObjectKind kind)
			{
				if (kind is AbstractMetadataKind)
				{
					return MetadataCollectionMetadata;
				}

				return base.GetChildCollectionMetadataForKind(kind);
			}

			#region FIELDS
			/// Getter method for the Tutorial Block property
			private static readonly System.Func<ExecuteTutorialBlock, ScriptFlows.TutorialBlock> _tutorialBlockGetter = (obj)=>obj._tutorialBlock; // typed getter for the field 'TutorialBlock'

			/// Setter method for the Tutorial Block property
			private static readonly System.Action<ExecuteTutorialBlock, ScriptFlows.TutorialBlock> _tutorialBlockSetter = (obj, val)=>obj._tutorialBlock = val; // typed setter for the field 'TutorialBlock'

			/// Getter method for Previous Value of the Tutorial Block property
			private static readonly System.Func<ExecuteTutorialBlock, PreviousValue> _previousTutorialBlockValueGetter = (obj)=>obj._previousTutorialBlockValue; // typed getter for the field 'PreviousTutorialBlockValue'

			/// Setter method for Previous Value of the Tutorial Block property
			private static readonly System.Action<ExecuteTutorialBlock, PreviousValue> _previousTutorialBlockValueSetter = (obj, val)=>obj._previousTutorialBlockValue = val; // typed setter for the field 'PreviousTutorialBlockValue'

			#endregion
			#region METADATA_INFO
			private static readonly PropertyMetadata TutorialBlockPropertyMetadata = new PropertyMetadata(
				"TutorialBlock", // name
				null, // default value
				false, // is required
				string.Empty, // macro flag attribute name
				true, // is XML serializable
				false, // is Model API read only
				false, // is compiler internal
				false, // is XML load-saveable
				false, // is DesignTime
				false, // is DesignTime aware (all properties that referenced by the compiler off the back of nodes should have this flag set)
				false, // is ServerTime
				false, // is ServerTime aware
				false, // can contain user code (ADR only)
				false, // is UserVisible
				false, // is search result
				false, // is copy/pastable
				false,
				false,
				obj => ScriptFlows.AbstractTaskFlowKind<ScriptFlows.TutorialBlock.Kind>.Instance); //Type of target node
			private static readonly PropertyMetadata PreviousTutorialBlockValuePropertyMetadata = new PropertyMetadata(
				"PreviousTutorialBlockValue", // name
				"", // default value
				false, // is required
				string.Empty, // macro flag attribute name
				true, // is XML serializable
				false, // is Model API read only
				false, // is compiler internal
				false, // is XML load-saveable
				true, // is DesignTime
				false, // is DesignTime aware (all properties that referenced by the compiler off the back of nodes should have this flag set)
				true, // is ServerTime
				false, // is ServerTime aware
				false, // can contain user code (ADR only)
				false, // is UserVisible
				false, // is search result
				false, // is copy/pastable
				false,
				true,
				null);
			#endregion
			#region MEMBER_STATES
			private static readonly System.Func<ExecuteTutorialBlock, ISSSequence<AbstractMetadata>> _metadataGetter = (obj)=>obj._metadata; // typed getter for the field 'Metadata'

			private static readonly System.Action<ExecuteTutorialBlock, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val)=>obj._metadata = val; // typed setter for the field 'Metadata'
			#endregion
			#region COLLECTION_METADATA
			private static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(
				BridaNia.Model.Implementation.CollectionIndex.Metadata, // member index
				null, // reference name
				false, // is required
				false, // is cascade delete
				true, // is XML serializable
				false, // is Model API read only
				false, // is compiler internal
				false, // is sortable
				false, // proceed to parent save
				null, // getter
				"All", // name
				false, // copy/pastable
				typeof(AbstractMetadataKind), //Type of target node
				false,
				true,
				false,
				false,
				true,
				false,
				false,
				false,
				false,
				false);
			#endregion
			#region PROPERTY_DESCRIPTORS
			public static readonly ServiceStudio.Model.PropertyDescriptors.ReferedByNamePropertyDescriptor<ExecuteTutorialBlock, ScriptFlows.TutorialBlock> TutorialBlockPropertyDescriptor;

			public static readonly ServiceStudio.Model.PropertyDescriptors.PreviousValuePropertyDescriptor<ExecuteTutorialBlock> PreviousTutorialBlockValuePropertyDescriptor;

			static ExecuteTutorialBlock()
			{
				// These delegates go through the public properties rather than the raw fields
				// captured by the static getters above.
				System.Func<ExecuteTutorialBlock, ScriptFlows.TutorialBlock> tutorialBlockGetter = (obj)=>obj.TutorialBlock;
				System.Action<ExecuteTutorialBlock, ScriptFlows.TutorialBlock> tutorialBlockSetter = (obj, val)=>obj.TutorialBlock = val;
				System.Func<ExecuteTutorialBlock, PreviousValue> previousTutorialBlockValueGetter = (obj)=>obj.PreviousTutorialBlockValue;
				System.Action<ExecuteTutorialBlock, PreviousValue> previousTutorialBlockValueSetter = (obj, val)=>obj.PreviousTutorialBlockValue = val;

				TutorialBlockPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.ReferedByNamePropertyDescriptor<ExecuteTutorialBlock, ScriptFlows.TutorialBlock>(
					new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
						BridaNia.MetaModel.Enumerations.PropertyType.TutorialBlock,
						"TutorialBlock",
						"Tutorial Block",
						"ServiceStudio.Framework/Images/TutorialBlock.ico",
						(string)null,
						false,
						false,
						false,
						true,
						true,
						false,
						false,
						obj => null,
						(BridaNia.MetaModel.ModelFeatures.ModelFeature)null),
					o => TutorialBlockPropertyMetadata,
					tutorialBlockGetter,
					tutorialBlockSetter,
					previousTutorialBlockValueGetter,
					previousTutorialBlockValueSetter);

				// This descriptor takes TutorialBlockPropertyDescriptor, so it must be built after
				// that one within this static constructor.
				PreviousTutorialBlockValuePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.PreviousValuePropertyDescriptor<ExecuteTutorialBlock>(
					new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
						BridaNia.MetaModel.Enumerations.PropertyType.PreviousValue,
						"PreviousTutorialBlockValue",
						"PreviousTutorialBlockValue",
						(string)null,
						(string)null,
						true,
						false,
						false,
						false,
						false,
						false,
						false,
						obj => null,
						(BridaNia.MetaModel.ModelFeatures.ModelFeature)null),
					o => PreviousTutorialBlockValuePropertyMetadata,
					previousTutorialBlockValueGetter,
					TutorialBlockPropertyDescriptor);
			}
			#endregion
			#region PARENT_CONSTRUCTORS
			/// Public constructor for the node.
			/// <param name="parent">
			/// The object that this one is being created for. Each object must always be created for a parent.<br/>
			/// This constructor is used when importing, pasting or creating a new node in Service Studio.<br/><br/>
			/// If this is a flow, the comment and the flow will typically share the same parent, namely the processes collection.    
			/// This means that they are unordered, because to the parent they're both just "processes". 
			/// If this is a node belonging to a flow, then the flow owns it directly. 
			/// Nodes will share the same parent if and only if they're on the same flow.  
			/// </param>
			public ExecuteTutorialBlock(AbstractEntity parent) : this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent) {}

			/// <param name="parent"> the adoptive parent. </param> 
			public ExecuteTutorialBlock(AbstractFlow parent) : this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent) {}

			public ExecuteTutorialBlock(NRNodes.AbstractWebInteractiveContentNode parent) : this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent) {}

			/// The programmatic constructor
			public ExecuteTutorialBlock(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent) : base(parent)
			{
				// The collection is set before OnAfterInit, so init hooks never see a null
				// Metadata.
				_metadata = Collections.EmptySequence<AbstractMetadata>();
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
			#endregion
			#region CLONING_CONSTRUCTORS
			/// The private cloning constructor
			/// <param name="key"> default parameter - the new object's key </param>
			private ExecuteTutorialBlock(BridaNia.ObjectKeys.ObjectKey key) : base(key)
			{
				// The cloning constructor skips OnAfterInit and the write lock. Only the
				// collection invariant is set here.
				_metadata = Collections.EmptySequence<AbstractMetadata>();
			}
			#endregion
			#region INTERNAL_CONSTRUCTORS
			/// This constructor is basically the same as the programmatic constructor, but also sets the new instance's key. 
			/// This should only be used for creating the root object with a specific key
			[global::ServiceStudio.Model.ModelAPIConstructor]
			internal ExecuteTutorialBlock(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent, BridaNia.ObjectKeys.ObjectKey key) : base(parent, key)
			{
				_metadata = Collections.EmptySequence<AbstractMetadata>();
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
			#endregion
			#region DSERIALIZATION_CONSTRUCTORS
			/// The public constructor for the deserialization process. It's used in two situations: deserializing a Undo/Redo binary dump of the object or when reopening phases.</summary>
			/// <param name="reader"> the binary reader to deserialize from </param>
			public ExecuteTutorialBlock(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader)
			{
				_metadata = Collections.EmptySequence<AbstractMetadata>();
				// Fields are read in the same order Serialize writes them: the block, then the
				// previous value, then the metadata. Changing the order in one method without the
				// other misreads the dump.
				reader.Read(out _tutorialBlock);
				reader.Read(out _previousTutorialBlockValue);
				reader.Read(out _metadata);
				// A dump can yield a null collection, so it falls back to the empty sequence to
				// keep the invariant that Metadata is never null.
				if (_metadata == null)
				{
					_metadata = Collections.EmptySequence<AbstractMetadata>();
				}
			}
			#endregion
			#region SERIALIZATION
			/// Serialize this instance into the supplied BinarySerializer, this is called by phasing methods.
			public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer)
			{
				base.Serialize(writer);
				// Each field is written only when the serializer accepts its metadata. The reader
				// must be given a matching stream.
				if (writer.ShouldSerialize(TutorialBlockPropertyMetadata))
				{
					writer.Write(_tutorialBlock);
				}
				if (writer.ShouldSerialize(PreviousTutorialBlockValuePropertyMetadata))
				{
					writer.Write(_previousTutorialBlockValue);
				}
				if (writer.ShouldSerialize(MetadataCollectionMetadata))
				{
					// Only the "All" child collection is serialized. Its kind is restricted to
					// AbstractMetadataKind by CollectionMetadata.
					writer.Write(Metadata);
				}
			}
			#endregion
			#region XML_SERIALIZATION

			/// Load method for the properties of the object from an XML
			public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader)
			{
				base.LoadPropertyAttributes(loader);
				_tutorialBlock = loader.LoadReference<ScriptFlows.TutorialBlock>(this, TutorialBlockPropertyMetadata);
				_previousTutorialBlockValue = loader.GetPreviousValue(PreviousTutorialBlockValuePropertyMetadata);
			}

			public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver)
			{
				base.SavePropertyAttributes(saver);
				if (saver.ShouldSave(this, TutorialBlockPropertyMetadata))
				{
					// The previous-value metadata is passed along with the reference, so the saver
					// can record the block by name.
					saver.SaveReference(this, TutorialBlockPropertyMetadata, PreviousTutorialBlockValuePropertyMetadata, _tutorialBlock == null ? null : _tutorialBlock);
				}
				// A stored previous name is written only while the block is unresolved (null).
				// Once a block is bound, its name comes from the reference itself.
				if (saver.ShouldSave(this, PreviousTutorialBlockValuePropertyMetadata) && _previousTutorialBlockValue != null && _tutorialBlock == null)
				{
					saver.AddAttribute(PreviousTutorialBlockValuePropertyMetadata, _previousTutorialBlockValue);
				}
			}

			/// Method that loads this instance from the children in the supplied XML
			protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader)
			{
				base.InnerLoadChildren(loader);
				if (loader.ShouldLoad(MetadataCollectionMetadata))
				{
					// This collection index must match the one in MetadataCollectionMetadata and
					// in the children descriptor in SpecificPropertyCollection.
					loader.LoadChildren((global::ServiceStudio.Model.AbstractObject)this, BridaNia.Model.Implementation.CollectionIndex.Metadata);
				}
			}

			/// Serialization method for the children of the object.
			public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver)
			{
				base.SaveChildren(saver);
				if (saver.ShouldSave(this, MetadataCollectionMetadata))
				{
					saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
				}
			}
			#endregion
			#region PHASING
			public override void ReplaceReferences(global::ServiceStudio.Model.AbstractObject previousObject, global::ServiceStudio.Model.AbstractObject newObject)
			{
				base.ReplaceReferences(previousObject, newObject); // Replace reference inside of a collection
				if (_tutorialBlock != null && previousObject == _tutorialBlock)
				{
					// The "as" cast turns a replacement of any other type into null, so the
					// reference is cleared rather than left pointing at the old block.
					ScriptFlows.TutorialBlock newObjectCasted = newObject as ScriptFlows.TutorialBlock;
					SetTutorialBlock(newObjectCasted, SetReason.ReferenceReplaced);
				}
			}

			/// Phasing cleanup method for when an object is removed from the universe.
			/// <param name="previousObject">The object that was removed</param>
			public override void CleanupReferences(global::ServiceStudio.Model.AbstractObject previousObject)
			{
				base.CleanupReferences(previousObject); // Cleanup reference inside of a collection
				// Cleanup runs with change tracking off, so the field is cleared directly without
				// an undo entry or a property event.
				OwnerESpace.TrackChanges.MustBeFalse();
				if (_tutorialBlock != null && previousObject == _tutorialBlock)
				{
					_tutorialBlock = null;
				}
			}
			#endregion
			#region PROPERTIES_REFERED_BY_NAME
			public override System.Collections.Generic.IEnumerable<AbstractObject> ReferedObjects
			{
				get
				{
					foreach (var item in base.ReferedObjects)
					{
						yield return item;
					}
					if (_tutorialBlock != null)
						yield return _tutorialBlock;
				}
			}

			/// Attempts rebinding of an object with the current node.
			/// </summary>
			/// <param name="renamedObj">The object that is being renamed</param>
			/// <returns>True if the object is no longer bound.</returns>
			bool ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName.Rebind(ServiceStudio.Model.Interfaces.IReferedByName renamedObj)
			{
				// Starts as true, so a rename that does not match the stored previous name leaves
				// the result "rebound". The result is false only when the name matches but the
				// link cannot be restored.
				bool isRebound = true;
				string nameUsedInReference = ((ServiceStudio.Model.Interfaces.IObject)renamedObj).AsAbstractObject.GetNameUsedInReference(this);
				string newObjectName = ((ServiceStudio.Model.Interfaces.IObject)renamedObj).AsAbstractObject.Name;

				// Update link for the property: TutorialBlock
				if(PreviousTutorialBlockValue != null && BridaNia.RuntimeCommon.StringUtils.EqualsIgnoreCase(newObjectName, PreviousTutorialBlockValue.PreviousName))
				{
					ScriptFlows.TutorialBlock newObject = renamedObj as ScriptFlows.TutorialBlock;
					if (newObject == null)
					{
						isRebound = false;
					}
					else if (BridaNia.RuntimeCommon.StringUtils.EqualsIgnoreCase(nameUsedInReference, PreviousTutorialBlockValue.PreviousNameUsedInReference) && TutorialBlockPropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(TutorialBlockPropertyDescriptor, renamedObj))
					{
						TutorialBlock = newObject;
						// Clearing the previous value marks the reference as bound. It also drops
						// the name from UnboundReferencesNames.
						PreviousTutorialBlockValue = null;
					}
					else
					{
						isRebound = false;
					}
				}

				return isRebound;
			}

			/// Gets an enumerable with the names of all instance referenced properties that point to non existing instances.
			/// </summary>
			/// <returns>The list of unbound names</returns>
			System.Collections.Generic.IEnumerable<string> ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName.UnboundReferencesNames
			{
				get
				{
					if (PreviousTutorialBlockValue != null)
						yield return PreviousTutorialBlockValue.PreviousName;
				}
			}
			#endregion
			#region MERGE
			/// Merge Extensions
			/// <summary>
			/// Calls the event generators for those asynchronous properties whose names
			/// are returned by the specified closure.
			/// </summary>
			/// <param name="wasSet">A closure that returns the set status of a named property</param>
			protected override void CallEventsForMergedProperties(System.Func<PropertyMetadata, bool> wasSet)
			{
				base.CallEventsForMergedProperties(wasSet);
				if (wasSet(TutorialBlockPropertyMetadata))
				{
					OnPropertyUpdate(TutorialBlockPropertyMetadata);
				}
				if (wasSet(PreviousTutorialBlockValuePropertyMetadata))
				{
					OnPropertyUpdate(PreviousTutorialBlockValuePropertyMetadata);
				}
			}

			/// Merge Extensions
			/// <summary>
			/// Merges the local synchronous properties.
			/// </summary>
			/// <param name="skippedProperties">The list of properties that were not changed in origin</param>
			internal override void MergeRegularProperties (System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeRegularProperties (skippedProperties); // merge properties from the base types
				ExecuteTutorialBlock originNode = (ExecuteTutorialBlock)Match.ForeignObject; // The Node as it is in the origin phase

				// merge TutorialBlock
				if (Merge.MergeExtensions.SkipProperty(Match, PreviousTutorialBlockValuePropertyMetadata))
				{
					skippedProperties.Add(PreviousTutorialBlockValuePropertyMetadata);
				}
				else
				{
					SetPreviousTutorialBlockValue(originNode.PreviousTutorialBlockValue, SetReason.Merge);
				}

				if (Merge.MergeExtensions.SkipProperty(Match, TutorialBlockPropertyMetadata))
				{
					skippedProperties.Add(TutorialBlockPropertyMetadata);
				}
				else
				{
				    ScriptFlows.TutorialBlock tutorialBlock = originNode.TutorialBlock;
					ScriptFlows.TutorialBlock matchedMessage = tutorialBlock == null ? null : (ScriptFlows.TutorialBlock)MatchTree.ForeignToLocal(tutorialBlock);
					// A matched local block that is a zombie has been deleted, so it is treated as
					// having no match.
					if (matchedMessage != null && matchedMessage.IsZombie) // Is zombie, so the instance is no longer referenced
					{
						matchedMessage = null;
					}
				    // The origin pointed at a block with no live local counterpart. Its name is
				    // kept as a previous value so a later refresh or rename can rebind by name.
				    if (matchedMessage == null && tutorialBlock != null)
				    {
						ServiceStudio.Model.Interfaces.IReferedByName refObjectName = (ServiceStudio.Model.Interfaces.IReferedByName) tutorialBlock;
				        PreviousTutorialBlockValue =  new PreviousValue((ServiceStudio.Model.Interfaces.IReferer) this, refObjectName);
				    }
					SetTutorialBlock(matchedMessage, SetReason.Merge);
				}
			}
			#endregion
			#region SCOPE
			/// As scope entry implementation.
			/// </summary>
			/// <returns>An overloaded entry for this node type</returns>
			public override sealed ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
			{
				return new ExecuteTutorialBlockScopeEntry(parent, context, this);
			}
		 	protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
			{
				return new ExecuteTutorialBlockScopeCache(this);
			}
			#endregion
			#region REFRESH
			protected override void InnerRefreshState(RefreshReason reason, System.Func<PropertyMetadata, bool> wasSet, System.Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter)
			{
				base.InnerRefreshState(reason, wasSet, additionalDataGetter);

				// After import or merge, a stored previous name is resolved here. If the current
				// block is valid, the name is dropped. Otherwise the block is looked up by that
				// name. If nothing is found, the name is registered with the eSpace as an unbound
				// reference.
				if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
				{
					// Solve IRefObjName for property: Tutorial Block
					if(PreviousTutorialBlockValue != null && !IsZombie)
					{
						if(TutorialBlock != null)
						{
							if(TutorialBlockPropertyDescriptor.IsValid(this, TutorialBlock))
							{
								PreviousTutorialBlockValue = null;
							}
							else
							{
								TutorialBlock = TutorialBlockPropertyDescriptor.GetValueByPreviousValue(this, PreviousTutorialBlockValue);
								if(TutorialBlock == null)
								{
									OwnerESpace.RegisterNamedReference(this, PreviousTutorialBlockValue);
								}
								else
								{
									PreviousTutorialBlockValue = null;
								}
							}
						}
						else
						{
							TutorialBlock = TutorialBlockPropertyDescriptor.GetValueByPreviousValue(this, PreviousTutorialBlockValue);
							if(TutorialBlock == null)
							{
								OwnerESpace.RegisterNamedReference(this, PreviousTutorialBlockValue);
							}
							else
							{
								PreviousTutorialBlockValue = null;
							}
						}
					}
				}

				// This runs after name resolution, so coercion sees the block that was just
				// rebound.
				if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
				{
					TutorialBlockPropertyDescriptor.CoerceValueAndKeepPrevious(this);
				}
			}
			#endregion
			#region PROPERTY_COLLECTIONS
			protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
			{
				get
				{
					// The list is built once on first access and reused afterwards.
					if (specificProperties == null)
					{
						specificProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>
						{
							TutorialBlockPropertyDescriptor,
							new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.Metadata, "Metadata")
						};
					}
					return specificProperties;
				}
			}

			protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
			{
				get
				{
					// Locking on the type serialises the lazy build. Inherited properties come
					// first, then the specific ones, and the combined list is then reordered by
					// CustomizePropertiesOrder.
					lock (typeof(ExecuteTutorialBlock))
					{
						if (inheritedProperties == null)
						{
							inheritedProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
						}
						if (propertyCollection == null)
						{
							propertyCollection = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
							propertyCollection.AddRange(inheritedProperties);
							propertyCollection.AddRange(SpecificPropertyCollection);
							CustomizePropertiesOrder(propertyCollection);
						}
						return propertyCollection;
					}
				}
			}
			#endregion
			#region MODEL_FEATURES
			protected override void InnerAddModelFeaturesUsages(System.Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> addUsage)
			{
				base.InnerAddModelFeaturesUsages(addUsage);
				// The ElementsMetadata feature is recorded when any child has a kind whose feature
				// is null or is a different feature. With no children, nothing is added.
				if (System.Linq.Enumerable.Any(Metadata, c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata))
				{
					addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
				}
			}
			#endregion
		}
	}
}
