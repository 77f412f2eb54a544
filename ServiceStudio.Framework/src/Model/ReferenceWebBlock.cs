/*
 * Holds a referenced web block as an editable model object: per-property state in private fields,
 * each value exposed through a public property, a block signature view and a web block signature
 * view. Every setter runs the same sequence: normalize strings, skip if the value is unchanged,
 * then under a write lock record a change through Operations, assign the field and raise
 * OnPropertyUpdate. The Name setter also resolves name clashes and may notify listeners before the
 * rename. Property descriptors are listed and looked up by name for generic editing, a few are
 * checked during verification, and a grid layout helper and the descriptor list are built lazily
 * and cached on the instance.
 */
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Verify;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Undo;
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web;
using BridaNia.Model.UI.Web.Widgets;
using IWidgetSignature = global::BridaNia.Model.UI.IWidgetSignature;

namespace ServiceStudio.Model {
	public sealed partial class ReferenceWebBlock:
		AbstractReferenceWebBlock,
		IReferenceWebBlock,
		IBlockSignature,
		IWebBlockSignature,
		IObjectWithCustomizableIcon {
		/// <summary>
		/// Cached layout helper; null until GridLayout is first read, and reset to null by
		/// InvalidateGridLayout so the next read builds a new one.
		/// </summary>
		private AbstractGridLayoutHelper gridLayout;
		private string _name;
		private string _description;
		/// <summary>
		/// Nullable minutes value; null and 0 are distinct states, and verification flags values
		/// below 0.
		/// </summary>
		private int? _cache;
		private bool _hasValidationBehavior;
		/// <summary>
		/// Compared by reference in SetImage, not by content.
		/// </summary>
		private byte[] _image;
		private bool _callsNotifyWidget;
		private bool _containsInvalidEmailWidgets;
		private bool _hidden;
		private bool _isNotAjaxSelfRefreshable;
		private bool _includeRuntimeJavascript;
		private string _createdBy;
		private string _lastModifiedBy;
		private DateTime _lastModifiedDate;
		private string _lastMergedBy;
		private DateTime _lastMergedDate;
		private ObjectKey _originalKey;
		private string _originalName;
		private Guid _fullSignatureHash;
		private Guid _compatibilitySignatureHash;
		/// <summary>
		/// Lazily built descriptor array returned by Properties; once built it is reused for the
		/// life of the instance.
		/// </summary>
		private IEnumerable<PropertyDescriptor> properties;
		/// <summary>
		/// Explicit IBlockSignature members forward to the public properties, so the signature view
		/// always reflects the current field values; Icon is served by Image.
		/// </summary>
		string IBlockSignature.CreatedBy => CreatedBy;
		string IBlockSignature.Description => Description;
		byte[] IBlockSignature.Icon => Image;
		string IBlockSignature.LastMergedBy => LastMergedBy;
		DateTime IBlockSignature.LastMergedDate => LastMergedDate;
		string IBlockSignature.LastModifiedBy => LastModifiedBy;
		DateTime IBlockSignature.LastModifiedDate => LastModifiedDate;

		/// <summary>
		/// Writing Name through the interface goes through SetName(value), so it uses the
		/// PropertyChanged reason and gets name clash resolution like any user edit.
		/// </summary>
		string IBlockSignature.Name {
			get => Name;
			set => SetName(value);
		}

		/// <summary>
		/// OfType both filters and casts: elements that do not implement the signature interface,
		/// and null elements, are skipped rather than failing, and the query is re-run on each
		/// enumeration.
		/// </summary>
		IEnumerable<IBlockEventSignature> IBlockSignature.Events => CustomEvents.OfType<IBlockEventSignature>();
		IEnumerable<IInputParameterSignature> IBlockSignature.InputParameters => InputParameters.OfType<IInputParameterSignature>();
		IEnumerable<IWidgetSignature> IBlockSignature.Widgets => ReferenceWidgets.OfType<IWidgetSignature>();

		/// <summary>
		/// Explicit IWebBlockSignature members also forward to the public properties and read the
		/// same fields as the IBlockSignature view.
		/// </summary>
		int? IWebBlockSignature.CacheInMinutes => Cache;
		bool IWebBlockSignature.HasInputs => ContainsInvalidEmailWidgets;
		bool IWebBlockSignature.HasNotification => CallsNotifyWidget;
		bool IWebBlockSignature.HasValidationBehavior => HasValidationBehavior;
		bool IWebBlockSignature.IncludeRuntimeJavaScript => IncludeRuntimeJavascript;
		bool IWebBlockSignature.IsNotAjaxSelfRefreshable => IsNotAjaxSelfRefreshable;
		IEnumerable<IWebWidgetSignature> IWebBlockSignature.Widgets => ReferenceWidgets.OfType<IWebWidgetSignature>();
		/// <summary>
		/// Null-conditional access, so a block with no style sheet or no JavaScript object reports
		/// null instead of throwing.
		/// </summary>
		string IBlockSignature.StyleSheet => StyleSheet?.EffectiveValue;
		string IBlockSignature.JavaScript => JavaScript?.Value;

		/// <summary>
		/// Returns the shared Kind instance for this model type rather than creating one per
		/// object.
		/// </summary>
		public sealed override AbstractReferenceWebBlockKind AbstractReferenceWebBlockKind => AbstractReferenceWebBlockKind<Kind>.Instance;

		#region Properties accessors
		#region 'Name' property accessors
		// The parameter "value" must be set before calling this method
		// The parameter "value" may be changed by this method
		// Do not call this method under a write lock!
		private void SetName(string value, SetReason reason) {
			// Normalization happens before the comparison below, so a value that differs from the
			// stored name only in what this call strips is treated as unchanged and causes no undo
			// record or notification.
			value = value.FixEmptyStringAndRemoveNewLines();

			// Only user-driven changes are passed through NameClash, which may return a different
			// name; other reasons store the normalized value as given.
			if (reason == SetReason.PropertyChanged) {
				value = NameClash(this, value);
			}

			// When the final value equals the stored one nothing happens: no lock is taken, no
			// change is recorded and no update is raised.
			if (_name != value) {
				EnterWriteLock();
				try {
					// The hook runs before the assignment, so Name still returns the old name and
					// the hook receives old and new names side by side.
					if (!OwnerESpace.SkipOnBeforeNameChange) {
						CallOnBeforeNameChange(Name, value, reason);
					}
					// The change record is created while _name still holds the old value and
					// before assignment, under the same lock as the write.
					Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
					_name = value;
					// Listeners are notified after the field holds the new value but before the
					// lock is released.
					OnPropertyUpdate(NamePropertyMetadata);
				} finally {
					// The finally block releases the lock even if the hook, the change record or
					// the notification throws; if the throw comes before the assignment, _name
					// keeps its old value.
					ExitWriteLock();
				}
			}
		}

		/// <summary>
		/// No setter here: renames must go through SetName or the IBlockSignature.Name setter so
		/// the normalization and clash steps are applied.
		/// </summary>
		public sealed override string Name {
			get {
				return _name;
			}
		}

		/// <summary>
		/// Public entry point for renaming; always uses PropertyChanged, so the name may come back
		/// altered by NameClash.
		/// </summary>
		public void SetName(string value) {
			SetName(value, SetReason.PropertyChanged);
		}
		#endregion
		#region 'Description' property accessors
		// Do not call this method under a write lock!
		private void SetDescription(string value, SetReason reason) {
			// Unlike Name, newlines are normalized rather than removed, so multi-line descriptions
			// survive; the 2000 character limit is only checked in ValidateProperties, not
			// enforced here.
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

		public string Description {
			get {
				return _description;
			}

			set {
				SetDescription(value, SetReason.PropertyChanged);
			}
		}
		#endregion
		#region 'Cache' property accessors
		// Do not call this method under a write lock!
		private void SetCache(int? value, SetReason reason) {
			// Lifted comparison on int?: changing from null to 0 or from 0 to null counts as a
			// change and is recorded.
			if (_cache != value) {
				EnterWriteLock();
				try {
					Operations.CreateChangeField(this, _cacheGetter, _cacheSetter, CachePropertyDescriptor.PropertyCSharpType);
					_cache = value;
					OnPropertyUpdate(CachePropertyMetadata);
				} finally {
					ExitWriteLock();
				}
			}
		}

		public int? Cache {
			get {
				return _cache;
			}

			set {
				SetCache(value, SetReason.PropertyChanged);
			}
		}
		#endregion
		#region 'HasValidationBehavior' property accessors
		// Do not call this method under a write lock!
		private void SetHasValidationBehavior(bool value, SetReason reason) {
			if (_hasValidationBehavior != value) {
				EnterWriteLock();
				try {
					Operations.CreateChangeField(this, _hasValidationBehaviorGetter, _hasValidationBehaviorSetter, HasValidationBehaviorPropertyDescriptor.PropertyCSharpType);
					_hasValidationBehavior = value;
					OnPropertyUpdate(HasValidationBehaviorPropertyMetadata);
				} finally {
					ExitWriteLock();
				}
			}
		}

		public bool HasValidationBehavior {
			get {
				return _hasValidationBehavior;
			}

			set {
				SetHasValidationBehavior(value, SetReason.PropertyChanged);
			}
		}
		#endregion
		#region 'Image' property accessors
		// Do not call this method under a write lock!
		private void SetImage(byte[] value, SetReason reason) {
			// Reference comparison: assigning a new array with identical bytes still records a
			// change, while the same array instance with altered contents is seen as unchanged.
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

		public byte[] Image {
			get {
				return _image;
			}

			set {
				SetImage(value, SetReason.PropertyChanged);
			}
		}
		#endregion
		#region 'CallsNotifyWidget' property accessors
		// Do not call this method under a write lock!
		private void SetCallsNotifyWidget(bool value, SetReason reason) {
			// Same lock, record, assign and notify sequence as the other non-string setters; no
			// normalization is applied to booleans.
			if (_callsNotifyWidget != value) {
				EnterWriteLock();
				try {
					Operations.CreateChangeField(this, _callsNotifyWidgetGetter, _callsNotifyWidgetSetter, CallsNotifyWidgetPropertyDescriptor.PropertyCSharpType);
					_callsNotifyWidget = value;
					OnPropertyUpdate(CallsNotifyWidgetPropertyMetadata);
				} finally {
					ExitWriteLock();
				}
			}
		}

		public bool CallsNotifyWidget {
			get {
				return _callsNotifyWidget;
			}

			set {
				SetCallsNotifyWidget(value, SetReason.PropertyChanged);
			}
		}
		#endregion
		#region 'ContainsInvalidEmailWidgets' property accessors
		// Do not call this method under a write lock!
		private void SetContainsInvalidEmailWidgets(bool value, SetReason reason) {
			if (_containsInvalidEmailWidgets != value) {
				EnterWriteLock();
				try {
					Operations.CreateChangeField(this, _containsInvalidEmailWidgetsGetter, _containsInvalidEmailWidgetsSetter, ContainsInvalidEmailWidgetsPropertyDescriptor.PropertyCSharpType);
					_containsInvalidEmailWidgets = value;
					OnPropertyUpdate(ContainsInvalidEmailWidgetsPropertyMetadata);
				} finally {
					ExitWriteLock();
				}
			}
		}

		public bool ContainsInvalidEmailWidgets {
			get {
				return _containsInvalidEmailWidgets;
			}

			set {
				SetContainsInvalidEmailWidgets(value, SetReason.PropertyChanged);
			}
		}
		#endregion
		#region 'Hidden' property accessors
		// Do not call this method under a write lock!
		private void SetHidden(bool value, SetReason reason) {
			// Hidden also drives CanBeUserDeleted and IsUserVisible below, so a change here alters
			// how the block is offered for deletion and display.
			if (_hidden != value) {
				EnterWriteLock();
				try {
					Operations.CreateChangeField(this, _hiddenGetter, _hiddenSetter, HiddenPropertyDescriptor.PropertyCSharpType);
					_hidden = value;
					OnPropertyUpdate(HiddenPropertyMetadata);
				} finally {
					ExitWriteLock();
				}
			}
		}

		public bool Hidden {
			get {
				return _hidden;
			}

			set {
				SetHidden(value, SetReason.PropertyChanged);
			}
		}
		#endregion
		#region 'IsNotAjaxSelfRefreshable' property accessors
		// Do not call this method under a write lock!
		private void SetIsNotAjaxSelfRefreshable(bool value, SetReason reason) {
			if (_isNotAjaxSelfRefreshable != value) {
				EnterWriteLock();
				try {
					Operations.CreateChangeField(this, _isNotAjaxSelfRefreshableGetter, _isNotAjaxSelfRefreshableSetter, IsNotAjaxSelfRefreshablePropertyDescriptor.PropertyCSharpType);
					_isNotAjaxSelfRefreshable = value;
					OnPropertyUpdate(IsNotAjaxSelfRefreshablePropertyMetadata);
				} finally {
					ExitWriteLock();
				}
			}
		}

		public bool IsNotAjaxSelfRefreshable {
			get {
				return _isNotAjaxSelfRefreshable;
			}

			set {
				SetIsNotAjaxSelfRefreshable(value, SetReason.PropertyChanged);
			}
		}
		#endregion
		#region 'IncludeRuntimeJavascript' property accessors
		// Do not call this method under a write lock!
		private void SetIncludeRuntimeJavascript(bool value, SetReason reason) {
			if (_includeRuntimeJavascript != value) {
				EnterWriteLock();
				try {
					Operations.CreateChangeField(this, _includeRuntimeJavascriptGetter, _includeRuntimeJavascriptSetter, IncludeRuntimeJavascriptPropertyDescriptor.PropertyCSharpType);
					_includeRuntimeJavascript = value;
					OnPropertyUpdate(IncludeRuntimeJavascriptPropertyMetadata);
				} finally {
					ExitWriteLock();
				}
			}
		}

		public bool IncludeRuntimeJavascript {
			get {
				return _includeRuntimeJavascript;
			}

			set {
				SetIncludeRuntimeJavascript(value, SetReason.PropertyChanged);
			}
		}
		#endregion
		#region 'CreatedBy' property accessors
		// Do not call this method under a write lock!
		private void SetCreatedBy(string value, SetReason reason) {
			// Author and merge names use the same single-line normalization as Name, but no clash
			// check is applied.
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

		public string CreatedBy {
			get {
				return _createdBy;
			}

			set {
				SetCreatedBy(value, SetReason.PropertyChanged);
			}
		}
		#endregion
		#region 'LastModifiedBy' property accessors
		// Do not call this method under a write lock!
		private void SetLastModifiedBy(string value, SetReason reason) {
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

		public string LastModifiedBy {
			get {
				return _lastModifiedBy;
			}

			set {
				SetLastModifiedBy(value, SetReason.PropertyChanged);
			}
		}
		#endregion
		#region 'LastModifiedDate' property accessors
		// Do not call this method under a write lock!
		private void SetLastModifiedDate(DateTime value, SetReason reason) {
			// DateTime inequality compares ticks only, so a value with the same ticks but a
			// different Kind counts as unchanged and is not recorded.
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

		public DateTime LastModifiedDate {
			get {
				return _lastModifiedDate;
			}

			set {
				SetLastModifiedDate(value, SetReason.PropertyChanged);
			}
		}
		#endregion
		#region 'LastMergedBy' property accessors
		// Do not call this method under a write lock!
		private void SetLastMergedBy(string value, SetReason reason) {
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

		public string LastMergedBy {
			get {
				return _lastMergedBy;
			}

			set {
				SetLastMergedBy(value, SetReason.PropertyChanged);
			}
		}
		#endregion
		#region 'LastMergedDate' property accessors
		// Do not call this method under a write lock!
		private void SetLastMergedDate(DateTime value, SetReason reason) {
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

		public DateTime LastMergedDate {
			get {
				return _lastMergedDate;
			}

			set {
				SetLastMergedDate(value, SetReason.PropertyChanged);
			}
		}
		#endregion
		#region 'OriginalKey' property accessors
		// Do not call this method under a write lock!
		private void SetOriginalKey(ObjectKey value, SetReason reason) {
			// Whether two keys count as equal depends on ObjectKey's own equality operators; this
			// value is mandatory during verification.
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

		public ObjectKey OriginalKey {
			get {
				return _originalKey;
			}

			set {
				SetOriginalKey(value, SetReason.PropertyChanged);
			}
		}
		#endregion
		#region 'OriginalName' property accessors
		// Do not call this method under a write lock!
		private void SetOriginalName(string value, SetReason reason) {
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

		public string OriginalName {
			get {
				return _originalName;
			}

			set {
				SetOriginalName(value, SetReason.PropertyChanged);
			}
		}
		#endregion
		#region 'FullSignatureHash' property accessors
		// Do not call this method under a write lock!
		private void SetFullSignatureHash(Guid value, SetReason reason) {
			// Guid comparison is by value, so setting an equal hash from a different source
			// records nothing.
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

		public Guid FullSignatureHash {
			get {
				return _fullSignatureHash;
			}

			set {
				SetFullSignatureHash(value, SetReason.PropertyChanged);
			}
		}
		#endregion
		#region 'CompatibilitySignatureHash' property accessors
		// Do not call this method under a write lock!
		private void SetCompatibilitySignatureHash(Guid value, SetReason reason) {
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

		public Guid CompatibilitySignatureHash {
			get {
				return _compatibilitySignatureHash;
			}

			set {
				SetCompatibilitySignatureHash(value, SetReason.PropertyChanged);
			}
		}
		#endregion
		#endregion
		/// <summary>
		/// Hidden blocks cannot be deleted by the user; visible ones can.
		/// </summary>
		public override bool CanBeUserDeleted => !Hidden;

		/// <summary>
		/// Always true regardless of any property value, including Hidden.
		/// </summary>
		public override bool IsReadOnly => true;

		/// <summary>
		/// A hidden block is still shown while IsBeingUpgradedToNonHidden returns true; a
		/// non-hidden block is always shown.
		/// </summary>
		public override bool IsUserVisible => !Hidden || this.IsBeingUpgradedToNonHidden();

		/// <summary>
		/// Casts whatever GetParent returns; a parent of another type throws InvalidCastException,
		/// while a null parent yields null.
		/// </summary>
		public ReferenceWebFlow Parent => (ReferenceWebFlow)GetParent();

		/// <summary>
		/// Hands both the typed parent and this block to the action, so the action can operate on
		/// the block in the context of its flow.
		/// </summary>
		public sealed override void Execute(ParentDependentAction action) => action.Execute(Parent, this);

		/// <summary>
		/// Double dispatch: calling Visit with this selects the visitor overload for
		/// ReferenceWebBlock; DebuggerNonUserCode lets the debugger step over this call.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		public sealed override void Accept(Visitor visitor) => visitor.Visit(this);

		/// <summary>
		/// The result of OnEnter is returned to the recursive visitor, which uses it to decide how
		/// traversal continues into this node.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) => visitor.OnEnter(this);

		[System.Diagnostics.DebuggerNonUserCode]
		protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) => visitor.OnExit(this);

		#region PropertyDescriptor related members

		/// <summary>
		/// Base descriptors come first, followed by this type's 19 in declaration order; ToArray
		/// materializes the sequence once, so later reads return the same array without
		/// re-concatenating.
		/// </summary>
		public override IEnumerable<PropertyDescriptor> Properties =>
			properties ?? (properties = base.Properties.Concat(
				NamePropertyDescriptor,
				DescriptionPropertyDescriptor,
				CachePropertyDescriptor,
				HasValidationBehaviorPropertyDescriptor,
				ImagePropertyDescriptor,
				CallsNotifyWidgetPropertyDescriptor,
				ContainsInvalidEmailWidgetsPropertyDescriptor,
				HiddenPropertyDescriptor,
				IsNotAjaxSelfRefreshablePropertyDescriptor,
				IncludeRuntimeJavascriptPropertyDescriptor,
				CreatedByPropertyDescriptor,
				LastModifiedByPropertyDescriptor,
				LastModifiedDatePropertyDescriptor,
				LastMergedByPropertyDescriptor,
				LastMergedDatePropertyDescriptor,
				OriginalKeyPropertyDescriptor,
				OriginalNamePropertyDescriptor,
				FullSignatureHashPropertyDescriptor,
				CompatibilitySignatureHashPropertyDescriptor
			).ToArray());

		/// <summary>
		/// Checks this type's descriptors first with case-sensitive ordinal equality, so a name
		/// shared with a base descriptor resolves to the local one; for example "Hidden" returns
		/// HiddenPropertyDescriptor without consulting the base.
		/// </summary>
		public override PropertyDescriptor GetPropertyByName(string name) {
			if (name == NamePropertyDescriptor.Name) {
				return NamePropertyDescriptor;
			} else if (name == DescriptionPropertyDescriptor.Name) {
				return DescriptionPropertyDescriptor;
			} else if (name == CachePropertyDescriptor.Name) {
				return CachePropertyDescriptor;
			} else if (name == HasValidationBehaviorPropertyDescriptor.Name) {
				return HasValidationBehaviorPropertyDescriptor;
			} else if (name == ImagePropertyDescriptor.Name) {
				return ImagePropertyDescriptor;
			} else if (name == CallsNotifyWidgetPropertyDescriptor.Name) {
				return CallsNotifyWidgetPropertyDescriptor;
			} else if (name == ContainsInvalidEmailWidgetsPropertyDescriptor.Name) {
				return ContainsInvalidEmailWidgetsPropertyDescriptor;
			} else if (name == HiddenPropertyDescriptor.Name) {
				return HiddenPropertyDescriptor;
			} else if (name == IsNotAjaxSelfRefreshablePropertyDescriptor.Name) {
				return IsNotAjaxSelfRefreshablePropertyDescriptor;
			} else if (name == IncludeRuntimeJavascriptPropertyDescriptor.Name) {
				return IncludeRuntimeJavascriptPropertyDescriptor;
			} else if (name == CreatedByPropertyDescriptor.Name) {
				return CreatedByPropertyDescriptor;
			} else if (name == LastModifiedByPropertyDescriptor.Name) {
				return LastModifiedByPropertyDescriptor;
			} else if (name == LastModifiedDatePropertyDescriptor.Name) {
				return LastModifiedDatePropertyDescriptor;
			} else if (name == LastMergedByPropertyDescriptor.Name) {
				return LastMergedByPropertyDescriptor;
			} else if (name == LastMergedDatePropertyDescriptor.Name) {
				return LastMergedDatePropertyDescriptor;
			} else if (name == OriginalKeyPropertyDescriptor.Name) {
				return OriginalKeyPropertyDescriptor;
			} else if (name == OriginalNamePropertyDescriptor.Name) {
				return OriginalNamePropertyDescriptor;
			} else if (name == FullSignatureHashPropertyDescriptor.Name) {
				return FullSignatureHashPropertyDescriptor;
			} else if (name == CompatibilitySignatureHashPropertyDescriptor.Name) {
				return CompatibilitySignatureHashPropertyDescriptor;
			} else {
				// Any name not matched locally, including null unless a descriptor name is null,
				// is delegated to the base lookup.
				return base.GetPropertyByName(name);
			}
		}
		#endregion
		#region Verification related members

		/// <summary>
		/// Base rules run first, then the local checks; all findings go through addMessage instead
		/// of throwing, so one pass collects every problem.
		/// </summary>
		protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
			base.ValidateProperties(addMessage);
			// A description of 2001 characters is reported here even though SetDescription
			// accepted it.
			DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
			// With a minimum of 0, a Cache of -1 is reported and 0 passes.
			CachePropertyDescriptor.ValidateMinValue(this, 0, addMessage);
			// OriginalKey must be set for the block to pass verification.
			OriginalKeyPropertyDescriptor.ValidateMandatory(this, addMessage);
		}
		#endregion

		/// <summary>
		/// Exposes the Image descriptor to code that customizes icons, so icon edits go through the
		/// same descriptor as direct Image edits.
		/// </summary>
		PropertyDescriptor IObjectWithCustomizableIcon.ImagePropertyDescriptor => ImagePropertyDescriptor;

		/// <summary>
		/// Built on first read by passing this block cast to IWebWidgetOwner, then cached in
		/// gridLayout until InvalidateGridLayout clears it.
		/// </summary>
		public AbstractGridLayoutHelper GridLayout => gridLayout ?? (gridLayout = AbstractGridLayoutHelper.CreateInstance((IWebWidgetOwner)this));

		/// <summary>
		/// Only drops the cached helper; nothing is rebuilt until GridLayout is read again.
		/// </summary>
		public void InvalidateGridLayout() {
			gridLayout = null;
		}
	}
}
