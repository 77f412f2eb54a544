/*
 * Core of ReferenceTheme, a read-only theme whose parent is a Reference and whose three child
 * slots hold a style sheet, an invisible style sheet and a collection of theme values. Writes to
 * own properties go through private Set methods. These normalize strings and skip unchanged
 * values; otherwise, under the write lock, they record an undo change, store the field and raise
 * OnPropertyUpdate. Adding or removing a child runs inside
 * OwnerESpace.DoModelChangeAffectingScopeCaches and then raises collection updates. State moves
 * through a binary path (the deserializing constructor and Serialize) and an XML path (the load
 * and save methods), and each path must cover the same fields.
 */
using System.Linq;
using BridaNia.RuntimeCommon;
namespace ServiceStudio.Model.NewRuntime {

	public sealed partial class ReferenceTheme : Model.NewRuntime.AbstractTheme, global::BridaNia.Model.UI.IThemeSignature, global::BridaNia.Model.UI.Mobile.IMobileThemeSignature, global::ServiceStudio.Model.Interfaces.ITopLevelReferenceElement, IReferenceTheme, global::ServiceStudio.Model.Interfaces.IObjectWithWebStyleSheet, global::ServiceStudio.Model.Interfaces.IObjectWithInvisibleWebStyleSheet, ServiceStudio.Model.Interfaces.IParent<ReferenceInvisibleWebStyleSheet>, ServiceStudio.Model.Interfaces.IParent<ReferenceThemeValues>, ServiceStudio.Model.Interfaces.IParent<ReferenceWebStyleSheet> {

		/// <summary>
		/// The IThemeSignature members read the same properties as the public API; only Name is
		/// writable, and it goes through SetName.
		/// </summary>
		string global::BridaNia.Model.UI.IThemeSignature.CreatedBy {
			get {
				return CreatedBy;
			}
		}

		string global::BridaNia.Model.UI.IThemeSignature.LastMergedBy {
			get {
				return LastMergedBy;
			}
		}

		global::System.DateTime global::BridaNia.Model.UI.IThemeSignature.LastMergedDate {
			get {
				return LastMergedDate;
			}
		}

		string global::BridaNia.Model.UI.IThemeSignature.LastModifiedBy {
			get {
				return LastModifiedBy;
			}
		}

		global::System.DateTime global::BridaNia.Model.UI.IThemeSignature.LastModifiedDate {
			get {
				return LastModifiedDate;
			}
		}

		string global::BridaNia.Model.UI.IThemeSignature.Name {
			get {
				return Name;
			}

			set {
				SetName(value);
			}
		}

		/// <summary>
		/// BaseTheme is returned as the signature type, both here and for the mobile signature
		/// below.
		/// </summary>
		global::BridaNia.Model.UI.IThemeSignature global::BridaNia.Model.UI.IThemeSignature.BaseTheme {
			get {
				return BaseTheme;
			}
		}

		/// <summary>
		/// The explicit cast requires NormalPageLayout to be null or to implement IBlockSignature;
		/// any other layout throws InvalidCastException.
		/// </summary>
		global::BridaNia.Model.UI.IBlockSignature global::BridaNia.Model.UI.IThemeSignature.Layout {
			get {
				return (global::BridaNia.Model.UI.IBlockSignature)NormalPageLayout;
			}
		}

		global::BridaNia.Model.UI.Mobile.IMobileThemeSignature global::BridaNia.Model.UI.Mobile.IMobileThemeSignature.BaseTheme {
			get {
				return BaseTheme;
			}
		}

		/// <summary>
		/// The same rule applies for the mobile signature: the layout must be null or implement
		/// IMobileBlockSignature.
		/// </summary>
		global::BridaNia.Model.UI.Mobile.IMobileBlockSignature global::BridaNia.Model.UI.Mobile.IMobileThemeSignature.Layout {
			get {
				return (global::BridaNia.Model.UI.Mobile.IMobileBlockSignature)NormalPageLayout;
			}
		}

		/// <summary>
		/// Dereferences the StyleSheet child, so reading this with no style sheet attached throws
		/// NullReferenceException.
		/// </summary>
		string global::BridaNia.Model.UI.IThemeSignature.StyleSheet {
			get {
				return StyleSheet.EffectiveValue;
			}
		}

		sealed public override Model.NewRuntime.AbstractThemeKind AbstractThemeKind {
			get {
				return Kind.Instance;
			}
		}

		/// <summary>
		/// Each Set method follows the same steps. Strings are first normalized with
		/// StringUtils.FixEmptyStringAndRemoveNewLines, and the method returns at once if the
		/// result equals the current field. Otherwise it takes the write lock, records an undo
		/// change with the field's delegate pair, stores the value and raises OnPropertyUpdate. The
		/// comparison uses the normalized value, so a new value that normalizes to the stored one
		/// changes nothing and leaves no undo step.
		/// </summary>
		private void SetCreatedBy(string value, SetReason reason) {
			value = global::BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
			if (_createdBy != value) {
				EnterWriteLock();
				try {
					// The undo change is created while the field still holds the old value.
					Undo.Operations.CreateChangeField<ReferenceTheme, string>(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
					_createdBy = value;
					OnPropertyUpdate(CreatedByPropertyMetadata);
				}
				finally {
					// Released in finally, so an exception from the undo step or from an update
					// handler does not leave the write lock held.
					ExitWriteLock();
				}
			}
		}

		private void SetLastModifiedBy(string value, SetReason reason) {
			value = global::BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
			if (_lastModifiedBy != value) {
				EnterWriteLock();
				try {
					Undo.Operations.CreateChangeField<ReferenceTheme, string>(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
					_lastModifiedBy = value;
					OnPropertyUpdate(LastModifiedByPropertyMetadata);
				}
				finally {
					ExitWriteLock();
				}
			}
		}

		/// <summary>
		/// DateTime and Guid values are compared as given, with no normalization step.
		/// </summary>
		private void SetLastModifiedDate(global::System.DateTime value, SetReason reason) {
			if (_lastModifiedDate != value) {
				EnterWriteLock();
				try {
					Undo.Operations.CreateChangeField<ReferenceTheme, global::System.DateTime>(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
					_lastModifiedDate = value;
					OnPropertyUpdate(LastModifiedDatePropertyMetadata);
				}
				finally {
					ExitWriteLock();
				}
			}
		}

		private void SetLastMergedBy(string value, SetReason reason) {
			value = global::BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
			if (_lastMergedBy != value) {
				EnterWriteLock();
				try {
					Undo.Operations.CreateChangeField<ReferenceTheme, string>(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
					_lastMergedBy = value;
					OnPropertyUpdate(LastMergedByPropertyMetadata);
				}
				finally {
					ExitWriteLock();
				}
			}
		}

		private void SetLastMergedDate(global::System.DateTime value, SetReason reason) {
			if (_lastMergedDate != value) {
				EnterWriteLock();
				try {
					Undo.Operations.CreateChangeField<ReferenceTheme, global::System.DateTime>(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
					_lastMergedDate = value;
					OnPropertyUpdate(LastMergedDatePropertyMetadata);
				}
				finally {
					ExitWriteLock();
				}
			}
		}

		/// <summary>
		/// ObjectKey values are compared with !=, so whether two keys count as equal depends on
		/// that type's operator.
		/// </summary>
		private void SetOriginalKey(global::BridaNia.ObjectKeys.ObjectKey value, SetReason reason) {
			if (_originalKey != value) {
				EnterWriteLock();
				try {
					Undo.Operations.CreateChangeField<ReferenceTheme, global::BridaNia.ObjectKeys.ObjectKey>(this, _originalKeyGetter, _originalKeySetter, OriginalKeyPropertyDescriptor.PropertyCSharpType);
					_originalKey = value;
					OnPropertyUpdate(OriginalKeyPropertyMetadata);
				}
				finally {
					ExitWriteLock();
				}
			}
		}

		private void SetOriginalName(string value, SetReason reason) {
			value = global::BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
			if (_originalName != value) {
				EnterWriteLock();
				try {
					Undo.Operations.CreateChangeField<ReferenceTheme, string>(this, _originalNameGetter, _originalNameSetter, OriginalNamePropertyDescriptor.PropertyCSharpType);
					_originalName = value;
					OnPropertyUpdate(OriginalNamePropertyMetadata);
				}
				finally {
					ExitWriteLock();
				}
			}
		}

		private void SetFullSignatureHash(global::System.Guid value, SetReason reason) {
			if (_fullSignatureHash != value) {
				EnterWriteLock();
				try {
					Undo.Operations.CreateChangeField<ReferenceTheme, global::System.Guid>(this, _fullSignatureHashGetter, _fullSignatureHashSetter, FullSignatureHashPropertyDescriptor.PropertyCSharpType);
					_fullSignatureHash = value;
					OnPropertyUpdate(FullSignatureHashPropertyMetadata);
				}
				finally {
					ExitWriteLock();
				}
			}
		}

		private void SetCompatibilitySignatureHash(global::System.Guid value, SetReason reason) {
			if (_compatibilitySignatureHash != value) {
				EnterWriteLock();
				try {
					Undo.Operations.CreateChangeField<ReferenceTheme, global::System.Guid>(this, _compatibilitySignatureHashGetter, _compatibilitySignatureHashSetter, CompatibilitySignatureHashPropertyDescriptor.PropertyCSharpType);
					_compatibilitySignatureHash = value;
					OnPropertyUpdate(CompatibilitySignatureHashPropertyMetadata);
				}
				finally {
					ExitWriteLock();
				}
			}
		}

		/// <summary>
		/// Public setters route through the Set methods with SetReason.PropertyChanged; getters
		/// return the stored field as is.
		/// </summary>
		public string CreatedBy {
			get {
				return _createdBy;
			}

			set {
				SetCreatedBy(value, SetReason.PropertyChanged);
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

		public global::System.DateTime LastModifiedDate {
			get {
				return _lastModifiedDate;
			}

			set {
				SetLastModifiedDate(value, SetReason.PropertyChanged);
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

		public global::System.DateTime LastMergedDate {
			get {
				return _lastMergedDate;
			}

			set {
				SetLastMergedDate(value, SetReason.PropertyChanged);
			}
		}

		public global::BridaNia.ObjectKeys.ObjectKey OriginalKey {
			get {
				return _originalKey;
			}

			set {
				SetOriginalKey(value, SetReason.PropertyChanged);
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

		public global::System.Guid FullSignatureHash {
			get {
				return _fullSignatureHash;
			}

			set {
				SetFullSignatureHash(value, SetReason.PropertyChanged);
			}
		}

		public global::System.Guid CompatibilitySignatureHash {
			get {
				return _compatibilitySignatureHash;
			}

			set {
				SetCompatibilitySignatureHash(value, SetReason.PropertyChanged);
			}
		}

		/// <summary>
		/// Users may delete the theme even though IsReadOnly is true.
		/// </summary>
		public override bool CanBeUserDeleted {
			get {
				return true;
			}
		}

		public override bool IsReadOnly {
			get {
				return true;
			}
		}

		/// <summary>
		/// The cast assumes the parent is a Reference. The IParent&lt;ReferenceTheme&gt;
		/// constructor accepts any such parent, and a parent of another type makes this throw
		/// InvalidCastException.
		/// </summary>
		public Reference Parent {
			get {
				return (Reference)GetParent();
			}
		}

		/// <summary>
		/// Passes the typed parent together with this theme, so the action runs against both.
		/// </summary>
		sealed public override void Execute(ParentDependentAction action) {
			action.Execute<ReferenceTheme>(Parent, this);
		}

#pragma warning disable 612, 618
		/// <summary>
		/// The visitor hooks pick the ReferenceTheme overloads of Visit, OnEnter and OnExit by the
		/// static type of this.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCode]
		sealed public override void Accept(Visitor visitor) {
			visitor.Visit(this);
		}

		[global::System.Diagnostics.DebuggerNonUserCode]
		sealed protected override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
			return visitor.OnEnter(this);
		}

		[global::System.Diagnostics.DebuggerNonUserCode]
		sealed protected override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
			visitor.OnExit(this);
		}
#pragma warning restore 612, 618

		/// <summary>
		/// Built once into a static array shared by every instance: the base descriptors followed
		/// by the nine own ones. With N base descriptors, the array has N + 9 entries.
		/// </summary>
		public override global::System.Collections.Generic.IEnumerable<Model.PropertyDescriptors.PropertyDescriptor> Properties {
			get {
				if (properties == null) {
					properties = base.Properties.Concat(new Model.PropertyDescriptors.PropertyDescriptor[] { CreatedByPropertyDescriptor, LastModifiedByPropertyDescriptor, LastModifiedDatePropertyDescriptor, LastMergedByPropertyDescriptor, LastMergedDatePropertyDescriptor, OriginalKeyPropertyDescriptor, OriginalNamePropertyDescriptor, FullSignatureHashPropertyDescriptor, CompatibilitySignatureHashPropertyDescriptor }).ToArray();
				}
				return properties;
			}
		}

		/// <summary>
		/// Checks the nine own descriptor names first, then falls back to the base lookup. An own
		/// name therefore wins over a base descriptor of the same name, and an unknown name gets
		/// whatever the base returns.
		/// </summary>
		public override Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name) {
			if (name == CreatedByPropertyDescriptor.Name) {
				return CreatedByPropertyDescriptor;
			}
			if (name == LastModifiedByPropertyDescriptor.Name) {
				return LastModifiedByPropertyDescriptor;
			}
			if (name == LastModifiedDatePropertyDescriptor.Name) {
				return LastModifiedDatePropertyDescriptor;
			}
			if (name == LastMergedByPropertyDescriptor.Name) {
				return LastMergedByPropertyDescriptor;
			}
			if (name == LastMergedDatePropertyDescriptor.Name) {
				return LastMergedDatePropertyDescriptor;
			}
			if (name == OriginalKeyPropertyDescriptor.Name) {
				return OriginalKeyPropertyDescriptor;
			}
			if (name == OriginalNamePropertyDescriptor.Name) {
				return OriginalNamePropertyDescriptor;
			}
			if (name == FullSignatureHashPropertyDescriptor.Name) {
				return FullSignatureHashPropertyDescriptor;
			}
			if (name == CompatibilitySignatureHashPropertyDescriptor.Name) {
				return CompatibilitySignatureHashPropertyDescriptor;
			}
			return base.GetPropertyByName(name);
		}

		/// <summary>
		/// After the base checks, only OriginalKey is validated here, as a mandatory property.
		/// </summary>
		protected override void ValidateProperties(global::System.Action<global::ServiceStudio.Verify.VerifyMessage> addMessage) {
			base.ValidateProperties(addMessage);

			OriginalKeyPropertyDescriptor.ValidateMandatory(this, addMessage);
		}

		/// <summary>
		/// Returns a subset of <see cref="ChildCollections" /> that may possibly have instances
		/// of one of the given types.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCode]
		sealed public override global::System.Collections.Generic.IEnumerable<global::ServiceStudio.Model.CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
			// The type argument is tested against three types in turn. A style sheet or
			// intermediate-object query returns both style sheet slots, and a reference-element
			// query also returns ThemeValues. Any other type is passed to
			// CheckIfTypeIsInTypesForESpaceElementSelector and yields nothing. Because this is an
			// iterator, none of it runs until the result is enumerated.
			if (typeof(Type) == typeof(AbstractStyleSheet)) {
				yield return StyleSheetCollectionMetadata;
				yield return InvisibleStyleSheetCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
				yield return StyleSheetCollectionMetadata;
				yield return InvisibleStyleSheetCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement)) {
				yield return StyleSheetCollectionMetadata;
				yield return InvisibleStyleSheetCollectionMetadata;
				yield return ThemeValuesCollectionMetadata;
				yield break;
			}
			else {
				// Yields no collections; this check runs only when the sequence is enumerated.
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
		}

		/// <summary>
		/// Returns a subset of <see cref="ChildCollections" /> that may possibly have direct instances
		/// (i.e. immediately below in the containment hierarchy) of one of the given types.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCode]
		sealed public override global::System.Collections.Generic.IEnumerable<global::ServiceStudio.Model.CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
			// Gives the same answers as GetCollectionsThatMayHaveChildrenOfType, since all three
			// slots sit directly below the theme.
			if (typeof(Type) == typeof(AbstractStyleSheet)) {
				yield return StyleSheetCollectionMetadata;
				yield return InvisibleStyleSheetCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
				yield return StyleSheetCollectionMetadata;
				yield return InvisibleStyleSheetCollectionMetadata;
				yield break;
			}
			else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement)) {
				yield return StyleSheetCollectionMetadata;
				yield return InvisibleStyleSheetCollectionMetadata;
				yield return ThemeValuesCollectionMetadata;
				yield break;
			}
			else {
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
		}

		public ReferenceWebStyleSheet StyleSheet {
			get {
				return _styleSheet;
			}

			// Records an undo change only when the reference differs. No write lock is taken and
			// no event is raised here, since AddChild and RemoveChild raise the collection events
			// themselves.
			private set {
				if (_styleSheet != value) {
					Undo.Operations.CreateChangeField<ReferenceTheme, ReferenceWebStyleSheet>(this, _styleSheetGetter, _styleSheetSetter);
					_styleSheet = value;
				}
			}

		}

		public ReferenceInvisibleWebStyleSheet InvisibleStyleSheet {
			get {
				return _invisibleStyleSheet;
			}

			private set {
				if (_invisibleStyleSheet != value) {
					Undo.Operations.CreateChangeField<ReferenceTheme, ReferenceInvisibleWebStyleSheet>(this, _invisibleStyleSheetGetter, _invisibleStyleSheetSetter);
					_invisibleStyleSheet = value;
				}
			}

		}

		public global::ServiceStudio.Model.ISSCollection<ReferenceThemeValues> ThemeValues {
			get {
				return _themeValues;
			}

			// Assigned only from AddChild, where Collections.Initialize may return a different
			// collection; undo is recorded only when the instance changes.
			private set {
				if (_themeValues != value) {
					Undo.Operations.CreateChangeField<ReferenceTheme, global::ServiceStudio.Model.ISSCollection<ReferenceThemeValues>>(this, _themeValuesGetter, _themeValuesSetter);
					_themeValues = value;
				}
			}

		}

		/// <summary>
		/// The child collections of this instance in the containment hierarchy
		/// </summary>
		sealed public override global::System.Collections.Generic.IEnumerable<global::ServiceStudio.Model.CollectionMetadata> ChildCollections {
			// Yields the three collections in a fixed order, the same order that Serialize,
			// InnerLoadChildren and SaveChildren use.
			get {
				yield return StyleSheetCollectionMetadata;
				yield return InvisibleStyleSheetCollectionMetadata;
				yield return ThemeValuesCollectionMetadata;
			}
		}

		/// <summary>
		/// Accepts a child only when its kind is exactly the kind instance for that slot and that
		/// kind allows this theme as its parent; other indexes defer to the base.
		/// </summary>
		public override bool AcceptsKindInCollection(global::BridaNia.Model.Implementation.CollectionIndex collectionIndex, Model.AbstractObjectKind childKind) {
			switch (collectionIndex) {
				case global::BridaNia.Model.Implementation.CollectionIndex.StyleSheet: return (childKind == AbstractStyleSheetKind<ReferenceWebStyleSheet.Kind>.Instance) && childKind.IsAllowedIn(this);
				case global::BridaNia.Model.Implementation.CollectionIndex.InvisibleStyleSheet: return (childKind == AbstractStyleSheetKind<ReferenceInvisibleWebStyleSheet.Kind>.Instance) && childKind.IsAllowedIn(this);
				case global::BridaNia.Model.Implementation.CollectionIndex.ThemeValues: return (childKind == AbstractThemeValuesKind<ReferenceThemeValues.Kind>.Instance) && childKind.IsAllowedIn(this);
				default: return base.AcceptsKindInCollection(collectionIndex, childKind);
			}
		}

		/// <summary>
		/// Single-child slots are wrapped into sequences by Collections.ToSSSequence, and
		/// ThemeValues returns its collection as is; skipUnloadedObjects only reaches the base, for
		/// other indexes.
		/// </summary>
		protected override global::ServiceStudio.Model.ISSCollection TryGetChildCollection(global::BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects) {
			switch (collectionIndex) {
				case global::BridaNia.Model.Implementation.CollectionIndex.StyleSheet: return Collections.ToSSSequence(_styleSheet);
				case global::BridaNia.Model.Implementation.CollectionIndex.InvisibleStyleSheet: return Collections.ToSSSequence(_invisibleStyleSheet);
				case global::BridaNia.Model.Implementation.CollectionIndex.ThemeValues: return _themeValues;
				default: return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
			}
		}

		/// <summary>
		/// For ThemeValues, replaces the current collection with one sized for loading and returns
		/// without calling the base; other indexes go to the base.
		/// </summary>
		internal override void InitializeCollectionDuringLoad(global::BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity) {
			if (collectionIndex == global::BridaNia.Model.Implementation.CollectionIndex.ThemeValues) {
				// The current collection must be read-only, as the initial empty collection is.
				// When CollectionsContainingSystemObjectAreNotReadOnly is on, a collection whose
				// index may hold system objects is also accepted.
				if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
					this._themeValues.IsReadOnly.MustBeTrue();
				}
				else {
					(this._themeValues.IsReadOnly || global::ServiceStudio.Model.ModelExtensions.MayContainSystemObjects(collectionIndex)).MustBeTrue();
				}
				// With nothing present yet, a fresh collection of the given capacity is created.
				if (this._themeValues.IsEmpty()) {
					_themeValues = Collections.CreateSSCollection<ReferenceThemeValues>(this, ThemeValuesCollectionMetadata, capacity);
				}
				else {
					// Values already present must all come from the system structure, and they are
					// kept by copying them into a larger collection. For example, capacity 5 with
					// 2 existing values gives a collection of capacity 7 that holds those 2.
					this._themeValues.All(x => x.FromSystemStructure).MustBeTrue();
					var originalCollection = this._themeValues;
					_themeValues = Collections.CreateSSCollection<ReferenceThemeValues>(this, ThemeValuesCollectionMetadata, capacity + originalCollection.Count);
					this._themeValues.AddAll(originalCollection);
				}
				return;
			}
			base.InitializeCollectionDuringLoad(collectionIndex, capacity);
		}

		/// <summary>
		/// A style sheet slot is empty when it is null; ThemeValues is empty when its collection
		/// has no items.
		/// </summary>
		public override bool ChildCollectionIsEmpty(global::BridaNia.Model.Implementation.CollectionIndex collectionIndex) {
			switch (collectionIndex) {
				case global::BridaNia.Model.Implementation.CollectionIndex.StyleSheet: return this.StyleSheet == null;
				case global::BridaNia.Model.Implementation.CollectionIndex.InvisibleStyleSheet: return this.InvisibleStyleSheet == null;
				case global::BridaNia.Model.Implementation.CollectionIndex.ThemeValues: return this.ThemeValues.IsEmpty();
				default: return base.ChildCollectionIsEmpty(collectionIndex);
			}
		}

		/// <summary>
		/// The slot must be empty, and the assignment runs inside DoModelChangeAffectingScopeCaches
		/// with the lazy-loading flag. OnAfterChildAdded runs before the ChildCreated collection
		/// update.
		/// </summary>
		void ServiceStudio.Model.Interfaces.IParent<ReferenceWebStyleSheet>.AddChild(ReferenceWebStyleSheet child, bool isLazyLoading) {
			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
				global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(StyleSheet);
				StyleSheet = child;
			});
			OnAfterChildAdded(child);
			OnCollectionUpdate(StyleSheetCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
		}

		/// <summary>
		/// Removal runs in the reverse order to adding: the slot is cleared, the ChildDeleted
		/// update is raised, and then OnAfterChildRemoved runs. The position passed on stays -1,
		/// since nothing computes it.
		/// </summary>
		void ServiceStudio.Model.Interfaces.IParent<ReferenceWebStyleSheet>.RemoveChild(ReferenceWebStyleSheet child) {
			int originalPosition = -1;

			// Removals always pass false as the lazy-loading flag, and the slot must be set
			// beforehand.
			OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
				global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(StyleSheet);
				StyleSheet = null;
			});

			OnCollectionUpdate(StyleSheetCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
			OnAfterChildRemoved(child, originalPosition);
		}

		/// <summary>
		/// Forwards a child change as a ChildUpdated update on this slot's metadata, carrying the
		/// original change details, then runs OnAfterChildUpdated.
		/// </summary>
		void ServiceStudio.Model.Interfaces.IParent<ReferenceWebStyleSheet>.OnChildUpdate(ReferenceWebStyleSheet child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
			OnCollectionUpdate(StyleSheetCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}

		global::ServiceStudio.Model.CollectionMetadata ServiceStudio.Model.Interfaces.IParent<ReferenceWebStyleSheet>.GetChildCollectionMetadata(ReferenceWebStyleSheet child) {
			return StyleSheetCollectionMetadata;
		}

		/// <summary>
		/// Returns a sequence of zero or one item built from the current slot, whatever child is
		/// passed in.
		/// </summary>
		global::ServiceStudio.Model.ISSCollection<ReferenceWebStyleSheet> ServiceStudio.Model.Interfaces.IParent<ReferenceWebStyleSheet>.GetChildCollection(ReferenceWebStyleSheet child) {
			return Collections.ToSSSequence(StyleSheet);
		}
		/// <summary>
		/// Follows the same pattern as the style sheet slot above, applied to the invisible style
		/// sheet slot.
		/// </summary>
		void ServiceStudio.Model.Interfaces.IParent<ReferenceInvisibleWebStyleSheet>.AddChild(ReferenceInvisibleWebStyleSheet child, bool isLazyLoading) {
			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
				global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(InvisibleStyleSheet);
				InvisibleStyleSheet = child;
			});
			OnAfterChildAdded(child);
			OnCollectionUpdate(InvisibleStyleSheetCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
		}

		void ServiceStudio.Model.Interfaces.IParent<ReferenceInvisibleWebStyleSheet>.RemoveChild(ReferenceInvisibleWebStyleSheet child) {
			int originalPosition = -1;

			OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
				global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(InvisibleStyleSheet);
				InvisibleStyleSheet = null;
			});

			OnCollectionUpdate(InvisibleStyleSheetCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
			OnAfterChildRemoved(child, originalPosition);
		}

		void ServiceStudio.Model.Interfaces.IParent<ReferenceInvisibleWebStyleSheet>.OnChildUpdate(ReferenceInvisibleWebStyleSheet child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
			OnCollectionUpdate(InvisibleStyleSheetCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}

		global::ServiceStudio.Model.CollectionMetadata ServiceStudio.Model.Interfaces.IParent<ReferenceInvisibleWebStyleSheet>.GetChildCollectionMetadata(ReferenceInvisibleWebStyleSheet child) {
			return InvisibleStyleSheetCollectionMetadata;
		}

		global::ServiceStudio.Model.ISSCollection<ReferenceInvisibleWebStyleSheet> ServiceStudio.Model.Interfaces.IParent<ReferenceInvisibleWebStyleSheet>.GetChildCollection(ReferenceInvisibleWebStyleSheet child) {
			return Collections.ToSSSequence(InvisibleStyleSheet);
		}
		/// <summary>
		/// Collections.Initialize is called before every add, and its result is assigned through
		/// the private setter. That setter records undo only when the returned collection is a
		/// different instance. AndCheckResult checks that Add succeeded, so a child the collection
		/// rejects fails the check.
		/// </summary>
		void ServiceStudio.Model.Interfaces.IParent<ReferenceThemeValues>.AddChild(ReferenceThemeValues child, bool isLazyLoading) {
			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
				this.ThemeValues = Collections.Initialize(this.ThemeValues, this, ThemeValuesCollectionMetadata);
				global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(this.ThemeValues.Add(child));
			});
			OnAfterChildAdded(child);
			OnCollectionUpdate(ThemeValuesCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
		}

		/// <summary>
		/// Remove must succeed, as AndCheckResult checks; the position passed on is -1, not the
		/// child's former index.
		/// </summary>
		void ServiceStudio.Model.Interfaces.IParent<ReferenceThemeValues>.RemoveChild(ReferenceThemeValues child) {
			int originalPosition = -1;

			OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
				global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(this.ThemeValues.Remove(child));
			});

			OnCollectionUpdate(ThemeValuesCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
			OnAfterChildRemoved(child, originalPosition);
		}

		void ServiceStudio.Model.Interfaces.IParent<ReferenceThemeValues>.OnChildUpdate(ReferenceThemeValues child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
			OnCollectionUpdate(ThemeValuesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}

		global::ServiceStudio.Model.CollectionMetadata ServiceStudio.Model.Interfaces.IParent<ReferenceThemeValues>.GetChildCollectionMetadata(ReferenceThemeValues child) {
			return ThemeValuesCollectionMetadata;
		}

		/// <summary>
		/// Returns the whole ThemeValues collection, whichever child is passed in.
		/// </summary>
		global::ServiceStudio.Model.ISSCollection<ReferenceThemeValues> ServiceStudio.Model.Interfaces.IParent<ReferenceThemeValues>.GetChildCollection(ReferenceThemeValues child) {
			return this.ThemeValues;
		}

		/// <summary>
		/// Maps a child kind to its slot by exact kind instance, falling back to the base for any
		/// other kind.
		/// </summary>
		public override global::ServiceStudio.Model.CollectionMetadata GetChildCollectionMetadataForKind(Model.AbstractObjectKind kind) {
			if (kind == AbstractStyleSheetKind<ReferenceWebStyleSheet.Kind>.Instance) {
				return StyleSheetCollectionMetadata;
			}
			if (kind == AbstractStyleSheetKind<ReferenceInvisibleWebStyleSheet.Kind>.Instance) {
				return InvisibleStyleSheetCollectionMetadata;
			}
			if (kind == AbstractThemeValuesKind<ReferenceThemeValues.Kind>.Instance) {
				return ThemeValuesCollectionMetadata;
			}
			return base.GetChildCollectionMetadataForKind(kind);
		}

		// Constructors

		public ReferenceTheme(Reference parent, string name, global::BridaNia.ObjectKeys.ObjectKey originalKey) : this((global::ServiceStudio.Model.Interfaces.IParent<ReferenceTheme>)parent, name, originalKey) {
		}

		/// <summary>
		/// The parent-interface form the constructor above forwards to (as ReferenceWebFlow's): the theme values
		/// start as the shared empty collection and the original key is set under the write lock before OnAfterInit.
		/// </summary>
		public ReferenceTheme(global::ServiceStudio.Model.Interfaces.IParent<ReferenceTheme> parent, string name, global::BridaNia.ObjectKeys.ObjectKey originalKey) : base(parent.AsAbstractObject, name) {
			_themeValues = Collections.EmptyCollection<ReferenceThemeValues>();
			EnterWriteLock();
			try {
				// The key is assigned through the public property, so it is normalized-compared,
				// recorded for undo and announced like any other edit.
				OriginalKey = originalKey;
				OnAfterInit();
			}
			finally {
				ExitWriteLock();
			}
		}

		/// <summary>
		/// Leaves every own field at its default except _themeValues, which its field initializer
		/// sets to an empty collection.
		/// </summary>
		private ReferenceTheme(global::BridaNia.ObjectKeys.ObjectKey key) : base(key) {
		}

		/// <summary>
		/// Reads the fields in exactly the order Serialize writes them, so adding, removing or
		/// reordering a field must change both methods together. The reader must be an
		/// IBinaryDeserializer, as the cast requires.
		/// </summary>
		public ReferenceTheme(global::ServiceStudio.Undo.IUndoDeserializer reader) : base(reader) {
			var deserializer = (global::ServiceStudio.Serialization.IBinaryDeserializer)reader;
			deserializer.Read(out _createdBy);
			deserializer.Read(out _lastModifiedBy);
			deserializer.Read(out _lastModifiedDate);
			deserializer.Read(out _lastMergedBy);
			deserializer.Read(out _lastMergedDate);
			deserializer.Read(out _originalKey);
			deserializer.Read(out _originalName);
			deserializer.Read(out _fullSignatureHash);
			deserializer.Read(out _compatibilitySignatureHash);
			deserializer.Read<ReferenceWebStyleSheet>(out _styleSheet);
			deserializer.Read<ReferenceInvisibleWebStyleSheet>(out _invisibleStyleSheet);
			deserializer.Read<global::ServiceStudio.Model.ISSCollection<ReferenceThemeValues>>(out _themeValues);
			// A null collection from the stream is replaced by an empty one, so ThemeValues is not
			// null after this constructor.
			if (_themeValues == null) {
				_themeValues = Collections.EmptyCollection<ReferenceThemeValues>();
			}
		}

		// Serialization

		public override void Serialize(global::ServiceStudio.Serialization.IBinarySerializer writer) {
			// Base fields are written first, then each own field and child slot, but only when the
			// writer's ShouldSerialize accepts its metadata.
			base.Serialize(writer);
			if (writer.ShouldSerialize(CreatedByPropertyMetadata)) {
				writer.Write(_createdBy);
			}
			if (writer.ShouldSerialize(LastModifiedByPropertyMetadata)) {
				writer.Write(_lastModifiedBy);
			}
			if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata)) {
				writer.Write(_lastModifiedDate);
			}
			if (writer.ShouldSerialize(LastMergedByPropertyMetadata)) {
				writer.Write(_lastMergedBy);
			}
			if (writer.ShouldSerialize(LastMergedDatePropertyMetadata)) {
				writer.Write(_lastMergedDate);
			}
			if (writer.ShouldSerialize(OriginalKeyPropertyMetadata)) {
				writer.Write(_originalKey);
			}
			if (writer.ShouldSerialize(OriginalNamePropertyMetadata)) {
				writer.Write(_originalName);
			}
			if (writer.ShouldSerialize(FullSignatureHashPropertyMetadata)) {
				writer.Write(_fullSignatureHash);
			}
			if (writer.ShouldSerialize(CompatibilitySignatureHashPropertyMetadata)) {
				writer.Write(_compatibilitySignatureHash);
			}
			if (writer.ShouldSerialize(StyleSheetCollectionMetadata)) {
				writer.Write((global::ServiceStudio.Serialization.ISSSerializable)StyleSheet);
			}
			if (writer.ShouldSerialize(InvisibleStyleSheetCollectionMetadata)) {
				writer.Write((global::ServiceStudio.Serialization.ISSSerializable)InvisibleStyleSheet);
			}
			if (writer.ShouldSerialize(ThemeValuesCollectionMetadata)) {
				writer.Write<ReferenceThemeValues>(this.ThemeValues);
			}
		}

		/// <summary>
		/// Fills the fields directly from XML attributes, skipping normalization, undo and events.
		/// OriginalKey is loaded in LoadCriticalPropertyAttributes instead.
		/// </summary>
		public override void LoadPropertyAttributes(global::ServiceStudio.Serialization.IObjectAttributeReader loader) {
			base.LoadPropertyAttributes(loader);
			_createdBy = loader.GetString(CreatedByPropertyMetadata);
			_lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
			_lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
			_lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
			_lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
			_originalName = loader.GetString(OriginalNamePropertyMetadata);
			_fullSignatureHash = loader.GetGuid(FullSignatureHashPropertyMetadata);
			_compatibilitySignatureHash = loader.GetGuid(CompatibilitySignatureHashPropertyMetadata);
		}

		/// <summary>
		/// Loads only the original key, after the base critical attributes.
		/// </summary>
		public override void LoadCriticalPropertyAttributes(global::ServiceStudio.Serialization.IObjectSimpleAttributeReader loader) {
			base.LoadCriticalPropertyAttributes(loader);
			_originalKey = loader.GetKey(OriginalKeyPropertyMetadata);
		}

		public override void SavePropertyAttributes(global::ServiceStudio.Serialization.IXmlSerializer saver) {
			base.SavePropertyAttributes(saver);
			if (saver.ShouldSave(this, CreatedByPropertyMetadata)) {
				saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
			}
			if (saver.ShouldSave(this, LastModifiedByPropertyMetadata)) {
				saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
			}
			if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata)) {
				saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
			}
			if (saver.ShouldSave(this, LastMergedByPropertyMetadata)) {
				saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
			}
			if (saver.ShouldSave(this, LastMergedDatePropertyMetadata)) {
				saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);
			}
			// The key is saved with an extra true argument that no other attribute here passes.
			if (saver.ShouldSave(this, OriginalKeyPropertyMetadata)) {
				saver.AddAttribute(OriginalKeyPropertyMetadata, _originalKey, true);
			}
			if (saver.ShouldSave(this, OriginalNamePropertyMetadata)) {
				saver.AddAttribute(OriginalNamePropertyMetadata, _originalName);
			}
			if (saver.ShouldSave(this, FullSignatureHashPropertyMetadata)) {
				saver.AddAttribute(FullSignatureHashPropertyMetadata, _fullSignatureHash);
			}
			if (saver.ShouldSave(this, CompatibilitySignatureHashPropertyMetadata)) {
				saver.AddAttribute(CompatibilitySignatureHashPropertyMetadata, _compatibilitySignatureHash);
			}
		}

		/// <summary>
		/// Each child slot is loaded only if the loader accepts its metadata, in the fixed
		/// StyleSheet, InvisibleStyleSheet, ThemeValues order.
		/// </summary>
		protected override void InnerLoadChildren(global::ServiceStudio.Serialization.IXmlDeserializer loader) {
			base.InnerLoadChildren(loader);
			if (loader.ShouldLoad(StyleSheetCollectionMetadata)) {
				loader.LoadChildren(this, global::BridaNia.Model.Implementation.CollectionIndex.StyleSheet);
			}
			if (loader.ShouldLoad(InvisibleStyleSheetCollectionMetadata)) {
				loader.LoadChildren(this, global::BridaNia.Model.Implementation.CollectionIndex.InvisibleStyleSheet);
			}
			if (loader.ShouldLoad(ThemeValuesCollectionMetadata)) {
				loader.LoadChildren(this, global::BridaNia.Model.Implementation.CollectionIndex.ThemeValues);
			}
		}

		public override void SaveChildren(global::ServiceStudio.Serialization.IXmlSerializer saver) {
			base.SaveChildren(saver);
			if (saver.ShouldSave(this, StyleSheetCollectionMetadata)) {
				saver.SaveChild(this, StyleSheetCollectionMetadata, StyleSheet);
			}
			if (saver.ShouldSave(this, InvisibleStyleSheetCollectionMetadata)) {
				saver.SaveChild(this, InvisibleStyleSheetCollectionMetadata, InvisibleStyleSheet);
			}
			if (saver.ShouldSave(this, ThemeValuesCollectionMetadata)) {
				// Theme values are written sorted by Key, so the saved order does not depend on
				// insertion order; the count is passed along with the sorted sequence.
				saver.SaveChildren<ReferenceThemeValues>(this, ThemeValuesCollectionMetadata, this.ThemeValues.OrderBy(o => o.Key), this.ThemeValues.Count);
			}
		}
	}
}
