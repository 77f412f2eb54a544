/*
 * Adds to ReferenceTheme its merge, scope, import-refresh, property-listing and theme-value
 * members. During a merge, MergeRegularProperties copies each of the nine own properties from the
 * matched foreign theme unless the match skips it. CallEventsForMergedProperties then raises
 * updates for the properties the caller reports as set. The descriptor lists are built lazily into
 * static lists shared by every instance, and PropertyCollection joins the inherited and specific
 * descriptors before reordering them. Members that would edit theme values or the hidden flag
 * throw InvalidOperationException.
 */
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Framework.Model;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model.NewRuntime {

	partial class ReferenceTheme : IReferenceTheme {

		#region Merge

		/// <summary>
		/// Runs the base merge first, then handles each property in turn. A property the match says
		/// to skip is added to skippedProperties, so the caller can tell it was left alone.
		/// Otherwise the foreign value is copied through the private setter with SetReason.Merge.
		/// Those setters return early when the value is unchanged, so copying an equal value
		/// records no undo step and raises no update.
		/// </summary>
		internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties) {
			base.MergeRegularProperties(skippedProperties);

			// The cast assumes the match pairs this theme with another ReferenceTheme; any other
			// foreign type throws InvalidCastException here.
			var foreign = (ReferenceTheme)Match.ForeignObject;

			if (Match.SkipProperty(CreatedByPropertyMetadata)) {
				skippedProperties.Add(CreatedByPropertyMetadata);
			}
			else {
				SetCreatedBy(foreign.CreatedBy, SetReason.Merge);
			}

			if (Match.SkipProperty(LastModifiedByPropertyMetadata)) {
				skippedProperties.Add(LastModifiedByPropertyMetadata);
			}
			else {
				SetLastModifiedBy(foreign.LastModifiedBy, SetReason.Merge);
			}

			if (Match.SkipProperty(LastModifiedDatePropertyMetadata)) {
				skippedProperties.Add(LastModifiedDatePropertyMetadata);
			}
			else {
				SetLastModifiedDate(foreign.LastModifiedDate, SetReason.Merge);
			}

			if (Match.SkipProperty(LastMergedByPropertyMetadata)) {
				skippedProperties.Add(LastMergedByPropertyMetadata);
			}
			else {
				SetLastMergedBy(foreign.LastMergedBy, SetReason.Merge);
			}

			if (Match.SkipProperty(LastMergedDatePropertyMetadata)) {
				skippedProperties.Add(LastMergedDatePropertyMetadata);
			}
			else {
				SetLastMergedDate(foreign.LastMergedDate, SetReason.Merge);
			}

			if (Match.SkipProperty(OriginalKeyPropertyMetadata)) {
				skippedProperties.Add(OriginalKeyPropertyMetadata);
			}
			else {
				SetOriginalKey(foreign.OriginalKey, SetReason.Merge);
			}

			if (Match.SkipProperty(OriginalNamePropertyMetadata)) {
				skippedProperties.Add(OriginalNamePropertyMetadata);
			}
			else {
				SetOriginalName(foreign.OriginalName, SetReason.Merge);
			}

			if (Match.SkipProperty(FullSignatureHashPropertyMetadata)) {
				skippedProperties.Add(FullSignatureHashPropertyMetadata);
			}
			else {
				SetFullSignatureHash(foreign.FullSignatureHash, SetReason.Merge);
			}

			if (Match.SkipProperty(CompatibilitySignatureHashPropertyMetadata)) {
				skippedProperties.Add(CompatibilitySignatureHashPropertyMetadata);
			}
			else {
				SetCompatibilitySignatureHash(foreign.CompatibilitySignatureHash, SetReason.Merge);
			}
		}

		/// <summary>
		/// Raises OnPropertyUpdate for each own property that wasSet reports, after the base has
		/// handled its own. Nothing is skipped here, so the result depends only on wasSet.
		/// </summary>
		protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
			base.CallEventsForMergedProperties(wasSet);

			if (wasSet(CreatedByPropertyMetadata)) {
				OnPropertyUpdate(CreatedByPropertyMetadata);
			}
			if (wasSet(LastModifiedByPropertyMetadata)) {
				OnPropertyUpdate(LastModifiedByPropertyMetadata);
			}
			if (wasSet(LastModifiedDatePropertyMetadata)) {
				OnPropertyUpdate(LastModifiedDatePropertyMetadata);
			}
			if (wasSet(LastMergedByPropertyMetadata)) {
				OnPropertyUpdate(LastMergedByPropertyMetadata);
			}
			if (wasSet(LastMergedDatePropertyMetadata)) {
				OnPropertyUpdate(LastMergedDatePropertyMetadata);
			}
			if (wasSet(OriginalKeyPropertyMetadata)) {
				OnPropertyUpdate(OriginalKeyPropertyMetadata);
			}
			if (wasSet(OriginalNamePropertyMetadata)) {
				OnPropertyUpdate(OriginalNamePropertyMetadata);
			}
			if (wasSet(FullSignatureHashPropertyMetadata)) {
				OnPropertyUpdate(FullSignatureHashPropertyMetadata);
			}
			if (wasSet(CompatibilitySignatureHashPropertyMetadata)) {
				OnPropertyUpdate(CompatibilitySignatureHashPropertyMetadata);
			}
		}

		/// <summary>
		/// A plain auto-property with no undo record or update event; Unavailable is derived from
		/// it.
		/// </summary>
		public global::System.Collections.Generic.IList<global::BridaNia.ObjectKeys.ObjectKey> UnavailableReferences { get; set; }
		public bool? PendingHiddenStatus { get; set; }
		/// <summary>
		/// True only when the list is present and non-empty: null gives false, an empty list gives
		/// false, and a list with one key gives true.
		/// </summary>
		public bool Unavailable {
			get {
				return (UnavailableReferences != null) && !UnavailableReferences.IsEmpty();
			}
		}

		#endregion

		#region ITopLevelReferenceElement Members
		
		/// <summary>
		/// Always false for this type, whatever the theme's state.
		/// </summary>
		bool ITopLevelReferenceElement.HiddenWhenIndirectlyReferenced {
			get {
				return false;
			}
		}

		#endregion

		/// <summary>
		/// Returns a new entry on each call, wrapping this theme under the given parent and
		/// context.
		/// </summary>
		sealed public override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
			return new ReferenceThemeScopeEntry(parent, context, this);
		}

		
		private class ReferenceThemeScopeEntry : AbstractThemeScopeEntry {
		
			/// <summary>
			/// Hides the base Owner with a cast of OwnerObject; the cast holds because the only
			/// constructor takes a ReferenceTheme.
			/// </summary>
			private new ReferenceTheme Owner {
				get {
					return (ReferenceTheme)OwnerObject;
				}
			}
		
			public ReferenceThemeScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceTheme owner) : base(parent, context, owner) { }
		
		}
		
		/// <summary>
		/// Supplies the cache of top-level scope entries; AddEntries adds nothing beyond what the
		/// base cache adds.
		/// </summary>
		protected override ScopeCache CreateTopLevelScopeEntriesCache() {
			return new ReferenceThemeScopeCache(this);
		}
		
		private class ReferenceThemeScopeCache : AbstractThemeScopeCache {
			
			private new ReferenceTheme Owner {
				get {
					return (ReferenceTheme)owner;
				}
			}
		
			public ReferenceThemeScopeCache(ReferenceTheme owner) : base(owner) { }
		
			protected override void AddEntries() {
				base.AddEntries();
			}
		}
		
		#region IRefreshableImportTarget implementation
		
		/// <summary>
		/// For an imported object, refreshes this theme from the import's additional data before
		/// the base refresh runs; for any other reason only the base refresh runs.
		/// </summary>
		protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
			if (reason == RefreshReason.ImportedObject) {
				this.RefreshStateAfterImport(additionalDataGetter);
			}
			base.InnerRefreshState(reason, wasSet, additionalDataGetter);
		}
		#endregion
		#region Properties
		
		/// <summary>
		/// The own descriptors in a fixed order: the nine own properties, then wrappers for the
		/// StyleSheet, InvisibleStyleSheet and ThemeValues child collections. The list is static,
		/// so it is built once and shared by every instance. When reached through
		/// PropertyCollection, it is built inside that getter's lock.
		/// </summary>
		protected override System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection {
			get {
				if(specificProperties == null) {
					specificProperties = new System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor>() { 
						CreatedByPropertyDescriptor,
						LastModifiedByPropertyDescriptor,
						LastModifiedDatePropertyDescriptor,
						LastMergedByPropertyDescriptor,
						LastMergedDatePropertyDescriptor,
						OriginalKeyPropertyDescriptor,
						OriginalNamePropertyDescriptor,
						FullSignatureHashPropertyDescriptor,
						CompatibilitySignatureHashPropertyDescriptor,
						new Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.StyleSheet, "StyleSheet"),
						new Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.InvisibleStyleSheet, "InvisibleStyleSheet"),
						new Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.ThemeValues, "ThemeValues")
					};
				}
				return specificProperties;
			}
		}
		
		protected override System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> PropertyCollection {
			get {
				// Locking on the type guards the static lists shared by every instance, so only
				// one thread builds them.
				lock (typeof(ReferenceTheme)) {
					if (inheritedProperties == null) {
						inheritedProperties = new System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor>() { 
							AbstractTheme.NamePropertyDescriptor,
							AbstractTheme.DescriptionPropertyDescriptor,
							AbstractTheme.BaseThemePropertyDescriptor,
							AbstractTheme.UseGridPropertyDescriptor,
							AbstractTheme.GridColumnsPropertyDescriptor,
							AbstractTheme.ColumnWidthPropertyDescriptor,
							AbstractTheme.GutterWidthPropertyDescriptor,
							AbstractTheme.GridWidthPropertyDescriptor,
							AbstractTheme.GutterPercentagePropertyDescriptor,
							AbstractTheme.MinWidthPropertyDescriptor,
							AbstractTheme.MaxWidthPropertyDescriptor,
							AbstractTheme.NormalPageLayoutPropertyDescriptor,
							AbstractTheme.HeaderWebBlockPropertyDescriptor,
							AbstractTheme.MenuWebBlockPropertyDescriptor,
							AbstractTheme.FooterWebBlockPropertyDescriptor
						};
					}
			
					// The combined list holds the 15 inherited descriptors followed by the 12 own
					// ones, 27 in all. CustomizePropertiesOrder rearranges it once, and later
					// calls return the same cached list.
					if (propertyCollection == null) {
						propertyCollection = new System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor>();
						propertyCollection.AddRange(inheritedProperties);
						propertyCollection.AddRange(SpecificPropertyCollection);
						CustomizePropertiesOrder(propertyCollection);
					}
					return propertyCollection;
				}
			}
		}
		
		/// <summary>
		/// Reports a ThemeEditor usage when any theme value's kind has no model feature or a
		/// different one. For example, values whose kinds carry ThemeEditor and null add the usage
		/// once. Values that all carry ThemeEditor, or no values at all, add nothing. The usage is
		/// reported with a null descriptor.
		/// </summary>
		protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage) {
			base.InnerAddModelFeaturesUsages(addUsage);
			
			// Add model feature usages
			if (ThemeValues.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ThemeEditor)) {
				addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ThemeEditor, null);
			}
		}
		#endregion	

		/// <summary>
		/// Exposes the typed child through the interface as an AbstractStyleSheet; it is null when
		/// no style sheet child is attached.
		/// </summary>
		AbstractStyleSheet IObjectWithWebStyleSheet.StyleSheet {
			get {
				return StyleSheet;
			}
		}

		AbstractStyleSheet IObjectWithInvisibleWebStyleSheet.InvisibleStyleSheet {
			get {
				return InvisibleStyleSheet;
			}
		}

		/// <summary>
		/// Returns the child collection itself, which is the empty collection set at construction
		/// until values are added or loaded.
		/// </summary>
		public override IEnumerable<AbstractThemeValues> ThemeStyleValues {
			get { return ThemeValues; }
		}

		/// <summary>
		/// Any call throws InvalidOperationException, in line with IsReadOnly being true.
		/// </summary>
		public override void AddOrUpdateThemeValue(global::ServiceStudio.Framework.Model.ThemeProperty prop, string value) {
			throw new System.InvalidOperationException();
		}

		/// <summary>
		/// Lookup by property names is also refused with InvalidOperationException.
		/// </summary>
		public override IEnumerable<AbstractThemeValues> GetThemeValuesByProps(HashSet<string> props) {
			throw new System.InvalidOperationException();
		}

		/// <summary>
		/// Reads as false; assigning any value throws InvalidOperationException.
		/// </summary>
		public bool Hidden {
			get {
				return false;
			}
			set {
				throw new System.InvalidOperationException();
			}
		}

		/// <summary>
		/// Writes into the existing InvisibleStyleSheet child's EffectiveValue, so that child must
		/// already be attached; no child is created here.
		/// </summary>
		protected override void SetInvisibleStyleSheet(string value) {
			InvisibleStyleSheet.EffectiveValue = value;
		}

		/// <summary>
		/// Applies the base ordering, then uses MoveAfter to put the OriginalName descriptor after
		/// Name in the list that PropertyCollection caches.
		/// </summary>
		protected override void CustomizePropertiesOrder(List<PropertyDescriptors.IPropertyDescriptor> properties) {
			base.CustomizePropertiesOrder(properties);
			properties.MoveAfter(OriginalNamePropertyDescriptor, NamePropertyDescriptor);
		}
	}
}
