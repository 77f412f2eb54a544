/*
 * Gives a reference placeholder widget its persistence, merge, layout and scope behaviour: binary
 * writes for undo, XML attribute and child load/save, copying of merged properties from a matched
 * foreign object, visitor dispatch, CSS derivation and scope-entry creation. Twelve scalar fields
 * (Name through OriginalKey) and two child collections are handled in one fixed order throughout.
 * Serialize and the undo constructor must stay in step, field for field and in the same order. The
 * two collections are kept non-null by every constructor. The property-descriptor lists are static
 * and shared by all instances once built.
 */
namespace ServiceStudio.Model {
	using System;
	using System.Linq;
	using System.Collections.Generic;
	using BridaNia.RuntimeCommon;

	using Interfaces;
	using BridaNia.ObjectKeys;
	using ServiceStudio.Commands;
	using ServiceStudio.Undo;
	using ServiceStudio.Scope;
	using ServiceStudio.Import;
	using ServiceStudio.Model.PropertyDescriptors;
	using ServiceStudio.Model.HtmlModel;
	using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
	using BridaNia.Model;
	using BridaNia.Model.Implementation;
	using ServiceStudio.Serialization;
	using ServiceStudio.WeakReferences;
	using ServiceStudio.Merge;
	using IObject = ServiceStudio.Model.Interfaces.IObject;

	public static partial class WebWidgets {
        public sealed partial class ReferencePlaceholder : AbstractReferenceTopLevelWidget, IPlaceholderWidget, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, IServerPlaceholderWidget, IPlaceholder, IArgumentParameter, IObjectWithDescription, IObjectWithWritableName, IReferencePlaceholder {
            /// <summary>
            /// Built lazily by SpecificPropertyCollection on first access and then reused by every
            /// instance.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Set to an empty list inside PropertyCollection and copied first into the combined
            /// list, so it currently adds no descriptors.
            /// </summary>
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Combined descriptor list built once under a lock on the type; later calls return
            /// this same list instance to every ReferencePlaceholder.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// Creates a new ReferencePlaceholder instance.
            /// </summary>
            /// <param name="parent">Parent object.</param>
            /// <param name="name">Name of the new object.</param>
            /// <param name="originalKey">OriginalKey for the new object.</param>
            public ReferencePlaceholder(ReferenceListRecords parent, string name, ObjectKey originalKey) : this((IParent<AbstractReferenceTopLevelWidget>)parent, name, originalKey) {}
            /// <summary>
            /// Creates a new ReferencePlaceholder instance.
            /// </summary>
            /// <param name="parent">Parent object.</param>
            /// <param name="name">Name of the new object.</param>
            /// <param name="originalKey">OriginalKey for the new object.</param>
            public ReferencePlaceholder(ReferenceLink parent, string name, ObjectKey originalKey) : this((IParent<AbstractReferenceTopLevelWidget>)parent, name, originalKey) {}
            /// <summary>
            /// Creates a new ReferencePlaceholder instance.
            /// </summary>
            /// <param name="parent">Parent object.</param>
            /// <param name="name">Name of the new object.</param>
            /// <param name="originalKey">OriginalKey for the new object.</param>
            public ReferencePlaceholder(ReferenceEmailLink parent, string name, ObjectKey originalKey) : this((IParent<AbstractReferenceTopLevelWidget>)parent, name, originalKey) {}
            /// <summary>
            /// Creates a new ReferencePlaceholder instance.
            /// </summary>
            /// <param name="parent">Parent object.</param>
            /// <param name="name">Name of the new object.</param>
            /// <param name="originalKey">OriginalKey for the new object.</param>
            public ReferencePlaceholder(ReferencePlaceholder parent, string name, ObjectKey originalKey) : this((IParent<AbstractReferenceTopLevelWidget>)parent, name, originalKey) {}
            /// <summary>
            /// Creates a new ReferencePlaceholder instance.
            /// </summary>
            /// <param name="parent">Parent object.</param>
            /// <param name="name">Name of the new object.</param>
            /// <param name="originalKey">OriginalKey for the new object.</param>
            public ReferencePlaceholder(ReferencePlaceholderArgument parent, string name, ObjectKey originalKey) : this((IParent<AbstractReferenceTopLevelWidget>)parent, name, originalKey) {}
            /// <summary>
            /// Creates a new ReferencePlaceholder instance.
            /// </summary>
            /// <param name="parent">Parent object.</param>
            /// <param name="name">Name of the new object.</param>
            /// <param name="originalKey">OriginalKey for the new object.</param>
            [ModelAPIConstructor]
            public ReferencePlaceholder(IParent<AbstractReferenceTopLevelWidget> parent, string name, ObjectKey originalKey) : base(parent) {
				// Both collections start as empty sequences, so code reading ChildWidgets or
				// ExtendedProperties never sees null, even before anything is loaded.
				_childWidgets = Collections.EmptySequence<AbstractReferenceTopLevelWidget>();
				_extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
                // Initialisation runs under the write lock, and the finally block releases it even
                // if SetName, InitializeDefaultValues or OnAfterInit throws.
                EnterWriteLock();
                try {
                    OriginalKey = originalKey;
                    SetName(name);
                    // Defaults are applied after the key and name are set and before OnAfterInit
                    // runs, so the hook sees a fully defaulted object.
                    InitializeDefaultValues();
                    OnAfterInit();
                }
                finally {
                    ExitWriteLock();
                }
            }
			
			/// <summary>
			/// Loads references key.
			/// </summary>
			/// <param name="key">Key of the object.</param>
			private ReferencePlaceholder(ObjectKey key) : base(key) {
				// Unlike the public constructor, this one takes no lock and sets no name, key or
				// defaults; it only makes the two collections non-null.
				_childWidgets = Collections.EmptySequence<AbstractReferenceTopLevelWidget>();
				_extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
			}
		
			/// <summary>
			/// Base data is written first, then each field only when writer.ShouldSerialize accepts
			/// its metadata. The undo constructor reads these fields back positionally, so any
			/// field added, removed or reordered here needs the same change there.
			/// </summary>
			public override void Serialize(IBinarySerializer writer) {
				base.Serialize(writer);
				if (writer.ShouldSerialize(NamePropertyMetadata)) {
					writer.Write(_name);
				}
				if (writer.ShouldSerialize(DescriptionPropertyMetadata)) {
					writer.Write(_description);
				}
				if (writer.ShouldSerialize(AlignPropertyMetadata)) {
					writer.Write(_align);
				}
				if (writer.ShouldSerialize(StylePropertyMetadata)) {
					writer.Write(_style);
				}
				if (writer.ShouldSerialize(ThisOrAncestorIsAjaxRefreshedPropertyMetadata)) {
					writer.Write(_thisOrAncestorIsAjaxRefreshed);
				}
				if (writer.ShouldSerialize(WidthPropertyMetadata)) {
					writer.Write(_width);
				}
				if (writer.ShouldSerialize(MarginLeftPropertyMetadata)) {
					writer.Write(_marginLeft);
				}
				if (writer.ShouldSerialize(MarginTopPropertyMetadata)) {
					writer.Write(_marginTop);
				}
				if (writer.ShouldSerialize(EffectiveWidthPropertyMetadata)) {
					writer.Write(_effectiveWidth);
				}
				if (writer.ShouldSerialize(EffectiveMarginLeftPropertyMetadata)) {
					writer.Write(_effectiveMarginLeft);
				}
				if (writer.ShouldSerialize(HeightPropertyMetadata)) {
					writer.Write(_height);
				}
				if (writer.ShouldSerialize(OriginalKeyPropertyMetadata)) {
					// OriginalKey is written after the eleven layout and text fields and before
					// the two collections.
					writer.Write(_originalKey);
				}
				// The collections are written through their public properties, which are non-null
				// because every constructor and the undo reader substitute empty sequences.
				if (writer.ShouldSerialize(ChildWidgetsCollectionMetadata)) {
					writer.Write(ChildWidgets);
				}
				if (writer.ShouldSerialize(ExtendedPropertiesCollectionMetadata)) {
					writer.Write(ExtendedProperties);
				}
			}
            /// <summary>
            /// Loads object from the undo manager.
            /// </summary>
            /// <param name="reader">Source undo manager.</param>
            public ReferencePlaceholder(IUndoDeserializer reader) : base(reader) {
				// Empty defaults are set first so the fields hold a valid sequence even before the
				// reads below overwrite them.
				_childWidgets = Collections.EmptySequence<AbstractReferenceTopLevelWidget>();
				_extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
				// Reads follow exactly the order of Serialize: Name, Description, Align, Style,
				// ThisOrAncestorIsAjaxRefreshed, Width, MarginLeft, MarginTop, EffectiveWidth,
				// EffectiveMarginLeft, Height, OriginalKey, then the two collections.
				reader.Read(out _name);
				reader.Read(out _description);
				reader.Read(out _align);
				reader.Read(out _style);
				reader.Read(out _thisOrAncestorIsAjaxRefreshed);
				reader.Read(out _width);
				reader.Read(out _marginLeft);
				reader.Read(out _marginTop);
				reader.Read(out _effectiveWidth);
				reader.Read(out _effectiveMarginLeft);
				reader.Read(out _height);
				reader.Read(out _originalKey);
				reader.Read(out _childWidgets);
				// A null collection from the reader is replaced with an empty sequence, keeping
				// the never-null rule after an undo.
				if (_childWidgets == null) {
					_childWidgets = Collections.EmptySequence<AbstractReferenceTopLevelWidget>();
				}
				reader.Read(out _extendedProperties);
				if (_extendedProperties == null) {
					_extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
				}
			}
		
			/// <summary>
			/// Reads every scalar field from XML attributes except OriginalKey, which
			/// LoadCriticalPropertyAttributes loads separately. Enum fields use the typed GetEnum
			/// overloads.
			/// </summary>
			public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
				base.LoadPropertyAttributes(loader);
				_name = loader.GetString(NamePropertyMetadata);
				_description = loader.GetString(DescriptionPropertyMetadata);
				_align = loader.GetEnum<BridaNia.Model.Implementation.Enumerations.Align>(AlignPropertyMetadata);
				_style = loader.GetString(StylePropertyMetadata);
				_thisOrAncestorIsAjaxRefreshed = loader.GetBoolean(ThisOrAncestorIsAjaxRefreshedPropertyMetadata);
				_width = loader.GetString(WidthPropertyMetadata);
				_marginLeft = loader.GetString(MarginLeftPropertyMetadata);
				_marginTop = loader.GetString(MarginTopPropertyMetadata);
				_effectiveWidth = loader.GetEnum<BridaNia.Model.Implementation.Enumerations.EffectiveWidthType>(EffectiveWidthPropertyMetadata);
				_effectiveMarginLeft = loader.GetEnum<BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType>(EffectiveMarginLeftPropertyMetadata);
				_height = loader.GetString(HeightPropertyMetadata);
			}
			
			/// <summary>
			/// Only OriginalKey is read here, apart from whatever the base class loads.
			/// </summary>
			public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader) {
				base.LoadCriticalPropertyAttributes(loader);
				_originalKey = loader.GetKey(OriginalKeyPropertyMetadata);
			}
			
			/// <summary>
			/// Mirrors LoadPropertyAttributes plus OriginalKey: each attribute is added only when
			/// saver.ShouldSave approves it for this object.
			/// </summary>
			public override void SavePropertyAttributes(IXmlSerializer saver) {
				base.SavePropertyAttributes(saver);
				if (saver.ShouldSave(this, NamePropertyMetadata)) {
					saver.AddAttribute(NamePropertyMetadata, _name);
				}
				if (saver.ShouldSave(this, DescriptionPropertyMetadata)) {
					saver.AddAttribute(DescriptionPropertyMetadata, _description);
				}
				if (saver.ShouldSave(this, AlignPropertyMetadata)) {
					saver.AddAttribute(AlignPropertyMetadata, _align);
				}
				if (saver.ShouldSave(this, StylePropertyMetadata)) {
					saver.AddAttribute(StylePropertyMetadata, _style);
				}
				if (saver.ShouldSave(this, ThisOrAncestorIsAjaxRefreshedPropertyMetadata)) {
					saver.AddAttribute(ThisOrAncestorIsAjaxRefreshedPropertyMetadata, _thisOrAncestorIsAjaxRefreshed);
				}
				if (saver.ShouldSave(this, WidthPropertyMetadata)) {
					saver.AddAttribute(WidthPropertyMetadata, _width);
				}
				if (saver.ShouldSave(this, MarginLeftPropertyMetadata)) {
					saver.AddAttribute(MarginLeftPropertyMetadata, _marginLeft);
				}
				if (saver.ShouldSave(this, MarginTopPropertyMetadata)) {
					saver.AddAttribute(MarginTopPropertyMetadata, _marginTop);
				}
				if (saver.ShouldSave(this, EffectiveWidthPropertyMetadata)) {
					saver.AddAttribute(EffectiveWidthPropertyMetadata, _effectiveWidth);
				}
				if (saver.ShouldSave(this, EffectiveMarginLeftPropertyMetadata)) {
					saver.AddAttribute(EffectiveMarginLeftPropertyMetadata, _effectiveMarginLeft);
				}
				if (saver.ShouldSave(this, HeightPropertyMetadata)) {
					saver.AddAttribute(HeightPropertyMetadata, _height);
				}
				if (saver.ShouldSave(this, OriginalKeyPropertyMetadata)) {
					// OriginalKey is the only attribute saved with the extra third argument set to
					// true.
					saver.AddAttribute(OriginalKeyPropertyMetadata, _originalKey, true);
				}
			}
			
			/// <summary>
			/// Each collection is loaded by its CollectionIndex only when the loader accepts that
			/// collection's metadata, after the base class loads its own children.
			/// </summary>
			protected override void InnerLoadChildren(IXmlDeserializer loader) {
				base.InnerLoadChildren(loader);
				if (loader.ShouldLoad(ChildWidgetsCollectionMetadata)) {
					loader.LoadChildren(this, CollectionIndex.ChildWidgets);
				}
				if (loader.ShouldLoad(ExtendedPropertiesCollectionMetadata)) {
					loader.LoadChildren(this, CollectionIndex.ExtendedProperties);
				}
			}
			
			/// <summary>
			/// Each collection is passed with its element count, and only when saver.ShouldSave
			/// approves it for this object.
			/// </summary>
			public override void SaveChildren(IXmlSerializer saver) {
				base.SaveChildren(saver);
				if (saver.ShouldSave(this, ChildWidgetsCollectionMetadata)) {
					saver.SaveChildren(this, ChildWidgetsCollectionMetadata, ChildWidgets, ChildWidgets.Count);
				}
				if (saver.ShouldSave(this, ExtendedPropertiesCollectionMetadata)) {
					saver.SaveChildren(this, ExtendedPropertiesCollectionMetadata, ExtendedProperties, ExtendedProperties.Count);
				}
			}
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(WidgetVisitor visitor) {
                visitor.Visit(this);
            }
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor) {
                // The VisitorResult from the visitor's OnEnter is returned to the recursive walk,
                // which then decides how to continue.
                return visitor.OnEnter(this);
            }
            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor) {
                visitor.OnExit(this);
            }
		
			/// <summary>
			/// The rendered element tag is always "div", whatever the widget's properties.
			/// </summary>
			[System.Diagnostics.DebuggerNonUserCode]
			public string HtmlTag { [System.Diagnostics.DebuggerNonUserCode] get { return "div"; } }
			[System.Diagnostics.DebuggerNonUserCode]
			public string[] CssClasses { [System.Diagnostics.DebuggerNonUserCode] get { return StringUtils.SafeSplit(Style, ' '); } }
			
			public void GetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary) {
				// GridLayout adds its entries first, then text alignment from Align and height
				// from Height are parsed into the same dictionary.
				GridLayout.GetCssPropertiesFromWidgetProperties(dictionary);
				CssParser.ParseTextAlign(Align.ToCssProperty(), dictionary);
				CssParser.ParseHeight(Height.ToCssProperty(), dictionary);
			}
			
			  /// <summary>
			  /// Updates computed properties that were marked as "from_cache" but which aren't currently synchronized with the widget or its UI dependencies.
			  /// </summary>
			  public void InvalidateLayoutCacheProperties() {
			    // If the owner is neither upgrading nor merging, this method shouldn't be getting called.
			    if (!OwnerESpace.IsUpgrading && OwnerESpace.MergeStep == ServiceStudio.Merge.MergeStep.NotMerging) {
			      // Outside an upgrade or a merge the call is rejected. Otherwise EffectiveWidth
			      // and EffectiveMarginLeft are recomputed from GridLayout and written through
			      // their property setters.
			      throw new System.InvalidOperationException();
			    }
			    
				// EffectiveWidth
				EffectiveWidth = GridLayout.ComputeEffectiveWidth();
			
				// EffectiveMarginLeft
				EffectiveMarginLeft = GridLayout.ComputeEffectiveMarginLeft();
			}
			
			protected override void OnAfterMovedInParent(int oldIndexInParent, int newIndexInParent) {
				base.OnAfterMovedInParent(oldIndexInParent, newIndexInParent);
				// After the base handling, the grid layout is told both the old and the new index
				// so it can react to the move.
				GridLayout.OnAfterWidgetMovedInParent(oldIndexInParent, newIndexInParent);
			}
			
			protected override void OnAfterRemovedFromParent(int oldIndexInParent) {
				base.OnAfterRemovedFromParent(oldIndexInParent);
				// After the base handling, the grid layout receives the index the widget had
				// before removal.
				GridLayout.OnAfterWidgetRemovedFromParent(oldIndexInParent);
			}
			
			   public void GetInheritedCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary) {
			   }
			   
			protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason) {
				base.InnerOnAfterCollectionUpdate(collection, reason);
				// Only changes to ChildWidgets reach OnWidgetCollectionUpdated. Changes to
				// ExtendedProperties stop at the base handling.
				if (collection == ChildWidgetsCollectionMetadata) {
					this.OnWidgetCollectionUpdated(reason);
				}
			}
			   /// <summary>
			   /// Calls the property update event for the properties that are being merged.
			   /// </summary>
               /// <param name="wasSet">Delegate that returns true if the property has been set or has already been skipped, and false otherwise.</param>
			   protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
				// After the base events, OnPropertyUpdate fires for each of the twelve scalar
				// properties for which wasSet returns true, in the same order used by the
				// serialisers.
				base.CallEventsForMergedProperties(wasSet);
				if (wasSet(NamePropertyMetadata)) {
					OnPropertyUpdate(NamePropertyMetadata);
				}
				if (wasSet(DescriptionPropertyMetadata)) {
					OnPropertyUpdate(DescriptionPropertyMetadata);
				}
				if (wasSet(AlignPropertyMetadata)) {
					OnPropertyUpdate(AlignPropertyMetadata);
				}
				if (wasSet(StylePropertyMetadata)) {
					OnPropertyUpdate(StylePropertyMetadata);
				}
				if (wasSet(ThisOrAncestorIsAjaxRefreshedPropertyMetadata)) {
					OnPropertyUpdate(ThisOrAncestorIsAjaxRefreshedPropertyMetadata);
				}
				if (wasSet(WidthPropertyMetadata)) {
					OnPropertyUpdate(WidthPropertyMetadata);
				}
				if (wasSet(MarginLeftPropertyMetadata)) {
					OnPropertyUpdate(MarginLeftPropertyMetadata);
				}
				if (wasSet(MarginTopPropertyMetadata)) {
					OnPropertyUpdate(MarginTopPropertyMetadata);
				}
				if (wasSet(EffectiveWidthPropertyMetadata)) {
					OnPropertyUpdate(EffectiveWidthPropertyMetadata);
				}
				if (wasSet(EffectiveMarginLeftPropertyMetadata)) {
					OnPropertyUpdate(EffectiveMarginLeftPropertyMetadata);
				}
				if (wasSet(HeightPropertyMetadata)) {
					OnPropertyUpdate(HeightPropertyMetadata);
				}
				if (wasSet(OriginalKeyPropertyMetadata)) {
					OnPropertyUpdate(OriginalKeyPropertyMetadata);
				}
			}
			   /// <summary>
			   /// Merges the regular properties from the foreign object.
			   /// </summary>
			   /// <param name="skippedProperties">List to store the properties that have been skipped.</param>
			   internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
				// Match.ForeignObject is cast to ReferencePlaceholder, so a foreign object of
				// another type throws InvalidCastException. For each property, a skip is recorded
				// in skippedProperties and the value is left alone; otherwise the foreign value is
				// copied through the setter with SetReason.Merge. For example, if only Width is
				// skipped, skippedProperties gains WidthPropertyMetadata and the other eleven
				// values come from the foreign object.
				base.MergeRegularProperties(skippedProperties);
				ReferencePlaceholder foreignObject = (ReferencePlaceholder)Match.ForeignObject;
				if (Match.SkipProperty(NamePropertyMetadata)) {
					skippedProperties.Add(NamePropertyMetadata);
				}
				else {
					// Copying goes through SetName rather than the field so that the merge reason
					// is passed on to the setter.
					SetName(foreignObject.Name, SetReason.Merge);
				}
				if (Match.SkipProperty(DescriptionPropertyMetadata)) {
					skippedProperties.Add(DescriptionPropertyMetadata);
				}
				else {
					SetDescription(foreignObject.Description, SetReason.Merge);
				}
				if (Match.SkipProperty(AlignPropertyMetadata)) {
					skippedProperties.Add(AlignPropertyMetadata);
				}
				else {
					SetAlign(foreignObject.Align, SetReason.Merge);
				}
				if (Match.SkipProperty(StylePropertyMetadata)) {
					skippedProperties.Add(StylePropertyMetadata);
				}
				else {
					SetStyle(foreignObject.Style, SetReason.Merge);
				}
				if (Match.SkipProperty(ThisOrAncestorIsAjaxRefreshedPropertyMetadata)) {
					skippedProperties.Add(ThisOrAncestorIsAjaxRefreshedPropertyMetadata);
				}
				else {
					SetThisOrAncestorIsAjaxRefreshed(foreignObject.ThisOrAncestorIsAjaxRefreshed, SetReason.Merge);
				}
				if (Match.SkipProperty(WidthPropertyMetadata)) {
					skippedProperties.Add(WidthPropertyMetadata);
				}
				else {
					SetWidth(foreignObject.Width, SetReason.Merge);
				}
				if (Match.SkipProperty(MarginLeftPropertyMetadata)) {
					skippedProperties.Add(MarginLeftPropertyMetadata);
				}
				else {
					SetMarginLeft(foreignObject.MarginLeft, SetReason.Merge);
				}
				if (Match.SkipProperty(MarginTopPropertyMetadata)) {
					skippedProperties.Add(MarginTopPropertyMetadata);
				}
				else {
					SetMarginTop(foreignObject.MarginTop, SetReason.Merge);
				}
				if (Match.SkipProperty(EffectiveWidthPropertyMetadata)) {
					skippedProperties.Add(EffectiveWidthPropertyMetadata);
				}
				else {
					SetEffectiveWidth(foreignObject.EffectiveWidth, SetReason.Merge);
				}
				if (Match.SkipProperty(EffectiveMarginLeftPropertyMetadata)) {
					skippedProperties.Add(EffectiveMarginLeftPropertyMetadata);
				}
				else {
					SetEffectiveMarginLeft(foreignObject.EffectiveMarginLeft, SetReason.Merge);
				}
				if (Match.SkipProperty(HeightPropertyMetadata)) {
					skippedProperties.Add(HeightPropertyMetadata);
				}
				else {
					SetHeight(foreignObject.Height, SetReason.Merge);
				}
				if (Match.SkipProperty(OriginalKeyPropertyMetadata)) {
					skippedProperties.Add(OriginalKeyPropertyMetadata);
				}
				else {
					// OriginalKey is merged like the other properties, so the foreign key replaces
					// the local one unless that property is skipped.
					SetOriginalKey(foreignObject.OriginalKey, SetReason.Merge);
				}
			}

            // Scope classes from WebWidgets.ReferencePlaceholder.partial.cs (left out of the build).
            private class ReferencePlaceholderScopeCache : WebWidgets.AbstractReferenceTopLevelWidget.AbstractReferenceTopLevelWidgetScopeCache
            {
                /// <summary>
                /// Typed view of the base class's owner field. The cast throws if the cache was
                /// built for another widget type.
                /// </summary>
                private WebWidgets.ReferencePlaceholder Owner
                { [System.Diagnostics.DebuggerStepThrough] get { return (WebWidgets.ReferencePlaceholder)owner; } }

                /// <summary>
                /// The owning ReferencePlaceholder is handed straight to the base cache.
                /// </summary>
                public ReferencePlaceholderScopeCache(WebWidgets.ReferencePlaceholder owner) : base(owner) { }

                override protected void AddEntries()
                {
                    base.AddEntries();
                }

            }

            private class ReferencePlaceholderScopeEntry : WebWidgets.AbstractReferenceTopLevelWidget.AbstractReferenceTopLevelWidgetScopeEntry
            {
                /// <summary>
                /// Typed view of OwnerObject for this entry.
                /// </summary>
                private WebWidgets.ReferencePlaceholder Owner
                { [System.Diagnostics.DebuggerStepThrough] get { return (WebWidgets.ReferencePlaceholder)OwnerObject; } }

                /// <summary>
                /// All three arguments go unchanged to the base entry constructor.
                /// </summary>
                public ReferencePlaceholderScopeEntry(ScopeEntry parent, AbstractObject context, WebWidgets.ReferencePlaceholder owner) : base(parent, context, owner) { }

            }

		   /// <summary>
		   /// Gets a ReferencePlaceholderScopeEntry that represents this object.
		   /// </summary>
		   /// <param name="parent">Parent scope entry.</param>
		   /// <param name="context">Context object of the scope entry.</param>
		   /// <returns>The ReferencePlaceholderScopeEntry for this element.</returns>
		   sealed public override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
				// A new entry object is created on every call; none is cached here.
				return new ReferencePlaceholderScopeEntry(parent, context, this);
			}

			   /// <summary>
			   /// Creates a new instance of the ScopeCache of this AbstractReference.
			   /// </summary>
			   /// <returns>A scope cache, used to cache siblings of this scope.</returns>
			   protected override ScopeCache CreateTopLevelScopeEntriesCache() {
				// Called by the base class to create the cache that holds this widget's top-level
				// scope entries.
				return new ReferencePlaceholderScopeCache(this);
			}

			protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata,bool> wasSet, Func<string,IImportAdditionalData> additionalDataGetter) {
				// After the base refresh, a change to any of the eight layout or style properties
				// increases the preview generation for this widget and for its referers. Changes
				// to Name, Description, ThisOrAncestorIsAjaxRefreshed or OriginalKey alone do not.
				base.InnerRefreshState(reason, wasSet, additionalDataGetter);
				
				if (wasSet(AlignPropertyMetadata) || wasSet(StylePropertyMetadata) || wasSet(WidthPropertyMetadata) || wasSet(MarginLeftPropertyMetadata) || wasSet(MarginTopPropertyMetadata) || wasSet(EffectiveWidthPropertyMetadata) || wasSet(EffectiveMarginLeftPropertyMetadata) || wasSet(HeightPropertyMetadata)) {
					IncreasePreviewGeneration(ContentObjectChangeType.Self);
					IncreaseReferersPreviewGeneration();
				}
			}
            /// <summary>
            /// A name is required for this widget, never optional.
            /// </summary>
            bool IObjectWithWritableName.NameIsOptional {
                get {
                    return false;
                }
            }
            /// <summary>
            /// Exposes the descriptor that the writable-name interface uses to edit Name.
            /// </summary>
            PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor {
                get {
                    return NamePropertyDescriptor;
                }
            }
            /// <summary>
            /// Exposes the metadata that identifies the Description property to description-aware
            /// code.
            /// </summary>
            PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata {
                get {
					return DescriptionPropertyMetadata;
				}
            }
            /// <summary>
            /// The complete description is just Description, with nothing added.
            /// </summary>
            string IObjectWithDescription.CompleteDescription {
                get {
                    return Description;
                }
            }
            /// <summary>
            /// Built on first access without a lock. Align, Style and ThisOrAncestorIsAjaxRefreshed
            /// have no descriptor in this list; Style is reached through GetStyleProperty instead.
            /// The two collections are wrapped by index and name.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection {
				get {
					if (specificProperties == null) {
						specificProperties = new List<IPropertyDescriptor> { NamePropertyDescriptor, DescriptionPropertyDescriptor, WidthPropertyDescriptor, MarginLeftPropertyDescriptor, MarginTopPropertyDescriptor, EffectiveWidthPropertyDescriptor, EffectiveMarginLeftPropertyDescriptor, HeightPropertyDescriptor, OriginalKeyPropertyDescriptor, new ChildrenWrapperPropertyDescriptor(CollectionIndex.ChildWidgets, "ChildWidgets"), new ChildrenWrapperPropertyDescriptor(CollectionIndex.ExtendedProperties, "ExtendedProperties") };
					}
					return specificProperties;
				}
			}			
            protected override List<IPropertyDescriptor> PropertyCollection {
                get {
                    // The lock on the type means only one thread builds the shared list. Because
                    // inheritedProperties is empty, the result is the specific list as reordered
                    // by CustomizePropertiesOrder.
                    lock (typeof(ReferencePlaceholder)) {
                        if (inheritedProperties == null) {
                            inheritedProperties = new List<IPropertyDescriptor>();
                        }
                        if (propertyCollection == null) {
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        // The shared list is returned to every caller, so a change made to it by
                        // one caller is seen by all instances.
                        return propertyCollection;
                    }
                }
            }
            /// <summary>
            /// Points style tooling at the Style descriptor, which is not part of
            /// SpecificPropertyCollection.
            /// </summary>
            public override PropertyDescriptor GetStyleProperty() {
                return StylePropertyDescriptor;
            }

			/// <summary>
			/// Any ReferencePlaceholder is accepted as an argument parameter, with no checks.
			/// </summary>
			bool IArgumentParameter.IsValidParameter { get { return true; } }

            public override AbstractObject CustomViewParent {
                get {
					// Owner is cast to the model IObject interface aliased at the top of the file,
					// and its AbstractObject form becomes the parent used for custom views.
					return ((IObject)Owner).AsAbstractObject;
                }
            }

			/// <summary>
			/// This widget is always shown to the user, whatever its state.
			/// </summary>
			public override bool IsUserVisible {
				get {
					return true;
				}
			}
		}
    }
}
