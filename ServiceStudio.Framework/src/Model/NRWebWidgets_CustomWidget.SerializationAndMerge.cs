/*
 * Gives a custom widget its persistence, merge and lifecycle behaviour. A binary constructor and
 * Serialize handle undo snapshots, and the XML attribute and child methods handle model files.
 * Visible is an expression, so it is stored either as an attribute or as a child element, and it
 * is merged apart from the plain values. Deletion, refresh and property updates are passed to the
 * widget's custom object descriptor when one exists. Width and left margin changes are passed to
 * the grid layout, which recomputes the cached effective width and margin.
 */
using ServiceStudio.Undo;
using System.Linq;
using ServiceStudio.Merge;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI;
using ServiceStudio.Model.Concurrency;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Expressions;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Serialization;
using BridaNia.MetaModel;
using ServiceStudio.PluginAPI.DragDrop;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using System.Diagnostics;
using ServiceStudio.DragDrop;
namespace ServiceStudio.Model
{
    using ServiceStudio.Model.Interfaces;
    public static partial class NRWebWidgets
    {
        public partial class CustomWidget : AbstractTopLevelWidget, ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.ICustomWidget
        {
            /// <summary>
            /// Each collection starts as an empty sequence before any read happens. The fields are
            /// then read positionally, in the same order Serialize writes them, so that order must
            /// change in both places together. A null collection read from the stream is replaced
            /// by an empty sequence, so later code never sees a null collection. ExtraDeserialize
            /// runs last, after every field is set.
            /// </summary>
            public CustomWidget(IUndoDeserializer reader) : base(reader) {
                this._customProperties = Collections.EmptySequence<CustomProperty>();
                this._childPlaceholders = Collections.EmptySequence<ServiceStudio.Model.NRWebWidgets.CustomPlaceholderWidget>();
                this._eventHandlers = Collections.EmptySequence<ServiceStudio.Model.NRWebWidgetEvents.EventHandler>();
                this._extendedEvents = Collections.EmptySequence<ExtendedEvent>();
                this._extendedProperties = Collections.EmptySequence<ExtendedProperty>();
                reader.Read(out this._name);
                reader.Read<AbstractExpression>(out this._visible);
                reader.Read(out this._customObjectImplKey);
                reader.Read(out this._width);
                reader.Read(out this._marginLeft);
                reader.Read(out this._marginTop);
                reader.Read<EffectiveWidthType>(out this._effectiveWidth);
                reader.Read<EffectiveMarginLeftType>(out this._effectiveMarginLeft);
                reader.Read<global::ServiceStudio.Model.ISSSequence<CustomProperty>>(out this._customProperties);
                if (this._customProperties == null) {
                    this._customProperties = Collections.EmptySequence<CustomProperty>();
                }
                reader.Read<global::ServiceStudio.Model.ISSSequence<ServiceStudio.Model.NRWebWidgets.CustomPlaceholderWidget>>(out this._childPlaceholders);
                if (this._childPlaceholders == null) {
                    this._childPlaceholders = Collections.EmptySequence<ServiceStudio.Model.NRWebWidgets.CustomPlaceholderWidget>();
                }
                reader.Read<global::ServiceStudio.Model.ISSSequence<ServiceStudio.Model.NRWebWidgetEvents.EventHandler>>(out this._eventHandlers);
                if (this._eventHandlers == null) {
                    this._eventHandlers = Collections.EmptySequence<ServiceStudio.Model.NRWebWidgetEvents.EventHandler>();
                }
                reader.Read<global::ServiceStudio.Model.ISSSequence<ExtendedEvent>>(out this._extendedEvents);
                if (this._extendedEvents == null) {
                    this._extendedEvents = Collections.EmptySequence<ExtendedEvent>();
                }
                reader.Read<global::ServiceStudio.Model.ISSSequence<ExtendedProperty>>(out this._extendedProperties);
                if (this._extendedProperties == null) {
                    this._extendedProperties = Collections.EmptySequence<ExtendedProperty>();
                }
                ExtraDeserialize(reader);
            }
            /// <summary>
            /// Calls the base first, then writes each scalar and collection in the same order the
            /// deserializing constructor reads them. The writer can skip any property through
            /// ShouldSerialize.
            /// </summary>
            public override void Serialize(IBinarySerializer writer) {
                base.Serialize(writer);
                if (writer.ShouldSerialize(NamePropertyMetadata)) {
                    writer.Write(this._name);
                }
                if (writer.ShouldSerialize(VisiblePropertyMetadata)) {
                    writer.Write(this._visible);
                }
                if (writer.ShouldSerialize(CustomObjectImplKeyPropertyMetadata)) {
                    writer.Write(this._customObjectImplKey);
                }
                if (writer.ShouldSerialize(WidthPropertyMetadata)) {
                    writer.Write(this._width);
                }
                if (writer.ShouldSerialize(MarginLeftPropertyMetadata)) {
                    writer.Write(this._marginLeft);
                }
                if (writer.ShouldSerialize(MarginTopPropertyMetadata)) {
                    writer.Write(this._marginTop);
                }
                if (writer.ShouldSerialize(EffectiveWidthPropertyMetadata)) {
                    writer.Write(_effectiveWidth);
                }
                if (writer.ShouldSerialize(EffectiveMarginLeftPropertyMetadata)) {
                    writer.Write(_effectiveMarginLeft);
                }
                if (writer.ShouldSerialize(CustomPropertiesCollectionMetadata)) {
                    // Collections are written through their public properties, while the scalars
                    // use the backing fields.
                    writer.Write(CustomProperties);
                }
                if (writer.ShouldSerialize(ChildPlaceholdersCollectionMetadata)) {
                    writer.Write(ChildPlaceholders);
                }
                if (writer.ShouldSerialize(EventHandlersCollectionMetadata)) {
                    writer.Write(EventHandlers);
                }
                if (writer.ShouldSerialize(ExtendedEventsCollectionMetadata)) {
                    writer.Write(ExtendedEvents);
                }
                if (writer.ShouldSerialize(ExtendedPropertiesCollectionMetadata)) {
                    writer.Write(ExtendedProperties);
                }
            }
            /// <summary>
            /// Reads the plain string and enum attributes straight into the fields.
            /// CustomObjectImplKey is not read here; LoadCriticalPropertyAttributes reads it in an
            /// earlier pass. IsInitialized is set only after every attribute is handled.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
                base.LoadPropertyAttributes(loader);
                this._name = loader.GetString(NamePropertyMetadata);
                this._width = loader.GetString(WidthPropertyMetadata);
                this._marginLeft = loader.GetString(MarginLeftPropertyMetadata);
                this._marginTop = loader.GetString(MarginTopPropertyMetadata);
                this._effectiveWidth = loader.GetEnum<EffectiveWidthType>(EffectiveWidthPropertyMetadata);
                this._effectiveMarginLeft = loader.GetEnum<EffectiveMarginLeftType>(EffectiveMarginLeftPropertyMetadata);
                // Visible is read as an attribute only when the loader does not treat expressions
                // as child elements. In that case InnerLoadChildren loads it instead.
                if (!loader.LoadExpressionOrSQLExpressionAsElement(VisiblePropertyMetadata)) {
                    // Parsing the Visible text is deferred through ExecuteDuringLoadOrImport, not
                    // done while attributes are being read.
                    ExecuteDuringLoadOrImport(() => {
                        SetVisible(loader.GetString(VisiblePropertyMetadata));
                    });
                }
                this.IsInitialized = true;
            }
            /// <summary>
            /// Loads only the implementation key, as a Guid, after the base critical attributes.
            /// The rest of the state is read later in LoadPropertyAttributes.
            /// </summary>
            public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader) {
                base.LoadCriticalPropertyAttributes(loader);
                this._customObjectImplKey = loader.GetGuid(CustomObjectImplKeyPropertyMetadata);
            }
            /// <summary>
            /// Writes each scalar as an attribute when ShouldSave allows it. Visible is written
            /// here only when expressions are not being saved as elements; SaveChildren covers the
            /// other case, so Visible is never written both ways.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver) {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, NamePropertyMetadata)) {
                    saver.AddAttribute(NamePropertyMetadata, this._name);
                }
                if (saver.ShouldSave(this, CustomObjectImplKeyPropertyMetadata)) {
                    saver.AddAttribute(CustomObjectImplKeyPropertyMetadata, this._customObjectImplKey);
                }
                if (saver.ShouldSave(this, WidthPropertyMetadata)) {
                    saver.AddAttribute(WidthPropertyMetadata, this._width);
                }
                if (saver.ShouldSave(this, MarginLeftPropertyMetadata)) {
                    saver.AddAttribute(MarginLeftPropertyMetadata, this._marginLeft);
                }
                if (saver.ShouldSave(this, MarginTopPropertyMetadata)) {
                    saver.AddAttribute(MarginTopPropertyMetadata, this._marginTop);
                }
                if (saver.ShouldSave(this, EffectiveWidthPropertyMetadata)) {
                    saver.AddAttribute(EffectiveWidthPropertyMetadata, _effectiveWidth);
                }
                if (saver.ShouldSave(this, EffectiveMarginLeftPropertyMetadata)) {
                    saver.AddAttribute(EffectiveMarginLeftPropertyMetadata, _effectiveMarginLeft);
                }
                // This condition is the reverse of the one in SaveChildren.
                if (!saver.SaveExpressionOrSQLExpressionAsElement(VisiblePropertyMetadata) && saver.ShouldSave(this, VisiblePropertyMetadata)) {
                    saver.AddAttribute(VisiblePropertyMetadata, this._visible);
                }
            }
            /// <summary>
            /// Mirrors SaveChildren. Visible is loaded into its descriptor's collection slot only
            /// in element mode, and each collection is loaded by its metadata index when the loader
            /// asks for it.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader) {
                base.InnerLoadChildren(loader);
                if (loader.LoadExpressionOrSQLExpressionAsElement(VisiblePropertyMetadata)) {
                    loader.LoadChildren(this, VisiblePropertyDescriptor.CollectionIndex);
                }
                if (loader.ShouldLoad(CustomPropertiesCollectionMetadata)) {
                    loader.LoadChildren(this, CustomPropertiesCollectionMetadata.Index);
                }
                if (loader.ShouldLoad(ChildPlaceholdersCollectionMetadata)) {
                    loader.LoadChildren(this, ChildPlaceholdersCollectionMetadata.Index);
                }
                if (loader.ShouldLoad(EventHandlersCollectionMetadata)) {
                    loader.LoadChildren(this, EventHandlersCollectionMetadata.Index);
                }
                if (loader.ShouldLoad(ExtendedEventsCollectionMetadata)) {
                    loader.LoadChildren(this, ExtendedEventsCollectionMetadata.Index);
                }
                if (loader.ShouldLoad(ExtendedPropertiesCollectionMetadata)) {
                    loader.LoadChildren(this, ExtendedPropertiesCollectionMetadata.Index);
                }
                
            }
            /// <summary>
            /// Saves Visible as a child element only in element mode, then saves each collection
            /// with its current count.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver) {
                base.SaveChildren(saver);
                if (saver.SaveExpressionOrSQLExpressionAsElement(VisiblePropertyMetadata) && saver.ShouldSave(this, VisiblePropertyMetadata)) {
                    saver.SaveChild(VisiblePropertyMetadata, VisiblePropertyDescriptor.CollectionIndex, this.Visible);
                }
                if (saver.ShouldSave(this, CustomPropertiesCollectionMetadata)) {
                    saver.SaveChildren(this, CustomPropertiesCollectionMetadata, CustomProperties, this.CustomProperties.Count);
                }
                if (saver.ShouldSave(this, ChildPlaceholdersCollectionMetadata)) {
                    saver.SaveChildren(this, ChildPlaceholdersCollectionMetadata, ChildPlaceholders, this.ChildPlaceholders.Count);
                }
                if (saver.ShouldSave(this, EventHandlersCollectionMetadata)) {
                    saver.SaveChildren(this, EventHandlersCollectionMetadata, EventHandlers, this.EventHandlers.Count);
                }
                if (saver.ShouldSave(this, ExtendedEventsCollectionMetadata)) {
                    saver.SaveChildren(this, ExtendedEventsCollectionMetadata, ExtendedEvents, this.ExtendedEvents.Count);
                }
                if (saver.ShouldSave(this, ExtendedPropertiesCollectionMetadata)) {
                    saver.SaveChildren(this, ExtendedPropertiesCollectionMetadata, ExtendedProperties, this.ExtendedProperties.Count);
                }
            }
            /// <summary>
            /// The cast to ICustomWidget makes the compiler pick the visitor overload for custom
            /// widgets, not a more general one. The two visitor hooks below rely on the same cast.
            /// </summary>
            [DebuggerNonUserCodeAttribute]
            public override sealed void Accept(WidgetVisitor visitor) {
                visitor.Visit((global::ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.ICustomWidget)this);
            }
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor) {
                return visitor.OnEnter((global::ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.ICustomWidget)this);
            }
            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor) {
                visitor.OnExit((global::ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.ICustomWidget)this);
            }
            private void ExtraOnStartingToDelete() {
                this.InvalidateWidgetCss();
            }
            /// <summary>
            /// Runs the base first, then notifies the custom object descriptor, if any. The
            /// widget's CSS is invalidated last.
            /// </summary>
            protected override void OnStartingToDelete() {
                base.OnStartingToDelete();
                if (this.GetCustomObjectDescriptor() != null) {
                    this.GetCustomObjectDescriptor().OnDelete(this);
                }
                ExtraOnStartingToDelete();
            }
            /// <summary>
            /// Like OnStartingToDelete, but it calls the descriptor's OnBeforeDelete hook and does
            /// not touch CSS.
            /// </summary>
            protected override void OnBeforeDelete() {
                base.OnBeforeDelete();
                if (this.GetCustomObjectDescriptor() != null) {
                    this.GetCustomObjectDescriptor().OnBeforeDelete(this);
                }
            }
            [DebuggerNonUserCode]
            public string HtmlTag {
                [DebuggerNonUserCode]
                get {
                    return " ";
                }
            }
            /// <summary>
            /// The grid layout supplies the CSS entries taken from the widget's properties.
            /// </summary>
            public void GetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary) {
                GridLayout.GetCssPropertiesFromWidgetProperties(dictionary);
            }
            /// <summary>
            /// Recomputes both cached layout values from the grid layout. InnerRefreshState calls
            /// this after import or merge and when Width changes.
            /// </summary>
            public void InvalidateLayoutCacheProperties() {
                // This goes through the property setters, not the SetX(value, SetReason) methods
                // used by merge.
                this.EffectiveWidth = this.GridLayout.ComputeEffectiveWidth();
                this.EffectiveMarginLeft = this.GridLayout.ComputeEffectiveMarginLeft();
            }
            /// <summary>
            /// After the base handler, the grid layout is told the old and new index, so it can
            /// adjust for the widget's new position among its siblings.
            /// </summary>
            protected override void OnAfterMovedInParent(int oldIndexInParent, int newIndexInParent) {
                base.OnAfterMovedInParent(oldIndexInParent, newIndexInParent);
                this.GridLayout.OnAfterWidgetMovedInParent(oldIndexInParent, newIndexInParent);
            }
            /// <summary>
            /// Gives the grid layout the index the widget had before it was removed.
            /// </summary>
            protected override void OnAfterRemovedFromParent(int oldIndexInParent) {
                base.OnAfterRemovedFromParent(oldIndexInParent);
                this.GridLayout.OnAfterWidgetRemovedFromParent(oldIndexInParent);
            }
            public void GetInheritedCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary) {
            }
            /// <summary>
            /// Only a change to the placeholders collection raises OnWidgetCollectionUpdated. Any
            /// collection update, including custom properties and handlers, clears the self-verify
            /// caches of every direct extended property and extended event child.
            /// </summary>
            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason) {
                base.InnerOnAfterCollectionUpdate(collection, reason);
                if (collection == ChildPlaceholdersCollectionMetadata) {
                    this.OnWidgetCollectionUpdated(reason);
                }
                this.GetDirectChildrenOfType<ExtendedProperty>().Apply(extProp => extProp.InvalidateSelfVerifyCache());
                this.GetDirectChildrenOfType<ExtendedEvent>().Apply(extEvent => extEvent.InvalidateSelfVerifyCache());
            }
            /// <summary>
            /// After a merge, raises OnPropertyUpdate for each scalar property the predicate
            /// reports as set, in declaration order. The collections are not covered here.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(NamePropertyMetadata)) {
                    this.OnPropertyUpdate(NamePropertyMetadata);
                }
                if (wasSet(VisiblePropertyMetadata)) {
                    this.OnPropertyUpdate(VisiblePropertyMetadata);
                }
                if (wasSet(CustomObjectImplKeyPropertyMetadata)) {
                    this.OnPropertyUpdate(CustomObjectImplKeyPropertyMetadata);
                }
                if (wasSet(WidthPropertyMetadata)) {
                    this.OnPropertyUpdate(WidthPropertyMetadata);
                }
                if (wasSet(MarginLeftPropertyMetadata)) {
                    this.OnPropertyUpdate(MarginLeftPropertyMetadata);
                }
                if (wasSet(MarginTopPropertyMetadata)) {
                    this.OnPropertyUpdate(MarginTopPropertyMetadata);
                }
                if (wasSet(EffectiveWidthPropertyMetadata)) {
                    this.OnPropertyUpdate(EffectiveWidthPropertyMetadata);
                }
                if (wasSet(EffectiveMarginLeftPropertyMetadata)) {
                    this.OnPropertyUpdate(EffectiveMarginLeftPropertyMetadata);
                }
            }
            /// <summary>
            /// Copies each plain value from the matched foreign widget through its setter with
            /// SetReason.Merge. A property the match says to skip is not copied; it is added to
            /// skippedProperties for the caller. Visible is left out here because
            /// MergeExpressionsAndSQLExpressions merges it.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
                base.MergeRegularProperties(skippedProperties);
                // The cast assumes the match always pairs this widget with another CustomWidget.
                CustomWidget foreignObject = (CustomWidget)this.Match.ForeignObject;
                if (this.Match.SkipProperty(NamePropertyMetadata)) {
                    skippedProperties.Add(NamePropertyMetadata);
                }
                else {
                    this.SetName(foreignObject.Name, SetReason.Merge);
                }
                if (this.Match.SkipProperty(CustomObjectImplKeyPropertyMetadata)) {
                    skippedProperties.Add(CustomObjectImplKeyPropertyMetadata);
                }
                else {
                    this.SetCustomObjectImplKey(foreignObject.CustomObjectImplKey, SetReason.Merge);
                }
                if (this.Match.SkipProperty(WidthPropertyMetadata)) {
                    skippedProperties.Add(WidthPropertyMetadata);
                }
                else {
                    this.SetWidth(foreignObject.Width, SetReason.Merge);
                }
                if (this.Match.SkipProperty(MarginLeftPropertyMetadata)) {
                    skippedProperties.Add(MarginLeftPropertyMetadata);
                }
                else {
                    this.SetMarginLeft(foreignObject.MarginLeft, SetReason.Merge);
                }
                if (this.Match.SkipProperty(MarginTopPropertyMetadata)) {
                    skippedProperties.Add(MarginTopPropertyMetadata);
                }
                else {
                    this.SetMarginTop(foreignObject.MarginTop, SetReason.Merge);
                }
                if (this.Match.SkipProperty(EffectiveWidthPropertyMetadata)) {
                    skippedProperties.Add(EffectiveWidthPropertyMetadata);
                }
                else {
                    this.SetEffectiveWidth(foreignObject.EffectiveWidth, SetReason.Merge);
                }
                if (this.Match.SkipProperty(EffectiveMarginLeftPropertyMetadata)) {
                    skippedProperties.Add(EffectiveMarginLeftPropertyMetadata);
                }
                else {
                    this.SetEffectiveMarginLeft(foreignObject.EffectiveMarginLeft, SetReason.Merge);
                }
            }
            /// <summary>
            /// Merges the Visible expression apart from the plain values, because its references
            /// must be remapped from the foreign model to the local one. If the match does not skip
            /// it, SetExpression copies the foreign expression and maps each referenced object
            /// through MatchTree.ForeignToLocal.
            /// </summary>
            internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties) {
                base.MergeExpressionsAndSQLExpressions(skippedProperties);
                CustomWidget foreignObject = (CustomWidget)this.Match.ForeignObject;
                if (this.Match.SkipProperty(VisiblePropertyMetadata, foreignObject?.Visible)) {
                    skippedProperties.Add(VisiblePropertyMetadata);
                }
                else {
                    AbstractExpression.SetExpression(this, VisiblePropertyDescriptor, foreignObject.Visible, (obj) => {
                        return MatchTree.ForeignToLocal(obj);
                    });
                    // When a foreign expression exists, the new local expression takes over the
                    // foreign expression's Match. The match then points back at the local copy, so
                    // later merge steps can find it.
                    if (foreignObject.Visible != null) {
                        this.Visible.Match = foreignObject.Visible.Match;
                        this.Visible.Match.LocalObject = this.Visible;
                    }
                }
            }
            /// <summary>
            /// Visible's text resources are visited only when Visible exists and the object kind
            /// reports translation resources for that property.
            /// </summary>
            internal override void ApplyToTextResources(VisitTextResource action) {
                base.ApplyToTextResources(action);
                if (Visible != null && this.AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, @"Visible", this.Visible)) {
                    this.Visible.ApplyToTextResources(action);
                }
            }
            /// <summary>
            /// A widget whose Name is empty, as StringUtils.IsEmpty judges it, is left out of scope
            /// lookups. This fits NameIsOptional being true.
            /// </summary>
            protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition){
                return StringUtils.IsEmpty(this.Name);
            }
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
                return new CustomWidgetScopeEntry(parent, context, this);
            }
            /// <summary>
            /// The top-level scope cache for this widget is a CustomWidgetScopeCache built on this
            /// instance.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache() {
                return new CustomWidgetScopeCache(this);
            }
            /// <summary>
            /// The order of steps matters here. After an import or a merge, the cached layout is
            /// recomputed first. Then the descriptor, if any, gets a chance to clear custom
            /// property caches, resynchronise properties and hear about built-in property changes.
            /// Direct edits to Width or MarginLeft then update layout caches. Next comes the base
            /// refresh, and the preview generation is bumped last.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) {
                    this.InvalidateLayoutCacheProperties();
                }
                if (this.GetCustomObjectDescriptor() != null) {
                    // The descriptor reports dependent properties, so every custom property's
                    // self-verify cache is cleared.
                    if (this.GetCustomObjectDescriptor().GetHasDependentProperties()) {
                        this.CustomProperties.Apply(prop => prop.InvalidateSelfVerifyCache());
                    }
                    if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) {
                        // Imported or merged widgets resync their custom properties against the
                        // descriptor, passing true.
                        this.SynchronizeCustomProperties(true);
                    }
                    // For each built-in custom property whose real descriptor was set in this
                    // refresh, the descriptor is told the property's current value. The refresh
                    // reason is converted with ToUpdateReason. A property with no real descriptor
                    // is skipped.
                    foreach (CustomProperty customProperty in this.CustomProperties.Where(p => p.IsBuiltInProperty)) {
                        PropertyDescriptor builtInDescriptor = customProperty.GetBuiltInPropertyRealDescriptor();
                        if (builtInDescriptor != null && wasSet(builtInDescriptor.GetMetadata(this))) {
                            GetCustomObjectDescriptor().OnPropertyUpdate(this, customProperty.Property, builtInDescriptor.GetValue(this), reason.ToUpdateReason());
                        }
                    }
                }
                // A direct edit is handled unevenly. A Width change recomputes both cached values
                // and invalidates the siblings' layout through the grid layout. A MarginLeft
                // change recomputes only EffectiveMarginLeft.
                if (reason == RefreshReason.ChangedObject) {
                    if (wasSet(WidthPropertyMetadata)) {
                        this.InvalidateLayoutCacheProperties();
                        this.GridLayout.InvalidateSiblingsLayout();
                    }
                    if (wasSet(MarginLeftPropertyMetadata)) {
                        this.EffectiveMarginLeft = this.GridLayout.ComputeEffectiveMarginLeft();
                    }
                }
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                // Any change to visibility or a layout property bumps this widget's preview
                // generation and that of its referers. Name and CustomObjectImplKey do not trigger
                // this.
                if (wasSet(VisiblePropertyMetadata) || wasSet(WidthPropertyMetadata) || wasSet(MarginLeftPropertyMetadata) ||
                   wasSet(MarginTopPropertyMetadata) || wasSet(EffectiveWidthPropertyMetadata) || wasSet(EffectiveMarginLeftPropertyMetadata)) {
                    IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    IncreaseReferersPreviewGeneration();
                }
            }
            
            /// <summary>
            /// The name is optional for this widget, which fits the empty-name scope exclusion
            /// above.
            /// </summary>
            bool IObjectWithWritableName.NameIsOptional {
                get {
                    return true;
                }
            }
            PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor {
                get {
                    return NamePropertyDescriptor;
                }
            }
            /// <summary>
            /// A custom property named propertyName takes priority over any base property with the
            /// same name, and it returns its EffectiveValue. SingleOrDefault throws if two custom
            /// properties share the name, and returns null when none matches, which falls through
            /// to the base lookup.
            /// </summary>
            public override object GetPropertyValue(string propertyName) {
                CustomProperty customProperty = CustomProperties.SingleOrDefault(p => p.Name == propertyName);
                if (customProperty != null) {
                    return customProperty.EffectiveValue;
                }
                return base.GetPropertyValue(propertyName);
            }
            /// <summary>
            /// Uses the same lookup and priority as GetPropertyValue. A matching custom property
            /// takes the value and the base setter is not called.
            /// </summary>
            public override void SetPropertyValue(string propertyName, object value) {
                CustomProperty customProperty = CustomProperties.SingleOrDefault(p => p.Name == propertyName);
                if (customProperty != null) {
                    customProperty.EffectiveValue = value;
                    return;
                }
                base.SetPropertyValue(propertyName, value);
            }
            /// <summary>
            /// Null when there is no custom object descriptor or no custom property matches the
            /// descriptor's default property name. As in GetPropertyValue, duplicate names would
            /// throw.
            /// </summary>
            public CustomProperty DefaultCustomProperty {
                get {
                    if (GetCustomObjectDescriptor() != null) {
                        return this.CustomProperties.SingleOrDefault(p => p.Name == GetCustomObjectDescriptor().GetDefaultPropertyName(this));
                    }
                    return null;
                }
            }
            /// <summary>
            /// Exposes the default custom property's EffectiveValue descriptor as the widget's
            /// default property. When there is no default custom property, this returns null.
            /// </summary>
            protected override PropertyDescriptor InnerDefaultProperty {
                get {
                    var defaultProperty = DefaultCustomProperty;
                    if (defaultProperty != null) {
                        return defaultProperty.EffectiveValuePropertyDescriptor;
                    }
                    return null;
                }
            }
        }
    }
}
