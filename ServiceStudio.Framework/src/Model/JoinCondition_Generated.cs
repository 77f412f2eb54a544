/*
 * Models one join inside a combine-sources operation: a Boolean condition expression, left and
 * right data sources, a join type and a child collection of metadata objects. Each property write
 * goes through a private Set method that takes the object's write lock, records the change with
 * Operations.CreateChangeField, updates referer links on the sources and raises OnPropertyUpdate.
 * When a source is cleared by reference replacement or merge, a PreviousValue keeps its name and
 * is registered with the owner ESpace. Rebind and InnerRefreshState later use it to reattach a
 * matching source. The static constructor builds the property metadata and descriptors that
 * serialization, merge, verification and the property listings all depend on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Serialization;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Verify;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Hashes;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Scope;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation;
using Enumerations = BridaNia.Model.Implementation.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Expressions;
using ServiceStudio.Undo;

#pragma warning disable 0169, 1591

namespace ServiceStudio.Model {
	public sealed partial class JoinCondition: AbstractObject, BridaNia.Model.Logic.Aggregates.Full.IJoin, BridaNia.Model.Logic.Aggregates.Database.IJoin, IObjectWithPropertiesReferedByName, IReferer, IParent<AbstractMetadata> {
		/// <summary>
		/// Per-instance cache for the Properties getter. It is filled on the first read and then
		/// returned unchanged, so later changes to base.Properties are not seen by this instance.
		/// </summary>
		private IEnumerable<PropertyDescriptor> properties;
		/// <summary>
		/// Static caches shared by every JoinCondition. SpecificPropertyCollection fills
		/// specificProperties lazily, and PropertyCollection fills propertyCollection under a lock
		/// on the type. inheritedProperties is only ever set to an empty list here.
		/// </summary>
		private static List<IPropertyDescriptor> specificProperties;
		private static List<IPropertyDescriptor> inheritedProperties;
		private static List<IPropertyDescriptor> propertyCollection;
		#region Fields
		/// <summary>
		/// Collection index that AcceptsKindInCollection, TryGetChildCollection,
		/// ChildCollectionIsEmpty and load/merge use to route calls to the Metadata sequence.
		/// </summary>
		private static readonly CollectionIndex MetadataIndex = CollectionIndex.Metadata;
		/// <summary>
		/// Collection index of the single condition expression. ConditionCollectionMetadata and
		/// ConditionPropertyDescriptor both receive it, so those two must keep agreeing on it.
		/// </summary>
		private static readonly CollectionIndex ConditionIndex = CollectionIndex.Condition;

		/// <summary>
		/// Backing field for the one expression child. TryGetChildCollection exposes it as a
		/// sequence of zero or one items, and ChildCollectionIsEmpty treats null as empty.
		/// </summary>
		private ServiceStudio.Expressions.AbstractExpression _condition;
		private DataSource _leftSource;
		/// <summary>
		/// Holds the name of a left source that was removed while this join still pointed at it.
		/// While it is non-null it is registered with OwnerESpace as a named reference. Setting a
		/// non-null LeftSource clears it.
		/// </summary>
		private PreviousValue _previousLeftSourceValue;
		private DataSource _rightSource;
		private PreviousValue _previousRightSourceValue;
		/// <summary>
		/// Starts as the enum default. For objects created through the public constructors,
		/// InitializeDefaultValues replaces Unknown with Inner. Objects built from an ObjectKey
		/// keep whatever the loader or merge writes here.
		/// </summary>
		private BridaNia.Model.Implementation.Enumerations.JoinType _joinType;
		/// <summary>
		/// Starts as the shared empty sequence, not null. AddChild and
		/// InitializeCollectionDuringLoad swap in a real sequence, so code holding the old instance
		/// will not see later children.
		/// </summary>
		private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();

		/// <summary>
		/// These field-level delegate pairs are handed to Operations.CreateChangeField just before
		/// each field write. They read and write the fields directly. The delegates built in the
		/// static constructor for the descriptors go through the public properties, and so through
		/// the Set methods.
		/// </summary>
		private static readonly Func<JoinCondition, ServiceStudio.Expressions.AbstractExpression> _conditionGetter;
		private static readonly Action<JoinCondition, ServiceStudio.Expressions.AbstractExpression> _conditionSetter;
		private static readonly Func<JoinCondition, DataSource> _leftSourceGetter;
		private static readonly Action<JoinCondition, DataSource> _leftSourceSetter;
		private static readonly Func<JoinCondition, PreviousValue> _previousLeftSourceValueGetter;
		private static readonly Action<JoinCondition, PreviousValue> _previousLeftSourceValueSetter;
		private static readonly Func<JoinCondition, DataSource> _rightSourceGetter;
		private static readonly Action<JoinCondition, DataSource> _rightSourceSetter;
		private static readonly Func<JoinCondition, PreviousValue> _previousRightSourceValueGetter;
		private static readonly Action<JoinCondition, PreviousValue> _previousRightSourceValueSetter;
		private static readonly Func<JoinCondition, BridaNia.Model.Implementation.Enumerations.JoinType> _joinTypeGetter;
		private static readonly Action<JoinCondition, BridaNia.Model.Implementation.Enumerations.JoinType> _joinTypeSetter;
		private static readonly Func<JoinCondition, ISSSequence<AbstractMetadata>> _metadataGetter;
		private static readonly Action<JoinCondition, ISSSequence<AbstractMetadata>> _metadataSetter;

		/// <summary>
		/// Property identities used for change notifications, ShouldSerialize and ShouldSave
		/// filters, merge skip checks and merged-property events.
		/// </summary>
		public static readonly PropertyMetadata ConditionPropertyMetadata;
		public static readonly PropertyMetadata LeftSourcePropertyMetadata;
		public static readonly PropertyMetadata PreviousLeftSourceValuePropertyMetadata;
		public static readonly PropertyMetadata RightSourcePropertyMetadata;
		public static readonly PropertyMetadata PreviousRightSourceValuePropertyMetadata;
		public static readonly PropertyMetadata JoinTypePropertyMetadata;
		public static readonly CollectionMetadata MetadataCollectionMetadata;
		public static readonly CollectionMetadata ConditionCollectionMetadata;

		/// <summary>
		/// Descriptors used for verification, name lookup, expression routing and the property
		/// listings. The two previous-value descriptors are linked to their source descriptor in
		/// the static constructor.
		/// </summary>
		public static readonly ExpressionPropertyDescriptor<JoinCondition> ConditionPropertyDescriptor;
		public static readonly JoinConditionDataSourcePropertyDescriptor LeftSourcePropertyDescriptor;
		public static readonly PreviousValuePropertyDescriptor<JoinCondition> PreviousLeftSourceValuePropertyDescriptor;
		public static readonly JoinConditionDataSourcePropertyDescriptor RightSourcePropertyDescriptor;
		public static readonly PreviousValuePropertyDescriptor<JoinCondition> PreviousRightSourceValuePropertyDescriptor;
		public static readonly EnumPropertyDescriptor<JoinCondition, BridaNia.Model.Implementation.Enumerations.JoinType> JoinTypePropertyDescriptor;
		#endregion Fields

		#region V1 Interface
		/// <summary>
		/// Adapters for the two IJoin interfaces. Both the Full and the Database variants forward
		/// to the same members, so a change reached through either one goes through the same
		/// setters.
		/// </summary>
		BridaNia.Model.IExpression BridaNia.Model.Logic.Aggregates.Full.IJoin.Condition {
			get {
				return Condition;
			}
		}
		void BridaNia.Model.Logic.Aggregates.Full.IJoin.SetCondition(string value) {
			SetCondition(value);
		}
		/// <summary>
		/// The enum is cast by numeric value between the API JoinType and the implementation
		/// JoinType. The mapping stays right only while both enums give the same number to the same
		/// member.
		/// </summary>
		BridaNia.Model.Enumerations.JoinType BridaNia.Model.Logic.Aggregates.Full.IJoin.JoinType {
			get {
				return (BridaNia.Model.Enumerations.JoinType)JoinType;
			}
			// Goes through the public JoinType property, so the PropertyChanged path applies,
			// including the ValidateJoinTypeChange check.
			set {
				JoinType = (BridaNia.Model.Implementation.Enumerations.JoinType)value;
			}
		}
		BridaNia.Model.Logic.Aggregates.Full.IAliasedSource BridaNia.Model.Logic.Aggregates.Full.IJoin.LeftSource {
			get {
				return LeftSource;
			}
			set {
				// The API value is converted with ModelExtensions.TryCast and then assigned
				// through LeftSource. Referer links and previous-value handling in SetLeftSource
				// still run.
				LeftSource = ServiceStudio.Model.API.V1.ModelExtensions.TryCast<DataSource>(this, value, "LeftSource");
			}
		}
		BridaNia.Model.Logic.Aggregates.Full.IAliasedSource BridaNia.Model.Logic.Aggregates.Full.IJoin.RightSource {
			get {
				return RightSource;
			}
			set {
				RightSource = ServiceStudio.Model.API.V1.ModelExtensions.TryCast<DataSource>(this, value, "RightSource");
			}
		}
		IEnumerable<string> BridaNia.Model.Logic.Aggregates.Full.IJoin.TextResourcesIds {
			get {
				return GetTextResourcesIds();
			}
		}
		/// <summary>
		/// A lambda is passed rather than the sequence itself, which lets the wrapper reach the
		/// Metadata sequence current at read time. This matters because AddChild and load replace
		/// the _metadata instance.
		/// </summary>
		BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.Logic.Aggregates.Full.IJoin.Metadata {
			get {
				return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);
			}
		}
		IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.Logic.Aggregates.Full.IJoin.TextResources {
			get {
				// TextResources may be null. In that case an empty enumeration is returned, so
				// callers can iterate without a null check.
				IEnumerable<BridaNia.Model.ITextResource> resources = TextResources?.Resources;
				return resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
			}
		}
		/// <summary>
		/// Creates a metadata object of type T through ModelFactory, with this join as the parent,
		/// no key and managedBy as the only extra constructor argument.
		/// </summary>
		T BridaNia.Model.Logic.Aggregates.Full.IJoin.CreateMetadata<T>(string name, string managedBy) {
			return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, new object[] { managedBy });
		}
		void BridaNia.Model.Logic.Aggregates.Full.IJoin.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) {
			// Converts the API culture value to a CultureInfo before delegating to the inherited
			// translation method.
			CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
		}
		void BridaNia.Model.Logic.Aggregates.Full.IJoin.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) {
			CreateOrUpdateTranslationBehavior(id, behavior);
		}
		BridaNia.Model.IExpression BridaNia.Model.Logic.Aggregates.Database.IJoin.Condition {
			get {
				return Condition;
			}
		}
		void BridaNia.Model.Logic.Aggregates.Database.IJoin.SetCondition(string value) {
			SetCondition(value);
		}
		BridaNia.Model.Enumerations.JoinType BridaNia.Model.Logic.Aggregates.Database.IJoin.JoinType {
			get {
				return (BridaNia.Model.Enumerations.JoinType)JoinType;
			}
			set {
				JoinType = (BridaNia.Model.Implementation.Enumerations.JoinType)value;
			}
		}
		BridaNia.Model.Logic.Aggregates.Database.IAliasedSource BridaNia.Model.Logic.Aggregates.Database.IJoin.LeftSource {
			get {
				return LeftSource;
			}
			set {
				LeftSource = ServiceStudio.Model.API.V1.ModelExtensions.TryCast<DataSource>(this, value, "LeftSource");
			}
		}
		BridaNia.Model.Logic.Aggregates.Database.IAliasedSource BridaNia.Model.Logic.Aggregates.Database.IJoin.RightSource {
			get {
				return RightSource;
			}
			set {
				RightSource = ServiceStudio.Model.API.V1.ModelExtensions.TryCast<DataSource>(this, value, "RightSource");
			}
		}
		/// <summary>
		/// Reports the Full IJoin as this object's API interface, even though the Database IJoin is
		/// implemented as well.
		/// </summary>
		protected override Type V1Interface {
			get {
				return typeof(BridaNia.Model.Logic.Aggregates.Full.IJoin);
			}
		}
		public sealed override AbstractObjectKind AbstractObjectKind {
			get {
				return AbstractObjectKind<JoinCondition.Kind>.Instance;
			}
		}
		#endregion V1 Interface

		#region Properties
		#region Generated
		#region Setters
		/// <summary>
		/// Does nothing when the same instance is passed again. Otherwise it records the change,
		/// assigns the field and raises the update only when SkipPropertyUpdate allows it. The
		/// source and join-type setters always raise their update.
		/// </summary>
		private void SetCondition(ServiceStudio.Expressions.AbstractExpression value, SetReason reason) {
			if (!ReferenceEquals(_condition, value)) {
				EnterWriteLock();
				try {
					Operations.CreateChangeField<JoinCondition, ServiceStudio.Expressions.AbstractExpression>(this, _conditionGetter, _conditionSetter, ConditionPropertyDescriptor.PropertyCSharpType);
					_condition = value;
					if (!SkipPropertyUpdate(value)) {
						OnPropertyUpdate(ConditionPropertyMetadata);
					}
				} finally {
					ExitWriteLock();
				}
			}
		}
		/// <summary>
		/// Order of steps: capture the old source, record the change, assign, link the new source,
		/// unlink the old one, then adjust the previous value. For example, if ReplaceReferences
		/// swaps source A for an object that is not a DataSource, value is null and reason is
		/// ReferenceReplaced, so PreviousLeftSourceValue is built from A. Clearing the source
		/// through the LeftSource property uses PropertyChanged and keeps no previous value.
		/// </summary>
		private void SetLeftSource(DataSource value, SetReason reason) {
			if (!ReferenceEquals(_leftSource, value)) {
				EnterWriteLock();
				try {
					// The old source has to be captured before the assignment, because both
					// RemoveReferer and the PreviousValue below need it.
					var previousSource = _leftSource;
					Operations.CreateChangeField<JoinCondition, DataSource>(this, _leftSourceGetter, _leftSourceSetter, LeftSourcePropertyDescriptor.PropertyCSharpType);
					_leftSource = value;
					// The ReferenceEquals guard above ensures the new and old sources differ here,
					// so adding and removing the referer never cancel each other on one object.
					if (_leftSource != null) {
						_leftSource.AddReferer(this);
					}
					if (previousSource != null) {
						previousSource.RemoveReferer(this);
					}
					if (value == null) {
						// A zombie join does not keep a previous value, so it is never registered
						// for rebinding.
						if (reason == SetReason.ReferenceReplaced && !IsZombie) {
							// Assigned through the private property, so SetPreviousLeftSourceValue
							// registers the new value with OwnerESpace as a named reference.
							PreviousLeftSourceValue = new PreviousValue((IReferer)this, (IReferedByName)previousSource);
						}
					} else {
						// Any non-null source makes the remembered name obsolete. Clearing it also
						// unregisters it from OwnerESpace.
						PreviousLeftSourceValue = null;
					}
					OnPropertyUpdate(LeftSourcePropertyMetadata);
				} finally {
					ExitWriteLock();
				}
			}
		}
		/// <summary>
		/// Unregisters the old value before recording the change and registers the new one
		/// afterwards, so OwnerESpace holds at most this join's current left previous value.
		/// Replacing value P1 with P2 unregisters P1 and registers P2. Setting null only
		/// unregisters.
		/// </summary>
		private void SetPreviousLeftSourceValue(PreviousValue value, SetReason reason) {
			if (!ReferenceEquals(_previousLeftSourceValue, value)) {
				EnterWriteLock();
				try {
					if (_previousLeftSourceValue != null) {
						OwnerESpace.UnregisterNamedReference((IObjectWithPropertiesReferedByName)this, _previousLeftSourceValue);
					}
					Operations.CreateChangeField<JoinCondition, PreviousValue>(this, _previousLeftSourceValueGetter, _previousLeftSourceValueSetter, PreviousLeftSourceValuePropertyDescriptor.PropertyCSharpType);
					_previousLeftSourceValue = value;
					if (_previousLeftSourceValue != null) {
						OwnerESpace.RegisterNamedReference((IObjectWithPropertiesReferedByName)this, _previousLeftSourceValue);
					}
					OnPropertyUpdate(PreviousLeftSourceValuePropertyMetadata);
				} finally {
					ExitWriteLock();
				}
			}
		}
		/// <summary>
		/// Same steps as SetLeftSource, applied to the right side and its PreviousRightSourceValue.
		/// </summary>
		private void SetRightSource(DataSource value, SetReason reason) {
			if (!ReferenceEquals(_rightSource, value)) {
				EnterWriteLock();
				try {
					var previousSource = _rightSource;
					Operations.CreateChangeField<JoinCondition, DataSource>(this, _rightSourceGetter, _rightSourceSetter, RightSourcePropertyDescriptor.PropertyCSharpType);
					_rightSource = value;
					if (_rightSource != null) {
						_rightSource.AddReferer(this);
					}
					if (previousSource != null) {
						previousSource.RemoveReferer(this);
					}
					if (value == null) {
						if (reason == SetReason.ReferenceReplaced && !IsZombie) {
							PreviousRightSourceValue = new PreviousValue((IReferer)this, (IReferedByName)previousSource);
						}
					} else {
						PreviousRightSourceValue = null;
					}
					OnPropertyUpdate(RightSourcePropertyMetadata);
				} finally {
					ExitWriteLock();
				}
			}
		}
		/// <summary>
		/// Same unregister-then-register sequence as SetPreviousLeftSourceValue, for the right
		/// side.
		/// </summary>
		private void SetPreviousRightSourceValue(PreviousValue value, SetReason reason) {
			if (!ReferenceEquals(_previousRightSourceValue, value)) {
				EnterWriteLock();
				try {
					if (_previousRightSourceValue != null) {
						OwnerESpace.UnregisterNamedReference((IObjectWithPropertiesReferedByName)this, _previousRightSourceValue);
					}
					Operations.CreateChangeField<JoinCondition, PreviousValue>(this, _previousRightSourceValueGetter, _previousRightSourceValueSetter, PreviousRightSourceValuePropertyDescriptor.PropertyCSharpType);
					_previousRightSourceValue = value;
					if (_previousRightSourceValue != null) {
						OwnerESpace.RegisterNamedReference((IObjectWithPropertiesReferedByName)this, _previousRightSourceValue);
					}
					OnPropertyUpdate(PreviousRightSourceValuePropertyMetadata);
				} finally {
					ExitWriteLock();
				}
			}
		}
		/// <summary>
		/// An equal value returns before any check. ValidateJoinTypeChange runs only for
		/// PropertyChanged, so merge writes bypass it.
		/// </summary>
		private void SetJoinType(BridaNia.Model.Implementation.Enumerations.JoinType value, SetReason reason) {
			if (_joinType != value) {
				EnterWriteLock();
				try {
					if (reason == SetReason.PropertyChanged) {
						ValidateJoinTypeChange(ref value);
					}
					Operations.CreateChangeField<JoinCondition, BridaNia.Model.Implementation.Enumerations.JoinType>(this, _joinTypeGetter, _joinTypeSetter, JoinTypePropertyDescriptor.PropertyCSharpType);
					_joinType = value;
					OnPropertyUpdate(JoinTypePropertyMetadata);
				} finally {
					ExitWriteLock();
				}
			}
		}
		/// <summary>
		/// Asserts through DebugExtensions that a join type set by a property change is not Right.
		/// The ref parameter would let the check replace the value, but it does not change it here.
		/// </summary>
		private void ValidateJoinTypeChange(ref BridaNia.Model.Implementation.Enumerations.JoinType newValue) {
			DebugExtensions.MustNotBe(newValue, Enumerations.JoinType.Right);
		}
		#endregion Setters
		#region Child Accessors
		/* From ServiceStudio.Model.JoinCondition */
		/// <summary>A select with Condition</summary>
		/// <remarks>
		/// This property can also be accessed using <see cref="GetExpression"/>
		/// and <see cref="SetExpression"/>
		/// </remarks>
		public ServiceStudio.Expressions.AbstractExpression Condition {
			get {
				return _condition;
			}
		}
		/// <summary>
		/// Sets the condition from source text through AbstractExpression.SetExpression with the
		/// condition descriptor. The API interfaces and the attribute load path both use this
		/// overload.
		/// </summary>
		public void SetCondition(string value) {
			AbstractExpression.SetExpression(this, ConditionPropertyDescriptor, value);
		}
		/* From ServiceStudio.Model.JoinCondition */
		/// <summary>Data source on left hand side of the join</summary>
		/// <remarks>
		/// The left source must not be null in all legal instances
		/// </remarks>
		public DataSource LeftSource {
			get {
				return _leftSource;
			}
			set {
				// Uses PropertyChanged, so setting null here clears the source without keeping a
				// previous value.
				SetLeftSource(value, SetReason.PropertyChanged);
			}
		}
		/* From ServiceStudio.Model.JoinCondition */
		/// <summary>Auxiliary field created when the left source of the join is removed</summary>
		public PreviousValue PreviousLeftSourceValue {
			get {
				return _previousLeftSourceValue;
			}
			// Private setter, so previous values are changed only by this class's own setters,
			// merge and refresh code.
			private set {
				SetPreviousLeftSourceValue(value, SetReason.PropertyChanged);
			}
		}
		/* From ServiceStudio.Model.JoinCondition */
		/// <summary>Data source on right hand side of the join</summary>
		/// <remarks>
		/// The right source must not be null in all legal instances
		/// </remarks>
		public DataSource RightSource {
			get {
				return _rightSource;
			}
			set {
				SetRightSource(value, SetReason.PropertyChanged);
			}
		}
		/* From ServiceStudio.Model.JoinCondition */
		/// <summary>Auxiliary field created when the right source of the join is removed</summary>
		public PreviousValue PreviousRightSourceValue {
			get {
				return _previousRightSourceValue;
			}
			private set {
				SetPreviousRightSourceValue(value, SetReason.PropertyChanged);
			}
		}
		/* From ServiceStudio.Model.JoinCondition */
		/// <summary>Type of join being performed.</summary>
		public BridaNia.Model.Implementation.Enumerations.JoinType JoinType {
			get {
				return _joinType;
			}
			set {
				SetJoinType(value, SetReason.PropertyChanged);
			}
		}
		/* From ServiceStudio.Model.JoinCondition */
		public DataSetOperations.CombineSources Parent {
			get {
				// The cast fails when the parent is not a CombineSources. Kind.IsAllowedInKind
				// restricts parents to that kind.
				return (DataSetOperations.CombineSources)GetParent();
			}
		}
		#endregion Child Accessors
		#endregion Generated
		#region Specified
		#region Join Metadata
		public ISSSequence<AbstractMetadata> Metadata {
			get {
				return _metadata;
			}
			// Records the change but takes no lock and raises no event. AddChild raises the
			// collection update itself after calling this.
			private set {
				if (!ReferenceEquals(_metadata, value)) {
					Operations.CreateChangeField<JoinCondition, ISSSequence<AbstractMetadata>>(this, _metadataGetter, _metadataSetter);
					_metadata = value;
				}
			}
		}
		/// <summary>
		/// Reorders the local metadata to match the foreign object unless the metadata collection
		/// is skipped. ChildMoved is raised only when MergeOrderWith reports a change.
		/// </summary>
		internal override void MergeSequencesOrder () {
			base.MergeSequencesOrder();
			var foreign = (JoinCondition)Match.ForeignObject;
			if( !Match.SkipProperty(MetadataIndex) && Metadata != null && Metadata.MergeOrderWith(foreign.Metadata) ) {
				OnCollectionUpdate( MetadataCollectionMetadata, UpdateReason.ChildMoved );
			}
		}
		#endregion
		#endregion Specified
		#endregion Properties

		#region Methods
		#region Generated
		#region Visitor
		/// <summary>
		/// Hands the parent together with this join to the action.
		/// </summary>
		public sealed override void Execute(ParentDependentAction action) {
			action.Execute(Parent, this);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public sealed override void Accept(Visitor visitor) {
			visitor.Visit(this);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
			return visitor.OnEnter(this);
		}
		[System.Diagnostics.DebuggerNonUserCode]
		protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
			visitor.OnExit(this);
		}
		#endregion Visitor
		#region Properties System
		/// <summary>
		/// The first call concatenates the base descriptors with this type's six and stores the
		/// result as an array. Later calls return that cached array.
		/// </summary>
		public override IEnumerable<PropertyDescriptor> Properties {
			get {
				if (properties == null)
					properties = base.Properties.Concat(ConditionPropertyDescriptor, LeftSourcePropertyDescriptor, PreviousLeftSourceValuePropertyDescriptor, RightSourcePropertyDescriptor, PreviousRightSourceValuePropertyDescriptor, JoinTypePropertyDescriptor).ToArray();
				return properties;
			}
		}
		/// <summary>
		/// Compares the name with each descriptor name in turn. Unmatched names, including null,
		/// fall through to the base lookup.
		/// </summary>
		public override PropertyDescriptor GetPropertyByName (string name) {
			if( name == ConditionPropertyDescriptor.Name ) return ConditionPropertyDescriptor;
			if( name == LeftSourcePropertyDescriptor.Name ) return LeftSourcePropertyDescriptor;
			if( name == PreviousLeftSourceValuePropertyDescriptor.Name ) return PreviousLeftSourceValuePropertyDescriptor;
			if( name == RightSourcePropertyDescriptor.Name ) return RightSourcePropertyDescriptor;
			if( name == PreviousRightSourceValuePropertyDescriptor.Name ) return PreviousRightSourceValuePropertyDescriptor;
			if( name == JoinTypePropertyDescriptor.Name ) return JoinTypePropertyDescriptor;
			return base.GetPropertyByName(name);
		}
		#endregion Properties System
		#region Verification
		/// <summary>
		/// Only the condition gets full validation. The two sources get mandatory checks only, and
		/// JoinType and the previous values are not checked here.
		/// </summary>
		protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
			base.ValidateProperties(addMessage);
			ConditionPropertyDescriptor.Validate(this, addMessage);
			LeftSourcePropertyDescriptor.ValidateMandatory(this, addMessage);
			RightSourcePropertyDescriptor.ValidateMandatory(this, addMessage);
		}
		#endregion Verification
		#region Children System
		[System.Diagnostics.DebuggerNonUserCode]
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
			if (typeof(Type) == typeof(IIntermediateObject)) {
				yield return MetadataCollectionMetadata;
				yield break;
			}
			CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
		}
		[System.Diagnostics.DebuggerNonUserCode]
		public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
			if (typeof(Type) == typeof(IIntermediateObject)) {
				yield return MetadataCollectionMetadata;
				yield break;
			}
			CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
		}
		#endregion System
		#endregion Generated
		#region Generated
		#region Property Collection Metadata Constants
		/// <summary>
		/// Lists the instance collections in this order: inherited text resources, then metadata,
		/// then the condition expression.
		/// </summary>
		public sealed override IEnumerable<CollectionMetadata> ChildCollections {
			get {
				yield return AbstractObject.TextResourcesCollectionMetadata;
				yield return MetadataCollectionMetadata;
				yield return ConditionCollectionMetadata;
			}
		}
		#endregion Property Collection Metadata Constants
		#region Collection Generic Code
		#region Add/Remove
		/// <summary>
		/// Metadata accepts only metadata kinds and the condition slot accepts only expression
		/// kinds, and each kind must also allow this parent.
		/// </summary>
		public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
			if (collectionIndex == MetadataIndex)
				return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
			if( collectionIndex == ConditionPropertyDescriptor.CollectionIndex )
				return childKind is AbstractExpressionKind && childKind.IsAllowedIn( this );
			return base.AcceptsKindInCollection(collectionIndex, childKind);
		}
		/// <summary>
		/// The condition slot is returned as a fresh sequence built from Condition, holding zero or
		/// one items.
		/// </summary>
		protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
			if (collectionIndex == MetadataIndex)
				return Metadata;
			if( collectionIndex == ConditionPropertyDescriptor.CollectionIndex ) return Condition.ToSSSequence();
			return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
		}
		/// <summary>
		/// For Metadata only. If the current sequence is empty, a new one is made with the given
		/// capacity. Otherwise the existing entries must all be system-structure objects, and they
		/// are copied into a larger sequence. For example, 2 system entries and capacity 3 give a
		/// sequence of capacity 5 with those 2 first.
		/// </summary>
		internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
			if (collectionIndex == MetadataIndex) {
				if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
					DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
				} else {
					// Optimization
					DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
				}
				if (_metadata.IsEmpty()) {
					_metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
				} else {
					DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
					var tempCollection = _metadata;
					_metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + tempCollection.Count);
					_metadata.AddAll(tempCollection);
				}
				return;
			}
			base.InitializeCollectionDuringLoad(collectionIndex, capacity);
		}
		#endregion Add/Remove
		#region State
		/// <summary>
		/// The condition slot counts as empty exactly when Condition is null.
		/// </summary>
		public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
			if (collectionIndex == MetadataIndex)
				return this.Metadata.IsEmpty();
			if( collectionIndex == ConditionPropertyDescriptor.CollectionIndex ) return Condition == null;
			return base.ChildCollectionIsEmpty(collectionIndex);
		}
		#endregion State
		#endregion Collection Generic Code
		#region Collection Codegen
		/// <summary>
		/// Swaps in a real sequence in place of the empty placeholder, then adds the child and
		/// checks the result. This happens inside DoModelChangeAffectingScopeCaches. The after-add
		/// hook and the ChildCreated update run only after that change completes.
		/// </summary>
		void IParent<AbstractMetadata>.AddChild (AbstractMetadata child, bool isLazyLoading) {
			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
				{
					Metadata = Metadata.Initialize(this, MetadataCollectionMetadata);
					var operationResult = Metadata.Add(child);
					operationResult.AndCheckResult();
				}
			});
			OnAfterChildAdded(child);
			OnCollectionUpdate( MetadataCollectionMetadata,  UpdateReason.ChildCreated);
		}
		void IParent<AbstractMetadata>.RemoveChild (AbstractMetadata child) {
			// The index is found and checked before removal, because OnAfterChildRemoved needs the
			// position the child had.
			var indexInParent = Metadata.IndexOf(child).AndCheckResult();
			OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
				Metadata.RemoveAt(indexInParent);
			});
			OnCollectionUpdate( MetadataCollectionMetadata,  UpdateReason.ChildDeleted);
			OnAfterChildRemoved(child, indexInParent);
		}
		/// <summary>
		/// Forwards a child's change as a ChildUpdated update on the metadata collection, passing
		/// along the original change details and the tracking flag.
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
		/// <summary>
		/// Any metadata kind maps to the Metadata collection. Other kinds are left to the base.
		/// </summary>
		public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
			if (kind is AbstractMetadataKind) return MetadataCollectionMetadata;
			return base.GetChildCollectionMetadataForKind(kind);
		}
		#endregion Collection Codegen
		#region Expression Management
		/// <summary>
		/// The condition is this type's only expression slot.
		/// </summary>
		public override IEnumerable<CollectionMetadata> Expressions {
			get {
				yield return ConditionCollectionMetadata;
			}
		}
		public override AbstractExpression GetExpression(CollectionIndex expressionIndex) {
			if (expressionIndex == ConditionPropertyDescriptor.CollectionIndex)
				return Condition;
			return base.GetExpression(expressionIndex);
		}
		/// <summary>
		/// Asserts that no condition is set yet, stores the expression through the private setter,
		/// then runs the after-add hook. Expressions bound to other descriptors go to the base.
		/// </summary>
		protected override void AddExpression(AbstractExpression child) {
			if (child.AssociatedProperty.AsPropertyDescriptor == ConditionPropertyDescriptor) {
				DebugExtensions.MustNotBeSet(Condition);
				SetCondition(child, SetReason.PropertyChanged);
				OnAfterChildAdded(child);
				return;
			}
			base.AddExpression(child);
		}
		/// <summary>
		/// Asserts that a condition is present, then clears it through the private setter.
		/// </summary>
		protected override void RemoveExpression(AbstractExpression child) {
			if (child.AssociatedProperty.AsPropertyDescriptor == ConditionPropertyDescriptor) {
				DebugExtensions.MustBeSet(Condition);
				SetCondition(null, SetReason.PropertyChanged);
				return;
			}
			base.RemoveExpression(child);
		}
		protected override CollectionMetadata GetExpressionCollectionId(AbstractExpression child) {
			if (child.AssociatedProperty.AsPropertyDescriptor == ConditionPropertyDescriptor) {
				return ConditionCollectionMetadata;
			}
			return base.GetExpressionCollectionId(child);
		}
		/// <summary>
		/// The condition must evaluate to Boolean in the owner ESpace. Other expression descriptors
		/// defer to the base.
		/// </summary>
		public sealed override RequiredTypes GetRequiredExpressionTypes(PropertyDescriptors.IExpressionPropertyDescriptor exprProperty) {
			RequiredTypes requiredType;
			if( exprProperty.AsPropertyDescriptor == ConditionPropertyDescriptor ) {
				requiredType = new RequiredTypes(OwnerESpace, TypeKind.Boolean);
			} else {
				requiredType = base.GetRequiredExpressionTypes(exprProperty);
			}
			return requiredType;
		}
		public sealed override void ValidateMandatoryOfExpression(PropertyDescriptors.IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage) {
			if (exprProperty.AsPropertyDescriptor == ConditionPropertyDescriptor) {
				ConditionPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
			} else
				base.ValidateMandatoryOfExpression(exprProperty, addMessage);
		}
		#endregion Expression Management
		#endregion Generated
		#region Extra defaults initialization
		/// <summary>
		/// Inner is the default join type. InitializeDefaultValues and the JoinType descriptor
		/// default both read it here.
		/// </summary>
		public BridaNia.Model.Implementation.Enumerations.JoinType JoinTypeDefaultValue {
			get {
				return Enumerations.JoinType.Inner;
			}
		}
		#endregion Extra defaults initialization
		#region Static Initialization
		/// <summary>
		/// Static field initializers such as MetadataIndex run before this body, so the indexes are
		/// ready when used below. Each previous-value descriptor receives its source descriptor, so
		/// LeftSourcePropertyDescriptor and RightSourcePropertyDescriptor must be created before
		/// them.
		/// </summary>
		static JoinCondition() {
			_leftSourceGetter = obj => obj._leftSource;
			_leftSourceSetter = (obj, val) => obj._leftSource = val;
			_previousLeftSourceValueGetter = obj => obj._previousLeftSourceValue;
			_previousLeftSourceValueSetter = (obj, val) => obj._previousLeftSourceValue = val;
			_rightSourceGetter = obj => obj._rightSource;
			_rightSourceSetter = (obj, val) => obj._rightSource = val;
			_previousRightSourceValueGetter = obj => obj._previousRightSourceValue;
			_previousRightSourceValueSetter = (obj, val) => obj._previousRightSourceValue = val;
			_joinTypeGetter = obj => obj._joinType;
			_joinTypeSetter = (obj, val) => obj._joinType = val;
			ConditionPropertyMetadata = new PropertyMetadata("Condition", "Condition", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
			LeftSourcePropertyMetadata = new PropertyMetadata("LeftSource", "LeftSource", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
			PreviousLeftSourceValuePropertyMetadata = new PropertyMetadata("PreviousLeftSourceValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
			RightSourcePropertyMetadata = new PropertyMetadata("RightSource", "RightSource", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
			PreviousRightSourceValuePropertyMetadata = new PropertyMetadata("PreviousRightSourceValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
			// The JoinType metadata carries "JoinType.Inner" as its default text, which matches
			// JoinTypeDefaultValue.
			JoinTypePropertyMetadata = new PropertyMetadata("JoinType", "JoinType", false, "JoinType.Inner", true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
			_metadataGetter = obj => obj._metadata;
			_metadataSetter = (obj, val) => obj._metadata = val;
			MetadataCollectionMetadata = new CollectionMetadata(MetadataIndex, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
			_conditionGetter = obj => obj._condition;
			_conditionSetter = (obj, val) => obj._condition = val;
			ConditionCollectionMetadata = new CollectionMetadata(ConditionIndex, "Condition", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
			// These descriptor accessors go through the public properties. Writes made by a
			// descriptor therefore run the Set methods with PropertyChanged, unlike the
			// field-level delegates above.
			Func<JoinCondition, AbstractExpression> conditionGetter = obj => obj.Condition;
			Func<JoinCondition, DataSource> leftSourceGetter = obj => obj.LeftSource;
			Action<JoinCondition, DataSource> leftSourceSetter = (obj, val) => obj.LeftSource = val;
			Func<JoinCondition, PreviousValue> previousLeftSourceValueGetter = obj => obj.PreviousLeftSourceValue;
			Action<JoinCondition, PreviousValue> previousLeftSourceValueSetter = (obj, val) => obj.PreviousLeftSourceValue = val;
			Func<JoinCondition, DataSource> rightSourceGetter = obj => obj.RightSource;
			Action<JoinCondition, DataSource> rightSourceSetter = (obj, val) => obj.RightSource = val;
			Func<JoinCondition, PreviousValue> previousRightSourceValueGetter = obj => obj.PreviousRightSourceValue;
			Action<JoinCondition, PreviousValue> previousRightSourceValueSetter = (obj, val) => obj.PreviousRightSourceValue = val;
			Func<JoinCondition, BridaNia.Model.Implementation.Enumerations.JoinType> joinTypeGetter = obj => obj.JoinType;
			Action<JoinCondition, BridaNia.Model.Implementation.Enumerations.JoinType> joinTypeSetter = (obj, val) => obj.JoinType = val;
			// The condition descriptor gets no setter. The condition is written through
			// SetExpression and AddExpression.
			ConditionPropertyDescriptor = new ExpressionPropertyDescriptor<JoinCondition>(
				new PropertyDescriptorInfo(PropertyType.Expression, "Condition", "Condition", null, null, false, false, false, true, true, false, false, obj => null, null),
				o => ConditionPropertyMetadata, conditionGetter, null, null, ConditionIndex, ConditionPropertyMetadata, false);
			// The source descriptor receives both the source accessors and the previous-value
			// accessors. InnerRefreshState relies on this for IsValid, GetValueByPreviousValue and
			// CoerceValueAndKeepPrevious.
			LeftSourcePropertyDescriptor = new JoinConditionDataSourcePropertyDescriptor(
				new PropertyDescriptorInfo(PropertyType.DataSource, "LeftSource", "Left Source", null, null, false, false, false, true, true, false, false, obj => null, null),
				o => LeftSourcePropertyMetadata, leftSourceGetter, leftSourceSetter, previousLeftSourceValueGetter, previousLeftSourceValueSetter);
			// Links the previous-value descriptor to the left source descriptor it belongs to.
			PreviousLeftSourceValuePropertyDescriptor = new PreviousValuePropertyDescriptor<JoinCondition>(
				new PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousLeftSourceValue", "PreviousLeftSourceValue", null, null, true, false, false, false, false, false, false, obj => null, null),
				o => PreviousLeftSourceValuePropertyMetadata, previousLeftSourceValueGetter, LeftSourcePropertyDescriptor);
			RightSourcePropertyDescriptor = new JoinConditionDataSourcePropertyDescriptor(
				new PropertyDescriptorInfo(PropertyType.DataSource, "RightSource", "Right Source", null, null, false, false, false, true, true, false, false, obj => null, null),
				o => RightSourcePropertyMetadata, rightSourceGetter, rightSourceSetter, previousRightSourceValueGetter, previousRightSourceValueSetter);
			PreviousRightSourceValuePropertyDescriptor = new PreviousValuePropertyDescriptor<JoinCondition>(
				new PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousRightSourceValue", "PreviousRightSourceValue", null, null, true, false, false, false, false, false, false, obj => null, null),
				o => PreviousRightSourceValuePropertyMetadata, previousRightSourceValueGetter, RightSourcePropertyDescriptor);
			// The default-value lambda casts its argument to JoinCondition and reads
			// JoinTypeDefaultValue.
			JoinTypePropertyDescriptor = new EnumPropertyDescriptor<JoinCondition, BridaNia.Model.Implementation.Enumerations.JoinType>(
				new PropertyDescriptorInfo(PropertyType.JoinType, "JoinType", "Join Type", null, null, false, false, false, true, true, false, false, obj => ((JoinCondition)obj).JoinTypeDefaultValue, null),
				o => JoinTypePropertyMetadata, joinTypeGetter, joinTypeSetter);
		}
		#endregion Static Initialization
		#region Construction
		/// <summary>
		/// Replaces only Unknown. The write goes through the JoinType property, so a change is
		/// recorded and ValidateJoinTypeChange sees Inner.
		/// </summary>
		private void InitializeDefaultValues () {
			if( JoinType == Enumerations.JoinType.Unknown ) JoinType = JoinTypeDefaultValue;
		}
		// Use this when creating new objects
		public JoinCondition(DataSetOperations.CombineSources parent)
			: this((IParent<JoinCondition>)parent) {
		}
		/// <summary>
		/// Default initialization and OnAfterInit run under the write lock, which is released even
		/// if either of them throws.
		/// </summary>
		public JoinCondition(IParent<JoinCondition> parent) : base(parent.AsAbstractObject)
		{
		    _metadata = Collections.EmptySequence<AbstractMetadata>();
		    EnterWriteLock();
		    try
		    {
		        InitializeDefaultValues();
		        OnAfterInit();
		    }
		    finally
		    {
		        ExitWriteLock();
		    }
		}

		// Used internally by the object key
		private JoinCondition(ObjectKey key)
			: base(key) {
			// Used by Kind for loading and merging. Only the metadata placeholder is set, and
			// defaults are not applied because the loader or merge fills the fields.
			_metadata = Collections.EmptySequence<AbstractMetadata>();
		}
		#endregion Construction
		#region Undo Construction/Destruction
		/// <summary>
		/// Reads fields in the same order Serialize writes them. A null metadata sequence is
		/// replaced by the empty placeholder, so later code never sees null.
		/// </summary>
		public JoinCondition(IUndoDeserializer reader)
			: base(reader) {
			_metadata = Collections.EmptySequence<AbstractMetadata>();
			reader.Read(out _condition);
			reader.Read(out _leftSource);
			reader.Read(out _previousLeftSourceValue);
			reader.Read(out _rightSource);
			reader.Read(out _previousRightSourceValue);
			reader.Read(out _joinType);
			reader.Read<ISSSequence<AbstractMetadata>>(out _metadata);
			if( _metadata == null ) { _metadata = Collections.EmptySequence<AbstractMetadata>(); }
		}
		#endregion Undo/Destruction
		#region Serialization
		#region Load/Save - Properties
		/// <summary>
		/// Each field is written only when the writer asks for that property, in a fixed order:
		/// condition, left, previous left, right, previous right, join type, metadata.
		/// </summary>
		public sealed override void Serialize(IBinarySerializer writer) {
			base.Serialize(writer);
			if( writer.ShouldSerialize(ConditionPropertyMetadata) ) writer.Write( _condition);
			if( writer.ShouldSerialize(LeftSourcePropertyMetadata) ) writer.Write( _leftSource);
			if( writer.ShouldSerialize(PreviousLeftSourceValuePropertyMetadata) ) writer.Write( _previousLeftSourceValue);
			if( writer.ShouldSerialize(RightSourcePropertyMetadata) ) writer.Write( _rightSource);
			if( writer.ShouldSerialize(PreviousRightSourceValuePropertyMetadata) ) writer.Write( _previousRightSourceValue);
			if( writer.ShouldSerialize(JoinTypePropertyMetadata) ) writer.Write( _joinType);
			if( writer.ShouldSerialize(MetadataCollectionMetadata) ) writer.Write(Metadata);
		}
		/// <summary>
		/// Fields are assigned directly, so none of the Set method side effects run here: no
		/// referer links, no named-reference registration and no change records. When the condition
		/// is not stored as an element, its text is parsed through SetCondition, deferred with
		/// ExecuteDuringLoadOrImport.
		/// </summary>
		public sealed override void LoadPropertyAttributes(IObjectAttributeReader loader) {
			base.LoadPropertyAttributes(loader);
			_leftSource = loader.LoadReference<DataSource>(this, LeftSourcePropertyMetadata);
			_previousLeftSourceValue = loader.GetPreviousValue(PreviousLeftSourceValuePropertyMetadata);
			_rightSource = loader.LoadReference<DataSource>(this, RightSourcePropertyMetadata);
			_previousRightSourceValue = loader.GetPreviousValue(PreviousRightSourceValuePropertyMetadata);
			_joinType = loader.GetEnum<Enumerations.JoinType>(JoinTypePropertyMetadata);
			if( !loader.LoadExpressionOrSQLExpressionAsElement(ConditionPropertyMetadata) ) {
				ExecuteDuringLoadOrImport(() => {
					SetCondition(loader.GetString(ConditionPropertyMetadata));
				});
			}
		}
		/// <summary>
		/// SaveReference receives the previous-value metadata along with the source. The previous
		/// value is also written as its own attribute, but only while the source is null.
		/// </summary>
		public sealed override void SavePropertyAttributes(IXmlSerializer saver) {
			base.SavePropertyAttributes(saver);
			if( saver.ShouldSave(this, LeftSourcePropertyMetadata) ) {
				saver.SaveReference(this, LeftSourcePropertyMetadata, PreviousLeftSourceValuePropertyMetadata, _leftSource == null ? null : _leftSource);
			}
			// -- Custom Code
			if( saver.ShouldSave(this, PreviousLeftSourceValuePropertyMetadata) && _previousLeftSourceValue != null && _leftSource == null ) {
				saver.AddAttribute( PreviousLeftSourceValuePropertyMetadata, _previousLeftSourceValue );
			}
			if( saver.ShouldSave(this, RightSourcePropertyMetadata) ) {
				saver.SaveReference(this, RightSourcePropertyMetadata, PreviousRightSourceValuePropertyMetadata, _rightSource == null ? null : _rightSource);
			}
			// -- Custom Code
			if( saver.ShouldSave(this, PreviousRightSourceValuePropertyMetadata) && _previousRightSourceValue != null && _rightSource == null ) {
				saver.AddAttribute( PreviousRightSourceValuePropertyMetadata, _previousRightSourceValue );
			}
			if( saver.ShouldSave(this, JoinTypePropertyMetadata) ) {
				saver.AddAttribute( JoinTypePropertyMetadata, _joinType );
			}
			// The condition is written as an attribute only when the saver does not want it as an
			// element. SaveChildren handles the element case.
			if( !saver.SaveExpressionOrSQLExpressionAsElement(ConditionPropertyMetadata) && saver.ShouldSave(this, ConditionPropertyMetadata) ) saver.AddAttribute(ConditionPropertyMetadata, _condition);
		}
		#endregion Properties
		#region Load/Save - Child Elements
		/// <summary>
		/// Loads the condition as a child element under the same element-versus-attribute check as
		/// LoadPropertyAttributes, then loads metadata children when requested.
		/// </summary>
		protected override void InnerLoadChildren (IXmlDeserializer loader) {
			// -- Custom Code
			base.InnerLoadChildren(loader);
			if (loader.LoadExpressionOrSQLExpressionAsElement(ConditionPropertyMetadata)) {
				loader.LoadChildren(this, ConditionPropertyDescriptor.CollectionIndex);
			}
			// -- End
			if (loader.ShouldLoad(MetadataCollectionMetadata)) loader.LoadChildren(this, MetadataIndex);
		}
		/// <summary>
		/// Mirrors SavePropertyAttributes: the condition is saved here only in element form, and
		/// the metadata is saved with its count.
		/// </summary>
		public override void SaveChildren(IXmlSerializer saver) {
			base.SaveChildren(saver);
			if( saver.SaveExpressionOrSQLExpressionAsElement(ConditionPropertyMetadata) && saver.ShouldSave(this, ConditionPropertyMetadata) ) {
				saver.SaveChild(ConditionPropertyMetadata, ConditionPropertyDescriptor.CollectionIndex, Condition);
			}
			if (saver.ShouldSave(this, MetadataCollectionMetadata)) saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
		}
		#endregion Children
		#endregion Serialization
		#region References
		/// <summary>
		/// A replacement that is not a DataSource becomes null through the as cast, and the
		/// ReferenceReplaced reason then keeps the old name as a previous value. If both sides
		/// point at the replaced object, both are updated.
		/// </summary>
		public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject) {
			base.ReplaceReferences(previousObject, newObject);
			if (_leftSource != null && ReferenceEquals(previousObject, _leftSource)) {
				var newValue = newObject as DataSource;
				SetLeftSource(newValue, SetReason.ReferenceReplaced);
			}
			if (_rightSource != null && ReferenceEquals(previousObject, _rightSource)) {
				var newValue = newObject as DataSource;
				SetRightSource(newValue, SetReason.ReferenceReplaced);
			}
		}
		/// <summary>
		/// Asserts that change tracking is off, then nulls the matching fields directly. No referer
		/// unlinking, previous value or change record follows.
		/// </summary>
		public override void CleanupReferences(AbstractObject previousObject) {
			base.CleanupReferences(previousObject);
			DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);
			if (_leftSource != null && ReferenceEquals(previousObject, _leftSource))
				_leftSource = null;
			if (_rightSource != null && ReferenceEquals(previousObject, _rightSource))
				_rightSource = null;
		}
		/// <summary>
		/// Yields the base objects first, then the left and right sources when they are set.
		/// </summary>
		public override IEnumerable<AbstractObject> ReferedObjects {
			get {
				foreach (var obj in base.ReferedObjects)
					yield return obj;
				if (_leftSource != null)
					yield return _leftSource;
				if (_rightSource != null)
					yield return _rightSource;
			}
		}
		/// <summary>
		/// For each side whose previous name matches the renamed object's name, ignoring case, the
		/// source is rebound only when the object is a DataSource, the name used in the reference
		/// matches too, and both validity checks pass. Example: a previous name "Orders" and a
		/// renamed DataSource named "orders" with the same reference name set LeftSource. Returns
		/// false if any matching side fails, and true when no side matched.
		/// </summary>
		bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj) {
			bool ok = true;
			string nameUsedInReference = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
			string targetObjectName = renamedObj.AsAbstractObject.Name;
			if( PreviousLeftSourceValue != null && targetObjectName.EqualsIgnoreCase(PreviousLeftSourceValue.PreviousName) ) {
				var value = renamedObj as DataSource;
				if( value == null ) {
					ok = false;
				}
				// The reference can also be represented by a system name, in such a case, this if-statement will fail, but keeping the value on the PreviousXXX property.
				else if( nameUsedInReference.EqualsIgnoreCase(PreviousLeftSourceValue.PreviousNameUsedInReference) 
					 // This check should fail in case the object type has changed, example: new object instead of local variable
					 && LeftSourcePropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(LeftSourcePropertyDescriptor, renamedObj) ) {
					// Assigning a non-null source already clears the previous value inside
					// SetLeftSource, so the next line finds nothing left to change.
					LeftSource = value;
					PreviousLeftSourceValue = null;
				}
				else {
					ok = false;
				}
			}
			if( PreviousRightSourceValue != null && targetObjectName.EqualsIgnoreCase(PreviousRightSourceValue.PreviousName) ) {
				var value = renamedObj as DataSource;
				if( value == null ) {
					ok = false;
				}
				// The reference can also be represented by a system name, in such a case, this if-statement will fail, but keeping the value on the PreviousXXX property.
				else if( nameUsedInReference.EqualsIgnoreCase(PreviousRightSourceValue.PreviousNameUsedInReference) 
					 // This check should fail in case the object type has changed, example: new object instead of local variable
					 && RightSourcePropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(RightSourcePropertyDescriptor, renamedObj) ) {
					RightSource = value;
					PreviousRightSourceValue = null;
				}
				else {
					ok = false;
				}
			}
			return ok;
		}
		/// <summary>
		/// Yields up to two names, one for each side that still has a previous value.
		/// </summary>
		IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames {
			get {
				if (PreviousLeftSourceValue != null) { yield return PreviousLeftSourceValue.PreviousName; }
				if (PreviousRightSourceValue != null) { yield return PreviousRightSourceValue.PreviousName; }
			}
		}
		#endregion References
		#region Merge
		/// <summary>
		/// Raises an update for each of this type's properties that the merge actually set.
		/// </summary>
		protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
			base.CallEventsForMergedProperties(wasSet);
			if( wasSet(ConditionPropertyMetadata) ) OnPropertyUpdate( ConditionPropertyMetadata );
			if( wasSet(LeftSourcePropertyMetadata) ) OnPropertyUpdate( LeftSourcePropertyMetadata );
			if( wasSet(PreviousLeftSourceValuePropertyMetadata) ) OnPropertyUpdate( PreviousLeftSourceValuePropertyMetadata );
			if( wasSet(RightSourcePropertyMetadata) ) OnPropertyUpdate( RightSourcePropertyMetadata );
			if( wasSet(PreviousRightSourceValuePropertyMetadata) ) OnPropertyUpdate( PreviousRightSourceValuePropertyMetadata );
			if( wasSet(JoinTypePropertyMetadata) ) OnPropertyUpdate( JoinTypePropertyMetadata );
		}
		/// <summary>
		/// Previous values are merged before the sources, so that setting a non-null source can
		/// clear them afterwards. If the foreign source has no usable local counterpart (null or
		/// zombie), a previous value is built from the foreign object first, because SetLeftSource
		/// with Merge does not create one itself. JoinType merges with Merge and skips the Right
		/// check.
		/// </summary>
		internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
			base.MergeRegularProperties(skippedProperties);
			var foreign = (JoinCondition)Match.ForeignObject;
			if( Match.SkipProperty(PreviousLeftSourceValuePropertyMetadata) ) { skippedProperties.Add(PreviousLeftSourceValuePropertyMetadata); } else {
				SetPreviousLeftSourceValue( foreign.PreviousLeftSourceValue, SetReason.Merge );
			}
			if( Match.SkipProperty(PreviousRightSourceValuePropertyMetadata) ) { skippedProperties.Add(PreviousRightSourceValuePropertyMetadata); } else {
				SetPreviousRightSourceValue( foreign.PreviousRightSourceValue, SetReason.Merge );
			}
			if( Match.SkipProperty(LeftSourcePropertyMetadata) ) { skippedProperties.Add(LeftSourcePropertyMetadata); } else {
				var foreignValue = foreign.LeftSource;
				var value = foreignValue == null ? null : (DataSource)MatchTree.ForeignToLocal(foreignValue);
				if (value != null && value.IsZombie) {
					value = null;
				}
				if( value == null && foreignValue != null ) {
					PreviousLeftSourceValue = new PreviousValue(this, foreignValue);
				}
				SetLeftSource( value, SetReason.Merge );
			}
			if( Match.SkipProperty(RightSourcePropertyMetadata) ) { skippedProperties.Add(RightSourcePropertyMetadata); } else {
				var foreignValue = foreign.RightSource;
				var value = foreignValue == null ? null : (DataSource)MatchTree.ForeignToLocal(foreignValue);
				if (value != null && value.IsZombie) {
					value = null;
				}
				if( value == null && foreignValue != null ) {
					PreviousRightSourceValue = new PreviousValue(this, foreignValue);
				}
				SetRightSource( value, SetReason.Merge );
			}
			if( Match.SkipProperty(JoinTypePropertyMetadata) ) { skippedProperties.Add(JoinTypePropertyMetadata); } else {
				SetJoinType( foreign.JoinType, SetReason.Merge );
			}
		}
		/// <summary>
		/// Copies the foreign condition through SetExpression, mapping foreign objects to local
		/// ones. The foreign Match is then shared with the new local condition, and its LocalObject
		/// is pointed back at it.
		/// </summary>
		internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties) {
			base.MergeExpressionsAndSQLExpressions(skippedProperties);
			var f = (JoinCondition)Match.ForeignObject;
			if( Match.SkipProperty(ConditionPropertyMetadata, f?.Condition) ) { skippedProperties.Add(ConditionPropertyMetadata); } else {
				AbstractExpression.SetExpression(this, ConditionPropertyDescriptor, f.Condition, obj => MatchTree.ForeignToLocal(obj));
				if (f.Condition != null) {
					Condition.Match = f.Condition.Match;
					Condition.Match.LocalObject = Condition;
				}
			}
		}
		#endregion Merge
		#region Translation
		/// <summary>
		/// Text resources inside the condition are visited only when one exists and Kind reports
		/// translation resources for it. Kind returns false for new-runtime ESpaces.
		/// </summary>
		internal override void ApplyToTextResources(VisitTextResource action) {
			base.ApplyToTextResources(action);
			if (Condition != null && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, ConditionPropertyDescriptor.Name, Condition)) {
				Condition.ApplyToTextResources(action);
			}
		}
		#endregion Translations
		#region Scope
		/// <summary>
		/// Scope entries and caches add nothing beyond the base classes, apart from typing the
		/// owner as JoinCondition.
		/// </summary>
		public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
			return new JoinConditionScopeEntry(parent, context, this);
		}
		protected override ScopeCache CreateTopLevelScopeEntriesCache() {
			return new JoinConditionScopeCache(this);
		}
		private class JoinConditionScopeCache : AbstractObjectScopeCache {
			JoinCondition Owner { get { return (JoinCondition)owner; } }
			public JoinConditionScopeCache(JoinCondition owner) : base(owner) { }
			protected override void AddEntries() {
				base.AddEntries();
			}
		}
		private class JoinConditionScopeEntry : AbstractObjectScopeEntry {
			JoinCondition Owner { get { return (JoinCondition)OwnerObject; } }
			public JoinConditionScopeEntry(ScopeEntry parent, AbstractObject context, JoinCondition owner) : base(parent, context, owner) { }
		}
		#endregion Scope
		#region Additional Data and Refresh
		/// <summary>
		/// Runs only for imported or merged objects that have a previous value and are not zombies.
		/// A valid current source drops the previous value. Otherwise the source is looked up from
		/// the previous value: if found, the previous value is dropped; if not, it is registered as
		/// a named reference so Rebind can attach the source later. Example: a left source that was
		/// loaded as null with previous name X and has no match stays null, with X registered.
		/// </summary>
		protected override void InnerRefreshState(Model.RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter) {
			base.InnerRefreshState(reason, wasSet, additionalDataGetter);
			if (reason == Model.RefreshReason.ImportedObject || reason == Model.RefreshReason.MergedObject) {
				if (PreviousLeftSourceValue != null && !IsZombie) {
					if (LeftSource != null) {
						if (LeftSourcePropertyDescriptor.IsValid(this, LeftSource)) {
							PreviousLeftSourceValue = null;
						}
						else {
							LeftSource = (DataSource)LeftSourcePropertyDescriptor.GetValueByPreviousValue(this, PreviousLeftSourceValue);
							if (LeftSource == null) {
								// A previous value assigned directly in LoadPropertyAttributes was
								// never registered. Registering it here lets a later rename reach
								// Rebind.
								OwnerESpace.RegisterNamedReference(this, PreviousLeftSourceValue);
							}
							else {
								PreviousLeftSourceValue = null;
							}
						}
					}
					else {
						LeftSource = (DataSource)LeftSourcePropertyDescriptor.GetValueByPreviousValue(this, PreviousLeftSourceValue);
						if (LeftSource == null) {
							OwnerESpace.RegisterNamedReference(this, PreviousLeftSourceValue);
						}
						else {
							PreviousLeftSourceValue = null;
						}
					}
				}
				if (PreviousRightSourceValue != null && !IsZombie) {
					if (RightSource != null) {
						if (RightSourcePropertyDescriptor.IsValid(this, RightSource)) {
							PreviousRightSourceValue = null;
						}
						else {
							RightSource = (DataSource)RightSourcePropertyDescriptor.GetValueByPreviousValue(this, PreviousRightSourceValue);
							if (RightSource == null) {
								OwnerESpace.RegisterNamedReference(this, PreviousRightSourceValue);
							}
							else {
								PreviousRightSourceValue = null;
							}
						}
					}
					else {
						RightSource = (DataSource)RightSourcePropertyDescriptor.GetValueByPreviousValue(this, PreviousRightSourceValue);
						if (RightSource == null) {
							OwnerESpace.RegisterNamedReference(this, PreviousRightSourceValue);
						}
						else {
							PreviousRightSourceValue = null;
						}
					}
				}
			}
			// Needs to be after PreviousXXXValue because it would remove them, which we don't want if the values gets changed back.
			if (reason == Model.RefreshReason.ImportedObject || reason == Model.RefreshReason.MergedObject) {
				LeftSourcePropertyDescriptor.CoerceValueAndKeepPrevious(this);
				RightSourcePropertyDescriptor.CoerceValueAndKeepPrevious(this);
			}
		}
		#endregion Additional Data and Refresh
		#region Property and PropertyCollection
		/// <summary>
		/// Builds a static list once: the condition, both sources, the join type and a wrapper for
		/// the Metadata collection. The previous-value descriptors are left out. PropertyCollection
		/// calls this under its lock.
		/// </summary>
		protected override List<IPropertyDescriptor> SpecificPropertyCollection {
			get {
				if (specificProperties == null) {
					specificProperties = new List<IPropertyDescriptor>
						{
							ConditionPropertyDescriptor,
							LeftSourcePropertyDescriptor,
							RightSourcePropertyDescriptor,
							JoinTypePropertyDescriptor,
							new ChildrenWrapperPropertyDescriptor(MetadataIndex, "Metadata"),
						};
				}
				return specificProperties;
			}
		}
		/// <summary>
		/// Built once for all instances under a lock on the type. Because inheritedProperties is
		/// empty, the result is the specific list reordered by CustomizePropertiesOrder.
		/// </summary>
		protected override List<IPropertyDescriptor> PropertyCollection {
			get {
				lock (typeof(JoinCondition)) {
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
		/// Reports an ElementsMetadata usage when any metadata child's kind has no feature or a
		/// feature other than ElementsMetadata. An empty collection or one with only
		/// ElementsMetadata kinds reports nothing here.
		/// </summary>
		protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage) {
			base.InnerAddModelFeaturesUsages(addUsage);
			if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata)) {
				addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
			}
		}
		#endregion Property and PropertyCollection
		#region Overrides

		/// <summary>
		/// Falls back to the base name when there is no condition text or the condition is a
		/// zombie. Otherwise it shows the condition text without line breaks. A join type other
		/// than Unknown or Inner, with both sources set, adds a suffix such as "A.Id = B.AId ("
		/// plus the type name plus ")".
		/// </summary>
		public sealed override string DisplayName {
			get {
				if (Condition == null || Condition.GetText() == null || Condition.IsZombie)
					return base.DisplayName;
				var result = StringUtils.RemoveNewLines(Condition.GetText());
				if( !JoinType.IsOneOf( Enumerations.JoinType.Unknown, Enumerations.JoinType.Inner ) && LeftSource != null && RightSource != null ) {
					result += " (" + GetJoinTypeDisplayName(JoinType) + ")";
				}
				return result;
			}
		}

		/// <summary>
		/// Join types not matched below, such as Unknown, keep the first icon string.
		/// </summary>
		public override Icon Icon {
			get {
				var iconSource = "font; ;#000000";
				if (JoinType == Enumerations.JoinType.Inner) {
					iconSource = "font;\uE677;#444444";
				} else if (JoinType == Enumerations.JoinType.OuterCross) {
					iconSource = "font;\uE678;#444444";
				} else if (JoinType == Enumerations.JoinType.Left) {
					iconSource = "font;\uE676;#444444";
				}
				return iconSource.ToIcon();
			}
		}
		#endregion

		#region Extra methods
		/// <summary>
		/// Returns the fixed "Tables not set!" text while either source is missing. Otherwise it
		/// builds the name from both sources' display names through QueryCondition.
		/// </summary>
		public string GetJoinTypeDisplayName(Enumerations.JoinType joinType) {
			if (LeftSource == null || RightSource == null) {
				return "Tables not set!";
			}
			return QueryCondition.GetJoinTypeDisplayName(joinType, LeftSource.DisplayName, RightSource.DisplayName);
		}
		/// <summary>
		/// Returns the right operation when op is the left one, and the left operation in every
		/// other case, including an op that matches neither. Both sources must be non-null.
		/// </summary>
		public ITableOperation GetOtherSourceOperation(ITableOperation op) {
			return op == LeftSource.SourceOperation ? RightSource.SourceOperation : LeftSource.SourceOperation;
		}
		/// <summary>
		/// When either source was set, the scope cache is cleared. The condition, if present, is
		/// then rebound when it is a ParsedExpression, and its self-verify cache is cleared, so it
		/// is checked again against the current sources.
		/// </summary>
		internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, Import.IImportAdditionalData> additionalDataGetter) {
			base.RefreshState(reason, wasSet, additionalDataGetter);
			if (wasSet(LeftSourcePropertyMetadata) || wasSet(RightSourcePropertyMetadata)) {
				InvalidateTopLevelScopeEntriesCaches();
				if (Condition != null) {
					(Condition as ParsedExpression)?.Rebind(null);
					Condition.InvalidateSelfVerifyCache();
				}
			}
		}
		/// <summary>
		/// True only when JoinType equals joinType and IsJoinBetween holds. The casts on the first
		/// lines run first and need both sources' SourceOperation to be an AddSource.
		/// </summary>
		public bool IsJoinBetweenWithType(AbstractEntity leftSource, AbstractEntity rightSource, Enumerations.JoinType joinType) {
			var leftOperation = (DataSetOperations.AddSource)LeftSource.SourceOperation;
			var rightOperation = (DataSetOperations.AddSource)RightSource.SourceOperation;
			return JoinType == joinType && IsJoinBetween(leftSource, rightSource);
		}
		/// <summary>
		/// The check is order-sensitive. With the left source on entity A and the right on entity
		/// B, IsJoinBetween(A, B) is true but IsJoinBetween(B, A) is false.
		/// </summary>
		public bool IsJoinBetween(AbstractEntity leftSource, AbstractEntity rightSource) {
			var leftOperation = (DataSetOperations.AddSource)LeftSource.SourceOperation;
			var rightOperation = (DataSetOperations.AddSource)RightSource.SourceOperation;
			return ReferenceEquals(leftOperation.Source, leftSource) && ReferenceEquals(rightOperation.Source, rightSource);
		}
		/// <summary>
		/// Order-insensitive: a join of A and B matches another join of A and B, or of B and A.
		/// </summary>
		public bool HasSameSourcesAs(JoinCondition other) {
			return (LeftSource == other.LeftSource && RightSource == other.RightSource)
				|| (RightSource == other.LeftSource && LeftSource == other.RightSource);
		}
		#endregion
		#endregion Methods
		#region Verification
		/// <summary>
		/// If both sides hold the same source, a single message names both descriptors and the
		/// per-source join checks are skipped. Otherwise each side is checked on its own.
		/// </summary>
		internal override void InnerVerify(Action<VerifyMessage> addMessage) {
			base.InnerVerify(addMessage);
			if (LeftSource != null && LeftSource == RightSource) {
				addMessage(new VerifyMessage(this, new JoinConditionDataSourcePropertyDescriptor[] { LeftSourcePropertyDescriptor, RightSourcePropertyDescriptor }, VerifyMessageId.InvalidJoinCondition_DuplicatedSource, LeftSource.Name));
			} else {
				ValidateIfSourceIsAllowedInJoins(LeftSourcePropertyDescriptor, addMessage);
				ValidateIfSourceIsAllowedInJoins(RightSourcePropertyDescriptor, addMessage);
			}
		}
		/// <summary>
		/// Reports only a source that is set, is not allowed in joins, and has an element type
		/// whose kind name can go into the message.
		/// </summary>
		private void ValidateIfSourceIsAllowedInJoins(JoinConditionDataSourcePropertyDescriptor prop, Action<VerifyMessage> addMessage) {
			var source = prop.GetValue(this);
			if(source != null && (!source.IsAllowedInJoins) && source.ElementType != null) {
				addMessage(new VerifyMessage(this, prop, VerifyMessageId.InvalidJoinCondition_InvalidSource, source.DisplayName, source.ElementType.AbstractTypeKind.DisplayName));
			}
		}
		#endregion
		#region Code Other Partial Implementations
		/// <summary>
		/// The merge identity is this join's position in the parent's Joins list, so reordering the
		/// joins changes the ids.
		/// </summary>
		protected override ServiceStudio.Hashes.MergeId InnerGetMergeId() {
			var idx = Parent.Joins.IndexOf(this);
			return new MergeId(this, (int)idx);
		}
		/// <summary>
		/// Type-level description of JoinCondition: tag and display names, icon, allowed parent,
		/// child collections and listed properties.
		/// </summary>
		public sealed class Kind : AbstractObjectKind<JoinCondition.Kind> {
			private static readonly Icon _icon;
			static Kind() {
				_icon = "ServiceStudio.Framework/Images/QueryConditionJoin.ico".ToIcon();
			}
			public override string TagName {
				get {
					return "JoinCondition";
				}
			}
			public override string DisplayName {
				get {
					return "Join";
				}
			}
			public override Icon Icon {
				get {
					return _icon;
				}
			}
			public override bool ExcludeFromAutoDoc {
				get {
					return true;
				}
			}
			/// <summary>
			/// Loading and merging both create instances through the key constructor, which leaves
			/// JoinType at the enum default until it is filled.
			/// </summary>
			protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
				return new JoinCondition(key);
			}
			protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
				return new JoinCondition(key);
			}
			/// <summary>
			/// Allowed only when the base rules pass and the parent kind is the CombineSources
			/// kind.
			/// </summary>
			public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
				return BaseIsAllowedInKind(parentKind) && parentKind == AbstractTableOperationKind<DataSetOperations.CombineSources.Kind>.Instance;
			}
			protected override bool DisallowImportFromIfRoot { get { return true; } }
			public override string DocName {
				get {
					return "Join";
				}
			}
			public sealed override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
				get {
					return BridaNia.Model.Implementation.SoftwareUnitClass.AttributeSort;
				}
			}
			/// <summary>
			/// Lists only Metadata, while the instance ChildCollections also includes text
			/// resources and the condition slot.
			/// </summary>
			public sealed override IEnumerable<CollectionMetadata> Children {
				get {
					yield return MetadataCollectionMetadata;
				}
			}
			public sealed override PropertyDescriptor DefaultPropertyForKind {
				get {
					return ConditionPropertyDescriptor;
				}
			}
			/// <summary>
			/// Lists four property pairs and leaves out both previous-value properties.
			/// </summary>
			public sealed override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
				get {
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ConditionPropertyDescriptor, ConditionPropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LeftSourcePropertyDescriptor, LeftSourcePropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(RightSourcePropertyDescriptor, RightSourcePropertyMetadata);
					yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(JoinTypePropertyDescriptor, JoinTypePropertyMetadata);
				}
			}
			public sealed override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
				get {
					return Enumerable.Empty<Triplet<string, bool, string>>();
				}
			}
			/// <summary>
			/// Adds one rule to the base check: ESpaces on the new runtime report no translation
			/// resources for joins.
			/// </summary>
			public sealed override bool HasTranslationResources(AbstractObject obj, TextResourceType resType, string propertyName, object propertyValue) {
				return base.HasTranslationResources(obj, resType, propertyName, propertyValue) && !obj.OwnerESpace.IsNewRuntime;
			}
		}
		#endregion
	}
}
