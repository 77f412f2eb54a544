/*
 * Models an SMS destination node: a reference to an ISMSDestination target, a PreviousValue that
 * keeps the name of a target that could not be bound, and a child collection of Argument objects
 * at collection index 80. Constructors start Arguments as a shared empty placeholder. AddChild or
 * InitializeCollectionDuringLoad replaces it with a collection owned by this node. Binary undo
 * serialization and XML attributes and children carry the three members in and out. Rename
 * rebinding, merging and the import/merge refresh all use PreviousDestinationValue to bind the
 * destination again by name, and a change of Destination triggers
 * ArgumentUtils.SynchronizeArguments so the arguments follow the target's input parameters.
 */
using CollectionIndex = BridaNia.Model.Implementation.CollectionIndex;
using System.Collections;
using System.Linq;
using BridaNia.Model;
using C5;
using BridaNia.RuntimeCommon;
using C5;
using ServiceStudio;
using System;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Undo;
using ServiceStudio.UserSettings;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;

using IInputParameter = global::ServiceStudio.Model.Interfaces.IInputParameter;
namespace ServiceStudio.Model { 

	public static partial class Nodes {
	

		public sealed partial class SMSDestination: AbstractDestinationNode, IParent<Argument>, IInputParametersConsumer {
			/// <summary>
			/// Starts as the shared empty placeholder and is swapped for a collection owned by this
			/// node on the first AddChild or during load, so code must not add to it directly
			/// before then.
			/// </summary>
			private ISSCollection<Argument> _arguments = Collections.EmptyCollection<Argument>();
			/// <summary>
			/// The three lists are static, built lazily by SpecificPropertyCollection and
			/// PropertyCollection and shared by every instance.
			/// </summary>
			private static System.Collections.Generic.List<IPropertyDescriptor> specificProperties;
			private static System.Collections.Generic.List<IPropertyDescriptor> inheritedProperties;
			private static System.Collections.Generic.List<IPropertyDescriptor> propertyCollection;
			/// <summary>
			/// Maps a requested child type to the collections of this node that can hold it
			/// directly; Arguments is listed for Argument and four interfaces, with the metadata or
			/// links collection added for two of them.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode()]
			public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
				if (typeof(Type) == typeof(Argument)) {
					yield return ArgumentsCollectionMetadata;
				} else if (typeof(Type) == typeof(IIntermediateObject)) {
					yield return AbstractTerminalNode.MetadataCollectionMetadata;
					yield return ArgumentsCollectionMetadata;
				} else if (typeof(Type) == typeof(IObjectWithMetadata)) {
					yield return LinksCollectionMetadata;
					yield return ArgumentsCollectionMetadata;
				} else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
					yield return ArgumentsCollectionMetadata;
				} else if (typeof(Type) == typeof(IObjectWithTypeConversions)) {
					yield return ArgumentsCollectionMetadata;
				} else if (typeof(Type) == typeof(IReferenceableElement)) {
					yield return ArgumentsCollectionMetadata;
				}
				else {
					// For any other type nothing is yielded; the type is only passed to the check.
					CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
				}
			}
			// PropertyDefinition: Destination - ISMSDestination
			#region Destination
			private static readonly Func<Nodes.SMSDestination, ISMSDestination> _destinationGetter = obj => obj._destination;
			/// <summary>
			/// Field-level accessors let callers read and write the backing field without running
			/// property logic, as the Arguments setter does with its own pair when it records undo.
			/// </summary>
			private static readonly Action<Nodes.SMSDestination, ISMSDestination> _destinationSetter = (obj, val) => obj._destination = val;
			private ISMSDestination _destination;
			/// <summary>
			/// This metadata is the key checked by serialization (ShouldSerialize, ShouldSave),
			/// merge (SkipProperty), merge events and refresh (wasSet) for the Destination value.
			/// </summary>
			public static readonly PropertyMetadata DestinationPropertyMetadata = new PropertyMetadata("Destination", "Destination", 
				false, string.Empty, true, 
				false, false, false, false, false, false, false, false, false, false, false, false, false, 
				null
				);
			/// <summary>
			/// Key for the stored previous value; the XML save writes it only while no destination
			/// is bound.
			/// </summary>
			public static readonly PropertyMetadata PreviousDestinationValuePropertyMetadata = new PropertyMetadata("PreviousDestinationValue", "", 
				false, string.Empty, true, 
				false, false, false, true, false, true, false, false, false, false, false, false, true, 
				null
				);
			private static readonly Func<Nodes.SMSDestination, PreviousValue> _previousDestinationValueGetter = obj => obj._previousDestinationValue;
			private static readonly Action<Nodes.SMSDestination, PreviousValue> _previousDestinationValueSetter = (obj, val) => obj._previousDestinationValue = val;
			/// <summary>
			/// Holds PreviousName and PreviousNameUsedInReference of a destination that is not
			/// bound; set to null whenever a binding succeeds.
			/// </summary>
			private PreviousValue _previousDestinationValue;
			/// <summary>
			/// Reads and writes through the Destination and PreviousDestinationValue properties
			/// rather than the fields; Rebind and InnerRefreshState also use it for validity checks
			/// and lookup by previous value.
			/// </summary>
			public static readonly ServiceStudio.Model.PropertyDescriptors.DestinationPropertyDescriptor<Nodes.SMSDestination, ISMSDestination> DestinationPropertyDescriptor = 
				new ServiceStudio.Model.PropertyDescriptors.DestinationPropertyDescriptor<Nodes.SMSDestination, ISMSDestination>(
					new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Destination, "Destination", "Destination", "ServiceStudio.Framework/Images/SMSLink.ico", null, 
						false, false, false, true, true, false, false, obj => null, null),
					o => DestinationPropertyMetadata,
					obj => obj.Destination,
					(obj, val) => obj.Destination = val,
					obj => obj.PreviousDestinationValue,
					(obj, val) => obj.PreviousDestinationValue = val);
			/// <summary>
			/// Given only a getter, and tied to DestinationPropertyDescriptor as the property it
			/// records the previous value for.
			/// </summary>
			public static readonly PreviousValuePropertyDescriptor<Nodes.SMSDestination> PreviousDestinationValuePropertyDescriptor = 
				new PreviousValuePropertyDescriptor<Nodes.SMSDestination>(
					new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.PreviousValue, "PreviousDestinationValue", "PreviousDestinationValue", null, null, 
						true, false, false, false, false, false, false, obj => null, null),
					o => PreviousDestinationValuePropertyMetadata,
					obj => obj.PreviousDestinationValue,
					DestinationPropertyDescriptor);
			#endregion Destination

			// PropertyDefinition: Arguments - ISSCollection<Argument>
			#region Arguments
			private static readonly Func<Nodes.SMSDestination, ISSCollection<Argument>> _argumentsGetter = obj => obj._arguments;
			private static readonly Action<Nodes.SMSDestination, ISSCollection<Argument>> _argumentsSetter = (obj, val) => obj._arguments = val;
			/// <summary>
			/// Index 80 is also the literal compared in AcceptsKindInCollection,
			/// TryGetChildCollection, InitializeCollectionDuringLoad and ChildCollectionIsEmpty, so
			/// these must stay in step with it.
			/// </summary>
			public static readonly CollectionMetadata ArgumentsCollectionMetadata = new CollectionMetadata((global::BridaNia.Model.Implementation.CollectionIndex)80, "Arguments",
				false, false, false,
				false, false, false, false, null,
				"All", false, typeof(Argument.Kind),
				false, false, false, false, false, false, false, false, false, false);
			public ISSCollection<Argument> Arguments { get => _arguments;
 // Undo is recorded only when the reference changes, so assigning the same collection instance
 // writes no undo entry; the undo entry is created before the field is replaced.
 private set {
								if (_arguments != value) {
								{
									Undo.Operations.CreateChangeField(this, _argumentsGetter, _argumentsSetter);
								}
										_arguments = value;
								}
							} }
			#endregion Arguments

			
			public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections => _ChildCollections();
			/// <summary>
			/// Yields the four child collections in a fixed order: text resources, arguments,
			/// metadata, links.
			/// </summary>
			System.Collections.Generic.IEnumerable<CollectionMetadata> _ChildCollections() {
								yield return TextResourcesCollectionMetadata;
												yield return ArgumentsCollectionMetadata;
												yield return AbstractTerminalNode.MetadataCollectionMetadata;
												yield return LinksCollectionMetadata;
												
			}

			/// <summary>
			/// Index 80 accepts only the Argument kind, and only when that kind allows itself in
			/// this node; other indexes go to the base.
			/// </summary>
			public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
				if (collectionIndex == (global::BridaNia.Model.Implementation.CollectionIndex)80) {
					return childKind == AbstractObjectKind<Argument.Kind>.Instance &&
										childKind.IsAllowedIn(this);
				} else {
          return base.AcceptsKindInCollection(collectionIndex, childKind);
        }
			}

			/// <summary>
			/// Returns the field as is, which may still be the empty placeholder;
			/// skipUnloadedObjects plays no part for Arguments.
			/// </summary>
			protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
				if (collectionIndex == (global::BridaNia.Model.Implementation.CollectionIndex)80) {
					return _arguments;
				} else {
          return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }
			}

			/// <summary>
			/// Before load the collection must be read-only, which is relaxed when the feature flag
			/// lets collections containing system objects be writable. An empty collection is
			/// replaced with one of the given capacity. Otherwise every existing entry must come
			/// from the system structure, and they are copied into a larger collection: capacity 3
			/// with 2 existing entries gives capacity 5, holding the 2 copied entries.
			/// </summary>
			internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
				if (collectionIndex == (global::BridaNia.Model.Implementation.CollectionIndex)80) {
										if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
						DebugExtensions.MustBeTrue(_arguments.IsReadOnly);
					}
					else {
						DebugExtensions.MustBeTrue(_arguments.IsReadOnly || collectionIndex.MayContainSystemObjects());
					}
					bool init = _arguments.IsEmpty();

					if (init) {
						_arguments = Collections.CreateSSCollection<Argument>(this, ArgumentsCollectionMetadata, capacity);
					}
					else {
						DebugExtensions.MustBeTrue(_arguments.All(x => x.FromSystemStructure)); 
						var collectionCreatedByModelAPIConstructor = _arguments;
						_arguments = Collections.CreateSSCollection<Argument>(this, ArgumentsCollectionMetadata, capacity + collectionCreatedByModelAPIConstructor.Count);
						_arguments.AddAll(collectionCreatedByModelAPIConstructor);
					} 
				} else {
          base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        }
			}

			public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
				if (collectionIndex == (global::BridaNia.Model.Implementation.CollectionIndex)80) {
          			// Same field as _arguments; the placeholder counts as empty.
          			return Arguments.IsEmpty();
        } else {
          	return base.ChildCollectionIsEmpty(collectionIndex);
        }
			}

			/// <summary>
			/// The placeholder-to-owned swap and the Add run inside
			/// DoModelChangeAffectingScopeCaches, with isLazyLoading passed through.
			/// OnAfterChildAdded and the ChildCreated update are raised only after that call
			/// returns.
			/// </summary>
			void IParent<Argument>.AddChild(Argument child, bool isLazyLoading) {
				
				OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
	
				Arguments = Arguments.Initialize(this, ArgumentsCollectionMetadata);
				Arguments.Add(child).AndCheckResult();
});
				OnAfterChildAdded(child);
				OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildCreated, 
					null, 
					null);
			}

			/// <summary>
			/// Removal runs inside the scope-cache change. Unlike AddChild, the collection update
			/// (ChildDeleted) is raised before the after-removed hook.
			/// </summary>
			void IParent<Argument>.RemoveChild(Argument child) {
				int index = -1;

				OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
	
				_arguments.Remove(child).AndCheckResult();
});
				OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildDeleted, 
					null, 
					null);
				OnAfterChildRemoved(child, index);
			}

			/// <summary>
			/// Reports a child's change as a ChildUpdated change of the Arguments collection and
			/// keeps the original metadata and owner, so listeners can tell which nested property
			/// changed.
			/// </summary>
			void IParent<Argument>.OnChildUpdate(Argument child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) { 
				OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildUpdated, 
					originalChangeMetadata, 
					originalChangeMetadataOwner, 
					ignoreChangeTracking);
				OnAfterChildUpdated(child);
			}

			/// <summary>
			/// The child is not inspected; every Argument child lives in Arguments.
			/// </summary>
			CollectionMetadata IParent<Argument>.GetChildCollectionMetadata(Argument child) {
				return ArgumentsCollectionMetadata;
			}

			ISSCollection<Argument> IParent<Argument>.GetChildCollection(Argument child) {
				return Arguments;
			}

			/// <summary>
			/// The Argument kind maps to Arguments; every other kind goes to the base.
			/// </summary>
			public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
				if (kind == AbstractObjectKind<Argument.Kind>.Instance) {
          return ArgumentsCollectionMetadata;
        } else {
          return base.GetChildCollectionMetadataForKind(kind);
        }
			}

			
			/// <summary>
			/// The typed constructors only limit which parents can be passed at compile time; each
			/// casts and delegates to the IParent&lt;AbstractNode&gt; constructor.
			/// </summary>
			public SMSDestination(AbstractEntity parent)
			: this((IParent<AbstractNode>)parent) {
			}

			public SMSDestination(AbstractFlow parent)
			: this((IParent<AbstractNode>)parent) {
			}

			public SMSDestination(NRNodes.AbstractWebInteractiveContentNode parent)
			: this((IParent<AbstractNode>)parent) {
			}

			/// <summary>
			/// OnAfterInit runs under the write lock, and the finally block releases the lock even
			/// if initialisation throws.
			/// </summary>
			public SMSDestination(IParent<AbstractNode> parent)
			: base(parent) {
					_arguments = Collections.EmptyCollection<Argument>();
				EnterWriteLock();
				try {
					OnAfterInit();
				} finally {
					ExitWriteLock();
				}
			}

			/// <summary>
			/// Key-only construction sets the placeholder but runs no OnAfterInit and takes no
			/// lock.
			/// </summary>
			private SMSDestination(BridaNia.ObjectKeys.ObjectKey key)
			: base(key) {
					_arguments = Collections.EmptyCollection<Argument>();
			}
			/// <summary>
			/// Same steps as the parent-only constructor, with an explicit object key passed to the
			/// base.
			/// </summary>
			[ModelAPIConstructor]
			internal SMSDestination(IParent<AbstractNode> parent, BridaNia.ObjectKeys.ObjectKey key)
			: base(parent, key) {
					_arguments = Collections.EmptyCollection<Argument>();
				EnterWriteLock();
				try {
					OnAfterInit();
				} finally {
					ExitWriteLock();
				}
			}

			/// <summary>
			/// Reads destination, previous value and arguments in the order Serialize writes them
			/// after the base; a null arguments value is replaced with the placeholder so later
			/// code never sees null.
			/// </summary>
			public SMSDestination(IUndoDeserializer reader) 
			: base(reader) {
					_arguments = Collections.EmptyCollection<Argument>();
				reader.Read(out _destination);
				reader.Read(out _previousDestinationValue);
				reader.Read(out _arguments);
				if (_arguments == null) {
					_arguments = Collections.EmptyCollection<Argument>();

				}
			}

			/// <summary>
			/// The base writes first; each of the three members is written only if the writer asks
			/// for it.
			/// </summary>
			public override void Serialize(IBinarySerializer writer) {
				base.Serialize(writer);
				if (writer.ShouldSerialize(DestinationPropertyMetadata)) {
					writer.Write(_destination);
				}
				if (writer.ShouldSerialize(PreviousDestinationValuePropertyMetadata)) {
					writer.Write(_previousDestinationValue);
				}
				if (writer.ShouldSerialize(ArgumentsCollectionMetadata)) {
					writer.Write(Arguments);
					
				}
			}

				/// <summary>
				/// The destination is loaded as a reference and the previous value as an attribute;
				/// both are assigned to the fields directly, so no undo or update events occur.
				/// </summary>
				public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader) {
			base.LoadPropertyAttributes(loader);	
			
							_destination = loader.LoadReference<ISMSDestination>(this, DestinationPropertyMetadata);
							_previousDestinationValue = loader.GetPreviousValue(PreviousDestinationValuePropertyMetadata);
		}

		public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver) {
			base.SavePropertyAttributes(saver);

					if (saver.ShouldSave(this, DestinationPropertyMetadata)) {
				// The ?. passes null when no destination is bound, and the previous-value metadata
				// goes along with the reference.
				saver.SaveReference(this, DestinationPropertyMetadata, PreviousDestinationValuePropertyMetadata, _destination?.AsAbstractObject);
			}
		if (saver.ShouldSave(this, PreviousDestinationValuePropertyMetadata)) {
			// The previous value is written only when it exists and the destination is null, so a
			// bound destination never saves its previous name.
			if (_previousDestinationValue != null && _destination==null)
				saver.AddAttribute(PreviousDestinationValuePropertyMetadata, _previousDestinationValue);
		}
		

		
		}

			protected override void InnerLoadChildren(IXmlDeserializer loader) {
			base.InnerLoadChildren(loader);
			
			//Collection: Arguments
			if (loader.ShouldLoad(ArgumentsCollectionMetadata)) {
				// Arguments are read from child elements only if the loader selects that
				// collection.
				loader.LoadChildren(this, CollectionIndex.Arguments);
			}
			
		}

		public override void SaveChildren(IXmlSerializer saver) {
			base.SaveChildren(saver);

			// Arguments
			if (saver.ShouldSave(this, ArgumentsCollectionMetadata)) {
				// Children are written sorted by Key, so the output does not depend on insertion
				// order.
				saver.SaveChildren(this, ArgumentsCollectionMetadata, Arguments.OrderBy(o => o.Key), Arguments.Count);
			}
			
		}

	
			/// <summary>
			/// When the current destination is the replaced object, the new object is set through
			/// SetDestination; the as cast gives null if the new object is not an ISMSDestination,
			/// which clears the destination.
			/// </summary>
			public override void ReplaceReferences(AbstractObject previousObject,
				AbstractObject newObject) {
				base.ReplaceReferences(previousObject, newObject);

				{
					if (_destination != null && previousObject == _destination.AsAbstractObject)  {
						ISMSDestination newExternalReference = newObject as ISMSDestination;
						SetDestination(newExternalReference, SetReason.ReferenceReplaced);
						
					}
				}
			}

			/// <summary>
			/// Must run with change tracking off; the field is cleared directly, bypassing the
			/// setter, undo and update events.
			/// </summary>
			public override void CleanupReferences(AbstractObject previousObject) {
				base.CleanupReferences(previousObject);
				DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);
				
				{
					if (_destination != null && previousObject == _destination.AsAbstractObject) {
						_destination = null;
						
					}
				}
			}

			/// <summary>
			/// Yields the base's references first, then the destination if one is bound.
			/// </summary>
			public override System.Collections.Generic.IEnumerable<AbstractObject> ReferedObjects => EnumerateReferedObjects();
			System.Collections.Generic.IEnumerable<AbstractObject> EnumerateReferedObjects() {
				foreach (var element in base.ReferedObjects) {		
					yield return element;			
				}
						
				{
					
					if (_destination != null)  {
						yield return _destination.AsAbstractObject;
					}
				}
			}
			#region IArgumentParametersConsumer

	/// <summary>
	/// No state is kept across synchronisation: the null returned here is what
	/// OnAfterSynchronizeArguments receives, and that method does nothing.
	/// </summary>
	object IArgumentParametersConsumer<IInputParameter>.OnBeforeSynchronizeArguments() { 
		return null;
	}

	void IArgumentParametersConsumer<IInputParameter>.OnAfterSynchronizeArguments(object stateBeforeSynchronization) {
	}

	/// <summary>
	/// The destination is the parameter provider, so synchronisation matches these arguments to the
	/// destination's input parameters.
	/// </summary>
	System.Collections.Generic.IEnumerable<IArgument<IInputParameter>> IArgumentParametersConsumer<IInputParameter>.Arguments => 
						Arguments.Cast<IArgument<IInputParameter>>();

					IArgumentParametersProvider<IInputParameter> IArgumentParametersConsumer<IInputParameter>.ParametersProvider => 
						Destination;

					PropertyDescriptor IArgumentParametersConsumer<IInputParameter>.ParametersProviderPropertyDescriptor => 
			DestinationPropertyDescriptor;

				PreviousValue IArgumentParametersConsumer<IInputParameter>.PreviousParametersProviderValue => 
						PreviousDestinationValue;

					/// <summary>
					/// New arguments take this node as parent.
					/// </summary>
					IArgument<IInputParameter> IArgumentParametersConsumer<IInputParameter>.CreateNewArgument() { 
						return new Argument(this);
					}

				#endregion
		
		#region IInputParametersConsumer

				IInputParametersProvider IInputParametersConsumer.ParametersProvider => 
						Destination;

					#endregion
		
		
			#region IObjectWithPropertiesReferedByName
			/// <summary>
			/// Acts only when a previous value exists and the new name equals PreviousName,
			/// ignoring case. The renamed object must then be an ISMSDestination, use the same
			/// name-in-reference, and pass both validity checks; if so it is bound and the previous
			/// value is cleared. For example, PreviousName "SendCode" and an object renamed
			/// "sendcode" of another type gives false. The result is true when nothing matched or
			/// the binding succeeded.
			/// </summary>
			bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj) {
				bool res = true;
				var previousNameUsedInReference = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
				var newName = renamedObj.AsAbstractObject.Name;
				
				{ 
					if (PreviousDestinationValue != null && (newName.EqualsIgnoreCase(PreviousDestinationValue.PreviousName))) {
						if (!(renamedObj is ISMSDestination)) { res = false; } 
						else if (previousNameUsedInReference.EqualsIgnoreCase(PreviousDestinationValue.PreviousNameUsedInReference) && DestinationPropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(DestinationPropertyDescriptor, renamedObj)) {
							Destination = (ISMSDestination) renamedObj;
							PreviousDestinationValue = null;
						} else {
							res = false; 
						}
					}
				}

				return res;
			}
            
			/// <summary>
			/// Yields the pending name only while the destination is unbound, so at most one name.
			/// </summary>
			System.Collections.Generic.IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames {
				get {
					if (PreviousDestinationValue != null) {
						yield return PreviousDestinationValue.PreviousName;
					}
				}
			}
			#endregion IObjectWithPropertiesReferedByName

			
			/// <summary>
			/// Raises a property update for each of the two merged properties that the merge set.
			/// </summary>
			protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
				base.CallEventsForMergedProperties(wasSet);
                
				{
					// Destination = ISMSDestination
					if (wasSet(DestinationPropertyMetadata)) {
						OnPropertyUpdate(DestinationPropertyMetadata);
					}
					if (wasSet(PreviousDestinationValuePropertyMetadata)) {
						OnPropertyUpdate(PreviousDestinationValuePropertyMetadata);
					}
					
				}
			}
			
			/// <summary>
			/// The previous value is merged first so the destination step can overwrite it. The
			/// foreign destination is mapped to its local match, and a zombie match counts as
			/// missing. If the foreign node had a destination with no live local match, a
			/// PreviousValue built from it keeps the name, and the destination is set to null.
			/// </summary>
			internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties) {
				base.MergeRegularProperties(skippedProperties);
                Nodes.SMSDestination foreignObject = (Nodes.SMSDestination) Match.ForeignObject;

				
				{
					if (Match.SkipProperty(PreviousDestinationValuePropertyMetadata)) {
						skippedProperties.Add(PreviousDestinationValuePropertyMetadata);
					}
					else {
						SetPreviousDestinationValue(foreignObject.PreviousDestinationValue,
							SetReason.Merge);
					}

				}
                
				{
					if (Match.SkipProperty(DestinationPropertyMetadata)) {
						skippedProperties.Add(DestinationPropertyMetadata);
					} else {
	
	
		
		
		
			ISMSDestination localVal = foreignObject.Destination == null ? null : (ISMSDestination)(MatchTree.ForeignToLocal(foreignObject.Destination.AsAbstractObject));
			if (localVal != null && (localVal.AsAbstractObject.IsZombie)) {
				localVal = null;
			}
			
			if (localVal == null && foreignObject.Destination != null) {
				PreviousDestinationValue = new PreviousValue(this, foreignObject.Destination);
			}
		
			SetDestination(localVal, SetReason.Merge);
	
		
						
					}
				}
			}
		
			/// <summary>
			/// Scope lookups for this node go through an SMSDestination-specific entry and cache.
			/// </summary>
			public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
				return new SMSDestinationScopeEntry(parent, context, this);
			}
			
			protected override ScopeCache CreateTopLevelScopeEntriesCache() {
				return new SMSDestinationScopeCache(this);
			}

			/// <summary>
			/// A new destination triggers argument synchronisation. After an import or merge with a
			/// pending previous value on a live node, a valid destination just drops the previous
			/// value. Otherwise the destination is looked up by previous value; if none is found
			/// the name is registered with the eSpace as a named reference, and if one is found the
			/// previous value is cleared.
			/// </summary>
			protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
				base.InnerRefreshState(reason, wasSet, additionalDataGetter);
				
				{
					if (wasSet(DestinationPropertyMetadata)) {
						ArgumentUtils.SynchronizeArguments(this);
					}
				} 

				if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) 
				{
					if (PreviousDestinationValue != null && !IsZombie) 
					{ 
						if (Destination != null) 
						{
							if (DestinationPropertyDescriptor.IsValid(this, Destination)) 
							{ 
								PreviousDestinationValue = null;
							} 
							else 
							{
								Destination = (ISMSDestination) DestinationPropertyDescriptor.GetValueByPreviousValue(this, PreviousDestinationValue);
								if (Destination == null) 
								{ 
									OwnerESpace.RegisterNamedReference(this, PreviousDestinationValue);
								} 
								else 
								{
									PreviousDestinationValue = null;
								}
							}
						} 
						else 
						{
							Destination = (ISMSDestination) DestinationPropertyDescriptor.GetValueByPreviousValue(this, PreviousDestinationValue);
							if (Destination == null) 
							{ 
								OwnerESpace.RegisterNamedReference(this, PreviousDestinationValue);
							} 
							else 
							{
								PreviousDestinationValue = null;
							}
						}
					}
				}
			
					
				if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) 
				{
					// After an import or merge the descriptor coerces the destination, keeping its
					// previous value.
					DestinationPropertyDescriptor.CoerceValueAndKeepPrevious(this);
				}			}
			
			#region PropertyGeneration
			/// <summary>
			/// Built once: the destination descriptor plus a wrapper that shows the Arguments
			/// children as a property.
			/// </summary>
			protected override System.Collections.Generic.List<Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection {
				get {
					if (specificProperties == null) {
						specificProperties = new System.Collections.Generic.List<Model.PropertyDescriptors.IPropertyDescriptor> {
						DestinationPropertyDescriptor,new ChildrenWrapperPropertyDescriptor(ArgumentsCollectionMetadata.CollectionIndex, ArgumentsCollectionMetadata.Name),
								};
					}
					return specificProperties;
				}
			}

			/// <summary>
			/// Built once under a lock on the type: the inherited list, which starts empty if
			/// nothing has set it, then the specific descriptors, then CustomizePropertiesOrder
			/// reorders the combined list.
			/// </summary>
			protected override System.Collections.Generic.List<Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection {
				get {
					lock(typeof(Nodes.SMSDestination)) {
						if (inheritedProperties == null) {
							inheritedProperties = new System.Collections.Generic.List<Model.PropertyDescriptors.IPropertyDescriptor>();
						}			
						if (propertyCollection == null) {
							propertyCollection = new System.Collections.Generic.List<Model.PropertyDescriptors.IPropertyDescriptor>();
							propertyCollection.AddRange(inheritedProperties);
							propertyCollection.AddRange(SpecificPropertyCollection);
							CustomizePropertiesOrder(propertyCollection);
						}
						return propertyCollection;
					}
				}
			}
#endregion PropertyGeneration


			
			/// <summary>
			/// Gives the base destination API the same value and descriptor used above.
			/// </summary>
			public override ServiceStudio.Model.Interfaces.IDestination GetDestination() {
				return Destination;
			}
			
			public override PropertyDescriptors.IDestinationPropertyDescriptor DestinationProperty {
				get {
					return DestinationPropertyDescriptor;
				}
			}
		
		}

	}
}
