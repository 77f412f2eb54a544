using CollectionIndex = BridaNia.Model.Implementation.CollectionIndex;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Signatures;
using static ServiceStudio.Model.Variables;
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Merge;

namespace ServiceStudio.Model {

public static partial class Flows {

public abstract partial class AbstractSystemAction : AbstractStandaloneActionFlow, IActionFlow, IInputParametersProvider, IParent<GenericInputParameter>, IParent<GenericOutputParameter>, IParent<SystemActionStructure>, IAction {
	private string _description;
	private ISSSequence<GenericInputParameter> _inputParameters = Collections.EmptySequence<GenericInputParameter>();
	private ISSSequence<GenericOutputParameter> _outputParameters = Collections.EmptySequence<GenericOutputParameter>();
	private ISSCollection<SystemActionStructure> _structures = Collections.EmptyCollection<SystemActionStructure>();
	private bool _structuresIsLoaded;
	private IEnumerable<PropertyDescriptor> properties;
	/// <summary>
	/// The explicit IAction view exposes the generic parameter sequences as the abstract parameter
	/// types.
	/// </summary>
	IEnumerable<AbstractInputParameter> IAction.InputParameters => InputParameters.Cast<AbstractInputParameter>();
	IEnumerable<AbstractOutputParameter> IAction.OutputParameters => OutputParameters.Cast<AbstractOutputParameter>();

	/// <summary>
	/// Hooks that do nothing by default. CreateSignatureElements runs from OnAfterInit, once base
	/// initialization has finished.
	/// </summary>
	protected virtual void CreateSignatureElements() {}
	protected virtual void FixSignatureElementTypes() {}

	/// <summary>
	/// Record and List parameter types resolve to the first structure's singleton anonymous
	/// structure, or to its list type for List. Any other structure is ignored. With no structures,
	/// or for any other basic type, the default resolver for OwnerESpace is used.
	/// </summary>
	protected AbstractType ParameterTypeResolver(ConstantTypeSignature typeSignature) {
		if (!Structures.IsEmpty()) {
			switch (typeSignature.BasicType) {
			case TypeKind.Record:
				return Structures.First().SingletonAnonymousStructure;
			case TypeKind.List:
				return Structures.First().SingletonAnonymousStructure.ListType;
			}
		}
		return typeSignature.DefaultTypeResolver(OwnerESpace);
	}

	public bool IsFunction => false;
	public override void OnAfterInit() {
		base.OnAfterInit();
		CreateSignatureElements();
	}
	public void InvalidateTopLevelScopeEntriesCachesOfPossibleReferers() {
		// We wouldn't need to worry if this object was not referred anywhere: the invalidation would have not to be done
		// But the API functions are not shy, so we need to invalidate the references established by the file name
		if (IsFunction) { // Unlike Clients, Server and Services actions don't share namespaces, so the invalidation does not have to be that wide
			OwnerESpace.InvalidateTopLevelScopeEntriesCaches();
		}
	}

	/// <summary>
	/// IsFunction is fixed to false here, so system actions are always excluded from scope.
	/// </summary>
	public override bool ExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition) => !IsFunction; // Only Functions in IDE can be references
	public abstract AbstractSystemActionKind AbstractSystemActionKind { get; }

	public sealed override AbstractStandaloneActionFlowKind AbstractStandaloneActionFlowKind => AbstractSystemActionKind;

	#region Description

	/// <summary>
	/// The value is normalized before it is compared, so an input that normalizes to the current
	/// description records no undo step and raises no update.
	/// </summary>
	private void SetDescription(string value, SetReason reason) {
		value = value.FixEmptyStringAndNormalizeNewLines();
		if (_description == value) return;
		this.EnterWriteLock();
		try {
			// The undo entry is created before the field is assigned, while _description still
			// holds the old value.
			Undo.Operations.CreateChangeField<AbstractSystemAction, string>(this, _descriptionGetter, _descriptionSetter,
				DescriptionPropertyDescriptor.PropertyCSharpType);
			_description = value;
			OnPropertyUpdate(DescriptionPropertyMetadata);
		} finally { this.ExitWriteLock(); }
	}

	public string Description { get { return _description; } set { SetDescription(value, SetReason.PropertyChanged); } }

	#endregion

	#region Properties

	/// <summary>
	/// Built once and cached. The list holds the base properties followed by Description.
	/// </summary>
	public override IEnumerable<PropertyDescriptor> Properties => properties ??= (base.Properties.Concat([
			DescriptionPropertyDescriptor
		])
		).ToArray();

	/// <summary>
	/// Description is resolved here. Any other name goes to the base lookup.
	/// </summary>
	public override PropertyDescriptor? GetPropertyByName(string name) {
		if (name == DescriptionPropertyDescriptor.Name)
			return DescriptionPropertyDescriptor;
		return base.GetPropertyByName(name);
	}

	protected override void ValidateProperties(Action<Verify.VerifyMessage> addMessage) {
		base.ValidateProperties(addMessage);
		// The description is limited to 2000 characters.
		DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
	}

	#endregion

	#region Collections

	// InputParameters

	public ISSSequence<GenericInputParameter> InputParameters {
		get { return _inputParameters; }
		// An undo entry is recorded only when a different instance is assigned. Reassigning the
		// same sequence, as Collections.Initialize may do, records nothing.
		private set {
			if (!ReferenceEquals(_inputParameters, value)) {
				Undo.Operations.CreateChangeField<AbstractSystemAction, ISSSequence<GenericInputParameter>>(this,
					_inputParametersGetter, _inputParametersSetter);
				_inputParameters = value;
			}
		}
	}

	// OutputParameters

	public ISSSequence<GenericOutputParameter> OutputParameters {
		get { return _outputParameters; }
		private set {
			if (!ReferenceEquals(_outputParameters, value)) {
				Undo.Operations.CreateChangeField<AbstractSystemAction, ISSSequence<GenericOutputParameter>>(this,
					_outputParametersGetter, _outputParametersSetter);
				_outputParameters = value;
			}
		}
	}

	// Structures

	public ISSCollection<SystemActionStructure> Structures {
		get {
			// Reading Structures loads the lazily loaded collection first, so the getter can
			// trigger a load.
			EnsureCacheableCollectionIsLoaded(() => _structures, CollectionIndex.Structures, ref _structuresIsLoaded);
			return _structures;
		}
		private set {
			if (!ReferenceEquals(_structures, value)) {
				// The cacheable-collection undo variant also carries the collection index, which
				// the plain field variant does not.
				Undo.Operations.CreateChangeCacheableCollectionField<AbstractSystemAction, ISSCollection<SystemActionStructure>>(this,
					_structuresGetter, _structuresSetter, CollectionIndex.Structures);
				_structures = value;
			}
		}
	}


	/// <summary>
	/// Only the input and output sequences merge their order. Structures is an unordered collection
	/// and is not reordered. ChildMoved is raised only when MergeOrderWith reports a change.
	/// </summary>
	internal override void MergeSequencesOrder() {
		base.MergeSequencesOrder();
		var match = (AbstractSystemAction)Match.ForeignObject;
		if (!Match.SkipProperty(CollectionIndex.InputParameters) && InputParameters != null && //enables merge of systems that were created before Sequence Structure model objects
				InputParameters.MergeOrderWith(match.InputParameters)) {
			OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildMoved);
		}
		if (!Match.SkipProperty(CollectionIndex.OutputParameters) && OutputParameters != null && //enables merge of systems that were created before Sequence Structure model objects
				OutputParameters.MergeOrderWith(match.OutputParameters)) {
			OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildMoved);
		}
	}
	#endregion

	#region Model Services

	/// <summary>
	/// Each collection accepts exactly one child kind, and only if that kind is also allowed in
	/// this action.
	/// </summary>
	public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
		switch (collectionIndex) {
		case CollectionIndex.InputParameters: // InputParameters
			return childKind == AbstractGenericInputParameterKind<GenericInputParameter.Kind>.Instance && childKind.IsAllowedIn(this);
		case CollectionIndex.OutputParameters: // OutputParameters
			return childKind == AbstractGenericOutputParameterKind<GenericOutputParameter.Kind>.Instance && childKind.IsAllowedIn(this);
		case CollectionIndex.Structures:
			return childKind == AbstractStructureKind<SystemActionStructure.Kind>.Instance && childKind.IsAllowedIn(this);
		}
		return base.AcceptsKindInCollection(collectionIndex, childKind);
	}

	/// <summary>
	/// When skipUnloadedObjects is true, Structures is returned as is, without triggering a load.
	/// The parameter sequences have no lazy loading.
	/// </summary>
	protected override ISSCollection? TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
		switch (collectionIndex) {
		case CollectionIndex.InputParameters:
			return _inputParameters;
		case CollectionIndex.OutputParameters:
			return _outputParameters;
		case CollectionIndex.Structures:
			if (!skipUnloadedObjects)
				EnsureCacheableCollectionIsLoaded(() => _structures, CollectionIndex.Structures, ref _structuresIsLoaded);
			return _structures;
		}
		return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
	}

	/// <summary>
	/// Replaces the placeholder collection with one sized for the loaded children. Items added
	/// earlier from system structures are kept in front of the loaded ones. For example, 2 existing
	/// inputs and a capacity of 5 give a new sequence of capacity 7, with the 2 existing inputs
	/// first and the loaded ones appended after them.
	/// </summary>
	internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
		switch (collectionIndex) {
		case CollectionIndex.InputParameters:
			// Before loading, the collection must still be the read-only placeholder, unless the
			// feature flag allows collections that may hold system objects.
			if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
				global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_inputParameters.IsReadOnly);
			else
				global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_inputParameters.IsReadOnly || collectionIndex.MayContainSystemObjects());

			if (_inputParameters.IsEmpty()) {
				_inputParameters = Collections.CreateSSSequence<GenericInputParameter>(this,
					InputParametersCollectionMetadata, capacity);
			} else {
				// We are entering here as a result of consuming external base type resources that have Actions with parameters.
				// There can only be FromSystemStructure inputs which can only be added from places that consume right after init and before load is called.
				global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_inputParameters.All(x => x.FromSystemStructure));
				// We can't change collection capacity, so we have to move content around
				var oldInputParameters = _inputParameters;
				_inputParameters = Collections.CreateSSSequence<GenericInputParameter>(this,
					InputParametersCollectionMetadata, capacity + oldInputParameters.Count);
				_inputParameters.AddAll(oldInputParameters);
			}
			break;
		case CollectionIndex.OutputParameters:
			if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
				global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_outputParameters.IsReadOnly);
			else
				global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_outputParameters.IsReadOnly || collectionIndex.MayContainSystemObjects());

			if (_outputParameters.IsEmpty()) {
				_outputParameters = Collections.CreateSSSequence<GenericOutputParameter>(this,
					OutputParametersCollectionMetadata, capacity);
			} else {
				// We are entering here as a result of consuming external base type resources that have Actions with parameters.
				// There can only be FromSystemStructure outputs which can only be added from places that consume right after init and before load is called.
				global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_outputParameters.All(x => x.FromSystemStructure));
				// We can't change collection capacity, so we have to move content around
				var oldOutputParameters = _outputParameters;
				_outputParameters = Collections.CreateSSSequence<GenericOutputParameter>(this,
					OutputParametersCollectionMetadata, capacity + oldOutputParameters.Count);
				_outputParameters.AddAll(oldOutputParameters);
			}
			break;
		case CollectionIndex.Structures:
			if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
				global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_structures.IsReadOnly);
			else
				global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_structures.IsReadOnly || collectionIndex.MayContainSystemObjects());

			if (_structures.IsEmpty()) {
				_structures = Collections.CreateSSCollection<SystemActionStructure>(this,
					StructuresCollectionMetadata, capacity);
			} else {
				// We are entering here as a result of consuming external base type resources that have Actions with Structures.
				// There can only be FromSystemStructure Structures which can only be added from places that consume right after init and before load is called.
				global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_structures.All(x => x.FromSystemStructure));
				// We can't change collection capacity, so we have to move content around
				var oldStructures = _structures;
				_structures = Collections.CreateSSCollection<SystemActionStructure>(this,
					StructuresCollectionMetadata, capacity + oldStructures.Count);
				_structures.AddAll(oldStructures);
			}
			break;
		default:
			base.InitializeCollectionDuringLoad(collectionIndex, capacity);
			break;
		}
	}

	public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
		switch (collectionIndex) {
		case CollectionIndex.InputParameters:
			return InputParameters.IsEmpty();
		case CollectionIndex.OutputParameters:
			return OutputParameters.IsEmpty();
		case CollectionIndex.Structures: // Structures
			// The check is done without forcing a load of Structures.
			return !CacheableCollectionHasChildren(() => _structures, CollectionIndex.Structures); // Note: this might be conservative in case the collection has elements under a widget property that is not diplayed in the tab and not enabled 
		}
		return base.ChildCollectionIsEmpty(collectionIndex);
	}

	// Child collection management

	#region InputParameters

	// IParent<GenericInputParameter> implementation

	// Do not use directly
	void IParent<GenericInputParameter>.AddChild(GenericInputParameter child, bool isLazyLoading) {
		// Collections.Initialize swaps in a writable collection before the first Add. The change
		// runs inside DoModelChangeAffectingScopeCaches so scope caches stay consistent.
		// Notifications are raised only after the child is in place.
		OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
			InputParameters = Collections.Initialize<GenericInputParameter>(InputParameters,
				this, InputParametersCollectionMetadata);
			InputParameters.Add(child).AndCheckResult();
		});
		OnAfterChildAdded(child);
		OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildCreated);
	}

	// Do not use directly
	void IParent<GenericInputParameter>.RemoveChild(GenericInputParameter child) {
		// The index is read before removal so that OnAfterChildRemoved receives the child's former
		// position. A child that is not present fails the result check.
		var index = InputParameters.IndexOf(child).AndCheckResult();
		OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, () => {
			InputParameters.RemoveAt(index);
		});
		OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildDeleted);
		OnAfterChildRemoved(child, index);
	}

	// Do not use directly
	void IParent<GenericInputParameter>.OnChildUpdate(GenericInputParameter child, Metadata originalChangeMetadata,
			AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
		OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildUpdated,
			originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
		OnAfterChildUpdated(child);
	}

	// Do not use directly
	CollectionMetadata IParent<GenericInputParameter>.GetChildCollectionMetadata(GenericInputParameter child) => InputParametersCollectionMetadata;

	ISSCollection<GenericInputParameter> IParent<GenericInputParameter>.GetChildCollection(GenericInputParameter child) => InputParameters;
	#endregion

	#region OutputParameters

	// IParent<GenericOutputParameter> implementation

	// Do not use directly
	void IParent<GenericOutputParameter>.AddChild(GenericOutputParameter child, bool isLazyLoading) {
		OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
			OutputParameters = Collections.Initialize<GenericOutputParameter>(OutputParameters,
				this, OutputParametersCollectionMetadata);
			OutputParameters.Add(child).AndCheckResult();
		});
		OnAfterChildAdded(child);
		OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildCreated);
	}

	// Do not use directly
	void IParent<GenericOutputParameter>.RemoveChild(GenericOutputParameter child) {
		// As with inputs, the index is captured before RemoveAt.
		var index = OutputParameters.IndexOf(child).AndCheckResult();
		OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, () => {
			OutputParameters.RemoveAt(index);
		});
		OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildDeleted);
		OnAfterChildRemoved(child, index);
	}

	// Do not use directly
	void IParent<GenericOutputParameter>.OnChildUpdate(GenericOutputParameter child, Metadata originalChangeMetadata,
			AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
		OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildUpdated,
			originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
		OnAfterChildUpdated(child);
	}

	// Do not use directly
	CollectionMetadata IParent<GenericOutputParameter>.GetChildCollectionMetadata(GenericOutputParameter child) => OutputParametersCollectionMetadata;

	ISSCollection<GenericOutputParameter> IParent<GenericOutputParameter>.GetChildCollection(GenericOutputParameter child) => OutputParameters;
	#endregion

	#region Structures

	// IParent<SystemActionStructure> implementation

	// Do not use directly
	void IParent<SystemActionStructure>.AddChild(SystemActionStructure child, bool isLazyLoading) {
		OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
			Structures = Collections.Initialize<SystemActionStructure>(Structures,
				this, StructuresCollectionMetadata);
			// With this flag on, adding a structure also marks the collection as loaded, so a
			// later Structures read does not run the lazy load.
			if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
				_structuresIsLoaded = true;
			Structures.Add(child).AndCheckResult();
		});
		OnAfterChildAdded(child);
		OnCollectionUpdate(StructuresCollectionMetadata, UpdateReason.ChildCreated);
	}

	// Do not use directly
	void IParent<SystemActionStructure>.RemoveChild(SystemActionStructure child) {
		// Structures is an unordered collection, so the removed child has no position and -1 is
		// passed.
		var index = -1; // No position
		OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, () => {
			Structures.Remove(child).AndCheckResult();
		});
		OnCollectionUpdate(StructuresCollectionMetadata, UpdateReason.ChildDeleted);
		OnAfterChildRemoved(child, index);
	}

	// Do not use directly
	void IParent<SystemActionStructure>.OnChildUpdate(SystemActionStructure child, Metadata originalChangeMetadata,
			AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
		OnCollectionUpdate(StructuresCollectionMetadata, UpdateReason.ChildUpdated,
			originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
		OnAfterChildUpdated(child);
	}

	// Do not use directly
	CollectionMetadata IParent<SystemActionStructure>.GetChildCollectionMetadata(SystemActionStructure child) => StructuresCollectionMetadata;

	ISSCollection<SystemActionStructure> IParent<SystemActionStructure>.GetChildCollection(SystemActionStructure child) => Structures;

	#endregion

	/// <summary>
	/// Maps each accepted child kind to its collection. Unknown kinds go to the base.
	/// </summary>
	public override CollectionMetadata? GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
		if (kind == AbstractGenericInputParameterKind<GenericInputParameter.Kind>.Instance)
			return InputParametersCollectionMetadata;
		if (kind == AbstractGenericOutputParameterKind<GenericOutputParameter.Kind>.Instance)
			return OutputParametersCollectionMetadata;
		if (kind == AbstractStructureKind<SystemActionStructure.Kind>.Instance)
			return StructuresCollectionMetadata;
		return base.GetChildCollectionMetadataForKind(kind);
	}
	#endregion
}

} //Flows

}
