/*
 * Manages the child collections of the WaitForMessage screen flow node: merging their order,
 * listing and accepting child kinds, looking them up, rebuilding them during load, and adding,
 * removing and updating children through each IParent interface. Each add or remove changes the
 * collection inside OwnerESpace.DoModelChangeAffectingScopeCaches and raises
 * OnAfterChildAdded/OnAfterChildRemoved and OnCollectionUpdate outside that call. SMSPatterns is
 * loaded on demand, tracked by the _smsPatternsIsLoaded flag, which TryGetChildCollection and the
 * SMSPattern AddChild both touch. Preparation is a single slot rather than a list, so it is
 * wrapped as a one-item sequence wherever a collection is expected.
 */
using System;
using System.Linq;

using C5;

using BridaNia.Communication.Identity;
using static BridaNia.Communication.Identity.Extensions;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.ObjectKeys;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.RuntimeCommon;
namespace ServiceStudio.Model {
    using System.Collections.Generic;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Import;

#region Nodes
public static partial class Nodes {
	/// <summary>
	/// <para>A screen flow node that receives an SMS</para>
	/// </summary>
	public sealed partial class WaitForMessage : AbstractNode, ISMSDestinationWithUrl, IParent<Flows.NonQueueSMSPreparation>, IParent<Flows.SMSScreenAction>, IParent<Model.Permission>, IParent<SMSPattern>, IParent<Variables.LocalVariable>, IParent<Variables.SerializableInputParameter> {

		/// <summary>
		/// Reorders this node's ordered collections to follow the matched foreign node's order
		/// during a merge, after the base class has done its own collections. Only InputParameters,
		/// LocalVariables, SMSPatterns and Metadata are handled here; these are the ones built with
		/// CreateSSSequence, while ScreenActions and Permissions are plain collections and
		/// Preparation holds one item. ChildMoved is raised only for a collection whose
		/// MergeOrderWith returned true.
		/// </summary>
		internal override void MergeSequencesOrder() {
			base.MergeSequencesOrder();
			// The cast throws InvalidCastException if the match pairs this node with an object of
			// another type.
			WaitForMessage foreignObject = (WaitForMessage)Match.ForeignObject;
			// A collection is left alone when the match says to skip that property or when the
			// collection has not been created.
			if (!Match.SkipProperty(CollectionIndex.InputParameters) && InputParameters!=null) {
				if (InputParameters.MergeOrderWith(foreignObject.InputParameters)) {
					OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildMoved);
				}
			}
			if (!Match.SkipProperty(CollectionIndex.LocalVariables) && LocalVariables!=null) {
				if (LocalVariables.MergeOrderWith(foreignObject.LocalVariables)) {
					OnCollectionUpdate(LocalVariablesCollectionMetadata, UpdateReason.ChildMoved);
				}
			}
			if (!Match.SkipProperty(CollectionIndex.SMSPatterns) && SMSPatterns!=null) {
				if (SMSPatterns.MergeOrderWith(foreignObject.SMSPatterns)) {
					OnCollectionUpdate(SMSPatternsCollectionMetadata, UpdateReason.ChildMoved);
				}
			}
			// The this. qualifier is needed because Metadata is also a type name in scope, as used
			// by the OnChildUpdate parameters below.
			if (!Match.SkipProperty(CollectionIndex.Metadata) && this.Metadata!=null) {
				if (this.Metadata.MergeOrderWith(foreignObject.Metadata)) {
					OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
				}
			}

		}

		/// <summary>
		/// <para>The collections that a WaitForMessage may contain.</para>
		/// </summary>
		public override sealed System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections {
			// Yields nine collections in a fixed order. TextResources and Links are listed but not
			// handled in this class's switches, so acceptance, lookup and load initialization for
			// them go to the base class.
			get {
				yield return TextResourcesCollectionMetadata;
				yield return InputParametersCollectionMetadata;
				yield return LocalVariablesCollectionMetadata;
				yield return PreparationCollectionMetadata;
				yield return ScreenActionsCollectionMetadata;
				yield return SMSPatternsCollectionMetadata;
				yield return PermissionsCollectionMetadata;
				yield return MetadataCollectionMetadata;
				yield return LinksCollectionMetadata;
			}
		}

		/// <summary>
		/// Each case compares childKind by reference to a single Instance, so a kind only matches
		/// exactly, not through a subclass, and it must still pass IsAllowedIn for this node.
		/// Metadata is the exception: any AbstractMetadataKind is accepted. Unlisted indexes are
		/// decided by the base class.
		/// </summary>
		public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
			switch(collectionIndex) {
				case CollectionIndex.InputParameters:
					return childKind == Variables.AbstractSerializableInputParameterKind<Variables.SerializableInputParameter.Kind>.Instance && childKind.IsAllowedIn(this);
				case CollectionIndex.LocalVariables:
					return childKind == Variables.AbstractScopedVariableWithDefaultValueKind<Variables.LocalVariable.Kind>.Instance && childKind.IsAllowedIn(this);
				case CollectionIndex.Preparation:
					return childKind == Flows.AbstractSMSPreparationFlowKind<Flows.NonQueueSMSPreparation.Kind>.Instance && childKind.IsAllowedIn(this);
				case CollectionIndex.ScreenActions:
					return childKind == Flows.AbstractScreenActionFlowKind<Flows.SMSScreenAction.Kind>.Instance && childKind.IsAllowedIn(this);
				case CollectionIndex.SMSPatterns:
					return childKind == AbstractObjectKind<SMSPattern.Kind>.Instance && childKind.IsAllowedIn(this);
				case CollectionIndex.Permissions:
					return childKind == AbstractObjectKind<Model.Permission.Kind>.Instance && childKind.IsAllowedIn(this);
				case CollectionIndex.Metadata:
					return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
			}
			return base.AcceptsKindInCollection(collectionIndex, childKind);
		}

		/// <summary>
		/// Returns the backing field directly, without creating it. Preparation is wrapped into a
		/// sequence, which is empty or holds one flow.
		/// </summary>
		protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
			switch(collectionIndex) {
				case CollectionIndex.InputParameters:
					return _inputParameters;
				case CollectionIndex.LocalVariables:
					return _localVariables;
				case CollectionIndex.Preparation:
					return Collections.ToSSSequence<Flows.NonQueueSMSPreparation>(_preparation);
				case CollectionIndex.ScreenActions:
					return _screenActions;
				case CollectionIndex.SMSPatterns:
					// When skipUnloadedObjects is true the SMSPatterns field is returned as it
					// stands, possibly not yet loaded.
					if(!skipUnloadedObjects) {
						// The field is passed through a lambda so
						// EnsureCacheableCollectionIsLoaded reads it after loading, and the flag
						// is passed by ref so that method can record that loading happened.
						EnsureCacheableCollectionIsLoaded(() => { return _smsPatterns; }, CollectionIndex.SMSPatterns, ref _smsPatternsIsLoaded);
					}
					return _smsPatterns;
				case CollectionIndex.Permissions:
					return _permissions;
				case CollectionIndex.Metadata:
					return _metadata;
				default:
					return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
			}
		}

		/// <summary>
		/// Replaces a collection with a new one sized for the number of children about to be
		/// loaded. If the old collection already holds objects, they must all come from the system
		/// structure. Those objects are copied in first and the capacity is raised by their count.
		/// For example, with capacity 3 and two system input parameters, the new sequence has
		/// capacity 5 and starts with those two. Preparation is not handled here and goes to the
		/// base class.
		/// </summary>
		internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
			switch(collectionIndex) {
				case CollectionIndex.InputParameters:
					// Without this feature the old collection must be read-only. With it, the
					// collection may also be writable when the index is one that may contain
					// system objects.
					if(!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
						global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_inputParameters.IsReadOnly);
					} else {
						global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_inputParameters.IsReadOnly || collectionIndex.MayContainSystemObjects());
					}
					if(_inputParameters.IsEmpty()) {
						_inputParameters = Collections.CreateSSSequence<Variables.SerializableInputParameter>(this,InputParametersCollectionMetadata, capacity);
					}
					else {
						// Only system-structure objects are expected to exist before load, so any
						// other content fails this debug check.
						global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_inputParameters.All(x => x.FromSystemStructure));
						var previousInputParameters = _inputParameters;
						_inputParameters = Collections.CreateSSSequence<Variables.SerializableInputParameter>(this,InputParametersCollectionMetadata, capacity + previousInputParameters.Count);
						// The previous objects go in first, so children added later during load
						// follow them.
						_inputParameters.AddAll(previousInputParameters);
					}
					break;
				case CollectionIndex.LocalVariables:
					if(!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
						global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_localVariables.IsReadOnly);
					} else {
						global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_localVariables.IsReadOnly || collectionIndex.MayContainSystemObjects());
					}
					if(_localVariables.IsEmpty()) {
						_localVariables = Collections.CreateSSSequence<Variables.LocalVariable>(this,LocalVariablesCollectionMetadata, capacity);
					}
					else {
						global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_localVariables.All(x => x.FromSystemStructure));
						var previousLocalVariables = _localVariables;
						_localVariables = Collections.CreateSSSequence<Variables.LocalVariable>(this,LocalVariablesCollectionMetadata, capacity + previousLocalVariables.Count);
						_localVariables.AddAll(previousLocalVariables);
					}
					break;
				case CollectionIndex.ScreenActions:
					if(!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
						global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_screenActions.IsReadOnly);
					} else {
						global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_screenActions.IsReadOnly || collectionIndex.MayContainSystemObjects());
					}
					if(_screenActions.IsEmpty()) {
						// ScreenActions is created as an unordered collection, not a sequence,
						// which is why MergeSequencesOrder skips it and its RemoveChild removes by
						// value.
						_screenActions = Collections.CreateSSCollection<Flows.SMSScreenAction>(this,ScreenActionsCollectionMetadata, capacity);
					}
					else {
						global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_screenActions.All(x => x.FromSystemStructure));
						var previousScreenActions = _screenActions;
						_screenActions = Collections.CreateSSCollection<Flows.SMSScreenAction>(this,ScreenActionsCollectionMetadata, capacity + previousScreenActions.Count);
						_screenActions.AddAll(previousScreenActions);
					}
					break;
				case CollectionIndex.SMSPatterns:
					if(!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
						global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_smsPatterns.IsReadOnly);
					} else {
						global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_smsPatterns.IsReadOnly || collectionIndex.MayContainSystemObjects());
					}
					if(_smsPatterns.IsEmpty()) {
						_smsPatterns = Collections.CreateSSSequence<SMSPattern>(this,SMSPatternsCollectionMetadata, capacity);
					}
					else {
						global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_smsPatterns.All(x => x.FromSystemStructure));
						var previousSMSPatterns = _smsPatterns;
						_smsPatterns = Collections.CreateSSSequence<SMSPattern>(this,SMSPatternsCollectionMetadata, capacity + previousSMSPatterns.Count);
						_smsPatterns.AddAll(previousSMSPatterns);
					}
					break;
				case CollectionIndex.Permissions:
					if(!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
						global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_permissions.IsReadOnly);
					} else {
						global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_permissions.IsReadOnly || collectionIndex.MayContainSystemObjects());
					}
					if(_permissions.IsEmpty()) {
						_permissions = Collections.CreateSSCollection<Model.Permission>(this,PermissionsCollectionMetadata, capacity);
					}
					else {
						global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_permissions.All(x => x.FromSystemStructure));
						var previousPermissions = _permissions;
						_permissions = Collections.CreateSSCollection<Model.Permission>(this,PermissionsCollectionMetadata, capacity + previousPermissions.Count);
						_permissions.AddAll(previousPermissions);
					}
					break;
				case CollectionIndex.Metadata:
					if(!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
						global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
					} else {
						global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
					}
					if(_metadata.IsEmpty()) {
						_metadata = Collections.CreateSSSequence<AbstractMetadata>(this,MetadataCollectionMetadata, capacity);
					}
					else {
						global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
						var previousMetadata = _metadata;
						_metadata = Collections.CreateSSSequence<AbstractMetadata>(this,MetadataCollectionMetadata, capacity + previousMetadata.Count);
						_metadata.AddAll(previousMetadata);
					}
					break;
				default:
					base.InitializeCollectionDuringLoad(collectionIndex, capacity);
					break;
			}
		}

		/// <summary>
		/// Preparation counts as empty when null. SMSPatterns is checked through
		/// CacheableCollectionHasChildren instead of its property, so the check does not go through
		/// the load-on-demand path in TryGetChildCollection. The other collections are read through
		/// their properties.
		/// </summary>
		public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
			switch(collectionIndex) {
				case CollectionIndex.InputParameters:
					return InputParameters.IsEmpty();
				case CollectionIndex.LocalVariables:
					return LocalVariables.IsEmpty();
				case CollectionIndex.Preparation:
					return Preparation == null;
				case CollectionIndex.ScreenActions:
					return ScreenActions.IsEmpty();
				case CollectionIndex.SMSPatterns:
					return !CacheableCollectionHasChildren(() => { return _smsPatterns; }, CollectionIndex.SMSPatterns);
				case CollectionIndex.Permissions:
					return Permissions.IsEmpty();
				case CollectionIndex.Metadata:
					return this.Metadata.IsEmpty();
				default:
					return base.ChildCollectionIsEmpty(collectionIndex);
			}
		}

		/// <summary>
		/// Collections.Initialize creates the collection if needed before the add, and
		/// AndCheckResult checks the Add result. Both happen inside the scope-cache change, with
		/// isLazyLoading passed through. Notifications are raised afterwards, with
		/// OnAfterChildAdded before the collection update.
		/// </summary>
		void IParent<Variables.SerializableInputParameter>.AddChild(Variables.SerializableInputParameter child, bool isLazyLoading) {
			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate {
				InputParameters = Collections.Initialize<Variables.SerializableInputParameter>(InputParameters,this, InputParametersCollectionMetadata);
				InputParameters.Add(child).AndCheckResult();
			});
			OnAfterChildAdded(child);
			OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildCreated);		}

		/// <summary>
		/// The index is taken before removal so OnAfterChildRemoved receives the position the child
		/// held. Removal always passes false for isLazyLoading.
		/// </summary>
		void IParent<Variables.SerializableInputParameter>.RemoveChild(Variables.SerializableInputParameter child) {
			int indexInParent=InputParameters.IndexOf(child).AndCheckResult();
			OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate {
				InputParameters.RemoveAt(indexInParent);
			});
			// The collection update with ChildDeleted is raised before OnAfterChildRemoved, the
			// reverse of the order used when adding.
			OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildDeleted);			OnAfterChildRemoved(child,indexInParent);		}

		/// <summary>
		/// The original change metadata and its owner are forwarded, so the collection update
		/// reports where the change started rather than only that a child changed.
		/// </summary>
		void IParent<Variables.SerializableInputParameter>.OnChildUpdate(Variables.SerializableInputParameter child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
			OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}

		/// <summary>
		/// The child argument is ignored; every input parameter maps to the same collection
		/// metadata.
		/// </summary>
		CollectionMetadata IParent<Variables.SerializableInputParameter>.GetChildCollectionMetadata(Variables.SerializableInputParameter child) {
			return InputParametersCollectionMetadata;
		}

		ISSCollection<Variables.SerializableInputParameter> IParent<Variables.SerializableInputParameter>.GetChildCollection(Variables.SerializableInputParameter child) {
			return InputParameters;
		}

		/// <summary>
		/// Same add pattern as input parameters: create the collection if needed, then add and
		/// check the result inside the scope-cache change.
		/// </summary>
		void IParent<Variables.LocalVariable>.AddChild(Variables.LocalVariable child, bool isLazyLoading) {
			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate {
				LocalVariables = Collections.Initialize<Variables.LocalVariable>(LocalVariables,this, LocalVariablesCollectionMetadata);
				LocalVariables.Add(child).AndCheckResult();
			});
			OnAfterChildAdded(child);
			OnCollectionUpdate(LocalVariablesCollectionMetadata, UpdateReason.ChildCreated);		}

		/// <summary>
		/// LocalVariables is a sequence, so its real index is looked up and passed on after
		/// removal.
		/// </summary>
		void IParent<Variables.LocalVariable>.RemoveChild(Variables.LocalVariable child) {
			int indexInParent=LocalVariables.IndexOf(child).AndCheckResult();
			OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate {
				LocalVariables.RemoveAt(indexInParent);
			});
			OnCollectionUpdate(LocalVariablesCollectionMetadata, UpdateReason.ChildDeleted);			OnAfterChildRemoved(child,indexInParent);		}

		void IParent<Variables.LocalVariable>.OnChildUpdate(Variables.LocalVariable child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
			OnCollectionUpdate(LocalVariablesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}

		CollectionMetadata IParent<Variables.LocalVariable>.GetChildCollectionMetadata(Variables.LocalVariable child) {
			return LocalVariablesCollectionMetadata;
		}

		ISSCollection<Variables.LocalVariable> IParent<Variables.LocalVariable>.GetChildCollection(Variables.LocalVariable child) {
			return LocalVariables;
		}

		/// <summary>
		/// Preparation holds at most one flow. MustNotBeSet checks that the slot is empty before
		/// assigning, so adding a second preparation fails that check instead of replacing the
		/// first.
		/// </summary>
		void IParent<Flows.NonQueueSMSPreparation>.AddChild(Flows.NonQueueSMSPreparation child, bool isLazyLoading) {
			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate {
				Preparation.MustNotBeSet();
				Preparation = child;
			});
			OnAfterChildAdded(child);
			OnCollectionUpdate(PreparationCollectionMetadata, UpdateReason.ChildCreated);		}

		/// <summary>
		/// The index is -1 because a single slot has no position.
		/// </summary>
		void IParent<Flows.NonQueueSMSPreparation>.RemoveChild(Flows.NonQueueSMSPreparation child) {
			int indexInParent=-1;
			OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate {
				// MustBeSet checks that a preparation exists before the slot is cleared.
				Preparation.MustBeSet();
				Preparation = null;
			});
			OnCollectionUpdate(PreparationCollectionMetadata, UpdateReason.ChildDeleted);			OnAfterChildRemoved(child,indexInParent);		}

		void IParent<Flows.NonQueueSMSPreparation>.OnChildUpdate(Flows.NonQueueSMSPreparation child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
			OnCollectionUpdate(PreparationCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}

		CollectionMetadata IParent<Flows.NonQueueSMSPreparation>.GetChildCollectionMetadata(Flows.NonQueueSMSPreparation child) {
			return PreparationCollectionMetadata;
		}

		ISSCollection<Flows.NonQueueSMSPreparation> IParent<Flows.NonQueueSMSPreparation>.GetChildCollection(Flows.NonQueueSMSPreparation child) {
			// The single preparation is wrapped as a sequence for callers that expect a
			// collection.
			return Preparation.ToSSSequence();
		}

		void IParent<Flows.SMSScreenAction>.AddChild(Flows.SMSScreenAction child, bool isLazyLoading) {
			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate {
				ScreenActions = Collections.Initialize<Flows.SMSScreenAction>(ScreenActions,this, ScreenActionsCollectionMetadata);
				ScreenActions.Add(child).AndCheckResult();
			});
			OnAfterChildAdded(child);
			OnCollectionUpdate(ScreenActionsCollectionMetadata, UpdateReason.ChildCreated);		}

		/// <summary>
		/// ScreenActions is an unordered collection, so the child is removed by value and the index
		/// passed on is -1.
		/// </summary>
		void IParent<Flows.SMSScreenAction>.RemoveChild(Flows.SMSScreenAction child) {
			int indexInParent=-1;
			OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate {
				ScreenActions.Remove(child).AndCheckResult();
			});
			OnCollectionUpdate(ScreenActionsCollectionMetadata, UpdateReason.ChildDeleted);			OnAfterChildRemoved(child,indexInParent);		}

		void IParent<Flows.SMSScreenAction>.OnChildUpdate(Flows.SMSScreenAction child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
			OnCollectionUpdate(ScreenActionsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}

		CollectionMetadata IParent<Flows.SMSScreenAction>.GetChildCollectionMetadata(Flows.SMSScreenAction child) {
			return ScreenActionsCollectionMetadata;
		}

		ISSCollection<Flows.SMSScreenAction> IParent<Flows.SMSScreenAction>.GetChildCollection(Flows.SMSScreenAction child) {
			return ScreenActions;
		}

		/// <summary>
		/// With SetModelFieldIsLoadedOnAdd on, adding a pattern also sets _smsPatternsIsLoaded, the
		/// same flag that TryGetChildCollection passes to EnsureCacheableCollectionIsLoaded. The
		/// flag is set before the child is added.
		/// </summary>
		void IParent<SMSPattern>.AddChild(SMSPattern child, bool isLazyLoading) {
			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate {
				SMSPatterns = Collections.Initialize<SMSPattern>(SMSPatterns,this, SMSPatternsCollectionMetadata);
				if(FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd) {
					_smsPatternsIsLoaded = true;
				}
				SMSPatterns.Add(child).AndCheckResult();
			});
			OnAfterChildAdded(child);
			OnCollectionUpdate(SMSPatternsCollectionMetadata, UpdateReason.ChildCreated);		}

		void IParent<SMSPattern>.RemoveChild(SMSPattern child) {
			// SMSPatterns is a sequence, so the real index is found before removal and reported
			// afterwards.
			int indexInParent=SMSPatterns.IndexOf(child).AndCheckResult();
			OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate {
				SMSPatterns.RemoveAt(indexInParent);
			});
			OnCollectionUpdate(SMSPatternsCollectionMetadata, UpdateReason.ChildDeleted);			OnAfterChildRemoved(child,indexInParent);		}

		/// <summary>
		/// Forwards the origin of the change with the ChildUpdated reason, then runs the per-child
		/// hook, matching the other child types.
		/// </summary>
		void IParent<SMSPattern>.OnChildUpdate(SMSPattern child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
			OnCollectionUpdate(SMSPatternsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}

		CollectionMetadata IParent<SMSPattern>.GetChildCollectionMetadata(SMSPattern child) {
			return SMSPatternsCollectionMetadata;
		}

		/// <summary>
		/// Returns the property as it stands, so it is null if the collection was never created.
		/// </summary>
		ISSCollection<SMSPattern> IParent<SMSPattern>.GetChildCollection(SMSPattern child) {
			return SMSPatterns;
		}

		/// <summary>
		/// Permissions is created on first add, like the other collections, and the Add result is
		/// checked inside the scope-cache change.
		/// </summary>
		void IParent<Model.Permission>.AddChild(Model.Permission child, bool isLazyLoading) {
			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate {
				Permissions = Collections.Initialize<Model.Permission>(Permissions,this, PermissionsCollectionMetadata);
				Permissions.Add(child).AndCheckResult();
			});
			OnAfterChildAdded(child);
			OnCollectionUpdate(PermissionsCollectionMetadata, UpdateReason.ChildCreated);		}

		/// <summary>
		/// Permissions is an unordered collection, so removal is by value and the reported index is
		/// -1.
		/// </summary>
		void IParent<Model.Permission>.RemoveChild(Model.Permission child) {
			int indexInParent=-1;
			OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate {
				Permissions.Remove(child).AndCheckResult();
			});
			OnCollectionUpdate(PermissionsCollectionMetadata, UpdateReason.ChildDeleted);			OnAfterChildRemoved(child,indexInParent);		}

	}
}
#endregion
}
