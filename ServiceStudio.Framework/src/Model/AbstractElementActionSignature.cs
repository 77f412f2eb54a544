/*
 * Models an action signature whose input parameters, output parameters and metadata are three
 * ordered child collections, kept as sequences that start empty and are replaced by real sequences
 * when the first child is added or when a load sets them up. The IParent implementations are the
 * path for adding and removing children; each change runs inside the owning space's scope-cache
 * update and is then reported through OnCollectionUpdate. Serialization, XML load and XML save,
 * merge ordering, kind lookup and load-time setup all treat the three collections in the same
 * fixed order: inputs, outputs, metadata. The signature reports itself as read-only, so new
 * parameters cannot be added through the parameter-provider interface. Nested scope types expose
 * the input and output parameters to expression scopes, and expose a function entry only when the
 * action is a function.
 */
using C5;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Model.Signatures;
using ServiceStudio.Expressions;
using static ServiceStudio.Model.TypeConversion;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Model;

namespace ServiceStudio.Model {

	public abstract partial class AbstractElementActionSignature: AbstractActionSignature, IGlobalExecuteActionTarget, ServiceStudio.Model.Interfaces.IReferedInScope, IParent<AbstractMetadata>, IParent<Variables.GenericInputParameter>, IParent<Variables.GenericOutputParameter>, IAction, IInputOrReferenceParametersProvider<IInputParameter>, ServiceStudio.Model.Interfaces.IExecuteActionTarget {
		/// <summary>
		/// Each collection field holds a shared empty sequence until a child is added or a load
		/// initializes it, so readers never see null here.
		/// </summary>
		private ISSSequence<Variables.GenericInputParameter> _inputParameters = Collections.EmptySequence<Variables.GenericInputParameter>();
		private ISSSequence<Variables.GenericOutputParameter> _outputParameters = Collections.EmptySequence<Variables.GenericOutputParameter>();
		private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
		/// <summary>
		/// These static getter and setter delegates give the undo system field-level access, so a
		/// recorded change can later restore the previous sequence instance.
		/// </summary>
		private static readonly Func<AbstractElementActionSignature, ISSSequence<Variables.GenericInputParameter>> _inputParametersGetter;
		private static readonly Func<AbstractElementActionSignature, ISSSequence<Variables.GenericOutputParameter>> _outputParametersGetter;
		private static readonly Func<AbstractElementActionSignature, ISSSequence<AbstractMetadata>> _metadataGetter;
		private static readonly Action<AbstractElementActionSignature, ISSSequence<Variables.GenericInputParameter>> _inputParametersSetter;
		private static readonly Action<AbstractElementActionSignature, ISSSequence<Variables.GenericOutputParameter>> _outputParametersSetter;
		private static readonly Action<AbstractElementActionSignature, ISSSequence<AbstractMetadata>> _metadataSetter;
		/// <summary>
		/// Static descriptors that identify each child collection to the serializers, the loader,
		/// merge and the update notifications.
		/// </summary>
		public static readonly CollectionMetadata InputParametersCollectionMetadata;
		public static readonly CollectionMetadata OutputParametersCollectionMetadata;
		public static readonly CollectionMetadata MetadataCollectionMetadata;
		/// <summary>
		/// Property descriptor lists are static and built lazily, so every instance of this class
		/// shares one cached list.
		/// </summary>
		private static List<IPropertyDescriptor> specificProperties;
		private static List<IPropertyDescriptor> inheritedProperties;
		private static List<IPropertyDescriptor> propertyCollection;
		/// <summary>
		/// All three collections start as the empty sequence; the first AddChild or a load swaps in
		/// a real one.
		/// </summary>
		protected AbstractElementActionSignature(AbstractObject parent)
				: base(parent) {
			_inputParameters = Collections.EmptySequence<Variables.GenericInputParameter>();
			_outputParameters = Collections.EmptySequence<Variables.GenericOutputParameter>();
			_metadata = Collections.EmptySequence<AbstractMetadata>();
			EnterWriteLock();
			try {
			} finally {
				ExitWriteLock();
			}
		}

		protected AbstractElementActionSignature(ObjectKey key)
				: base(key) {
			_inputParameters = Collections.EmptySequence<Variables.GenericInputParameter>();
			_outputParameters = Collections.EmptySequence<Variables.GenericOutputParameter>();
			_metadata = Collections.EmptySequence<AbstractMetadata>();
		}

		protected internal AbstractElementActionSignature(AbstractObject parent, ObjectKey key)
				: base(parent, key) {
			_inputParameters = Collections.EmptySequence<Variables.GenericInputParameter>();
			_outputParameters = Collections.EmptySequence<Variables.GenericOutputParameter>();
			_metadata = Collections.EmptySequence<AbstractMetadata>();
			EnterWriteLock();
			try {
			} finally {
				ExitWriteLock();
			}
		}

		#region Undo

		/// <summary>
		/// Rebuilds the object from undo data, reading inputs, outputs and metadata in that fixed
		/// order. A null read is replaced by the empty sequence, so later code can still call
		/// Count, IsEmpty or Initialize on each collection.
		/// </summary>
		protected AbstractElementActionSignature(IUndoDeserializer reader)
				: base(reader) {
			_inputParameters = Collections.EmptySequence<Variables.GenericInputParameter>();
			_outputParameters = Collections.EmptySequence<Variables.GenericOutputParameter>();
			_metadata = Collections.EmptySequence<AbstractMetadata>();
			reader.Read(out _inputParameters);
			if (_inputParameters == null) {
				_inputParameters = Collections.EmptySequence<Variables.GenericInputParameter>();
			}
			reader.Read(out _outputParameters);
			if (_outputParameters == null) {
				_outputParameters = Collections.EmptySequence<Variables.GenericOutputParameter>();
			}
			reader.Read(out _metadata);
			if (_metadata == null) {
				_metadata = Collections.EmptySequence<AbstractMetadata>();
			}
		}

		#endregion

		#region Import/Export

		/// <summary>
		/// Writes the base data first and then each collection the writer selects, always in the
		/// order inputs, outputs, metadata.
		/// </summary>
		public override void Serialize(IBinarySerializer writer) {
			base.Serialize(writer);
			if (writer.ShouldSerialize(InputParametersCollectionMetadata)) {
				writer.Write(InputParameters);
			}
			if (writer.ShouldSerialize(OutputParametersCollectionMetadata)) {
				writer.Write(OutputParameters);
			}
			if (writer.ShouldSerialize(MetadataCollectionMetadata)) {
				writer.Write(Metadata);
			}
		}

		/// <summary>
		/// Loads child elements only for the collections the loader asks for. A skipped collection
		/// keeps whatever it already held, which is the empty sequence on a fresh object.
		/// </summary>
		override protected void InnerLoadChildren(IXmlDeserializer loader) {
			base.InnerLoadChildren(loader);
			if (loader.ShouldLoad(InputParametersCollectionMetadata)) {
				loader.LoadChildren(this, CollectionIndex.InputParameters);
			}
			if (loader.ShouldLoad(OutputParametersCollectionMetadata)) {
				loader.LoadChildren(this, CollectionIndex.OutputParameters);
			}
			if (loader.ShouldLoad(MetadataCollectionMetadata)) {
				loader.LoadChildren(this, CollectionIndex.Metadata);
			}
		}

		/// <summary>
		/// Saves each selected collection together with its current count. The order matches
		/// InnerLoadChildren.
		/// </summary>
		public override void SaveChildren(IXmlSerializer saver) {
			base.SaveChildren(saver);
			if (saver.ShouldSave(this, InputParametersCollectionMetadata)) {
				saver.SaveChildren(this, InputParametersCollectionMetadata, InputParameters, InputParameters.Count);
			}
			if (saver.ShouldSave(this, OutputParametersCollectionMetadata)) {
				saver.SaveChildren(this, OutputParametersCollectionMetadata, OutputParameters, OutputParameters.Count);
			}
			if (saver.ShouldSave(this, MetadataCollectionMetadata)) {
				saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
			}
		}

		#endregion

		#region InputParameterOrdered Collection

		/// <summary>
		/// After the base init, subclasses get a hook to build their fixed signature elements. The
		/// base CreateSignatureElements does nothing.
		/// </summary>
		public override void OnAfterInit() {
			base.OnAfterInit();
			CreateSignatureElements();
		}

		protected virtual void CreateSignatureElements() {
		}

		protected virtual void FixSignatureElementTypes() {
		}

		/// <summary>
		/// Resolves a constant type signature with the default resolver of the owning space.
		/// Subclasses may override this to resolve parameter types differently.
		/// </summary>
		protected virtual AbstractType ParameterTypeResolver(ConstantTypeSignature typeSignature) {
			return ConstantTypeSignature.GetDefaultTypeResolver(OwnerESpace)(typeSignature);
		}

		/// <summary>
		/// Exposes the generic parameters through the IAction interface by casting each element. No
		/// copy of the collection is made.
		/// </summary>
		IEnumerable<Variables.AbstractInputParameter> IAction.InputParameters => InputParameters.Cast<Variables.AbstractInputParameter>();

		IEnumerable<Variables.AbstractOutputParameter> IAction.OutputParameters => OutputParameters.Cast<Variables.AbstractOutputParameter>();

		/// <summary>
		/// Only a function can be referenced from top-level scope entries. For any other action
		/// this method does nothing.
		/// </summary>
		public void InvalidateTopLevelScopeEntriesCachesOfPossibleReferers() {
			if (((IAction)this).IsFunction) {
				OwnerESpace.InvalidateTopLevelScopeEntriesCaches();
			}
		}

		/// <summary>
		/// Keeps non-function actions out of expression scopes. Functions stay in scope for every
		/// context and property.
		/// </summary>
		public override bool ExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition) {
			return !((IAction)this).IsFunction;
		}

		public virtual bool IsVisibleOnReferer(IReferer referer) {
			return Nodes.AbstractExecuteAction.BaseIsVisibleOnReferer(this, referer);
		}

		public virtual bool IsVisibleOnActionFlow(Flows.AbstractActionFlow actionFlow, Nodes.AbstractExecuteActionKind kindToMatch) {
			return Nodes.AbstractExecuteAction.BaseIsVisibleOnActionFlow(this, actionFlow, kindToMatch);
		}


		public abstract AbstractElementActionSignatureKind AbstractElementActionSignatureKind { get; }

		/// <summary>
		/// Sealed so that the action signature kind always comes from the element-specific kind
		/// supplied by the subclass.
		/// </summary>
		public sealed override AbstractActionSignatureKind AbstractActionSignatureKind => AbstractElementActionSignatureKind;

		override public bool IsReadOnly => true;

		override public bool IsMergeUnit => false;

		public override bool SkipNameClashing => true;

		/// <summary>
		/// Every setter records an undo change only when the sequence instance actually changes.
		/// Adding or removing items inside the same sequence does not go through this setter.
		/// </summary>
		public ISSSequence<Variables.GenericInputParameter> InputParameters {
			get {
				return _inputParameters;
			}
			private set {
				if (_inputParameters != value) {
					Undo.Operations.CreateChangeField<AbstractElementActionSignature, ISSSequence<Variables.GenericInputParameter>>(this, _inputParametersGetter, _inputParametersSetter);
					_inputParameters = value;
				}
			}
		}

		/// <summary>
		/// Merges the order of each collection with the matching foreign object during a merge. A
		/// collection is skipped when the match excludes it or when it is null. A ChildMoved update
		/// is raised only when MergeOrderWith reports that the order changed; for input parameters,
		/// that update is the case InnerOnAfterCollectionUpdate rebinds expressions on.
		/// </summary>
		override internal void MergeSequencesOrder() {
			base.MergeSequencesOrder();
			// The foreign object is assumed to be the same class; otherwise this cast throws.
			var foreignObject = (AbstractElementActionSignature)Match.ForeignObject;
			if (!Match.SkipProperty(CollectionIndex.InputParameters)
					&& InputParameters != null
					&& InputParameters.MergeOrderWith(foreignObject.InputParameters)) {
				OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildMoved);
			}
			if (!Match.SkipProperty(CollectionIndex.OutputParameters)
					&& OutputParameters != null
					&& OutputParameters.MergeOrderWith(foreignObject.OutputParameters)) {
				OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildMoved);
			}
			if (!Match.SkipProperty(CollectionIndex.Metadata)
					&& Metadata != null
					&& Metadata.MergeOrderWith(foreignObject.Metadata)) {
				OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
			}
		}

		public ISSSequence<Variables.GenericOutputParameter> OutputParameters {
			get {
				return _outputParameters;
			}
			private set {
				if (_outputParameters != value) {
					Undo.Operations.CreateChangeField<AbstractElementActionSignature, ISSSequence<Variables.GenericOutputParameter>>(this, _outputParametersGetter, _outputParametersSetter);
					_outputParameters = value;
				}
			}
		}

		public ISSSequence<AbstractMetadata> Metadata {
			get {
				return _metadata;
			}
			private set {
				if (_metadata != value) {
					Undo.Operations.CreateChangeField<AbstractElementActionSignature, ISSSequence<AbstractMetadata>>(this, _metadataGetter, _metadataSetter);
					_metadata = value;
				}
			}
		}

		/// <summary>
		/// Builds the undo accessor delegates and the collection descriptors once per type. The
		/// descriptors for inputs and outputs differ in a single flag, and the metadata descriptor
		/// has no element name.
		/// </summary>
		static AbstractElementActionSignature() {
			_inputParametersGetter = delegate (AbstractElementActionSignature obj) { return obj._inputParameters; };
			_inputParametersSetter = delegate (AbstractElementActionSignature obj, ISSSequence<Variables.GenericInputParameter> val) { obj._inputParameters = val; };
			InputParametersCollectionMetadata = new CollectionMetadata(CollectionIndex.InputParameters, "InputParameters", false, false, true, false, true, true, false, null, "All", false, typeof(Variables.GenericInputParameter.Kind), false, false, false, true, false, true, false, false, false, false);
			_outputParametersGetter = delegate (AbstractElementActionSignature obj) { return obj._outputParameters; };
			_outputParametersSetter = delegate (AbstractElementActionSignature obj, ISSSequence<Variables.GenericOutputParameter> val) { obj._outputParameters = val; };
			OutputParametersCollectionMetadata = new CollectionMetadata(CollectionIndex.OutputParameters, "OutputParameters", false, false, true, false, true, true, false, null, "All", false, typeof(Variables.GenericOutputParameter.Kind), true, false, false, true, false, true, false, false, false, false);
			_metadataGetter = delegate (AbstractElementActionSignature obj) { return obj._metadata; };
			_metadataSetter = delegate (AbstractElementActionSignature obj, ISSSequence<AbstractMetadata> val) { obj._metadata = val; };
			MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
		}

		/// <summary>
		/// The sequence is initialized inside the scope-cache change, so the first child turns the
		/// shared empty sequence into a real one bound to this owner. AndCheckResult then requires
		/// the add to succeed. OnAfterChildAdded runs before the collection update is raised.
		/// </summary>
		void IParent<Variables.GenericInputParameter>.AddChild(Variables.GenericInputParameter child, bool isLazyLoading) {
			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate {
				InputParameters = InputParameters.Initialize(this, InputParametersCollectionMetadata);
				InputParameters.Add(child).AndCheckResult();
			});
			OnAfterChildAdded(child);
			OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildCreated);
		}

		/// <summary>
		/// The index is captured before the removal because OnAfterChildRemoved needs the position
		/// the child held. A child that is not in the collection fails the check before anything is
		/// removed. Here the collection update is raised before OnAfterChildRemoved, which is the
		/// reverse of the order AddChild uses.
		/// </summary>
		void IParent<Variables.GenericInputParameter>.RemoveChild(Variables.GenericInputParameter child) {
			int indexInParent = InputParameters.IndexOf(child).AndCheckResult();
			OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate {
				InputParameters.RemoveAt(indexInParent);
			});
			OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildDeleted);
			OnAfterChildRemoved(child, indexInParent);
		}

		/// <summary>
		/// A change inside a child is forwarded as a ChildUpdated change of the whole input
		/// collection, passing the original change details and the tracking flag through.
		/// </summary>
		void IParent<Variables.GenericInputParameter>.OnChildUpdate(Variables.GenericInputParameter child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
			OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}

		CollectionMetadata IParent<Variables.GenericInputParameter>.GetChildCollectionMetadata(Variables.GenericInputParameter child) {
			return InputParametersCollectionMetadata;
		}

		ISSCollection<Variables.GenericInputParameter> IParent<Variables.GenericInputParameter>.GetChildCollection(Variables.GenericInputParameter child) {
			return InputParameters;
		}

		/// <summary>
		/// Exposes the same input sequence as argument parameters, cast element by element.
		/// </summary>
		IEnumerable<IInputParameter> IArgumentParametersProvider<IInputParameter>.Parameters => InputParameters.Cast<IInputParameter>();

		/// <summary>
		/// Returns false while IsReadOnly is true, which this class always reports; the kind's
		/// import check runs only when a subclass overrides IsReadOnly to return false.
		/// </summary>
		bool IInputOrReferenceParametersProvider<IInputParameter>.MayAddNewParameter {
			get {
				return !IsReadOnly && this.AbstractObjectKind.AllowImportOf(this, Variables.AbstractGenericInputParameterKind<Variables.GenericInputParameter.Kind>.Instance, tagName => null);
			}
		}

		AbstractObjectKind IInputOrReferenceParametersProvider<IInputParameter>.ParametersKind => Variables.AbstractGenericInputParameterKind<Variables.GenericInputParameter.Kind>.Instance;

		/// <summary>
		/// Always throws, matching the read-only signature: parameters come from the signature
		/// definition and not from user edits.
		/// </summary>
		IInputParameter IInputOrReferenceParametersProvider<IInputParameter>.AddNewParameter(string name, AbstractType type) {
			throw new InvalidOperationException("Cannot add parameters because the object is readonly");
		}
		#endregion

		#region OutputParameterOrdered Collection

		/// <summary>
		/// Same flow as the input AddChild: initialize the sequence, add and check the result
		/// inside the scope-cache change, then notify.
		/// </summary>
		void IParent<Variables.GenericOutputParameter>.AddChild(Variables.GenericOutputParameter child, bool isLazyLoading) {
			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate {
				OutputParameters = OutputParameters.Initialize(this, OutputParametersCollectionMetadata);
				OutputParameters.Add(child).AndCheckResult();
			});
			OnAfterChildAdded(child);
			OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildCreated);
		}

		/// <summary>
		/// Same flow as the input RemoveChild: the index is taken first so it can be passed on
		/// after the removal.
		/// </summary>
		void IParent<Variables.GenericOutputParameter>.RemoveChild(Variables.GenericOutputParameter child) {
			int indexInParent = OutputParameters.IndexOf(child).AndCheckResult();
			OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate {
				OutputParameters.RemoveAt(indexInParent);
			});
			OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildDeleted);
			OnAfterChildRemoved(child, indexInParent);
		}

		/// <summary>
		/// Reported as a ChildUpdated change on the output collection.
		/// </summary>
		void IParent<Variables.GenericOutputParameter>.OnChildUpdate(Variables.GenericOutputParameter child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
			OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}

		CollectionMetadata IParent<Variables.GenericOutputParameter>.GetChildCollectionMetadata(Variables.GenericOutputParameter child) {
			return OutputParametersCollectionMetadata;
		}

		ISSCollection<Variables.GenericOutputParameter> IParent<Variables.GenericOutputParameter>.GetChildCollection(Variables.GenericOutputParameter child) {
			return OutputParameters;
		}

		#endregion

		#region MetadataOrdered Collection

		/// <summary>
		/// Metadata children go through the same initialize-then-add step, also inside the
		/// scope-cache change.
		/// </summary>
		void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading) {
			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate {
				Metadata = Metadata.Initialize(this, MetadataCollectionMetadata);
				Metadata.Add(child).AndCheckResult();
			});
			OnAfterChildAdded(child);
			OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
		}

		/// <summary>
		/// Same flow as the other RemoveChild methods: the index is checked first, the update is
		/// raised, then OnAfterChildRemoved gets the old position.
		/// </summary>
		void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child) {
			int indexInParent = Metadata.IndexOf(child).AndCheckResult();
			OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate {
				Metadata.RemoveAt(indexInParent);
			});
			OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
			OnAfterChildRemoved(child, indexInParent);
		}

		/// <summary>
		/// Reported as a ChildUpdated change on the metadata collection.
		/// </summary>
		void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
			OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}

		CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child) {
			return MetadataCollectionMetadata;
		}

		ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child) {
			return Metadata;
		}

		#endregion

		/// <summary>
		/// Input and output kinds are matched by reference to their single kind instances. Metadata
		/// is matched by type, so any AbstractMetadataKind maps to the metadata collection. Any
		/// other kind falls through to the base class.
		/// </summary>
		override public CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
			if (kind == Variables.AbstractGenericInputParameterKind<Variables.GenericInputParameter.Kind>.Instance) {
				return InputParametersCollectionMetadata;
			} else if (kind == Variables.AbstractGenericOutputParameterKind<Variables.GenericOutputParameter.Kind>.Instance) {
				return OutputParametersCollectionMetadata;
			} else if (kind is AbstractMetadataKind) {
				return MetadataCollectionMetadata;
			} else {
				return base.GetChildCollectionMetadataForKind(kind);
			}
		}

		/// <summary>
		/// A kind is accepted only if it matches the collection and its own IsAllowedIn check also
		/// passes for this object. Unknown collection indexes are decided by the base class.
		/// </summary>
		override public bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
			if (collectionIndex == CollectionIndex.InputParameters) {
				return childKind == Variables.AbstractGenericInputParameterKind<Variables.GenericInputParameter.Kind>.Instance && childKind.IsAllowedIn(this);
			} else if (collectionIndex == CollectionIndex.OutputParameters) {
				return childKind == Variables.AbstractGenericOutputParameterKind<Variables.GenericOutputParameter.Kind>.Instance && childKind.IsAllowedIn(this);
			} else if (collectionIndex == CollectionIndex.Metadata) {
				return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
			} else {
				return base.AcceptsKindInCollection(collectionIndex, childKind);
			}
		}

		/// <summary>
		/// Returns the raw fields for these three collections, so the result can be the shared
		/// empty sequence. skipUnloadedObjects only reaches the base lookup.
		/// </summary>
		override protected ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
			if (collectionIndex == CollectionIndex.InputParameters) {
				return _inputParameters;
			} else if (collectionIndex == CollectionIndex.OutputParameters) {
				return _outputParameters;
			} else if (collectionIndex == CollectionIndex.Metadata) {
				return _metadata;
			} else {
				return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
			}
		}

		/// <summary>
		/// Prepares a collection before a load fills it. Under the default flag the existing
		/// sequence must be read-only; under the feature flag, a collection that may contain system
		/// objects is also allowed.
		/// </summary>
		override internal void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
			if (collectionIndex == CollectionIndex.InputParameters) {
				if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
					_inputParameters.IsReadOnly.MustBeTrue();
				} else {
					(_inputParameters.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
				}
				// If the collection is empty, a new sequence sized to the requested capacity
				// replaces it. Otherwise every existing item must come from the system structure;
				// they are copied first into a sequence with room for both. For example, 2 system
				// parameters and a capacity of 3 give a capacity of 5, with the loaded items
				// following the 2 system ones.
				if (_inputParameters.IsEmpty()) {
					_inputParameters = Collections.CreateSSSequence<Variables.GenericInputParameter>(this, InputParametersCollectionMetadata, capacity);
				} else {
					_inputParameters.All(x => x.FromSystemStructure).MustBeTrue();
					var copy = _inputParameters;
					_inputParameters = Collections.CreateSSSequence<Variables.GenericInputParameter>(this, InputParametersCollectionMetadata, capacity + copy.Count);
					_inputParameters.AddAll(copy);
				}
			} else if (collectionIndex == CollectionIndex.OutputParameters) {
				// Same preparation for the output parameters.
				if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
					_outputParameters.IsReadOnly.MustBeTrue();
				} else {
					(_outputParameters.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
				}
				if (_outputParameters.IsEmpty()) {
					_outputParameters = Collections.CreateSSSequence<Variables.GenericOutputParameter>(this, OutputParametersCollectionMetadata, capacity);
				} else {
					_outputParameters.All(x => x.FromSystemStructure).MustBeTrue();
					var copy = _outputParameters;
					_outputParameters = Collections.CreateSSSequence<Variables.GenericOutputParameter>(this, OutputParametersCollectionMetadata, capacity + copy.Count);
					_outputParameters.AddAll(copy);
				}
			} else if (collectionIndex == CollectionIndex.Metadata) {
				// Same preparation for the metadata collection.
				if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
					_metadata.IsReadOnly.MustBeTrue();
				} else {
					(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
				}
				if (_metadata.IsEmpty()) {
					_metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
				} else {
					_metadata.All(x => x.FromSystemStructure).MustBeTrue();
					var copy = _metadata;
					_metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + copy.Count);
					_metadata.AddAll(copy);
				}
			} else {
				base.InitializeCollectionDuringLoad(collectionIndex, capacity);
			}
		}

		/// <summary>
		/// Reads through the public properties, which always hold a sequence and never null after
		/// construction.
		/// </summary>
		override public bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
			if (collectionIndex == CollectionIndex.InputParameters) {
				return InputParameters.IsEmpty();
			} else if (collectionIndex == CollectionIndex.OutputParameters) {
				return OutputParameters.IsEmpty();
			} else if (collectionIndex == CollectionIndex.Metadata) {
				return Metadata.IsEmpty();
			} else {
				return base.ChildCollectionIsEmpty(collectionIndex);
			}
		}

		/// <summary>
		/// Reordering input parameters changes argument positions. Every parsed expression that
		/// refers to this signature is therefore rebound, using null, so it can bind again against
		/// the new order.
		/// </summary>
		override protected void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason) {
			base.InnerOnAfterCollectionUpdate(collection, reason);

			if (reason == UpdateReason.ChildMoved && ReferenceEquals(collection, InputParametersCollectionMetadata)) {
				this.ReferersOfType<ParsedExpression>().Apply(expr => expr.Rebind(null));
			}
		}

		/// <summary>
		/// Built on first use with no lock of its own; PropertyCollection calls it while holding
		/// the type lock.
		/// </summary>
		protected override List<IPropertyDescriptor> SpecificPropertyCollection {
			get {
				if (specificProperties == null) {
					specificProperties = new List<IPropertyDescriptor>() {
						new ChildrenWrapperPropertyDescriptor(CollectionIndex.InputParameters, "InputParameters"),
						new ChildrenWrapperPropertyDescriptor(CollectionIndex.OutputParameters, "OutputParameters"),
						new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")
					};
				}
				return specificProperties;
			}
		}

		/// <summary>
		/// Locks on the type because these lists are static and shared by all instances. The
		/// combined list is built once: inherited entries first, which are empty here, then the
		/// three collection descriptors, then CustomizePropertiesOrder.
		/// </summary>
		protected override List<IPropertyDescriptor> PropertyCollection {
			get {
				lock (typeof(AbstractElementActionSignature)) {
					if (inheritedProperties == null) {
						inheritedProperties = new List<IPropertyDescriptor>();
					}
					if (propertyCollection == null) {
						propertyCollection = new List<IPropertyDescriptor>();
						propertyCollection.AddRange(inheritedProperties);
						propertyCollection.AddRange(SpecificPropertyCollection);
						CustomizePropertiesOrder(propertyCollection);
					}
					return propertyCollection;
				}
			}
		}

		/// <summary>
		/// Records a use of the elements-metadata feature when any metadata child has a kind whose
		/// model feature is null or is not that feature. The usage is reported without a property
		/// descriptor.
		/// </summary>
		protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage) {
			base.InnerAddModelFeaturesUsages(addUsage);
			if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata)) {
				addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
			}
		}

		/// <summary>
		/// Scope entry for the signature. Its type and its function entry both depend on whether
		/// the action is a function.
		/// </summary>
		protected class AbstractElementActionSignatureScopeEntry: AbstractActionSignatureScopeEntry {
			private FunctionScopeEntryHelper helper;

			public AbstractElementActionSignatureScopeEntry(ScopeEntry parent, AbstractObject context, AbstractElementActionSignature owner)
				: base(parent, context, owner) {
			}

			/// <summary>
			/// The helper is created on first use and then reused for Type and FunctionScopeEntry.
			/// </summary>
			private FunctionScopeEntryHelper Helper {
				get {
					if (helper == null) {
						helper = new FunctionScopeEntryHelper(this, Owner, context);
					}
					return helper;
				}
			}

			public override Icon Icon {
				get {
					return Owner.Icon;
				}
			}

			/// <summary>
			/// The helper is passed the function flag, so the resulting type depends on whether the
			/// action is a function.
			/// </summary>
			public override AbstractType Type {
				get {
					return Helper.GetType(((IAction)Owner).IsFunction, Owner);
				}
			}

			/// <summary>
			/// Non-function actions expose no function entry; callers get null.
			/// </summary>
			public override IFunctionScopeEntry FunctionScopeEntry {
				get {
					if (!((IAction)Owner).IsFunction) {
						return null;
					}
					return Helper;
				}
			}

			/// <summary>
			/// The owner object is always the signature this entry was created with, so the cast
			/// holds.
			/// </summary>
			private AbstractElementActionSignature Owner {
				get {
					return (AbstractElementActionSignature)OwnerObject;
				}
			}

		}

		/// <summary>
		/// Scope cache that lists the signature's parameters as scope entries.
		/// </summary>
		protected class AbstractElementActionSignatureScopeCache: AbstractActionSignatureScopeCache {
			public AbstractElementActionSignatureScopeCache(AbstractElementActionSignature owner)
				: base(owner) {
			}

			/// <summary>
			/// Adds every input and output parameter unless the cache avoids that collection.
			/// Metadata children are never added as entries.
			/// </summary>
			protected override void AddEntries() {
				base.AddEntries();
				if (!AvoidEntry(AbstractElementActionSignature.InputParametersCollectionMetadata)) {
					Owner.InputParameters.Apply(obj => Add(obj));
				}
				if (!AvoidEntry(AbstractElementActionSignature.OutputParametersCollectionMetadata)) {
					Owner.OutputParameters.Apply(obj => Add(obj));
				}
			}

			private AbstractElementActionSignature Owner {
				get {
					return (AbstractElementActionSignature)owner;
				}
			}

		}

	}

}
