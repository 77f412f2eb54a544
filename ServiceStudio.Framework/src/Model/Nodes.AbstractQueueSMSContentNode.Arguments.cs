using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using ServiceStudio.Common.FeatureManagement;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Merge;
using ServiceStudio.Import;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.MetaModel.Enumerations;


namespace ServiceStudio.Model {
	public static partial class Nodes {
		[PropertyPluginSupport(typeof(object))]
		[ModelIdentifier("6b6a0d7c-e34f-4bab-969f-70a4eef7f4f3")]
		public abstract partial class AbstractQueueSMSContentNode : AbstractSMSContentNode, 
				IArgumentParametersConsumer<IInputParameter>,
				IInputParametersConsumer,
				IParent<Flows.QueueSMSPreparation>,
				IParent<Argument>,
				ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName,
				ServiceStudio.Model.Interfaces.IReferer,
				ServiceStudio.Model.Interfaces.IObjectWithPreparation

	{
			private QueueSMSPreparation _preparation;
			private ISSCollection<Argument> _arguments = Collections.EmptyCollection<Argument>();
			protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
				base.ValidateProperties(addMessage);
				// LargeAccount is mandatory, so validation reports a message when it is unset.
				LargeAccountPropertyDescriptor.ValidateMandatory(this, addMessage);
			}

			/// <summary>
			/// These static accessors let undo read and restore the raw fields without going
			/// through the property setters.
			/// </summary>
			private static readonly Func<AbstractQueueSMSContentNode, Nodes.ApplicationPhone> _largeAccountGetter = obj => obj._largeAccount;
			private static readonly Action<AbstractQueueSMSContentNode, Nodes.ApplicationPhone> _largeAccountSetter = (obj, val) => obj._largeAccount = val;
			private static readonly Func<AbstractQueueSMSContentNode, PreviousValue> _previousLargeAccountValueGetter = obj => obj._previousLargeAccountValue;
			private static readonly Action<AbstractQueueSMSContentNode, PreviousValue> _previousLargeAccountValueSetter = (obj, val) => obj._previousLargeAccountValue = val;
			private static readonly Func<AbstractQueueSMSContentNode, Flows.QueueSMSPreparation> _preparationGetter = obj => obj._preparation;
			private static readonly Action<AbstractQueueSMSContentNode, Flows.QueueSMSPreparation> _preparationSetter = (obj, val) => obj._preparation = val;
			public Flows.QueueSMSPreparation Preparation {
				get { return _preparation; }
				private set {
					if (_preparation != value) {
						// The old value is recorded for undo before the field changes. Assigning
						// the same value records nothing.
						Undo.Operations.CreateChangeField(this, _preparationGetter, _preparationSetter);
						_preparation = value;
					}
				}
			}
			private static readonly Func<AbstractQueueSMSContentNode, ISSCollection<Argument>> _argumentsGetter = obj => obj._arguments;
			private static readonly Action<AbstractQueueSMSContentNode, ISSCollection<Argument>> _argumentsSetter = (obj, val) => obj._arguments = val;
			public ISSCollection<Argument> Arguments {
				get { return _arguments; }
				private set {
					if (_arguments != value) {
						Undo.Operations.CreateChangeField(this, _argumentsGetter, _argumentsSetter);
						_arguments = value;
					}
				}
			}
			
			public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
				switch (collectionIndex) {
					case CollectionIndex.Arguments:
						// A child kind is accepted only if it is the expected kind and that kind
						// allows this node as a parent.
						return childKind == Argument.Kind.Instance && childKind.IsAllowedIn(this);
					case CollectionIndex.Preparation:
						return childKind == QueueSMSPreparation.Kind.Instance && childKind.IsAllowedIn(this);
					default:
						return base.AcceptsKindInCollection(collectionIndex, childKind);
				}
			}
			
			protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
				switch (collectionIndex) {
					case CollectionIndex.Arguments:
						return _arguments;
					case CollectionIndex.Preparation:
						// Preparation is a single field exposed as a one-item sequence for the
						// generic child-collection API.
						return _preparation.ToSSSequence();
					default:
						return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);

				}
			}
			
			internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
				switch (collectionIndex) {
					case CollectionIndex.Arguments:
						// Before loading, Arguments must still be the read-only empty placeholder.
						// With the feature flag on, a collection that may hold system objects is
						// also accepted.
						if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
							DebugExtensions.MustBeTrue(_arguments.IsReadOnly);
						} else {
							DebugExtensions.MustBeTrue(_arguments.IsReadOnly || collectionIndex.MayContainSystemObjects());
						}
						// The placeholder is swapped for a real collection only here, so the first
						// load allocates it. If system-structure extensions were attached before
						// this second load phase, they are carried over and the capacity grows to
						// fit them. For example, capacity 3 with 2 loaded extensions gives a
						// collection sized 5 that holds the 2 extensions before the 3 loaded
						// arguments.
						if (_arguments.IsEmpty()) {
							_arguments = Collections.CreateSSCollection<Argument>(this, ArgumentsCollectionMetadata, capacity);
						} else {
							// Since deserialization of a node is a two-step process, an extension (note: that may only be added in a second phase) may be already in the Arguments collection
							DebugExtensions.MustBeTrue(_arguments.All(x => x.FromSystemStructure));
							var loadedExtensions = _arguments;
							_arguments = Collections.CreateSSCollection<Argument>(this, ArgumentsCollectionMetadata, capacity + loadedExtensions.Count);
							_arguments.AddAll(loadedExtensions);
						}
						break;
					default:
						base.InitializeCollectionDuringLoad(collectionIndex, capacity);
						break;
				}
			}
			
			public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
				switch (collectionIndex) {
					case CollectionIndex.Arguments:
						return _arguments.IsEmpty();
					case CollectionIndex.Preparation:
						// The preparation collection is empty exactly when the field is null.
						return _preparation == null;
					default:
						return base.ChildCollectionIsEmpty(collectionIndex);

				}
			}
			
			void IParent<Flows.QueueSMSPreparation>.AddChild(Flows.QueueSMSPreparation child, bool isLazyLoading) {
				OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
					// A node holds at most one preparation, and adding a second one while one is
					// set breaks this assertion.
					DebugExtensions.MustNotBeSet(_preparation);
					this.Preparation = child;
				});
				OnAfterChildAdded(child);
				// On add, the child hooks run before the collection update event. On removal the
				// order is reversed.
				OnCollectionUpdate(PreparationCollectionMetadata, UpdateReason.ChildCreated);
			}
			
			void IParent<Flows.QueueSMSPreparation>.RemoveChild(Flows.QueueSMSPreparation child) {
				// No position is tracked for the single preparation, so -1 is passed as the
				// removal index.
				int index = -1;
				OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
					DebugExtensions.MustBeSet(_preparation);
					this.Preparation = null;
				});
				OnCollectionUpdate(PreparationCollectionMetadata, UpdateReason.ChildDeleted);
				OnAfterChildRemoved(child, index);
			}
			
			void IParent<Flows.QueueSMSPreparation>.OnChildUpdate(Flows.QueueSMSPreparation child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner,bool ignoreChangeTracking) {
				OnCollectionUpdate(PreparationCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
				OnAfterChildUpdated(child);
			}
			
			CollectionMetadata IParent<Flows.QueueSMSPreparation>.GetChildCollectionMetadata(Flows.QueueSMSPreparation child) {
				return PreparationCollectionMetadata;
			}
			
			ISSCollection<Flows.QueueSMSPreparation> IParent<Flows.QueueSMSPreparation>.GetChildCollection(Flows.QueueSMSPreparation child) {
				return Preparation.ToSSSequence();
			}
			
			void IParent<Argument>.AddChild(Argument child, bool isLazyLoading) {
				OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
					// The empty placeholder is replaced by a real collection before the first add.
					// This goes through the property setter, so the swap is recorded for undo.
					Arguments = Arguments.Initialize(this, ArgumentsCollectionMetadata);
					DebugExtensions.AndCheckResult(Arguments.Add(child));
				});
				OnAfterChildAdded(child);
				OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildCreated);
			}
			
			void IParent<Argument>.RemoveChild(Argument child) {
				// Removal reports no position and passes -1 as the index.
				int index = -1;
				OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
					DebugExtensions.AndCheckResult(Arguments.Remove(child));
				});
				OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildDeleted);
				OnAfterChildRemoved(child, index);
			}
			
			void IParent<Argument>.OnChildUpdate(Argument child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner,bool ignoreChangeTracking) {
				OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
				OnAfterChildUpdated(child);
			}
			
			CollectionMetadata IParent<Argument>.GetChildCollectionMetadata(Argument child) {
				return ArgumentsCollectionMetadata;
			}
			
			ISSCollection<Argument> IParent<Argument>.GetChildCollection(Argument child) {
				return Arguments;
			}
			
			public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
			    if (kind == Argument.Kind.Instance){
			        return ArgumentsCollectionMetadata;
			    } else if (kind == QueueSMSPreparation.Kind.Instance) {
			        return PreparationCollectionMetadata;
			    } else {
					return base.GetChildCollectionMetadataForKind(kind);
			    }
			}

			public static PropertyMetadata LargeAccountPropertyMetadata {get; } = 
					new PropertyMetadata("LargeAccount", "LargeAccount", false, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

			public static PropertyMetadata PreviousLargeAccountValuePropertyMetadata {get; } = 
					new PropertyMetadata("PreviousLargeAccountValue", "", false, String.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);

			public static readonly CollectionMetadata PreparationCollectionMetadata =
				new CollectionMetadata(
					CollectionIndex.Preparation,
					"Preparation",
					false,
					false,
					true,
					true,
					true,
					true,
					false,
					null,
					"All",
					false,
					typeof(QueueSMSPreparation.Kind),
					false,
					false,
					false,
					false,
					false,
					false,
					false,
					false,
					false,
					false);

			public static readonly CollectionMetadata ArgumentsCollectionMetadata =
				new CollectionMetadata(
					CollectionIndex.Arguments,
					null,
					false,
					false,
					false,
					false,
					false,
					false,
					false,
					null,
					"All",
					false,
					typeof(Argument.Kind),
					false,
					false,
					false,
					false,
					false,
					false,
					false,
					false,
					false,
					false);

			public static readonly ReferedByNamePropertyDescriptor<AbstractQueueSMSContentNode, Nodes.ApplicationPhone> LargeAccountPropertyDescriptor =
				new ReferedByNamePropertyDescriptor<AbstractQueueSMSContentNode, Nodes.ApplicationPhone>(
					new PropertyDescriptorInfo(PropertyType.ApplicationPhone, "LargeAccount", "Large Account", "ServiceStudio.Framework/Images/Entry.ico", null, false, false, false, true, true, false, false, obj => null, null),
					o => LargeAccountPropertyMetadata,
					obj => obj.LargeAccount,
					(obj, val) => obj.LargeAccount = val,
					obj => obj.PreviousLargeAccountValue,
					(obj, val) => obj.PreviousLargeAccountValue = val);

			public static readonly PreviousValuePropertyDescriptor<AbstractQueueSMSContentNode> PreviousLargeAccountValuePropertyDescriptor =
				new PreviousValuePropertyDescriptor<AbstractQueueSMSContentNode>(
					new PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousLargeAccountValue", "PreviousLargeAccountValue", null, null, true, false, false, false, false, false, false, obj => null, null),
					o => PreviousLargeAccountValuePropertyMetadata,
					obj => obj.PreviousLargeAccountValue,
					LargeAccountPropertyDescriptor);

		#region Constructors

			protected AbstractQueueSMSContentNode(AbstractEntity parent, string name) : this((IParent<AbstractNode>)parent, name) {
			}

			protected AbstractQueueSMSContentNode(AbstractFlow parent, string name) : this((IParent<AbstractNode>)parent, name) {
			}

			protected AbstractQueueSMSContentNode(NRNodes.AbstractWebInteractiveContentNode parent, string name) : this((IParent<AbstractNode>)parent, name) {
			}

			/// <summary>
			/// Every typed-parent constructor funnels into this one through the
			/// IParent&lt;AbstractNode&gt; cast.
			/// </summary>
			protected AbstractQueueSMSContentNode(IParent<AbstractNode> parent, string name) : base(parent, name) {
				_arguments = Collections.EmptyCollection<Argument>();
				EnterWriteLock();
				try {
				} finally {
					ExitWriteLock();
				}
			}

			protected AbstractQueueSMSContentNode(BridaNia.ObjectKeys.ObjectKey key) : base(key) {
				_arguments = Collections.EmptyCollection<Argument>();
			}

			protected internal AbstractQueueSMSContentNode(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent, BridaNia.ObjectKeys.ObjectKey key, string name)
				: base(parent, key, name) {
				_arguments = Collections.EmptyCollection<Argument>();
				EnterWriteLock();
				try {
				} finally {
					ExitWriteLock();
				}
			}

			protected AbstractQueueSMSContentNode(IUndoDeserializer reader) : base(reader) {
				
				_arguments = Collections.EmptyCollection<Argument>();
				// Fields are read in a fixed order, and each read must match the position of that
				// field in the undo stream.
				reader.Read(out _largeAccount);
				reader.Read(out _previousLargeAccountValue);
				reader.Read(out _preparation);
				reader.Read(out _arguments);
				// A null read collection falls back to the empty placeholder, so other members can
				// use Arguments without a null check.
				if (_arguments == null) _arguments = Collections.EmptyCollection<Argument>();
				
				
			}

			
			#endregion

			public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer) {
				base.Serialize(writer);
				
				
				// Fields
				if (writer.ShouldSerialize(LargeAccountPropertyMetadata)) {
					writer.Write(_largeAccount);
				}
				if (writer.ShouldSerialize(PreviousLargeAccountValuePropertyMetadata)) {
					writer.Write(_previousLargeAccountValue);
				}
				if (writer.ShouldSerialize(PreparationCollectionMetadata)) {
					writer.Write(this.Preparation);
				}
				if (writer.ShouldSerialize(ArgumentsCollectionMetadata)) {
					writer.Write(Arguments);
				}
				
				
			}

			public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
				base.LoadPropertyAttributes(loader);
				
				_largeAccount = loader.LoadReference<Nodes.ApplicationPhone>(this, LargeAccountPropertyMetadata);
				_previousLargeAccountValue = loader.GetPreviousValue(PreviousLargeAccountValuePropertyMetadata);
			}

			public override void SavePropertyAttributes(IXmlSerializer saver) {
				base.SavePropertyAttributes(saver);
				
				if (saver.ShouldSave(this, LargeAccountPropertyMetadata)) {
					saver.SaveReference(this, LargeAccountPropertyMetadata, PreviousLargeAccountValuePropertyMetadata, _largeAccount == null ? null : (_largeAccount));
				}
				// The previous name is written only when it exists and no LargeAccount resolved,
				// so an unresolved reference survives saving by name.
				if (saver.ShouldSave(this, PreviousLargeAccountValuePropertyMetadata) && _previousLargeAccountValue != null && _largeAccount == null) {
					saver.AddAttribute(PreviousLargeAccountValuePropertyMetadata, _previousLargeAccountValue);
				}
			}
			
			protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader) {
				base.InnerLoadChildren(loader);
				if (loader.ShouldLoad(PreparationCollectionMetadata)) {
					loader.LoadChildren(this, CollectionIndex.Preparation);
				}
				if (loader.ShouldLoad(ArgumentsCollectionMetadata)) {
					loader.LoadChildren(this, CollectionIndex.Arguments);
				}
			}
			
			public override void SaveChildren(IXmlSerializer saver) {
				base.SaveChildren(saver);
				if (saver.ShouldSave(this, PreparationCollectionMetadata)) {
					saver.SaveChild(this, PreparationCollectionMetadata, Preparation);
				}
				if (saver.ShouldSave(this, ArgumentsCollectionMetadata)) {
					// Arguments are saved in key order, so the output does not depend on the order
					// they were added.
					saver.SaveChildren(this, ArgumentsCollectionMetadata, Arguments.OrderBy(o => o.Key), Arguments.Count);
				}
			}
						
			public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject) {
			    base.ReplaceReferences(previousObject, newObject);
			    if (_largeAccount != null && previousObject == _largeAccount) {
			        // A replacement that is not an ApplicationPhone clears LargeAccount through
			        // the as-cast.
			        var referencedObject = newObject as Nodes.ApplicationPhone;
			        SetLargeAccount(referencedObject, SetReason.ReferenceReplaced);
			    }
			}
			public override void CleanupReferences(AbstractObject previousObject) {
				base.CleanupReferences(previousObject);
				// The field is cleared directly, bypassing the setter and undo, so this may only
				// run while change tracking is off.
				DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);
			    if (_largeAccount != null && previousObject == _largeAccount) {
			        _largeAccount = null;
			    }
			}

			public override IEnumerable<AbstractObject> ReferedObjects {
				get {
			        foreach(var refObject in base.ReferedObjects) yield return refObject;
			        // A null LargeAccount contributes no referred object.
			        if (_largeAccount != null) {
			            yield return _largeAccount;
			        }
					
				}
			}

			object IArgumentParametersConsumer<IInputParameter>.OnBeforeSynchronizeArguments() {
				// No state needs to be kept across argument synchronization, so null is passed
				// back unchanged.
				return null;
			}
	
			void IArgumentParametersConsumer<IInputParameter>.OnAfterSynchronizeArguments(object stateBeforeSynchronization) {
			}
	
			IEnumerable<IArgument<IInputParameter>> IArgumentParametersConsumer<IInputParameter>.Arguments {
				get { return Arguments.Cast<IArgument<IInputParameter>>(); }
			}
	
			IArgumentParametersProvider<IInputParameter> IArgumentParametersConsumer<IInputParameter>.ParametersProvider {
				// The node itself supplies the input parameters its arguments are matched against.
				get { return this; }
			}
	
			/// <summary>
			/// The provider is the node itself rather than a property value, so there is no
			/// descriptor and no previous provider value.
			/// </summary>
			PropertyDescriptor IArgumentParametersConsumer<IInputParameter>.ParametersProviderPropertyDescriptor { get { return null; } }
	
			PreviousValue IArgumentParametersConsumer<IInputParameter>.PreviousParametersProviderValue { get { return null; } }
	
			IArgument<IInputParameter> IArgumentParametersConsumer<IInputParameter>.CreateNewArgument() {
			    // New arguments are created with this node as their parent.
			    return new Argument(this);
			}
			
			
			IInputParametersProvider IInputParametersConsumer.ParametersProvider {
				get { return this; }
			}

			
			bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj) {
				return Rebind(renamedObj);
			}

			/// <summary>
			/// Returns true when there is no pending previous value or the rename concerns another
			/// name. Returns false only when the renamed object has the remembered name but cannot
			/// be bound.
			/// </summary>
			protected virtual bool Rebind(IReferedByName renamedObj) {
				var rebinded = true;

				string nameBeingUsed = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
				var currentName = renamedObj.AsAbstractObject.Name;

				if (PreviousLargeAccountValue != null) {
					// Name comparisons ignore case. The object is rebound only if the name this
					// node used also matches and the property accepts the object.
					if (currentName.EqualsIgnoreCase(PreviousLargeAccountValue.PreviousName)) {
						var renamedReference = renamedObj as Nodes.ApplicationPhone;
						if (renamedReference == null) {
						    rebinded = false;
						}
						else if (nameBeingUsed.EqualsIgnoreCase(PreviousLargeAccountValue.PreviousNameUsedInReference) &&
							LargeAccountPropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(LargeAccountPropertyDescriptor, renamedObj)) {
							LargeAccount = renamedReference;
							// Once bound, the pending name is cleared so it no longer appears in
							// UnboundReferencesNames.
							PreviousLargeAccountValue = null;
							
						}
						else {
						    rebinded = false;
						}
					}
				}
				return rebinded;
			}

			IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames { get { return UnboundReferencesNames; } }

			/// <summary>
			/// Yields at most one name: the remembered name of an unresolved LargeAccount.
			/// </summary>
			protected virtual IEnumerable<string> UnboundReferencesNames {
				get {
					if (PreviousLargeAccountValue != null) {
						yield return PreviousLargeAccountValue.PreviousName;
					}
				}
			}
	
	protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
				base.CallEventsForMergedProperties(wasSet);
				
				// Only properties the merge actually set raise update events.
				if (wasSet(LargeAccountPropertyMetadata)) {
					OnPropertyUpdate(LargeAccountPropertyMetadata);
				}
				if (wasSet(PreviousLargeAccountValuePropertyMetadata)) {
					OnPropertyUpdate(PreviousLargeAccountValuePropertyMetadata);	
				}
			}

			internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
				base.MergeRegularProperties(skippedProperties);
				
				var foreignObject = (AbstractQueueSMSContentNode)Match.ForeignObject;

				#region PreviousLargeAccountValue
				if (Match.SkipProperty(PreviousLargeAccountValuePropertyMetadata)) {
				    skippedProperties.Add(PreviousLargeAccountValuePropertyMetadata);
				} else {
					// The previous value is merged before LargeAccount because the LargeAccount
					// merge below may replace it with a PreviousValue built from the foreign
					// reference.
					SetPreviousLargeAccountValue(foreignObject.PreviousLargeAccountValue, SetReason.Merge);
				    
				}
				#endregion
				#region LargeAccount
				if (Match.SkipProperty(LargeAccountPropertyMetadata)) {
					skippedProperties.Add(LargeAccountPropertyMetadata);
				}
				else {
					var sourceDomain = foreignObject.LargeAccount;
					// The foreign reference is mapped to its local counterpart. A zombie
					// counterpart counts as missing.
					var localDomain = sourceDomain == null ? null : (Nodes.ApplicationPhone)MatchTree.ForeignToLocal(sourceDomain);
					if (localDomain != null && localDomain.IsZombie)
					{
						localDomain = null;
					}
					// If a foreign reference has no usable local match, the link is kept by name
					// so it can be rebound later.
					if (localDomain == null && sourceDomain != null) {
						PreviousLargeAccountValue = new PreviousValue(this, sourceDomain);
					}
					SetLargeAccount(localDomain, SetReason.Merge);
				}
				#endregion
				


				
			}
			
			protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
				base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                // After an import or merge, a previous value is dropped once LargeAccount is
                // valid. Otherwise LargeAccount is resolved again from the stored name. If that
                // still fails, the name is registered with the eSpace so a later rename can rebind
                // it.
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) {
    				if (PreviousLargeAccountValue != null && !IsZombie) {
    				    // If LargeAccount exists validate that PreviousLargeAccountValue is still necessary
    				    if (LargeAccount != null) {
    				        if (LargeAccountPropertyDescriptor.IsValid(this, LargeAccount)) {
    				            PreviousLargeAccountValue = null;
    				        } else {
    				            LargeAccount = LargeAccountPropertyDescriptor.GetValueByPreviousValue(this, PreviousLargeAccountValue);
    				            if (LargeAccount == null) {
    				                OwnerESpace.RegisterNamedReference(this, PreviousLargeAccountValue);
    				            } else {
    				                PreviousLargeAccountValue = null;
    				            }
    				        }
    				    } 
    				    // If LargeAccount is null perform the PreviousLargeAccountValue rebind
    				    else {
    				        LargeAccount = LargeAccountPropertyDescriptor.GetValueByPreviousValue(this, PreviousLargeAccountValue);
    				        if (LargeAccount == null) {
    				            OwnerESpace.RegisterNamedReference(this, PreviousLargeAccountValue);
    				        } else {
    				            PreviousLargeAccountValue = null;
    				        }
    				    }
    				}
				}

				if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) {
					// This runs after the rebind attempt above, so coercion sees the resolved
					// reference.
					LargeAccountPropertyDescriptor.CoerceValueAndKeepPrevious(this);
				}
			}

			private static List<IPropertyDescriptor> specificProperties;

			protected override List<IPropertyDescriptor> SpecificPropertyCollection {
				get {
					// The descriptor list is built on first access and then shared by every
					// instance.
					if (AbstractQueueSMSContentNode.specificProperties == null) {
						AbstractQueueSMSContentNode.specificProperties = new List<IPropertyDescriptor>() {
							LargeAccountPropertyDescriptor,
							new ChildrenWrapperPropertyDescriptor(CollectionIndex.Preparation, "Preparation"),
							new ChildrenWrapperPropertyDescriptor(CollectionIndex.Arguments, "Arguments"),
						};
					}
					return AbstractQueueSMSContentNode.specificProperties;
				}
			}

		}
	}
}
