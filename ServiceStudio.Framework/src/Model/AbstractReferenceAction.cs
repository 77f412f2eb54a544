/*
 * Holds the state of an action that lives under a reference (ParentReference): a fixed set of
 * scalar properties (name, description, function flag, icon bytes, audit fields, original key and
 * name, two signature hashes) and two ordered collections of input and output parameters. The
 * private Set* methods share one sequence: normalize, compare with the stored value, take the
 * write lock, record an undo change through Operations.CreateChangeField, assign, then raise
 * OnPropertyUpdate. Public setters, merge and the property descriptors all route through them. The
 * static constructor builds the metadata, field accessors and descriptors that binary and XML
 * load/save, merge and property listing look up by identity. When the parent reports
 * IsServiceCenterReference, two static tables keyed by OriginalKey supply help ids and icons.
 * Caches (scope helper, icon, dependent user actions and test cases, property lists) are filled
 * lazily and cleared by the invalidation methods and callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Plugins;

using ServiceStudio.Common;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;

using ServiceStudio.Expressions;
using ServiceStudio.Merge;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Scope;
using static ServiceStudio.Model.TestFlows;
using ServiceStudio.WeakReferences;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Common.FeatureManagement;
using ObjectKey = BridaNia.ObjectKeys.ObjectKey;
using CollectionMetadata = ServiceStudio.Model.CollectionMetadata;
using IInputParameter = global::ServiceStudio.Model.Interfaces.IInputParameter;
using PropertyType = BridaNia.MetaModel.Enumerations.PropertyType;

namespace ServiceStudio.Model {

	public abstract partial class AbstractReferenceAction : AbstractActionSignature, IReferenceAction, ServiceStudio.Model.Interfaces.IReferedInScope, IParent<ReferenceGenericInputParameter>, IParent<ReferenceGenericOutputParameter>, IAction, IObjectWithCustomizableIcon, ITestableObject, ITestableAction, ITopLevelReferenceElement, ServiceStudio.Model.Interfaces.IExecuteActionTarget {
		/// <summary>
		/// Help ids keyed by OriginalKey, read by HelpId and PropertyHelpId only when the parent
		/// reference reports IsServiceCenterReference. Both readers treat a looked-up value of 0 as
		/// "no entry" and fall back to the base implementation, so a key missing from this table
		/// behaves the same as one mapped to 0.
		/// </summary>
		private static readonly Dictionary<ObjectKey, int> systemReferenceActionsHelpIds;
		/// <summary>
		/// Fixed icons keyed by OriginalKey. The Icon getter checks this table before the custom
		/// Image or the cached icon, but only for an IsServiceCenterReference parent; the same key
		/// under any other reference gets no icon from here.
		/// </summary>
		private static readonly Dictionary<ObjectKey, Icon> icons;
		/// <summary>
		/// Each constructor resets it to Icon.Empty, and InnerOnPropertyUpdate resets it again
		/// whenever Image changes. GetEffectiveIcon receives it by ref, so the next Icon read
		/// recomputes and stores it.
		/// </summary>
		private Icon icon; // cached effective icon (see GetEffectiveIcon)
        /// <summary>
        /// HelpId, PropertyHelpId, Icon, IsNotifyWidget, IsSoftwareUnit and AddModelFeaturesUsages
        /// all dereference this without a null check. Subclasses must therefore return a non-null
        /// reference whenever any of those members can run.
        /// </summary>
        public abstract global::ServiceStudio.Model.Reference ParentReference { get; }
		private string _name;
		private string _description;
		private bool _isFunction;
		private byte[] _image;
		private string _createdBy;
		private string _lastModifiedBy;
		private DateTime _lastModifiedDate;
		private string _lastMergedBy;
		private DateTime _lastMergedDate;
		/// <summary>
		/// Key for the help-id and icon tables and for the Notify and SetCurrentLocale checks.
		/// ValidateProperties reports it when missing, and the XML loader reads it in
		/// LoadCriticalPropertyAttributes, apart from the other attributes.
		/// </summary>
		private ObjectKey _originalKey;
		private string _originalName;
		/// <summary>
		/// Stored, serialized and merged like the other scalars. No code in this class computes
		/// them; their descriptors default to default(Guid).
		/// </summary>
		private Guid _fullSignatureHash;
		private Guid _compatibilitySignatureHash;
		/// <summary>
		/// Static field accessors, assigned in the static constructor and passed to
		/// Operations.CreateChangeField. They read and write the backing field directly, with no
		/// normalization, locking, clash check or update event, unlike the public setters.
		/// </summary>
		private static readonly Func<AbstractReferenceAction, string> _nameGetter;
		private static readonly Func<AbstractReferenceAction, string> _descriptionGetter;
		private static readonly Func<AbstractReferenceAction, bool> _isFunctionGetter;
		private static readonly Func<AbstractReferenceAction, byte[]> _imageGetter;
		private static readonly Func<AbstractReferenceAction, string> _createdByGetter;
		private static readonly Func<AbstractReferenceAction, string> _lastModifiedByGetter;
		private static readonly Func<AbstractReferenceAction, DateTime> _lastModifiedDateGetter;
		private static readonly Func<AbstractReferenceAction, string> _lastMergedByGetter;
		private static readonly Func<AbstractReferenceAction, DateTime> _lastMergedDateGetter;
		private static readonly Func<AbstractReferenceAction, ObjectKey> _originalKeyGetter;
		private static readonly Func<AbstractReferenceAction, string> _originalNameGetter;
		private static readonly Func<AbstractReferenceAction, Guid> _fullSignatureHashGetter;
		private static readonly Func<AbstractReferenceAction, Guid> _compatibilitySignatureHashGetter;
		private static readonly Func<AbstractReferenceAction, ISSSequence<ReferenceGenericInputParameter>> _inputParametersGetter;
		private static readonly Func<AbstractReferenceAction, ISSSequence<ReferenceGenericOutputParameter>> _outputParametersGetter;
		private static readonly Action<AbstractReferenceAction, string> _nameSetter;
		private static readonly Action<AbstractReferenceAction, string> _descriptionSetter;
		private static readonly Action<AbstractReferenceAction, bool> _isFunctionSetter;
		private static readonly Action<AbstractReferenceAction, byte[]> _imageSetter;
		private static readonly Action<AbstractReferenceAction, string> _createdBySetter;
		private static readonly Action<AbstractReferenceAction, string> _lastModifiedBySetter;
		private static readonly Action<AbstractReferenceAction, DateTime> _lastModifiedDateSetter;
		private static readonly Action<AbstractReferenceAction, string> _lastMergedBySetter;
		private static readonly Action<AbstractReferenceAction, DateTime> _lastMergedDateSetter;
		private static readonly Action<AbstractReferenceAction, ObjectKey> _originalKeySetter;
		private static readonly Action<AbstractReferenceAction, string> _originalNameSetter;
		private static readonly Action<AbstractReferenceAction, Guid> _fullSignatureHashSetter;
		private static readonly Action<AbstractReferenceAction, Guid> _compatibilitySignatureHashSetter;
		private static readonly Action<AbstractReferenceAction, ISSSequence<ReferenceGenericInputParameter>> _inputParametersSetter;
		private static readonly Action<AbstractReferenceAction, ISSSequence<ReferenceGenericOutputParameter>> _outputParametersSetter;
		/// <summary>
		/// These instances act as identity tokens. The binary writer (ShouldSerialize), the XML
		/// saver and loader, merge (Match.SkipProperty, wasSet) and InnerOnPropertyUpdate all
		/// compare against these exact objects, so each property must keep using its own instance
		/// everywhere.
		/// </summary>
		public static readonly PropertyMetadata NamePropertyMetadata;
		public static readonly PropertyMetadata DescriptionPropertyMetadata;
		public static readonly PropertyMetadata IsFunctionPropertyMetadata;
		public static readonly PropertyMetadata ImagePropertyMetadata;
		public static readonly PropertyMetadata CreatedByPropertyMetadata;
		public static readonly PropertyMetadata LastModifiedByPropertyMetadata;
		public static readonly PropertyMetadata LastModifiedDatePropertyMetadata;
		public static readonly PropertyMetadata LastMergedByPropertyMetadata;
		public static readonly PropertyMetadata LastMergedDatePropertyMetadata;
		public static readonly PropertyMetadata OriginalKeyPropertyMetadata;
		public static readonly PropertyMetadata OriginalNamePropertyMetadata;
		public static readonly PropertyMetadata FullSignatureHashPropertyMetadata;
		public static readonly PropertyMetadata CompatibilitySignatureHashPropertyMetadata;
		/// <summary>
		/// Identify the two parameter collections in load/save, merge ordering, scope caching,
		/// child management and collection-update events. InnerOnAfterCollectionUpdate compares
		/// against InputParametersCollectionMetadata by reference.
		/// </summary>
		public static readonly CollectionMetadata InputParametersCollectionMetadata;
		public static readonly CollectionMetadata OutputParametersCollectionMetadata;
		/// <summary>
		/// Each descriptor's setter calls the matching public member, so an edit made through a
		/// descriptor runs the same Set* path with SetReason.PropertyChanged. For Name that path is
		/// SetName(val), which includes the clash check.
		/// </summary>
		public static readonly NamePropertyDescriptor<AbstractReferenceAction> NamePropertyDescriptor;
		public static readonly DescriptionPropertyDescriptor<AbstractReferenceAction> DescriptionPropertyDescriptor;
		public static readonly BooleanPropertyDescriptor<AbstractReferenceAction> IsFunctionPropertyDescriptor;
		public static readonly IconPropertyDescriptor<AbstractReferenceAction> ImagePropertyDescriptor;
		public static readonly StringPropertyDescriptor<AbstractReferenceAction> CreatedByPropertyDescriptor;
		public static readonly StringPropertyDescriptor<AbstractReferenceAction> LastModifiedByPropertyDescriptor;
		public static readonly DateTimePropertyDescriptor<AbstractReferenceAction> LastModifiedDatePropertyDescriptor;
		public static readonly StringPropertyDescriptor<AbstractReferenceAction> LastMergedByPropertyDescriptor;
		public static readonly DateTimePropertyDescriptor<AbstractReferenceAction> LastMergedDatePropertyDescriptor;
		public static readonly PropertyDescriptor<AbstractReferenceAction, ObjectKey> OriginalKeyPropertyDescriptor;
		public static readonly StringPropertyDescriptor<AbstractReferenceAction> OriginalNamePropertyDescriptor;
		public static readonly PropertyDescriptor<AbstractReferenceAction, Guid> FullSignatureHashPropertyDescriptor;
		public static readonly PropertyDescriptor<AbstractReferenceAction, Guid> CompatibilitySignatureHashPropertyDescriptor;
		/// <summary>
		/// Per-instance cache for Properties, built on the first read from base.Properties plus
		/// this class's scalar descriptors, and never rebuilt afterwards.
		/// </summary>
		private IEnumerable<PropertyDescriptor> properties;
		/// <summary>
		/// Static lists shared by every instance. PropertyCollection builds propertyCollection
		/// once, under a lock on the type, from inheritedProperties (created empty there) followed
		/// by SpecificPropertyCollection.
		/// </summary>
		private static List<IPropertyDescriptor> specificProperties;
		private static List<IPropertyDescriptor> inheritedProperties;
		private static List<IPropertyDescriptor> propertyCollection;

		/// <summary>
		/// Scope entry for this action. Its Type and FunctionScopeEntry read Owner.IsFunction on
		/// every call, so they follow the flag even though the helper is cached.
		/// </summary>
		protected class AbstractReferenceActionScopeEntry : AbstractActionSignatureScopeEntry
		{
			private FunctionScopeEntryHelper helper;
			/// <summary>
			/// Created on first use, bound to this entry, Owner and context, and kept for the
			/// entry's lifetime.
			/// </summary>
			private FunctionScopeEntryHelper Helper => helper ?? (helper = new FunctionScopeEntryHelper(this, Owner, context));

			public override ServiceStudio.Model.Icon Icon => Owner.Icon;

			

			/// <summary>
			/// The helper is cached but receives the current IsFunction value on each call. The
			/// reported type therefore changes when the flag changes, without the entry being
			/// rebuilt.
			/// </summary>
			public override AbstractType Type => Helper.GetType(Owner.IsFunction, Owner);

			/// <summary>
			/// Null for plain actions. Only when IsFunction is true does a caller get the helper as
			/// a function scope entry.
			/// </summary>
			public override IFunctionScopeEntry FunctionScopeEntry => Owner.IsFunction ? Helper : null;

			private AbstractReferenceAction Owner => (AbstractReferenceAction) OwnerObject;

			public AbstractReferenceActionScopeEntry(ScopeEntry parent, AbstractObject context, AbstractReferenceAction owner) : base(parent, context, owner) { }
		}

		/// <summary>
		/// Extends the signature scope cache with one entry per parameter, added after the base
		/// entries.
		/// </summary>
		protected class AbstractReferenceActionScopeCache : AbstractActionSignatureScopeCache
		{

			private AbstractReferenceAction Owner => (AbstractReferenceAction) owner;

			public AbstractReferenceActionScopeCache(AbstractReferenceAction owner) : base(owner) { }

			protected override void AddEntries()
			{
				base.AddEntries();

				// AvoidEntry lets the base exclude a whole collection. When it does not, each
				// input parameter, and then each output parameter, is added as its own entry in
				// collection order.
				if (!AvoidEntry(AbstractReferenceAction.InputParametersCollectionMetadata)) {
					Owner.InputParameters.Apply(obj => Add(obj));
				}
				if (!AvoidEntry(AbstractReferenceAction.OutputParametersCollectionMetadata)) {
					Owner.OutputParameters.Apply(obj => Add(obj));
				}
			}
		}

		/// <summary>
		/// Reads return the backing field. Writes go through the descriptor from
		/// GetNamePropertyDescriptor rather than the private SetName, so interface callers get the
		/// descriptor's set behaviour.
		/// </summary>
		string IModelObjectWithName.Name {
			get => Name;
			set => GetNamePropertyDescriptor().SetValue(this, value);
		}

		/// <summary>
		/// Clears the top-level scope caches of the whole OwnerESpace, not just this object's own
		/// cache, because the referers whose caches depend on this action are not tracked
		/// individually here.
		/// </summary>
		public void InvalidateTopLevelScopeEntriesCachesOfPossibleReferers()
		{
			OwnerESpace.InvalidateTopLevelScopeEntriesCaches();
		}

        /// <summary>
        /// Ignores both arguments. Whenever IsFunction is false the action is excluded from scope,
        /// so only functions remain. RefreshState clears the referers' caches when the flag
        /// changes, so this result is picked up again.
        /// </summary>
        public override bool ExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
        {
            return !IsFunction;
        }

        bool IAction.IsFunction => IsFunction;

		/// <summary>
		/// Returns whether this signature is visible according to the referer's characteristics
		/// </summary>
		public virtual bool IsVisibleOnReferer(IReferer referer)
		{
			// Uses the shared static rule in AbstractExecuteAction; subclasses may override it.
			return AbstractExecuteAction.BaseIsVisibleOnReferer(this, referer);
		}

		public virtual bool IsVisibleOnActionFlow(AbstractActionFlow actionFlow, AbstractExecuteActionKind kindToMatch)
		{
			// Same delegation for action flows: kindToMatch is passed through unchanged to
			// AbstractExecuteAction.BaseIsVisibleOnActionFlow.
			return AbstractExecuteAction.BaseIsVisibleOnActionFlow(this, actionFlow, kindToMatch);
		}

		IEnumerable<AbstractInputParameter> IAction.InputParameters => InputParameters.Cast<AbstractInputParameter>();

		IEnumerable<AbstractOutputParameter> IAction.OutputParameters => OutputParameters.Cast<AbstractOutputParameter>();

		/// <summary>
		/// Runs the base refresh first, then renumbers parameters after an import and reacts to a
		/// changed IsFunction flag.
		/// </summary>
		internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
		{
			base.RefreshState(reason, wasSet, additionalDataGetter);

			if (reason == RefreshReason.ImportedObject)
			{
				// One counter runs across both collections. For example, with 2 inputs and 1
				// output the inputs get Index 0 and 1 and the output gets 2, so output indexes
				// continue after the last input. This only happens for
				// RefreshReason.ImportedObject.
				var i = 0;
				foreach(var param in InputParameters)
				{
					param.Index = i++;
				}

				foreach (var param in OutputParameters)
				{
					param.Index = i++;
				}
			}
			
			// If IsFunction was set during this refresh, turning it on runs ForceNameClash for the
			// given reason. In either direction the referers' top-level scope caches are cleared,
			// because ExcludeFromScope depends on the flag.
			if (wasSet(IsFunctionPropertyMetadata))
			{
				if(IsFunction)
				{
					ForceNameClash(reason);
				}
                InvalidateTopLevelScopeEntriesCachesOfPossibleReferers();
            }
		}

		internal override void AddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
		{
			base.AddModelFeaturesUsages(addUsage);

			// Both conditions must hold. An OriginalKey equal to
			// FixedKeys.ClientSide_SetCurrentLocale under a reference without
			// IsServiceCenterReference adds nothing. The usage is reported with a null property
			// descriptor.
			if ((ParentReference.IsServiceCenterReference) && (OriginalKey.Equals(FixedKeys.ClientSide_SetCurrentLocale))) {
				//setCurrentLocale is usage of the multilingual feature
				addUsage(ModelFeatures.ModelFeatures.MultilingualClientSide, null);
			}
		}

		#region New Hidden Property

		/// <summary>
		/// The getter is the constant false, and any assignment throws InvalidOperationException,
		/// so no caller may set this property on a reference action.
		/// </summary>
		public bool Hidden { get => false; set => throw new InvalidOperationException(); }

		#endregion New Hidden Property

		#region New custom icons or custom icon for tree views

		//Overridden because of icons for concrete references
		public override Icon IconForTree => Icon;

		//Overridden because of concrete reference icon
		public override Icon Icon
		{
			get
			{
				//Makes sure messed up references with Service Center faulty Original Key always have an icon:
				Icon systemIcon;
				// The order of checks matters. For an IsServiceCenterReference parent whose
				// OriginalKey is in the icons table, the fixed icon wins even if a custom Image is
				// set or the cache holds something else. Every other case goes through
				// GetEffectiveIcon, with base.Icon as the default and the cached field passed by
				// ref.
				if(ParentReference.IsServiceCenterReference && icons.TryGetValue(OriginalKey, out systemIcon)) {
					return systemIcon;
				}

				return ModelExtensions.GetEffectiveIcon(this, base.Icon, ref icon);
			}
		}

		#endregion New custom icons or custom icon for tree views

		#region InnerOnPropertyUpdate

		/// <summary>
		/// Fires appropiate event for model objects update
		/// </summary>
		/// <param name="metadata">PropertyMetada of the property that was updated</param>
		protected override void InnerOnPropertyUpdate(PropertyMetadata metadata)
		{
			base.InnerOnPropertyUpdate(metadata);

			// Only an Image update clears the cached icon, so the next Icon read recomputes it
			// through GetEffectiveIcon. All other property updates leave the cache as it is.
			if (metadata == ImagePropertyMetadata)
            {
				icon = ServiceStudio.Model.Icon.Empty;
            }
		}

		#endregion

		public override int HelpId
		{
			get
			{
				// Three cases. An IsServiceCenterReference parent with a non-zero table entry
				// returns that entry. A parent whose ReferenceKey equals
				// Constants.EnhancedWebReferencesExtensionKey returns its own HelpId. Everything
				// else falls back to base.HelpId, including an IsServiceCenterReference action
				// missing from the table (lookup gives 0). For example, OriginalKey
				// FixedKeys.ListFilter has an icon entry but no help-id entry, so it reaches
				// base.HelpId.
				if (ParentReference.IsServiceCenterReference)
				{
					var systemActionHelpId = CollectionsExtensions.GetValueOrDefault(systemReferenceActionsHelpIds, OriginalKey);
					if (systemActionHelpId != 0)
					{
						return systemActionHelpId;
					}
				}
				else if (ParentReference.ReferenceKey.Equals(Constants.EnhancedWebReferencesExtensionKey))
				{
					return ParentReference.HelpId;
				}

				return base.HelpId;
			}
		}

		/// <summary>
		/// Uses the same table test as HelpId but has no branch for the extension reference: any
		/// parent without IsServiceCenterReference gets base.PropertyHelpId. The `is int` pattern
		/// only binds the looked-up value so it can be tested against zero.
		/// </summary>
		public override int PropertyHelpId => ParentReference.IsServiceCenterReference && CollectionsExtensions.GetValueOrDefault(systemReferenceActionsHelpIds, OriginalKey) is int systemActionHelpId && systemActionHelpId != 0 ? systemActionHelpId : base.PropertyHelpId;

		/// <summary>
		/// True only when the parent has IsServiceCenterReference and OriginalKey is one of the two
		/// deprecated Notify keys. The same keys under another reference return false.
		/// </summary>
		public bool IsNotifyWidget => ParentReference.IsServiceCenterReference && OriginalKey.IsOneOf(FixedKeys.Deprecated_NotifyWidget, FixedKeys.Deprecated_Notify);

		/// <summary>
		/// The negation of the parent's IsServiceCenterReference, so every action from any other
		/// reference counts as a software unit.
		/// </summary>
		public override bool IsSoftwareUnit => !ParentReference.IsServiceCenterReference;

		/// <summary>
		/// Collects the ReferenceGenericOutputParameter children through GetAllChildrenOfType. It
		/// returns true as soon as one has a ListType variable type; with no such children, or none
		/// typed as a list, it returns false.
		/// </summary>
		public bool HasOutputOfRecordListType()
		{
			var list = this.GetAllChildrenOfType<ReferenceGenericOutputParameter>();
			if(!list.Any())
				return false;

			if(!list.Any(item => item.VariableType is ListType))
				return false;

			return true;
		}

		protected override void CustomizePropertiesOrder(List<IPropertyDescriptor> properties)
		{
			base.CustomizePropertiesOrder(properties);

			// Applies the base ordering first, then MoveAfter positions OriginalName relative to
			// Name. Because this move runs last, it decides where those two descriptors end up in
			// PropertyCollection.
			properties.MoveAfter(OriginalNamePropertyDescriptor, NamePropertyDescriptor);
		}

		public abstract AbstractReferenceActionKind AbstractReferenceActionKind { get; }

		/// <summary>
		/// Sealed so subclasses supply only AbstractReferenceActionKind; the signature kind is
		/// always that same object.
		/// </summary>
		public sealed override AbstractActionSignatureKind AbstractActionSignatureKind => AbstractReferenceActionKind;

		#region State management

		#region Properties

		#region Name

		/// <summary>
		/// SetName with SetReason
		/// </summary>
		private void SetName(String value, SetReason reason)
		{
			// Normalized by FixEmptyStringAndRemoveNewLines before anything else, so the clash
			// check and the equality test both work on the exact value that would be stored.
			value = value.FixEmptyStringAndRemoveNewLines();

			// Only SetReason.PropertyChanged goes through NameClash, which may return a different
			// name than the one requested. Merge calls pass SetReason.Merge and store the foreign
			// name as received.
			if (reason == SetReason.PropertyChanged)
			{
				value = NameClash(this, value);
			}

			// An equal value skips the lock, the undo record and all events, so assigning the
			// current name is a no-op.
			if (_name != value) {
				EnterWriteLock();
				try {
					// The before-change callback receives the old Name and the new value while the
					// field still holds the old one. The owning eSpace can turn it off through
					// SkipOnBeforeNameChange.
					if (!OwnerESpace.SkipOnBeforeNameChange)
					{
						CallOnBeforeNameChange(Name, value, reason);
					}

					// The change is recorded before the field is written, so the getter handed to
					// CreateChangeField still reads the old value at that moment.
					Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);

					_name = value;

					// The event fires inside the write lock, after the field holds the new value.
					// The finally block releases the lock even if the callback, the undo record or
					// a handler throws.
					OnPropertyUpdate(NamePropertyMetadata);
				} finally {
					ExitWriteLock();
				}
			}
		}
		#endregion

		#region Description

		/// <summary>
		/// SetDescription with SetReason
		/// </summary>
		private void SetDescription(String value, SetReason reason)
		{
			// Descriptions go through FixEmptyStringAndNormalizeNewLines rather than the
			// RemoveNewLines variant the other string setters use, and there is no clash check or
			// before-change callback.
			value = value.FixEmptyStringAndNormalizeNewLines();

			if (_description != value) {
				EnterWriteLock();
				try {
					Operations.CreateChangeField(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);

					_description = value;

					OnPropertyUpdate(DescriptionPropertyMetadata);
				} finally {
					ExitWriteLock();
				}
			}
		}
		#endregion

		#region IsFunction

		/// <summary>
		/// SetIsFunction with SetReason
		/// </summary>
		private void SetIsFunction(Boolean value, SetReason reason)
		{

			// No normalization. Setting the flag only records undo and raises the update; the
			// name-clash check and the scope-cache invalidation happen in RefreshState, not here.
			if (_isFunction != value) {
				EnterWriteLock();
				try {
					Operations.CreateChangeField(this, _isFunctionGetter, _isFunctionSetter, IsFunctionPropertyDescriptor.PropertyCSharpType);

					_isFunction = value;

					OnPropertyUpdate(IsFunctionPropertyMetadata);
				} finally {
					ExitWriteLock();
				}
			}
		}
		#endregion

		#region Image

		/// <summary>
		/// SetImage with SetReason
		/// </summary>
		private void SetImage(Byte[] value, SetReason reason)
		{
			// Arrays are compared by reference, not by contents. A new array holding identical
			// bytes still counts as a change, records undo, and through InnerOnPropertyUpdate
			// resets the cached icon.
			if (_image != value) {
				EnterWriteLock();
				try {
					Operations.CreateChangeField(this, _imageGetter, _imageSetter, ImagePropertyDescriptor.PropertyCSharpType);

					_image = value;

					OnPropertyUpdate(ImagePropertyMetadata);
				} finally {
					ExitWriteLock();
				}
			}
		}
		#endregion

		#region CreatedBy

		/// <summary>
		/// SetCreatedBy with SetReason
		/// </summary>
		private void SetCreatedBy(String value, SetReason reason)
		{
			// Same normalize, compare, lock, record, assign and notify sequence as SetName,
			// without the clash check or the before-change callback. LastModifiedBy, LastMergedBy
			// and OriginalName follow this same pattern.
			value = value.FixEmptyStringAndRemoveNewLines();

			if (_createdBy != value) {
				EnterWriteLock();
				try {
					Operations.CreateChangeField(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);

					_createdBy = value;

					OnPropertyUpdate(CreatedByPropertyMetadata);
				} finally {
					ExitWriteLock();
				}
			}
		}
		#endregion

		#region LastModifiedBy

		/// <summary>
		/// SetLastModifiedBy with SetReason
		/// </summary>
		private void SetLastModifiedBy(String value, SetReason reason)
		{
			value = value.FixEmptyStringAndRemoveNewLines();

			if (_lastModifiedBy != value) {
				EnterWriteLock();
				try {
					Operations.CreateChangeField(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);

					_lastModifiedBy = value;

					OnPropertyUpdate(LastModifiedByPropertyMetadata);
				} finally {
					ExitWriteLock();
				}
			}
		}
		#endregion

		#region LastModifiedDate

		/// <summary>
		/// SetLastModifiedDate with SetReason
		/// </summary>
		private void SetLastModifiedDate(DateTime value, SetReason reason)
		{

			// DateTime != compares ticks only, so a value that differs from the stored one only in
			// Kind counts as equal: nothing is stored and no event fires. SetLastMergedDate
			// behaves the same.
			if (_lastModifiedDate != value) {
				EnterWriteLock();
				try {
					Operations.CreateChangeField(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);

					_lastModifiedDate = value;

					OnPropertyUpdate(LastModifiedDatePropertyMetadata);
				} finally {
					ExitWriteLock();
				}
			}
		}
		#endregion

		#region LastMergedBy

		/// <summary>
		/// SetLastMergedBy with SetReason
		/// </summary>
		private void SetLastMergedBy(String value, SetReason reason)
		{
			value = value.FixEmptyStringAndRemoveNewLines();

			if (_lastMergedBy != value) {
				EnterWriteLock();
				try {
					Operations.CreateChangeField(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);

					_lastMergedBy = value;

					OnPropertyUpdate(LastMergedByPropertyMetadata);
				} finally {
					ExitWriteLock();
				}
			}
		}
		#endregion

		#region LastMergedDate

		/// <summary>
		/// SetLastMergedDate with SetReason
		/// </summary>
		private void SetLastMergedDate(DateTime value, SetReason reason)
		{

			if (_lastMergedDate != value) {
				EnterWriteLock();
				try {
					Operations.CreateChangeField(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);

					_lastMergedDate = value;

					OnPropertyUpdate(LastMergedDatePropertyMetadata);
				} finally {
					ExitWriteLock();
				}
			}
		}
		#endregion

		#region OriginalKey

		/// <summary>
		/// SetOriginalKey with SetReason
		/// </summary>
		private void SetOriginalKey(ObjectKey value, SetReason reason)
		{

			// Icon, HelpId, PropertyHelpId and IsNotifyWidget read OriginalKey on every call, so a
			// new key takes effect on their next read without any cache being cleared here.
			if (_originalKey != value) {
				EnterWriteLock();
				try {
					Operations.CreateChangeField(this, _originalKeyGetter, _originalKeySetter, OriginalKeyPropertyDescriptor.PropertyCSharpType);

					_originalKey = value;

					OnPropertyUpdate(OriginalKeyPropertyMetadata);
				} finally {
					ExitWriteLock();
				}
			}
		}
		#endregion

		#region OriginalName

		/// <summary>
		/// SetOriginalName with SetReason
		/// </summary>
		private void SetOriginalName(String value, SetReason reason)
		{
			value = value.FixEmptyStringAndRemoveNewLines();

			if (_originalName != value) {
				EnterWriteLock();
				try {
					Operations.CreateChangeField(this, _originalNameGetter, _originalNameSetter, OriginalNamePropertyDescriptor.PropertyCSharpType);

					_originalName = value;

					OnPropertyUpdate(OriginalNamePropertyMetadata);
				} finally {
					ExitWriteLock();
				}
			}
		}
		#endregion

		#region FullSignatureHash

		/// <summary>
		/// SetFullSignatureHash with SetReason
		/// </summary>
		private void SetFullSignatureHash(Guid value, SetReason reason)
		{

			// Guids compare by value, so setting the same hash again is a no-op.
			// SetCompatibilitySignatureHash below behaves the same.
			if (_fullSignatureHash != value) {
				EnterWriteLock();
				try {
					Operations.CreateChangeField(this, _fullSignatureHashGetter, _fullSignatureHashSetter, FullSignatureHashPropertyDescriptor.PropertyCSharpType);

					_fullSignatureHash = value;

					OnPropertyUpdate(FullSignatureHashPropertyMetadata);
				} finally {
					ExitWriteLock();
				}
			}
		}
		#endregion

		#region CompatibilitySignatureHash

		/// <summary>
		/// SetCompatibilitySignatureHash with SetReason
		/// </summary>
		private void SetCompatibilitySignatureHash(Guid value, SetReason reason)
		{

			if (_compatibilitySignatureHash != value) {
				EnterWriteLock();
				try {
					Operations.CreateChangeField(this, _compatibilitySignatureHashGetter, _compatibilitySignatureHashSetter, CompatibilitySignatureHashPropertyDescriptor.PropertyCSharpType);

					_compatibilitySignatureHash = value;

					OnPropertyUpdate(CompatibilitySignatureHashPropertyMetadata);
				} finally {
					ExitWriteLock();
				}
			}
		}
		#endregion

		/// <summary>
		/// Gets the Object Name
		/// </summary>
		public sealed override String Name { get => _name; }

		/// <summary>
		/// Sets the Object Name Directly
		/// </summary>
		public void SetName(String value)
		{
			// The only public way to change Name, since the Name property has only a getter. It
			// passes SetReason.PropertyChanged, so the clash check and the before-change callback
			// both run.
			SetName(value, SetReason.PropertyChanged);
		}

		/// <summary>
		/// Gets or sets the Object Description
		/// </summary>
		public String Description { get => _description; set => SetDescription(value, SetReason.PropertyChanged); }
		/// <summary>
		/// Gets or sets the Object IsFunction
		/// </summary>
		public Boolean IsFunction { get => _isFunction; set { SetIsFunction(value, SetReason.PropertyChanged); } }
		/// <summary>
		/// Gets or sets the Object Image
		/// </summary>
		public Byte[] Image { get => _image; set => SetImage(value, SetReason.PropertyChanged); }
		/// <summary>
		/// Gets or sets the Object CreatedBy
		/// </summary>
		public String CreatedBy { get => _createdBy; set => SetCreatedBy(value, SetReason.PropertyChanged); }
		/// <summary>
		/// Gets or sets the Object LastModifiedBy
		/// </summary>
		public String LastModifiedBy { get => _lastModifiedBy; set => SetLastModifiedBy(value, SetReason.PropertyChanged); }
		/// <summary>
		/// Gets or sets the Object LastModifiedDate
		/// </summary>
		public DateTime LastModifiedDate { get => _lastModifiedDate; set => SetLastModifiedDate(value, SetReason.PropertyChanged); }
		/// <summary>
		/// Gets or sets the Object LastMergedBy
		/// </summary>
		public String LastMergedBy { get => _lastMergedBy; set => SetLastMergedBy(value, SetReason.PropertyChanged); }
		/// <summary>
		/// Gets or sets the Object LastMergedDate
		/// </summary>
		public DateTime LastMergedDate { get => _lastMergedDate; set => SetLastMergedDate(value, SetReason.PropertyChanged); }
		/// <summary>
		/// Gets or sets the Object OriginalKey
		/// </summary>
		public ObjectKey OriginalKey { get => _originalKey; set => SetOriginalKey(value, SetReason.PropertyChanged); }
		/// <summary>
		/// Gets or sets the Object OriginalName
		/// </summary>
		public String OriginalName { get => _originalName; set => SetOriginalName(value, SetReason.PropertyChanged); }
		/// <summary>
		/// Gets or sets the Object FullSignatureHash
		/// </summary>
		public Guid FullSignatureHash { get => _fullSignatureHash; set => SetFullSignatureHash(value, SetReason.PropertyChanged); }
		/// <summary>
		/// Gets or sets the Object CompatibilitySignatureHash
		/// </summary>
		public Guid CompatibilitySignatureHash { get => _compatibilitySignatureHash; set => SetCompatibilitySignatureHash(value, SetReason.PropertyChanged); }
		#endregion

		#region User Deletion

		/// <summary>
		/// Reported as deletable while IsReadOnly is also true; at this level the two flags are
		/// independent of each other.
		/// </summary>
		public override bool CanBeUserDeleted => true;

		#endregion User Deletion

		#region IsReadOnly

		/// <summary>
		/// Constant at this level. MayAddNewParameter tests it first, so that member is false
		/// unless a subclass overrides IsReadOnly.
		/// </summary>
		public override bool IsReadOnly => true;
        #endregion

		#region IPropertiesContainer members

		#region IModelObject Members

		public override IEnumerable<PropertyDescriptor> Properties
		{
			get
			{
				// Built once per instance and stored as an array: the base descriptors first, then
				// this class's thirteen scalar descriptors in declaration order. The parameter
				// collections are not included here.
				if (properties == null)
				{
					properties = base.Properties
						.Concat(new PropertyDescriptor[]{ 
                            NamePropertyDescriptor, 
                            DescriptionPropertyDescriptor, 
                            IsFunctionPropertyDescriptor, 
                            ImagePropertyDescriptor, 
                            CreatedByPropertyDescriptor, 
                            LastModifiedByPropertyDescriptor, 
                            LastModifiedDatePropertyDescriptor, 
                            LastMergedByPropertyDescriptor, 
                            LastMergedDatePropertyDescriptor, 
                            OriginalKeyPropertyDescriptor, 
                            OriginalNamePropertyDescriptor, 
                            FullSignatureHashPropertyDescriptor, 
                            CompatibilitySignatureHashPropertyDescriptor
						})
						.ToArray();
				}
				return properties;
			}
		}

		public override PropertyDescriptor GetPropertyByName(string name)
		{
            // Matches descriptor names exactly with ordinal, case-sensitive string equality, in
            // declaration order. Any unmatched name, including the collection names, is resolved
            // by the base.
            if (name == NamePropertyDescriptor.Name)
            {
                return NamePropertyDescriptor;
            }
            else if (name == DescriptionPropertyDescriptor.Name)
            {
                return DescriptionPropertyDescriptor;
            }
            else if (name == IsFunctionPropertyDescriptor.Name)
            {
                return IsFunctionPropertyDescriptor;
            }
            else if (name == ImagePropertyDescriptor.Name)
            {
                return ImagePropertyDescriptor;
            }
            else if (name == CreatedByPropertyDescriptor.Name)
            {
                return CreatedByPropertyDescriptor;
            }
            else if (name == LastModifiedByPropertyDescriptor.Name)
            {
                return LastModifiedByPropertyDescriptor;
            }
            else if (name == LastModifiedDatePropertyDescriptor.Name)
            {
                return LastModifiedDatePropertyDescriptor;
            }
            else if (name == LastMergedByPropertyDescriptor.Name)
            {
                return LastMergedByPropertyDescriptor;
            }
            else if (name == LastMergedDatePropertyDescriptor.Name)
            {
                return LastMergedDatePropertyDescriptor;
            }
            else if (name == OriginalKeyPropertyDescriptor.Name)
            {
                return OriginalKeyPropertyDescriptor;
            }
            else if (name == OriginalNamePropertyDescriptor.Name)
            {
                return OriginalNamePropertyDescriptor;
            }
            else if (name == FullSignatureHashPropertyDescriptor.Name)
            {
                return FullSignatureHashPropertyDescriptor;
            }
            else if (name == CompatibilitySignatureHashPropertyDescriptor.Name)
            {
                return CompatibilitySignatureHashPropertyDescriptor;
			}

			return base.GetPropertyByName(name);
		}
        #endregion

		protected override void ValidateProperties(Action<VerifyMessage> addMessage)
		{
			base.ValidateProperties(addMessage);

			// After the base checks, OriginalKey is the only property validated here; an unset key
			// is reported through addMessage.
			OriginalKeyPropertyDescriptor.ValidateMandatory(this, addMessage);
		}
		#endregion

		#region Children

		#region Children Definition

        #region IObjectWithCustomizableIcon members

        /// <summary>
        /// Gives icon-customization code, which sees only the interface, the same static Image
        /// descriptor.
        /// </summary>
        PropertyDescriptor IObjectWithCustomizableIcon.ImagePropertyDescriptor => ImagePropertyDescriptor;

		#endregion

		/// <summary>
		/// Starts as an empty sequence. The load-time assertions expect this placeholder to be
		/// read-only, which is why AddChild and InitializeCollectionDuringLoad replace it before
		/// adding. It is never null: the deserializing constructor turns a null read into a fresh
		/// empty sequence.
		/// </summary>
		ISSSequence<ReferenceGenericInputParameter> _inputParameters = Collections.EmptySequence<ReferenceGenericInputParameter>();
		public ISSSequence<ReferenceGenericInputParameter> InputParameters
		{
			get
			{
				return _inputParameters;
			}
			// Swapping the whole sequence records an undo change (with no type argument, unlike
			// the scalar setters) but raises no event. The callers in AddChild raise the
			// collection update themselves.
			private set
			{
				if (_inputParameters != value)
				{
					Operations.CreateChangeField(this, _inputParametersGetter, _inputParametersSetter);
					_inputParameters = value;
				}
			}
		}

		ISSSequence<ReferenceGenericOutputParameter> _outputParameters = Collections.EmptySequence<ReferenceGenericOutputParameter>();
		public ISSSequence<ReferenceGenericOutputParameter> OutputParameters
		{
			get
			{
				return _outputParameters;
			}
			// Same behaviour as the input setter: undo is recorded only when a different sequence
			// is assigned, and no event is raised.
			private set
			{
				if (_outputParameters != value)
				{
					Operations.CreateChangeField(this, _outputParametersGetter, _outputParametersSetter);
					_outputParameters = value;
				}
			}
		}

        #endregion

        #region Merge

        /// <summary>
        /// For each collection the match does not skip, MergeOrderWith reorders the local sequence
        /// against the foreign one. A ChildMoved update is raised only when it reports a change,
        /// and for inputs that update leads InnerOnAfterCollectionUpdate to rebind referring
        /// expressions. The cast assumes the foreign object is also an AbstractReferenceAction.
        /// </summary>
        internal override void MergeSequencesOrder()
		{
			base.MergeSequencesOrder();

			AbstractReferenceAction foreignObj = (AbstractReferenceAction)Match.ForeignObject;
			if (!Match.SkipProperty(CollectionIndex.InputParameters) && InputParameters != null && InputParameters.MergeOrderWith(foreignObj.InputParameters))
			{
				OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildMoved, null, null);
			}
			if (!Match.SkipProperty(CollectionIndex.OutputParameters) && OutputParameters != null && OutputParameters.MergeOrderWith(foreignObj.OutputParameters))
			{
				OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildMoved, null, null);
			}
		}

		#endregion

		#region IDropTarget
		/// <summary>
		///  Is this target able to insert an element of childKind in parentElement given the elementList? 
		/// </summary> 
		public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
		{
			// Each parameter collection accepts only its own exact kind instance, and that kind
			// must also pass IsAllowedIn for this parent. For example, the output-parameter kind
			// offered to InputParameters is refused. All other collections are left to the base.
			switch (collectionIndex) {
				case CollectionIndex.InputParameters:
					return (childKind == ReferenceGenericInputParameter.Kind.Instance) && childKind.IsAllowedIn(this);
				case CollectionIndex.OutputParameters:
					return (childKind == ReferenceGenericOutputParameter.Kind.Instance) && childKind.IsAllowedIn(this);
				default:
					return base.AcceptsKindInCollection(collectionIndex, childKind);
			}
		}
		#endregion

		/// <summary>
		/// Returns the backing fields directly, so the result may be the empty placeholder
		/// sequence; skipUnloadedObjects matters only for collections handled by the base.
		/// </summary>
		protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
		{
			switch (collectionIndex) {
				case CollectionIndex.InputParameters:
					return _inputParameters;
				case CollectionIndex.OutputParameters:
					return _outputParameters;
				default:
					return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
			}
		}

        #region Load
        /// <summary>
        /// Prepares a collection to receive capacity children from the loader. An empty collection
        /// becomes a new mutable sequence of that capacity. A collection already holding objects,
        /// all expected to be FromSystemStructure, is copied into a new sequence sized capacity
        /// plus its count, so those objects stay first and loaded children follow them. For
        /// example, 2 system parameters and capacity 3 give a sequence sized 5 already holding the
        /// 2.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
			switch (collectionIndex) {
				case CollectionIndex.InputParameters:

					// Debug assertions only. With the feature flag off, the collection before load
					// must be read-only; with it on, a writable one is also accepted when the
					// collection index may contain system objects.
					if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
						//No collections created from OML can contain system objects (with the exception of collections of objects that allow them)
						DebugExtensions.MustBeTrue(_inputParameters.IsReadOnly);
					}
					else {
						DebugExtensions.MustBeTrue(_inputParameters.IsReadOnly || collectionIndex.MayContainSystemObjects());
					}

					if (_inputParameters.IsEmpty())
					{
						//Since we need to allow adding children through the .Add API (mergeOnLoad), we still need to create a new mutable collection
						_inputParameters = Collections.CreateSSSequence<ReferenceGenericInputParameter>(this, InputParametersCollectionMetadata, capacity);
					}
					else
					{
						DebugExtensions.MustBeTrue(_inputParameters.All(x => x.FromSystemStructure));

						//We allocate a new collection, put all the existing values back in, and then continue
						ISSSequence<ReferenceGenericInputParameter> oldColl = _inputParameters; 
						_inputParameters = Collections.CreateSSSequence<ReferenceGenericInputParameter>(this, InputParametersCollectionMetadata, capacity + oldColl.Count);
						_inputParameters.AddAll(oldColl);
					}
					break;
				case CollectionIndex.OutputParameters:

					// Applies the same assertions and the same copy-or-create rule as the input
					// case, to the output collection.
					if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
						//No collections created from OML can contain system objects (with the exception of collections of objects that allow them)
						DebugExtensions.MustBeTrue(_outputParameters.IsReadOnly);
					}
					else {
						DebugExtensions.MustBeTrue(_outputParameters.IsReadOnly || collectionIndex.MayContainSystemObjects());
					}

					if (_outputParameters.IsEmpty())
					{
						//Since we need to allow adding children through the .Add API (mergeOnLoad), we still need to create a new mutable collection
						_outputParameters = Collections.CreateSSSequence<ReferenceGenericOutputParameter>(this, OutputParametersCollectionMetadata, capacity);
					}
					else
					{
						DebugExtensions.MustBeTrue(_outputParameters.All(x => x.FromSystemStructure));

						//We allocate a new collection, put all the existing values back in, and then continue
						ISSSequence<ReferenceGenericOutputParameter> oldColl = _outputParameters; 
						_outputParameters = Collections.CreateSSSequence<ReferenceGenericOutputParameter>(this, OutputParametersCollectionMetadata, capacity + oldColl.Count);
						_outputParameters.AddAll(oldColl);
					}
					break;
				default:
					base.InitializeCollectionDuringLoad(collectionIndex, capacity);
					break;
			}
		}
        #endregion

		#region ChildCollectionIsEmpty

		/// <summary>
		/// Checks if a children collection is empty
		/// </summary>
		public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
			// The empty placeholder and a mutable but empty sequence both give true, so callers
			// cannot tell from this whether a collection was ever initialized.
			switch (collectionIndex) {
				case CollectionIndex.InputParameters:
					return InputParameters.IsEmpty();
				case CollectionIndex.OutputParameters:
					return OutputParameters.IsEmpty();
				default:
					return base.ChildCollectionIsEmpty(collectionIndex);
			}
		}

		#endregion


		#region Child Management

		#region ReferenceGenericInputParameter Children
		void IParent<ReferenceGenericInputParameter>.AddChild(ReferenceGenericInputParameter child, bool isLazyLoading)
		{
			// Both steps run inside DoModelChangeAffectingScopeCaches. Initialize's result is
			// assigned through the private setter, which records undo only if a different sequence
			// came back. The Add result is then checked by AndCheckResult.
			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
			{
				InputParameters = InputParameters.Initialize(this, InputParametersCollectionMetadata);
				InputParameters.Add(child).AndCheckResult();
			});

			// These run after the scope-affecting change has finished: first the added-child hook,
			// then the ChildCreated collection update.
			OnAfterChildAdded(child);
			OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildCreated, null, null);
		}
        

		void IParent<ReferenceGenericInputParameter>.RemoveChild(ReferenceGenericInputParameter child)
		{
			// The index is taken before the removal, because the child's former position is passed
			// to OnAfterChildRemoved afterwards. AndCheckResult validates the lookup result, and
			// isLazyLoading is always false on this path.
			int indexInParent = InputParameters.IndexOf(child).AndCheckResult();
			OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
				InputParameters.RemoveAt(indexInParent);
			});

			// The order is the reverse of AddChild: the ChildDeleted collection update fires
			// before the after-removed hook.
			OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildDeleted, null, null);
			OnAfterChildRemoved(child, indexInParent);
		}

		void IParent<ReferenceGenericInputParameter>.OnChildUpdate(ReferenceGenericInputParameter child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
		{
			// A child's property change is forwarded as a ChildUpdated collection update. It
			// carries the original metadata, its owner and the ignoreChangeTracking flag
			// unchanged, and the after-updated hook runs next.
			OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}

		CollectionMetadata IParent<ReferenceGenericInputParameter>.GetChildCollectionMetadata(ReferenceGenericInputParameter child)
		{
			return InputParametersCollectionMetadata;
		}

		ISSCollection<ReferenceGenericInputParameter> IParent<ReferenceGenericInputParameter>.GetChildCollection(ReferenceGenericInputParameter child)
		{
			return InputParameters;
		}
		#endregion
		#region ReferenceGenericOutputParameter Children
		void IParent<ReferenceGenericOutputParameter>.AddChild(ReferenceGenericOutputParameter child, bool isLazyLoading)
		{
			// Same sequence as the input-parameter AddChild, applied to OutputParameters and
			// OutputParametersCollectionMetadata.
			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
			{
				OutputParameters = OutputParameters.Initialize(this, OutputParametersCollectionMetadata);
				OutputParameters.Add(child).AndCheckResult();
			});

			OnAfterChildAdded(child);
			OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildCreated, null, null);
		}
        

		void IParent<ReferenceGenericOutputParameter>.RemoveChild(ReferenceGenericOutputParameter child)
		{
			// Same order as the input-parameter RemoveChild: the index is captured first, the
			// collection update fires, and then the hook receives the old index.
			int indexInParent = OutputParameters.IndexOf(child).AndCheckResult();
			OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
				OutputParameters.RemoveAt(indexInParent);
			});

			OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildDeleted, null, null);
			OnAfterChildRemoved(child, indexInParent);
		}

		void IParent<ReferenceGenericOutputParameter>.OnChildUpdate(ReferenceGenericOutputParameter child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
		{
			OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}

		CollectionMetadata IParent<ReferenceGenericOutputParameter>.GetChildCollectionMetadata(ReferenceGenericOutputParameter child)
		{
			return OutputParametersCollectionMetadata;
		}

		ISSCollection<ReferenceGenericOutputParameter> IParent<ReferenceGenericOutputParameter>.GetChildCollection(ReferenceGenericOutputParameter child)
		{
			return OutputParameters;
		}
		#endregion

		/// <summary>
		/// Compares kinds by reference equality with the two Kind.Instance singletons; any other
		/// kind is resolved by the base.
		/// </summary>
		public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
			if (kind == ReferenceGenericInputParameter.Kind.Instance) {
				return InputParametersCollectionMetadata;
			}
			if (kind == ReferenceGenericOutputParameter.Kind.Instance) {
				return OutputParametersCollectionMetadata;
			}
			return base.GetChildCollectionMetadataForKind(kind);
		}
		#endregion

		#endregion

		#region Static Constructor

		/// <summary>
		/// Runs once, before the type is first used, and fills every static field. The descriptors
		/// reach the metadata through lambdas that are evaluated later, so assignment order among
		/// these fields does not matter to them.
		/// </summary>
		static AbstractReferenceAction()
		{
			// Not every key appears in both tables. For example, ListFilter, ListSort and the
			// client-side list keys have icons but no help id, while LogMessage and Login have
			// help ids but no icon.
			systemReferenceActionsHelpIds = new Dictionary<ObjectKey, int>() {
				{ FixedKeys.AbortTransaction, 17023 },
				{ FixedKeys.ActivityClose, 17024 },
				{ FixedKeys.ActivityGetUrl, 17025 },
				{ FixedKeys.ActivityOpen, 17026 },
				{ FixedKeys.ActivityReset, 17027 },
				{ FixedKeys.ActivitySchedule, 17028 },
				{ FixedKeys.ActivitySkip, 17029 },
				{ FixedKeys.ActivityStart, 17030 },
				{ FixedKeys.ActivitySetGroup, 17174 },
				{ FixedKeys.LogMessage, 17031 },
				{ FixedKeys.ClientCertificateGetDetails, 17032 },
				{ FixedKeys.ClientCertificateValue, 17033 },
				{ FixedKeys.CommitTransaction, 17034 },
				{ FixedKeys.EspaceInvalidateCache, 17035 },
				{ FixedKeys.InboundSmsGetDetails, 17036 },
				{ FixedKeys.IntegratedSecurityCheckRole, 17037 },
				{ FixedKeys.IntegratedSecurityGetDetails, 17038 },
				{ FixedKeys.ListAppend, 17039 },
				{ FixedKeys.ListAppendAll, 17172 },
				{ FixedKeys.ListDuplicate, 17040 },
				{ FixedKeys.ListInsert, 17041 },
				{ FixedKeys.ListRemove, 17042 },
				{ FixedKeys.ListClear, 17173 },
				{ FixedKeys.Login, 17043 },
				{ FixedKeys.LoginPassword, 17044 },
				{ FixedKeys.Logout, 17045 },
				{ FixedKeys.Deprecated_NotifyWidget, 17258 },
				{ FixedKeys.Deprecated_Notify, 17046 },
				{ FixedKeys.Deprecated_NotifyGetMessage, 17058 },
				{ FixedKeys.ProcessTerminate, 17047 },
				{ FixedKeys.SetCurrentLocale, 17048 },
				{ FixedKeys.ClientSide_SetCurrentLocale, 30285 },
				{ FixedKeys.TenantCreate, 17049 },
				{ FixedKeys.TenantDeploy, 17050 },
				{ FixedKeys.TenantInvalidateCache, 17051 },
				{ FixedKeys.ListDistinct, 30117 },
			};

			// Each Icon is created once here and shared by every instance whose OriginalKey
			// matches.
			icons = new Dictionary<ObjectKey, Icon>() {
				{ FixedKeys.ListAppend, new Icon("ServiceStudio.Framework/Images/ListAppend.ico", true) },
				{ FixedKeys.ListInsert, new Icon("ServiceStudio.Framework/Images/ListInsert.ico", true) },
				{ FixedKeys.ListRemove, new Icon("ServiceStudio.Framework/Images/ListRemove.ico", true) },
				{ FixedKeys.ListClear, new Icon("ServiceStudio.Framework/Images/ListClear.ico", true) },
				{ FixedKeys.ListAppendAll, new Icon("ServiceStudio.Framework/Images/ListAppendAll.ico", true) },
				{ FixedKeys.ListFilter, new Icon("ServiceStudio.Framework/Images/ListFilter.ico", true) },
				{ FixedKeys.ListSort, new Icon("ServiceStudio.Framework/Images/ListSort.ico", true) },
				{ FixedKeys.ListAll, new Icon("ServiceStudio.Framework/Images/ListAll.ico", true) },
				{ FixedKeys.ListAny, new Icon("ServiceStudio.Framework/Images/ListAny.ico", true) },
				{ FixedKeys.ListIndexOf, new Icon("ServiceStudio.Framework/Images/ListIndexOf.ico", true) },
				{ FixedKeys.ListDuplicate, new Icon("ServiceStudio.Framework/Images/ListDuplicate.ico", true) },
				{ FixedKeys.ListDistinct, new Icon("ServiceStudio.Framework/Images/ListDistinct.ico", true) },
				{ FixedKeys.ClientSide_ListAppend, new Icon("ServiceStudio.Framework/Images/ClientListAppend.ico", true) },
				{ FixedKeys.ClientSide_ListAppendAll, new Icon("ServiceStudio.Framework/Images/ClientListAppendAll.ico", true) },
				{ FixedKeys.ClientSide_ListClear, new Icon("ServiceStudio.Framework/Images/ClientListClear.ico", true) },
				{ FixedKeys.ClientSide_ListDuplicate, new Icon("ServiceStudio.Framework/Images/ClientListDuplicate.ico", true) },
				{ FixedKeys.ClientSide_ListDistinct, new Icon("ServiceStudio.Framework/Images/ClientListDistinct.ico", true) },
				{ FixedKeys.ClientSide_ListInsert, new Icon("ServiceStudio.Framework/Images/ClientListInsert.ico", true) },
				{ FixedKeys.ClientSide_ListRemove, new Icon("ServiceStudio.Framework/Images/ClientListRemove.ico", true) },
				{ FixedKeys.ClientSide_ListFilter, new Icon("ServiceStudio.Framework/Images/ClientListFilter.ico", true) },
				{ FixedKeys.ClientSide_ListSort, new Icon("ServiceStudio.Framework/Images/ClientListSort.ico", true) },
				{ FixedKeys.ClientSide_ListAll, new Icon("ServiceStudio.Framework/Images/ClientListAll.ico", true) },
				{ FixedKeys.ClientSide_ListAny, new Icon("ServiceStudio.Framework/Images/ClientListAny.ico", true) },
				{ FixedKeys.ClientSide_ListIndexOf, new Icon("ServiceStudio.Framework/Images/ClientListIndexOf.ico", true) },
			};

			// Field accessors with no side effects; CreateChangeField relies on them to read and
			// restore values without re-running the Set* logic.
			_nameGetter = obj => obj._name;
			_nameSetter = (obj, val) => obj._name = val;
			_descriptionGetter = obj => obj._description;
			_descriptionSetter = (obj, val) => obj._description = val;
			_isFunctionGetter = obj => obj._isFunction;
			_isFunctionSetter = (obj, val) => obj._isFunction = val;
			_imageGetter = obj => obj._image;
			_imageSetter = (obj, val) => obj._image = val;
			_createdByGetter = obj => obj._createdBy;
			_createdBySetter = (obj, val) => obj._createdBy = val;
			_lastModifiedByGetter = obj => obj._lastModifiedBy;
			_lastModifiedBySetter = (obj, val) => obj._lastModifiedBy = val;
			_lastModifiedDateGetter = obj => obj._lastModifiedDate;
			_lastModifiedDateSetter = (obj, val) => obj._lastModifiedDate = val;
			_lastMergedByGetter = obj => obj._lastMergedBy;
			_lastMergedBySetter = (obj, val) => obj._lastMergedBy = val;
			_lastMergedDateGetter = obj => obj._lastMergedDate;
			_lastMergedDateSetter = (obj, val) => obj._lastMergedDate = val;
			_originalKeyGetter = obj => obj._originalKey;
			_originalKeySetter = (obj, val) => obj._originalKey = val;
			_originalNameGetter = obj => obj._originalName;
			_originalNameSetter = (obj, val) => obj._originalName = val;
			_fullSignatureHashGetter = obj => obj._fullSignatureHash;
			_fullSignatureHashSetter = (obj, val) => obj._fullSignatureHash = val;
			_compatibilitySignatureHashGetter = obj => obj._compatibilitySignatureHash;
			_compatibilitySignatureHashSetter = (obj, val) => obj._compatibilitySignatureHash = val;

			// Positional flags whose meaning is defined by the PropertyMetadata constructor.
			// Because these same instances gate serialization, XML save and merge, changing a flag
			// changes behaviour in all of those paths.
			NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, true, false, false, false, false, true, false, false, null);
			DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, string.Empty, false, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
			IsFunctionPropertyMetadata = new PropertyMetadata("IsFunction", "IsFunction", false, string.Empty, true, true, true, false, false, true, false, true, false, false, false, false, false, false, null);
			ImagePropertyMetadata = new PropertyMetadata("Image", "Icon", false, string.Empty, false, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
			CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
			LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
			LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
			LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
			LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
			OriginalKeyPropertyMetadata = new PropertyMetadata("OriginalKey", "OriginalKey", true, string.Empty, true, false, false, false, false, false, false, true, false, false, false, false, false, true, null);
			OriginalNamePropertyMetadata = new PropertyMetadata("OriginalName", "OriginalName", true, string.Empty, false, false, false, false, false, false, false, false, false, false, false, true, false, false, null);
			FullSignatureHashPropertyMetadata = new PropertyMetadata("FullSignatureHash", "", false, string.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true, null);
			CompatibilitySignatureHashPropertyMetadata = new PropertyMetadata("CompatibilitySignatureHash", "", false, string.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true, null);

			// The collection accessors used by the private collection setters when recording undo
			// changes.
			_inputParametersGetter = obj => obj._inputParameters;
			_inputParametersSetter = (obj, val) => obj._inputParameters = val;
			_outputParametersGetter = obj => obj._outputParameters;
			_outputParametersSetter = (obj, val) => obj._outputParameters = val;

			// Apart from the index, the name and the kind type, the two differ only in the boolean
			// that follows the kind type.
			InputParametersCollectionMetadata = new CollectionMetadata(CollectionIndex.InputParameters, "InputParameters", false, false, true, false, true, true, false, null, "All", false, typeof(ReferenceGenericInputParameter.Kind), false, false, false, true, false, true, false, false, false, false);
			OutputParametersCollectionMetadata = new CollectionMetadata(CollectionIndex.OutputParameters, "OutputParameters", false, false, true, false, true, true, false, null, "All", false, typeof(ReferenceGenericOutputParameter.Kind), true, false, false, true, false, true, false, false, false, false);

			// The setter calls SetName(val), so an edit through this descriptor gets the clash
			// check and the before-change callback.
			NamePropertyDescriptor = new NamePropertyDescriptor<AbstractReferenceAction>(
				new PropertyDescriptorInfo(PropertyType.Name, "Name", "Name", null, null, false, false, false, true, true, false, false, obj => null, null),
				o => NamePropertyMetadata,
				obj => obj.Name,
				(obj, val) => obj.SetName(val));

			DescriptionPropertyDescriptor = new DescriptionPropertyDescriptor<AbstractReferenceAction>(
				new PropertyDescriptorInfo(PropertyType.Description, "Description", "Description", null, null, false, false, false, true, true, true, false, obj => null, null),
				o => DescriptionPropertyMetadata,
				obj => obj.Description,
				(obj, val) => obj.Description = val);

			IsFunctionPropertyDescriptor = new BooleanPropertyDescriptor<AbstractReferenceAction>(
				new PropertyDescriptorInfo(PropertyType.Boolean, "IsFunction", "Is Function", null, null, false, false, false, true, true, false, false, obj => false, null),
				o => IsFunctionPropertyMetadata,
				obj => obj.IsFunction,
				(obj, val) => obj.IsFunction = val);

			// The setter goes through the Image property, so an edit here also resets the cached
			// icon in InnerOnPropertyUpdate.
			ImagePropertyDescriptor = new IconPropertyDescriptor<AbstractReferenceAction>(
				new PropertyDescriptorInfo(PropertyType.Image, "Image", "Icon", null, null, false, false, false, true, false, false, false, obj => null, null),
				o => ImagePropertyMetadata,
				obj => obj.Image,
				(obj, val) => obj.Image = val,
				"Default Icon",
				"Custom Icon");

			CreatedByPropertyDescriptor = new StringPropertyDescriptor<AbstractReferenceAction>(
				new PropertyDescriptorInfo(PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, obj => null, null),
				o => CreatedByPropertyMetadata,
				obj => obj.CreatedBy,
				(obj, val) => obj.CreatedBy = val,
				false);

			LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<AbstractReferenceAction>(
				new PropertyDescriptorInfo(PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, obj => null, null),
				o => LastModifiedByPropertyMetadata,
				obj => obj.LastModifiedBy,
				(obj, val) => obj.LastModifiedBy = val,
				false);

			LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<AbstractReferenceAction>(
				new PropertyDescriptorInfo(PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
				o => LastModifiedDatePropertyMetadata,
				obj => obj.LastModifiedDate,
				(obj, val) => obj.LastModifiedDate = val);

			LastMergedByPropertyDescriptor = new StringPropertyDescriptor<AbstractReferenceAction>(
				new PropertyDescriptorInfo(PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, obj => null, null),
				o => LastMergedByPropertyMetadata,
				obj => obj.LastMergedBy,
				(obj, val) => obj.LastMergedBy = val,
				false);

			LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<AbstractReferenceAction>(
				new PropertyDescriptorInfo(PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
				o => LastMergedDatePropertyMetadata,
				obj => obj.LastMergedDate,
				(obj, val) => obj.LastMergedDate = val);

			// Also used by ValidateProperties for the mandatory check on OriginalKey.
			OriginalKeyPropertyDescriptor = new PropertyDescriptor<AbstractReferenceAction, ObjectKey>(
				new PropertyDescriptorInfo(PropertyType.Key, "OriginalKey", "OriginalKey", null, null, false, false, false, false, false, false, false, obj => null, null),
				o => OriginalKeyPropertyMetadata,
				obj => obj.OriginalKey,
				(obj, val) => obj.OriginalKey = val);

			OriginalNamePropertyDescriptor = new StringPropertyDescriptor<AbstractReferenceAction>(
				new PropertyDescriptorInfo(PropertyType.OriginalName, "OriginalName", "Original Name", null, null, false, false, false, true, true, false, false, obj => null, null),
				o => OriginalNamePropertyMetadata,
				obj => obj.OriginalName,
				(obj, val) => obj.OriginalName = val,
				false);

			FullSignatureHashPropertyDescriptor = new PropertyDescriptor<AbstractReferenceAction, Guid>(
				new PropertyDescriptorInfo(PropertyType.Guid, "FullSignatureHash", "FullSignatureHash", null, null, false, false, false, false, false, false, false, obj => default(Guid), null),
				o => FullSignatureHashPropertyMetadata,
				obj => obj.FullSignatureHash,
				(obj, val) => obj.FullSignatureHash = val);

			CompatibilitySignatureHashPropertyDescriptor = new PropertyDescriptor<AbstractReferenceAction, Guid>(
				new PropertyDescriptorInfo(PropertyType.Guid, "CompatibilitySignatureHash", "CompatibilitySignatureHash", null, null, false, false, false, false, false, false, false, obj => default(Guid), null),
				o => CompatibilitySignatureHashPropertyMetadata,
				obj => obj.CompatibilitySignatureHash,
				(obj, val) => obj.CompatibilitySignatureHash = val);
		}

		#endregion

		#region Constructors

		protected AbstractReferenceAction(AbstractObject parent, String name, ObjectKey originalKey) : base(parent)
        {
            // The fields are reset before any setter runs, so the setters below see an empty icon
            // cache and placeholder collections.
            this.icon = ServiceStudio.Model.Icon.Empty;
			_inputParameters = Collections.EmptySequence<ReferenceGenericInputParameter>();
			_outputParameters = Collections.EmptySequence<ReferenceGenericOutputParameter>();

			// Under one write lock, OriginalKey is assigned before the name, so it is already in
			// place when SetName runs its clash check and before-change callback. Both go through
			// the public path, so they record undo changes and raise updates.
			EnterWriteLock();
			try {
				OriginalKey = originalKey;

				SetName(name);

			} finally {
				ExitWriteLock();
			}

		}

		/// <summary>
		/// Sets only the icon cache and the empty collections; name, key and every other scalar
		/// keep their default values.
		/// </summary>
		protected AbstractReferenceAction(ObjectKey key) : base(key) {
            this.icon = ServiceStudio.Model.Icon.Empty;
			_inputParameters = Collections.EmptySequence<ReferenceGenericInputParameter>();
			_outputParameters = Collections.EmptySequence<ReferenceGenericOutputParameter>();
		}
		#endregion

		#region Load/Save

		#region Binary 

		protected AbstractReferenceAction(IUndoDeserializer reader) : base(reader) {
			// Placeholders are set first and then overwritten by the reads below.
			this.icon = ServiceStudio.Model.Icon.Empty;
			_inputParameters = Collections.EmptySequence<ReferenceGenericInputParameter>();
			_outputParameters = Collections.EmptySequence<ReferenceGenericOutputParameter>();

			// Reads fields in the same order Serialize writes them, so adding or reordering a
			// field needs the same change in both methods.
			reader.Read(out _name);
			reader.Read(out _description);
			reader.Read(out _isFunction);
			reader.Read(out _image);
			reader.Read(out _createdBy);
			reader.Read(out _lastModifiedBy);
			reader.Read(out _lastModifiedDate);
			reader.Read(out _lastMergedBy);
			reader.Read(out _lastMergedDate);
			reader.Read(out _originalKey);
			reader.Read(out _originalName);
			reader.Read(out _fullSignatureHash);
			reader.Read(out _compatibilitySignatureHash);
			// A null collection read back is replaced by an empty sequence, so later code never
			// sees null InputParameters or OutputParameters.
			reader.Read(out _inputParameters); if(_inputParameters == null) { _inputParameters = Collections.EmptySequence<ReferenceGenericInputParameter>(); }
			reader.Read(out _outputParameters); if(_outputParameters == null) { _outputParameters = Collections.EmptySequence<ReferenceGenericOutputParameter>(); }
		}

		public override void Serialize(IBinarySerializer writer)
		{
			// Each field is written only if the writer asks for it through ShouldSerialize, in the
			// same order the IUndoDeserializer constructor reads them.
			base.Serialize(writer);

			if (writer.ShouldSerialize(NamePropertyMetadata)) { writer.Write(_name); };
			if (writer.ShouldSerialize(DescriptionPropertyMetadata)) { writer.Write(_description); };
			if (writer.ShouldSerialize(IsFunctionPropertyMetadata)) { writer.Write(_isFunction); };
			if (writer.ShouldSerialize(ImagePropertyMetadata)) { writer.Write(_image); };
			if (writer.ShouldSerialize(CreatedByPropertyMetadata)) { writer.Write(_createdBy); };
			if (writer.ShouldSerialize(LastModifiedByPropertyMetadata)) { writer.Write(_lastModifiedBy); };
			if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata)) { writer.Write(_lastModifiedDate); };
			if (writer.ShouldSerialize(LastMergedByPropertyMetadata)) { writer.Write(_lastMergedBy); };
			if (writer.ShouldSerialize(LastMergedDatePropertyMetadata)) { writer.Write(_lastMergedDate); };
			if (writer.ShouldSerialize(OriginalKeyPropertyMetadata)) { writer.Write(_originalKey); };
			if (writer.ShouldSerialize(OriginalNamePropertyMetadata)) { writer.Write(_originalName); };
			if (writer.ShouldSerialize(FullSignatureHashPropertyMetadata)) { writer.Write(_fullSignatureHash); };
			if (writer.ShouldSerialize(CompatibilitySignatureHashPropertyMetadata)) { writer.Write(_compatibilitySignatureHash); };
			if (writer.ShouldSerialize(InputParametersCollectionMetadata)) { writer.Write(_inputParameters); };
			if (writer.ShouldSerialize(OutputParametersCollectionMetadata)) { writer.Write(_outputParameters); };
		}
		#endregion

		#region Text
		public override void LoadPropertyAttributes(IObjectAttributeReader loader)
		{
			base.LoadPropertyAttributes(loader);

			// Assigns the backing fields directly, with no setter, so loading records no undo
			// change, runs no clash check or normalization, and raises no event. OriginalKey comes
			// from LoadCriticalPropertyAttributes and Image from LoadPropertyElements.
			_name = loader.GetString(NamePropertyMetadata);
			_description = loader.GetString(DescriptionPropertyMetadata);
			_isFunction = loader.GetBoolean(IsFunctionPropertyMetadata);
			_createdBy = loader.GetString(CreatedByPropertyMetadata);
			_lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
			_lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
			_lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
			_lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
			_originalName = loader.GetString(OriginalNamePropertyMetadata);
			_fullSignatureHash = loader.GetGuid(FullSignatureHashPropertyMetadata);
			_compatibilitySignatureHash = loader.GetGuid(CompatibilitySignatureHashPropertyMetadata);
		}

		public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader)
		{
			base.LoadCriticalPropertyAttributes(loader);

			// The key is read in the critical pass, separately from the other attributes, and is
			// assigned directly without going through SetOriginalKey.
			_originalKey = loader.GetKey(OriginalKeyPropertyMetadata);
		}

		public override void SavePropertyAttributes(IXmlSerializer saver)
		{
			base.SavePropertyAttributes(saver);

			// Each attribute is written only when ShouldSave allows it. OriginalKey is passed with
			// an extra true argument that the other attributes do not get, and Image is absent
			// because it is saved as an element.
			if (saver.ShouldSave(this, NamePropertyMetadata)) { saver.AddAttribute(NamePropertyMetadata, _name); };
			if (saver.ShouldSave(this, DescriptionPropertyMetadata)) { saver.AddAttribute(DescriptionPropertyMetadata, _description); };
			if (saver.ShouldSave(this, IsFunctionPropertyMetadata)) { saver.AddAttribute(IsFunctionPropertyMetadata, _isFunction); };
			if (saver.ShouldSave(this, CreatedByPropertyMetadata)) { saver.AddAttribute(CreatedByPropertyMetadata, _createdBy); };
			if (saver.ShouldSave(this, LastModifiedByPropertyMetadata)) { saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy); };
			if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata)) { saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate); };
			if (saver.ShouldSave(this, LastMergedByPropertyMetadata)) { saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy); };
			if (saver.ShouldSave(this, LastMergedDatePropertyMetadata)) { saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate); };
			if (saver.ShouldSave(this, OriginalKeyPropertyMetadata)) { saver.AddAttribute(OriginalKeyPropertyMetadata, _originalKey, true); };
			if (saver.ShouldSave(this, OriginalNamePropertyMetadata)) { saver.AddAttribute(OriginalNamePropertyMetadata, _originalName); };
			if (saver.ShouldSave(this, FullSignatureHashPropertyMetadata)) { saver.AddAttribute(FullSignatureHashPropertyMetadata, _fullSignatureHash); };
			if (saver.ShouldSave(this, CompatibilitySignatureHashPropertyMetadata)) { saver.AddAttribute(CompatibilitySignatureHashPropertyMetadata, _compatibilitySignatureHash); };
		}

		public override void LoadPropertyElements(IObjectAttributeReader loader)
		{
			base.LoadPropertyElements(loader);

			// The icon bytes are stored as a binary element rather than an attribute, and are
			// assigned directly.
			_image = loader.GetElementBinary(ImagePropertyMetadata);
		}

		public override void SavePropertyElements(IXmlSerializer saver)
		{
			base.SavePropertyElements(saver);

			if (saver.ShouldSave(this, ImagePropertyMetadata)) { saver.AddElement(ImagePropertyMetadata, _image); }
		}

		protected override void InnerLoadChildren(IXmlDeserializer loader)
		{
			base.InnerLoadChildren(loader);

			// Inputs are loaded before outputs, each only when the loader allows that collection;
			// the loader is given the collection index.
			if (loader.ShouldLoad(InputParametersCollectionMetadata)) { loader.LoadChildren(this, CollectionIndex.InputParameters); }
			if (loader.ShouldLoad(OutputParametersCollectionMetadata)) { loader.LoadChildren(this, CollectionIndex.OutputParameters); }
		}

		public override void SaveChildren(IXmlSerializer saver)
		{
			base.SaveChildren(saver);

			// Saves inputs and then outputs with their current counts, each only when ShouldSave
			// allows it.
			if (saver.ShouldSave(this, InputParametersCollectionMetadata)) { saver.SaveChildren(this, InputParametersCollectionMetadata, InputParameters, InputParameters.Count); }
			if (saver.ShouldSave(this, OutputParametersCollectionMetadata)) { saver.SaveChildren(this, OutputParametersCollectionMetadata, OutputParameters, OutputParameters.Count); }
		}

        #endregion

        #endregion

        #region IInputOrReferenceParametersProvider Members

        /// <summary>
        /// Exposes the input parameters through the interface type with a lazy Cast, so each
        /// element is converted only when enumerated.
        /// </summary>
        IEnumerable<IInputParameter> IArgumentParametersProvider<IInputParameter>.Parameters { get { return this.InputParameters.Cast<IInputParameter>(); } }

        bool IInputOrReferenceParametersProvider<IInputParameter>.MayAddNewParameter
        {
            get
            {
                // False while IsReadOnly is true, which is the case at this level; && then
                // short-circuits, so AllowImportOf is not evaluated.
                return !IsReadOnly && AbstractObjectKind.AllowImportOf(this, ReferenceGenericInputParameter.Kind.Instance, (string tagName) => null); //we want to check basic support, so we don't need tagname/addtionaldata
            }
        }

		AbstractObjectKind IInputOrReferenceParametersProvider<IInputParameter>.ParametersKind
        {
            get { return ReferenceGenericInputParameter.Kind.Instance; }
        }

		/// <summary>
		/// Always throws InvalidOperationException, whatever the name and type.
		/// </summary>
		IInputParameter IInputOrReferenceParametersProvider<IInputParameter>.AddNewParameter(String name, AbstractType type)
        {
            throw new InvalidOperationException("Cannot add parameters because the object is readonly");
        }

        #endregion

        #region IReference members

		public global::System.Collections.Generic.IList<global::BridaNia.ObjectKeys.ObjectKey> UnavailableReferences { get; set; }
		public bool? PendingHiddenStatus { get; set; }
		/// <summary>
		/// Derived from UnavailableReferences: null or an empty list means available, and any
		/// element makes the action unavailable.
		/// </summary>
		public bool Unavailable
		{
			get
			{
				return (UnavailableReferences != null && !(UnavailableReferences.IsEmpty()));
			}
		}

		/// <summary>
		/// Constant false at this level.
		/// </summary>
		bool ITopLevelReferenceElement.HiddenWhenIndirectlyReferenced {  get { return false; } }
		
		#endregion
		#region ITestableObject Members

		/// <summary>
		/// Same lazy Cast as the other parameter views, to the test-value interface.
		/// </summary>
		IEnumerable<IInputParameterWithTestValue> ITestableObject.InputParameters { get { return this.InputParameters.Cast<IInputParameterWithTestValue>(); } }
		
		#endregion

		#region IReferenceElement Members

		/// <summary>
		///  Caches the list of user actions where this object is a referev 
		/// </summary> 
		[NonSerialized]
		private List<AbstractUserAction>? dependentUserActions = null;

		/// <summary>
		///  Caches the list of test cases where this object is a referev 
		/// </summary> 
		[NonSerialized]
		private List<AbstractTestCase> dependentTestCases = null;

		/// <summary>
		/// Returns all the user actions that have a simple dependency on the object.
		/// </summary>
		public IEnumerable<AbstractUserAction> GetDependentUserActions()
		{
			// Computed on the first request and stored as a list. Later calls return that same
			// list until InvalidateDependentUserActions clears it.
			if (dependentUserActions == null) {
				dependentUserActions = this.CalculateDependentUserActions().ToList();
			}

			return dependentUserActions;
		}

		/// <summary>
		/// Returns all the test cases that have a simple dependency (depend to some aspect/parameter of the test case) on the object.
		/// There might have test cases that depend on the object, but with a different dependency level. 
		/// Those test cases are only included on the object's getter, top level entries, that implies a deep traversal of the model
		/// </summary>
		public IEnumerable<AbstractTestCase> GetDependentTestCases()
		{
			// Same caching as the user-action list. InvalidateDependentUserActions and
			// InvalidateDependentTestCases both clear this cache.
			if (dependentTestCases == null) {
				dependentTestCases = this.CalculateDependentTestCases().ToList();
			}

			return dependentTestCases;
		}

		public void InvalidateDependentUserActions()
		{
			// Registers a cache invalidation with Operations whose callback re-runs this method on
			// the object, then clears both caches. Dependent test cases are dropped together with
			// user actions.
			Operations.CreateInvalidateCache<AbstractReferenceAction>(this, Operations.CacheType.DependentUserActions, obj => { obj.InvalidateDependentUserActions(); });
			dependentUserActions = null;
			dependentTestCases = null;
		}

		public void InvalidateDependentTestCases()
		{
			// Clears only the test-case cache; the user-action list stays as it is.
			Operations.CreateInvalidateCache<AbstractReferenceAction>(this, Operations.CacheType.DependentTestCases, obj => { obj.InvalidateDependentTestCases(); });
			dependentTestCases = null;
		}

		#endregion

		#region Callbacks

		#region OnAfterRefererAdded

		internal override void OnAfterRefererAdded (IReferer referer)
		{
			// Base handling runs first, then the testable-action cache invalidation, which is the
			// same call used when a referer is removed.
			base.OnAfterRefererAdded(referer);

			//Invalidating the right caches
			this.OnAfterRefererAddedToOrRemovedFromTestableAction(referer);
		}
		#endregion


		#region OnAfterRefererRemoved

		internal override void OnAfterRefererRemoved (IReferer referer)
		{
			// Mirrors OnAfterRefererAdded: the base first, then the shared testable-action
			// invalidation.
			base.OnAfterRefererRemoved(referer);

			//Invalidating the right caches
			this.OnAfterRefererAddedToOrRemovedFromTestableAction(referer);
		}
        #endregion


        #region OnAfterHashInvalidation

		/// <summary>
		/// Called after a cached hash is invalidated
		/// </summary>
		/// <param name="invalidatedHashes">Contains the specific hashes that were invalidated</param>
		protected override void OnAfterHashInvalidation(HashType invalidatedHashes)
		{
			// The testable-action caches are invalidated after the base has handled the given hash
			// types.
			base.OnAfterHashInvalidation(invalidatedHashes);

			//Invalidating the right caches
			this.OnAfterTestableActionHashInvalidation(invalidatedHashes);
		}
        #endregion

        protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            base.InnerOnAfterCollectionUpdate(collection, reason);

            // Only a ChildMoved update on the input collection rebinds the ParsedExpression
            // referers. Reordering outputs, or adding or removing inputs, does not pass this test.
            if (reason == UpdateReason.ChildMoved && collection == InputParametersCollectionMetadata)
            {
                //Ensure the rebind if the InputParameters change their order (this can happen, e.g. when dragging the parameters using painter)
                this.ReferersOfType<ParsedExpression>().Apply(expr => expr.Rebind());
            }
        }

        #endregion

        #region Merge

        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
		{
			// Raises OnPropertyUpdate once more for each property that wasSet reports, in
			// declaration order, after the base has raised its own events.
			base.CallEventsForMergedProperties(wasSet);

			if (wasSet(NamePropertyMetadata)){ OnPropertyUpdate(NamePropertyMetadata); };
			if (wasSet(DescriptionPropertyMetadata)){ OnPropertyUpdate(DescriptionPropertyMetadata); };
			if (wasSet(IsFunctionPropertyMetadata)){ OnPropertyUpdate(IsFunctionPropertyMetadata); };
			if (wasSet(ImagePropertyMetadata)){ OnPropertyUpdate(ImagePropertyMetadata); };
			if (wasSet(CreatedByPropertyMetadata)){ OnPropertyUpdate(CreatedByPropertyMetadata); };
			if (wasSet(LastModifiedByPropertyMetadata)){ OnPropertyUpdate(LastModifiedByPropertyMetadata); };
			if (wasSet(LastModifiedDatePropertyMetadata)){ OnPropertyUpdate(LastModifiedDatePropertyMetadata); };
			if (wasSet(LastMergedByPropertyMetadata)){ OnPropertyUpdate(LastMergedByPropertyMetadata); };
			if (wasSet(LastMergedDatePropertyMetadata)){ OnPropertyUpdate(LastMergedDatePropertyMetadata); };
			if (wasSet(OriginalKeyPropertyMetadata)){ OnPropertyUpdate(OriginalKeyPropertyMetadata); };
			if (wasSet(OriginalNamePropertyMetadata)){ OnPropertyUpdate(OriginalNamePropertyMetadata); };
			if (wasSet(FullSignatureHashPropertyMetadata)){ OnPropertyUpdate(FullSignatureHashPropertyMetadata); };
			if (wasSet(CompatibilitySignatureHashPropertyMetadata)){ OnPropertyUpdate(CompatibilitySignatureHashPropertyMetadata); };

		}

		internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
		{
			base.MergeRegularProperties(skippedProperties);

			// The cast throws InvalidCastException if the match's foreign object is not an
			// AbstractReferenceAction.
			AbstractReferenceAction foreignObj = (AbstractReferenceAction)Match.ForeignObject;

			// Each property is either skipped, and then collected in skippedProperties, or copied
			// through its private setter with SetReason.Merge. That path keeps normalization, undo
			// and events but never applies NameClash, so the merged name is stored even if it
			// clashes.
			if (Match.SkipProperty(NamePropertyMetadata))
			{
				skippedProperties.Add(NamePropertyMetadata);
			}
			else
			{
				SetName(foreignObj.Name, SetReason.Merge);
			}

			if (Match.SkipProperty(DescriptionPropertyMetadata))
			{
				skippedProperties.Add(DescriptionPropertyMetadata);
			}
			else
			{
				SetDescription(foreignObj.Description, SetReason.Merge);
			}

			if (Match.SkipProperty(IsFunctionPropertyMetadata))
			{
				skippedProperties.Add(IsFunctionPropertyMetadata);
			}
			else
			{
				SetIsFunction(foreignObj.IsFunction, SetReason.Merge);
			}

			if (Match.SkipProperty(ImagePropertyMetadata))
			{
				skippedProperties.Add(ImagePropertyMetadata);
			}
			else
			{
				SetImage(foreignObj.Image, SetReason.Merge);
			}

			if (Match.SkipProperty(CreatedByPropertyMetadata))
			{
				skippedProperties.Add(CreatedByPropertyMetadata);
			}
			else
			{
				SetCreatedBy(foreignObj.CreatedBy, SetReason.Merge);
			}

			if (Match.SkipProperty(LastModifiedByPropertyMetadata))
			{
				skippedProperties.Add(LastModifiedByPropertyMetadata);
			}
			else
			{
				SetLastModifiedBy(foreignObj.LastModifiedBy, SetReason.Merge);
			}

			if (Match.SkipProperty(LastModifiedDatePropertyMetadata))
			{
				skippedProperties.Add(LastModifiedDatePropertyMetadata);
			}
			else
			{
				SetLastModifiedDate(foreignObj.LastModifiedDate, SetReason.Merge);
			}

			if (Match.SkipProperty(LastMergedByPropertyMetadata))
			{
				skippedProperties.Add(LastMergedByPropertyMetadata);
			}
			else
			{
				SetLastMergedBy(foreignObj.LastMergedBy, SetReason.Merge);
			}

			if (Match.SkipProperty(LastMergedDatePropertyMetadata))
			{
				skippedProperties.Add(LastMergedDatePropertyMetadata);
			}
			else
			{
				SetLastMergedDate(foreignObj.LastMergedDate, SetReason.Merge);
			}

			if (Match.SkipProperty(OriginalKeyPropertyMetadata))
			{
				skippedProperties.Add(OriginalKeyPropertyMetadata);
			}
			else
			{
				// Taking the foreign OriginalKey can change which icon, help id and Notify status
				// this action reports on the next read.
				SetOriginalKey(foreignObj.OriginalKey, SetReason.Merge);
			}

			if (Match.SkipProperty(OriginalNamePropertyMetadata))
			{
				skippedProperties.Add(OriginalNamePropertyMetadata);
			}
			else
			{
				SetOriginalName(foreignObj.OriginalName, SetReason.Merge);
			}

			if (Match.SkipProperty(FullSignatureHashPropertyMetadata))
			{
				skippedProperties.Add(FullSignatureHashPropertyMetadata);
			}
			else
			{
				SetFullSignatureHash(foreignObj.FullSignatureHash, SetReason.Merge);
			}

			if (Match.SkipProperty(CompatibilitySignatureHashPropertyMetadata))
			{
				skippedProperties.Add(CompatibilitySignatureHashPropertyMetadata);
			}
			else
			{
				SetCompatibilitySignatureHash(foreignObj.CompatibilitySignatureHash, SetReason.Merge);
			}

		}
		#endregion

		#region Import

		protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
		{
			// For imported objects, the import-specific refresh runs before the base refresh.
			if (reason == RefreshReason.ImportedObject)
			{
				ImportExtensions.RefreshStateAfterImport(this, additionalDataGetter);
			}
			
			base.InnerRefreshState(reason, wasSet, additionalDataGetter);
		}
		#endregion
		#endregion

		#region IObject members

		#region IObjectWithWritableName

        /// <summary>
        /// Name is mandatory for this type; NameIsOptional returns false unconditionally.
        /// </summary>
        bool IObjectWithWritableName.NameIsOptional => false;

        PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor => NamePropertyDescriptor;

        #endregion

		#region IObjectWithDescription members

		PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata {  get { return DescriptionPropertyMetadata; } }
		/// <summary>
		/// Returns Description unchanged, with nothing appended.
		/// </summary>
		string IObjectWithDescription.CompleteDescription {  get { return Description; } }
		#endregion
		#endregion

		#region IPropertiesContainer Members

		#region IModelObject Members

		protected override List<IPropertyDescriptor> SpecificPropertyCollection
		{
			get
			{
				// Static and built once for all instances: the thirteen scalar descriptors plus
				// wrapper descriptors for the two parameter collections. Properties, by contrast,
				// omits the collections.
				if (specificProperties == null)
				{
					specificProperties = new List<IPropertyDescriptor>() { 
						NamePropertyDescriptor, 
						DescriptionPropertyDescriptor, 
						IsFunctionPropertyDescriptor, 
						ImagePropertyDescriptor, 
						CreatedByPropertyDescriptor, 
						LastModifiedByPropertyDescriptor, 
						LastModifiedDatePropertyDescriptor, 
						LastMergedByPropertyDescriptor, 
						LastMergedDatePropertyDescriptor, 
						OriginalKeyPropertyDescriptor, 
						OriginalNamePropertyDescriptor, 
						FullSignatureHashPropertyDescriptor, 
						CompatibilitySignatureHashPropertyDescriptor,
						new ChildrenWrapperPropertyDescriptor(CollectionIndex.InputParameters, "InputParameters"), 
						new ChildrenWrapperPropertyDescriptor(CollectionIndex.OutputParameters, "OutputParameters"), 
					};
				}

				return specificProperties;
			}
		}

		protected override List<IPropertyDescriptor> PropertyCollection {
			get {
				// The lock on the type object keeps threads from building the shared list at the
				// same time. inheritedProperties is created empty, so the result is this class's
				// specific descriptors after CustomizePropertiesOrder, built once and then
				// returned on every call.
				lock(typeof(AbstractReferenceAction))
				{
					if(inheritedProperties==null) {
						inheritedProperties=new List<IPropertyDescriptor>();
					}
					if (propertyCollection == null)
					{
						propertyCollection = new List<IPropertyDescriptor>();
						propertyCollection.AddRange(inheritedProperties);
						propertyCollection.AddRange(SpecificPropertyCollection);

						CustomizePropertiesOrder (propertyCollection);
					}

					return propertyCollection;
				}
			}
		}
		#endregion
		#endregion
	}
}
