/*
 * Models a script action flow that owns a sequence of local variables and a cached HasValidations
 * flag computed from its direct children. The flag is a cache property. Invalidating it clears
 * _hasValidationsValueIsValid and notifies the owner eSpace. The getter refreshes it only when the
 * eSpace allows a refresh and the lock on the Command type can be taken without waiting.
 * Verification reports ValidationsRequired while the flag is false, and the remaining members wire
 * the flag and the local variable collection into undo, binary and XML load/save, merging and the
 * IParent child protocol.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using JetBrains.Annotations;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Internal;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.ScriptNodes;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Properties;

using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;


namespace ServiceStudio.Model {
	public static partial class ScriptFlows {
		
		[UsedImplicitly]
		public abstract partial class AbstractTaskValidations : AbstractScriptActionFlow, IParent<LocalVariable> {
			/// <summary>
			/// Per-instance cache of the base properties followed by
			/// HasValidationsPropertyDescriptor, built on first read and reused afterwards.
			/// </summary>
			private IEnumerable<PropertyDescriptor> properties;


			#region FlowKind
			public abstract AbstractTaskValidationsKind AbstractTaskValidationsKind { get; }

			public sealed override AbstractScriptActionFlowKind AbstractScriptActionFlowKind { get { return AbstractTaskValidationsKind; } }
			#endregion


			#region Properties

		#region HasValidations
		/// <summary>
		/// Assigning the current value does nothing. A real change records an undo field change,
		/// stores the value and raises the property update, all under the write lock.
		/// </summary>
		private void SetHasValidations(bool value, SetReason reason) {
			if (_hasValidations != value) {
				EnterWriteLock();
				try {
					Undo.Operations.CreateChangeField(this, _hasValidationsGetter, _hasValidationsSetter, HasValidationsPropertyDescriptor.PropertyCSharpType);
					_hasValidations = value;
					OnPropertyUpdate(HasValidationsPropertyMetadata);
				} finally {
					ExitWriteLock();
				}
			}
		}
		
		/// <summary>
		/// Before returning the cached flag, the getter tries to bring cache properties up to date,
		/// but only if the owner eSpace allows a refresh now and the lock on the Commands.Command
		/// type is free; Monitor.TryEnter does not wait, so when another thread holds that lock the
		/// possibly stale cached value is returned.
		/// </summary>
		public bool HasValidations {
			get {
				if (OwnerESpace.CanRefreshCachePropertiesNow) {
					if (Monitor.TryEnter(typeof(Commands.Command))) {
						try {
							RefreshCacheProperties();
						} finally {
							Monitor.Exit(typeof(Commands.Command));
						}
					}
				}

				return _hasValidations;
			}
			// RefreshCacheProperties stores the recomputed value through this setter, so the
			// change is recorded for undo.
			protected set { SetHasValidations(value, SetReason.PropertyChanged); }
		}
				#endregion

		#endregion

			public override IEnumerable<PropertyDescriptor> Properties {
				get {
					if (properties == null) {
						properties = base.Properties.Concat(new PropertyDescriptor[] {
							HasValidationsPropertyDescriptor,
				}).ToArray();
					}

					return properties;
				}
			}

			/// <summary>
			/// HasValidations is resolved here by its descriptor name, and every other name is left
			/// to the base class.
			/// </summary>
			public override PropertyDescriptor GetPropertyByName(string name) {
				if (name == HasValidationsPropertyDescriptor.Name) { return HasValidationsPropertyDescriptor; }
				return base.GetPropertyByName(name);
			}

			protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
				base.ValidateProperties(addMessage);
			}

			#region Children

		#region LocalVariables
		
		/// <summary>
		/// The private setter compares by reference, so assigning the same sequence instance
		/// records no undo entry; only a replacement sequence is recorded.
		/// </summary>
		public ISSSequence<LocalVariable> LocalVariables {
			get { return _localVariables; }
			private set {
				if (_localVariables != value) {
					Undo.Operations.CreateChangeField(this, _localVariablesGetter, _localVariablesSetter);
					_localVariables = value;
				}
			}
		}
		
		
		#endregion
				#endregion

			#region Methods

		/// <summary>
		/// After the base merge, local variables are reordered to match the foreign object of the
		/// merge match unless that collection is skipped. A ChildMoved update is raised only when
		/// MergeOrderWith reports a change. The cast expects the matched foreign object to be an
		/// AbstractTaskValidations too.
		/// </summary>
		internal override void MergeSequencesOrder() {
			base.MergeSequencesOrder();
			var foreignObject = (AbstractTaskValidations)Match.ForeignObject;


			if (!Match.SkipProperty(CollectionIndex.LocalVariables)) {
				if (LocalVariables != null && LocalVariables.MergeOrderWith(foreignObject.LocalVariables)) {
					OnCollectionUpdate(LocalVariablesCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
				}
			}
		}
			#endregion


			#region AcceptsKindInCollection
			/// <summary>
			/// The LocalVariables collection accepts only the local variable kind, and only when
			/// that kind allows this object as its parent; other collections fall through to the
			/// base.
			/// </summary>
			public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
				switch (collectionIndex) {
					case CollectionIndex.LocalVariables:
						return childKind == Variables.AbstractScopedVariableWithDefaultValueKind<Variables.LocalVariable.Kind>.Instance && childKind.IsAllowedIn(this);
				}

				return base.AcceptsKindInCollection(collectionIndex, childKind);
			}
			#endregion
			#region TryGetChildCollection

			protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
				switch (collectionIndex) {
					case CollectionIndex.LocalVariables:
						return _localVariables;
				}

				return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
			}
			#endregion

		#region InitializeCollectionDuringLoad
		/// <summary>
		/// During load, the local variables sequence is replaced by an owned sequence sized for the
		/// incoming children. Existing items must all come from the system structure, and they are
		/// copied in first, so 2 existing items with a capacity of 5 give room for 7. The debug
		/// checks expect the previous sequence to be read-only, or, with the feature flag on, a
		/// collection that may contain system objects.
		/// </summary>
		internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
			switch (collectionIndex) {
				case CollectionIndex.LocalVariables:
					if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
						DebugExtensions.MustBeTrue(_localVariables.IsReadOnly || collectionIndex.MayContainSystemObjects());					}
					else {
						DebugExtensions.MustBeTrue(_localVariables.IsReadOnly);					}

					if (_localVariables.IsEmpty()) {
						_localVariables = Collections.CreateSSSequence<LocalVariable>(this, LocalVariablesCollectionMetadata, capacity);
					}
					else {
						DebugExtensions.MustBeTrue((_localVariables).All(x => x.FromSystemStructure));						var oldCollection = _localVariables;
						_localVariables = Collections.CreateSSSequence<LocalVariable>(this, LocalVariablesCollectionMetadata, capacity + oldCollection.Count);
						_localVariables.AddAll(oldCollection);					}
					return;
			}

			base.InitializeCollectionDuringLoad(collectionIndex, capacity);
		}
		#endregion

		#region ChildCollectionIsEmpty

		/// <summary>
		/// Reads through the property, which the constructors start as an empty sequence rather
		/// than null.
		/// </summary>
		public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
			switch (collectionIndex) {
				case CollectionIndex.LocalVariables:
					return LocalVariables.IsEmpty();
			}

			return base.ChildCollectionIsEmpty(collectionIndex);
		}
			#endregion

			#region Child Events

		#region AddChild
		/// <summary>
		/// The add runs inside the eSpace's scope-cache change wrapper. The sequence is first
		/// initialized for this owner and the child is then appended. The after-add hook and the
		/// ChildCreated update fire only once the wrapper has finished.
		/// </summary>
		void IParent<LocalVariable>.AddChild(LocalVariable child, bool isLazyLoading) {
			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
				LocalVariables = LocalVariables.Initialize(this, LocalVariablesCollectionMetadata);
				DebugExtensions.AndCheckResult(LocalVariables.Add(child));
			});

			OnAfterChildAdded(child);
			OnCollectionUpdate(LocalVariablesCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
		}
		#endregion
				#region RemoveChild
		/// <summary>
		/// The index is taken before removal because the after-remove hook needs the child's former
		/// position. Here the collection update is raised before the hook, the reverse of the order
		/// used when adding.
		/// </summary>
		void IParent<LocalVariable>.RemoveChild(LocalVariable child) {
			var indexInParent = DebugExtensions.AndCheckResult(LocalVariables.IndexOf(child));
			OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
				LocalVariables.RemoveAt(indexInParent);
			});

			OnCollectionUpdate(LocalVariablesCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
			OnAfterChildRemoved(child, indexInParent);
		}

				#endregion
				#region OnChildUpdate

		/// <summary>
		/// A change inside a local variable is forwarded as a ChildUpdated update on
		/// LocalVariables, passing the original metadata, its owner and the tracking flag through
		/// unchanged.
		/// </summary>
		void IParent<LocalVariable>.OnChildUpdate(LocalVariable child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
			OnCollectionUpdate(LocalVariablesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}

			#endregion
			#region GetChildCollectionMetadata

		CollectionMetadata IParent<LocalVariable>.GetChildCollectionMetadata(LocalVariable child) {
			return LocalVariablesCollectionMetadata;
		}

			#endregion
			#region GetChildCollection

		ISSCollection<LocalVariable> IParent<LocalVariable>.GetChildCollection(LocalVariable child) {
			return _localVariables;
		}

			#endregion

				#endregion

		#region GetChildCollectionMetadataForKind

		/// <summary>
		/// Maps the local variable kind to LocalVariablesCollectionMetadata; any other kind is
		/// resolved by the base.
		/// </summary>
		public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
			if (kind == Variables.AbstractScopedVariableWithDefaultValueKind<Variables.LocalVariable.Kind>.Instance) {
				return LocalVariablesCollectionMetadata;
			}
			else {
				return base.GetChildCollectionMetadataForKind(kind);
			}
		}
		#endregion
		}

		public abstract partial class AbstractTaskValidations
		{
			/// <summary>
			/// Static getter and setter delegates handed to Undo.Operations.CreateChangeField, so
			/// an undo entry can read and restore each private field.
			/// </summary>
			private static readonly Func<AbstractTaskValidations, bool> _hasValidationsGetter;
			private static readonly Func<AbstractTaskValidations, ISSSequence<LocalVariable>> _localVariablesGetter;
			private static readonly Func<AbstractTaskValidations, bool> _hasValidationsValueIsValidGetter;
			private static readonly Action<AbstractTaskValidations, bool> _hasValidationsSetter;
			private static readonly Action<AbstractTaskValidations, ISSSequence<LocalVariable>> _localVariablesSetter;
			private static readonly Action<AbstractTaskValidations, bool> _hasValidationsValueIsValidSetter;
			/// <summary>
			/// Metadata for the XML attribute written in place of HasValidations when the saver
			/// skips that property; on load, its presence marks the cached value as not valid.
			/// </summary>
			public static readonly PropertyMetadata HasValidationsWasSkippedPropertyMetadata;
			/// <summary>
			/// Shared by all instances and built lazily by the property collection getters further
			/// down.
			/// </summary>
			private static List<IPropertyDescriptor> specificProperties;
			private static List<IPropertyDescriptor> inheritedProperties;
			private static List<IPropertyDescriptor> propertyCollection;
			#pragma warning disable S4487, S3963, S3604
			/// <summary>
			/// Builds the field accessors, the metadata and the HasValidations descriptor once per
			/// type. The descriptor reads through the public HasValidations getter, so showing the
			/// property can trigger a cache refresh, and it is given no setter.
			/// </summary>
			static AbstractTaskValidations() {
				#region HasValidations
				_hasValidationsGetter = obj => obj._hasValidations;
				_hasValidationsSetter = (obj, val) => obj._hasValidations = val;

				HasValidationsPropertyMetadata = new PropertyMetadata("HasValidations", null, false, "", true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
				HasValidationsWasSkippedPropertyMetadata = new PropertyMetadata("HasValidationsWasSkipped", null, false, "", false, false, false, false, true, false, true, false, true, true, false, true, false, true, null);
			#endregion
			#region LocalVariables
				_localVariablesGetter = obj => obj._localVariables;
				_localVariablesSetter = (obj, val) => obj._localVariables = val;
				LocalVariablesCollectionMetadata = new CollectionMetadata(CollectionIndex.LocalVariables, "LocalVariables" , false , false , true , false , true , true , false , null, "All", false, typeof(Variables.LocalVariable.Kind), false , false , false , false , false , false , false , false , false, false);
			#endregion
			#region HasValidationsValueIsValid
				_hasValidationsValueIsValidGetter = obj => obj._hasValidationsValueIsValid;
				_hasValidationsValueIsValidSetter = (obj, val) => obj._hasValidationsValueIsValid = val;
			#endregion
				#region HasValidations
				Func<AbstractTaskValidations, bool> HasValidationsGetter = (obj) => { return obj.HasValidations; };
				HasValidationsPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.BooleanPropertyDescriptor<AbstractTaskValidations>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(PropertyType.LocalSource, "HasValidations", "HasValidations", null, null, true, false, true, false, false, false, false, x => false),
						o => HasValidationsPropertyMetadata,
						HasValidationsGetter,
						null			
		 );
				#endregion
			}
			#pragma warning restore S4487, S3963, S3604

			#region C'tors, initialization


		/// <summary>
		/// Every constructor starts from an empty local variables sequence, so later reads such as
		/// ChildCollectionIsEmpty never meet null.
		/// </summary>
		protected AbstractTaskValidations(AbstractObject parent) : base(parent) {
			_localVariables = Collections.EmptySequence<LocalVariable>();
			EnterWriteLock();
			try {
				
			}
			finally {
				ExitWriteLock();
			}
		}
			/// <summary>
			/// After initialization all cache properties are marked stale, so HasValidations is
			/// computed from the children on a later refresh instead of keeping its default.
			/// </summary>
			public override void OnAfterInit() {
				base.OnAfterInit();
				InvalidateAllCacheProperties();
			}

		protected AbstractTaskValidations(ObjectKey key) : base(key) {
			_localVariables = Collections.EmptySequence<LocalVariable>();
		}


		protected internal AbstractTaskValidations(AbstractObject parent, ObjectKey key) : base(parent, key) {
			_localVariables = Collections.EmptySequence<LocalVariable>();
			EnterWriteLock();
			try {
				
			}
			finally {
				ExitWriteLock();
			}
		}
			#endregion

			#region load/save
		#region BinaryLoad
		/// <summary>
		/// Reads the flag, its validity and then the local variables in the order Serialize writes
		/// them for undo; a null sequence read back is replaced with an empty one.
		/// </summary>
		protected AbstractTaskValidations(IUndoDeserializer reader) : base(reader) {
			_localVariables = Collections.EmptySequence<LocalVariable>();
			reader.Read(out _hasValidations);
			reader.Read(out _hasValidationsValueIsValid);
			reader.Read(out _localVariables);
			if(_localVariables == null) _localVariables = Collections.EmptySequence<LocalVariable>();
		}
		#endregion

		#region Binary Save

		/// <summary>
		/// The validity flag is written only for undo, and neither the flag nor its validity is
		/// written when the writer excludes HasValidations, so the undo reader depends on these
		/// same conditions holding.
		/// </summary>
		public override void Serialize(IBinarySerializer writer) {
			base.Serialize(writer);
			if (writer.ShouldSerialize(HasValidationsPropertyMetadata)) {
				writer.Write(_hasValidations);
				if (writer.ForUndo)  {
					writer.Write(_hasValidationsValueIsValid);
				}
			}
            if (writer.ShouldSerialize(LocalVariablesCollectionMetadata)) {
				writer.Write(_localVariables);
			}
		}
		#endregion
			#region Load and Save

		#region LoadPropertyAttributes        
		/// <summary>
		/// Validity is the inverse of the skipped marker: a file that skipped HasValidations loads
		/// with the cache marked stale, for example HasValidationsWasSkipped true gives
		/// _hasValidationsValueIsValid false.
		/// </summary>
		public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
			base.LoadPropertyAttributes(loader);
			_hasValidations = loader.GetBoolean(HasValidationsPropertyMetadata);
			_hasValidationsValueIsValid = !loader.GetBoolean(HasValidationsWasSkippedPropertyMetadata);
		}

		#endregion

		#region SavePropertyAttributes
		/// <summary>
		/// When HasValidations is not saved, HasValidationsWasSkipped=true is written in its place,
		/// and LoadPropertyAttributes turns that back into a stale cache.
		/// </summary>
		public override void SavePropertyAttributes(IXmlSerializer saver) {
			base.SavePropertyAttributes(saver);
			if (saver.ShouldSave(this, HasValidationsPropertyMetadata)) {
				saver.AddAttribute(HasValidationsPropertyMetadata, _hasValidations);
			}
			else {
				saver.AddAttribute(HasValidationsWasSkippedPropertyMetadata, true);
			}
		}
		#endregion
		
		#region LoadChildren
		protected override void InnerLoadChildren(IXmlDeserializer loader) {
			base.InnerLoadChildren(loader);

			if (loader.ShouldLoad(LocalVariablesCollectionMetadata)) {
				loader.LoadChildren(this, CollectionIndex.LocalVariables);
			}
		}
		#endregion

		#region SaveChildren
		public override void SaveChildren(IXmlSerializer saver) {
			base.SaveChildren(saver);

			if (saver.ShouldSave(this, LocalVariablesCollectionMetadata)) {
				saver.SaveChildren(this, LocalVariablesCollectionMetadata, LocalVariables, LocalVariables.Count);
			}
		}
		#endregion

		protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
			base.CallEventsForMergedProperties(wasSet);
			if (wasSet(HasValidationsPropertyMetadata)) {
				OnPropertyUpdate(HasValidationsPropertyMetadata);
			}
		}

		/// <summary>
		/// Skipped properties are collected for the caller. Otherwise the foreign value is copied
		/// with SetReason.Merge, which records undo and raises an update only when the value
		/// differs. Reading the foreign HasValidations may refresh that object's cache first.
		/// </summary>
		internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
			base.MergeRegularProperties(skippedProperties);
			var foreignObject = (AbstractTaskValidations)Match.ForeignObject;

			if (Match.SkipProperty(HasValidationsPropertyMetadata)) {
				skippedProperties.Add(HasValidationsPropertyMetadata);
			}
			else {
				SetHasValidations(foreignObject.HasValidations, SetReason.Merge);
			}
		}

		#endregion

		#endregion

			#region CacheProperties

		#region HasValidationsValueIsValid
		/// <summary>
		/// Setting false notifies the owner eSpace of an invalidation even when the flag is already
		/// false, but only an actual change records an undo entry.
		/// </summary>
		private bool HasValidationsValueIsValid {
			get {
	            return _hasValidationsValueIsValid;
			}
			set {
				if (!value) {
					OwnerESpace.OnCachePropertyInvalidation(this);
				}

				if (value != _hasValidationsValueIsValid) {
					Undo.Operations.CreateChangeField(this, _hasValidationsValueIsValidGetter, _hasValidationsValueIsValidSetter, typeof(bool));
					_hasValidationsValueIsValid = value;
				}
			}
		}
		#endregion
		internal void InvalidateHasValidations() {
			HasValidationsValueIsValid = false;
			}
				/// <summary>
				/// Chains to the base, then marks HasValidations stale.
				/// </summary>
				internal override void InvalidateAllCacheProperties() {		base.InvalidateAllCacheProperties();
		
		
				InvalidateHasValidations();
		
		
			}
		
			internal override bool HasInvalidCacheProperties {
		        get {
					return  base.HasInvalidCacheProperties || !HasValidationsValueIsValid || false || false || false || false
		               || false
		;
		        }
		    }
		
		    /// <summary>
		    /// Validity is set to true before computing, and the result goes through the undoable
		    /// setter, so both changes are recorded and the property update fires only when the
		    /// computed value differs.
		    /// </summary>
		    internal override void RefreshCacheProperties() {
				base.RefreshCacheProperties();
				if (!HasValidationsValueIsValid) {
					HasValidationsValueIsValid = true;
					HasValidations = CalculateHasValidations();
				}
		
		    }

		/// <summary>
		/// A freshly loaded object treats its stored HasValidations as current.
		/// </summary>
		internal override void OnAfterLoad() {
			base.OnAfterLoad();
			_hasValidationsValueIsValid = true;
		}

		/// <summary>
		/// Import and merge refreshes mark the caches stale before the base refresh runs; other
		/// reasons leave them as they are.
		/// </summary>
		protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
			if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) {
				InvalidateAllCacheProperties();
			}
			
			base.InnerRefreshState(reason, wasSet, additionalDataGetter);
		}

			#endregion

			#region Property Collection

			/// <summary>
			/// Built once per type: the HasValidations descriptor, then a wrapper that exposes the
			/// LocalVariables children.
			/// </summary>
			protected override List<IPropertyDescriptor> SpecificPropertyCollection {
				get {
					if (specificProperties == null) {
						specificProperties = new List<IPropertyDescriptor>
						{
							HasValidationsPropertyDescriptor,
							new ChildrenWrapperPropertyDescriptor(CollectionIndex.LocalVariables, "LocalVariables"),    };
					}

					return specificProperties;
				}
			}

			/// <summary>
			/// Built once under a lock on the type, from the inherited list followed by the
			/// specific properties and then reordered by CustomizePropertiesOrder; later calls
			/// return the same list instance.
			/// </summary>
			protected override List<IPropertyDescriptor> PropertyCollection {
				get {
					lock (typeof(AbstractTaskValidations)) {
						if (inheritedProperties == null) {
							inheritedProperties = new List<IPropertyDescriptor>();
						}

						if (propertyCollection == null) {
							// notice that new properties added are always added last.
							propertyCollection = new List<IPropertyDescriptor>();
							propertyCollection.AddRange(inheritedProperties);
							propertyCollection.AddRange(SpecificPropertyCollection);
	                        CustomizePropertiesOrder(propertyCollection);
						}

						return propertyCollection;
					}
				}
			}
			#endregion

			#region Verify
			/// <summary>
			/// Reading HasValidations may refresh the cache first. When the flag is false, a
			/// ValidationsRequired message is added for this flow.
			/// </summary>
			internal override void InnerVerify(Action<VerifyMessage> addMessage) {
				base.InnerVerify(addMessage);
				if (!HasValidations) {
					addMessage(new VerifyMessage(this, VerifyMessageId.ValidationsRequired));
				}
			}

			#endregion
			#region Computing properties

			/// <summary>
			/// True if any direct child is a Validate node, or if any direct ExecuteScriptAction
			/// calls a script action that has validations itself; a call with no script action
			/// counts as none. Only direct children are inspected here, but the nested
			/// HasValidations read carries the check into the called script actions.
			/// </summary>
			private bool CalculateHasValidations() {
				return this.GetDirectChildrenOfType<Validate>().Any() || this.GetDirectChildrenOfType<ExecuteScriptAction>().Any(executeScriptAction => executeScriptAction.ScriptAction != null && executeScriptAction.ScriptAction.HasValidations);
			}
			#endregion

			/// <summary>
			/// Users cannot delete this flow when its parent is a tutorial SubTask; under any other
			/// parent it stays deletable.
			/// </summary>
			public override bool CanBeUserDeleted => !(GetParent() is TutorialWidgets.SubTask);
		}
	}
}
