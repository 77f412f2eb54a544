/*
 * Persists, merges and keeps derived state current for one kind of top-level web widget that holds
 * child widgets and extended properties. The undo-stream constructor reads fields in the same
 * order Serialize writes them, and the XML path splits into attribute and child-collection passes.
 * Merging copies values from the matched foreign object, and CallEventsForMergedProperties then
 * raises update events for each copied value. A cached ajax-refreshed flag is paired with a
 * validity bit: invalidation notifies the owner eSpace, and RefreshCacheProperties recomputes the
 * value on demand. Effective width and effective left margin are derived through GridLayout and
 * recomputed after imports, merges and width or margin edits.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.MetaModel;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Scope;
using ServiceStudio.WeakReferences;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class Placeholder : AbstractTopLevelWidget, IPlaceholder, IPlaceholderWidgetSignature, IArgumentParameter
        {
            /// <summary>
            /// Validity bit for the cached _thisOrAncestorIsAjaxRefreshed value; false means
            /// RefreshCacheProperties must recompute it. XML stores the inverse as the WasSkipped
            /// attribute, and the binary writer emits it only for undo streams.
            /// </summary>
            private bool _thisOrAncestorIsAjaxRefreshedValueIsValid;
            /// <summary>
            /// Static descriptor lists, built lazily once and shared by every instance of this
            /// class.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// Reads every field unconditionally, in the same order Serialize writes them, so
            /// adding or reordering a field must be mirrored in both methods.
            /// </summary>
            public Placeholder(IUndoDeserializer reader) : base(reader)
            {
                // Both collections start as empty sequences before the reads below replace them.
                _childWidgets =
Collections.EmptySequence<AbstractTopLevelWidget>();
                _extendedProperties = Collections.EmptySequence<ExtendedProperty>()
;
                reader.Read(out _name);
                reader.Read(out _description);
                reader.Read(out _align);
                reader.Read(out _style);
                reader.Read(out _thisOrAncestorIsAjaxRefreshed);
                reader.Read(out _thisOrAncestorIsAjaxRefreshedValueIsValid);
                reader.Read(out _width);
                reader.Read(out _marginLeft);
                reader.Read(out _marginTop);
                reader.Read(out _effectiveWidth);
                reader.Read(out _effectiveMarginLeft);
                reader.Read(out _height);
                reader.Read(out _childWidgets);
                // A null collection read from the stream becomes an empty sequence, so later code
                // such as SaveChildren can use Count without a null check.
                if (_childWidgets == null) _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
                reader.Read(out _extendedProperties);
                if (_extendedProperties == null) _extendedProperties = Collections
.EmptySequence<ExtendedProperty>();
            }

            /// <summary>
            /// Each field is written only when ShouldSerialize allows it, and the order must match
            /// the reading constructor.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(NamePropertyMetadata)) writer.Write(_name);
                if (writer.ShouldSerialize(DescriptionPropertyMetadata)) writer.Write(_description);
                if (writer.ShouldSerialize(AlignPropertyMetadata)) writer.Write(_align);
                if (writer.ShouldSerialize(StylePropertyMetadata)) writer.Write(_style);
                // The validity bit follows its value only in undo streams, so undo restores both
                // whether the flag was cached and what it was.
                if (writer.ShouldSerialize(ThisOrAncestorIsAjaxRefreshedPropertyMetadata)) { writer
.Write(_thisOrAncestorIsAjaxRefreshed); if (writer.ForUndo) writer.Write(_thisOrAncestorIsAjaxRefreshedValueIsValid); }
                if (writer.ShouldSerialize(WidthPropertyMetadata)) writer.Write(_width);
                if (writer.ShouldSerialize(MarginLeftPropertyMetadata)) writer.Write(_marginLeft);
                if (writer.ShouldSerialize(MarginTopPropertyMetadata)) writer.Write(_marginTop);
                if (writer.ShouldSerialize(EffectiveWidthPropertyMetadata)) writer.Write(_effectiveWidth);
                if (writer.ShouldSerialize(EffectiveMarginLeftPropertyMetadata)) writer.Write(_effectiveMarginLeft);
                if (writer.ShouldSerialize(HeightPropertyMetadata)) writer.Write(_height);
                if (writer.ShouldSerialize(ChildWidgetsCollectionMetadata)) writer.Write(ChildWidgets);
                if (writer.ShouldSerialize(ExtendedPropertiesCollectionMetadata)) writer.Write(ExtendedProperties);
            }

            /// <summary>
            /// Reads each property from XML attributes. The validity bit is the negation of the
            /// WasSkipped attribute, so a file written with WasSkipped = true loads the flag as
            /// invalid.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                _name = loader.GetString(NamePropertyMetadata);
                _description = loader.GetString(DescriptionPropertyMetadata);
                _align = loader.GetEnum<BridaNia.Model.Implementation.Enumerations.Align>(AlignPropertyMetadata);
                _style = loader.GetString(StylePropertyMetadata);
                _thisOrAncestorIsAjaxRefreshed = loader.GetBoolean(ThisOrAncestorIsAjaxRefreshedPropertyMetadata);
                // Example: WasSkipped true gives a validity bit of false, and the flag is then
                // recalculated on the next cache refresh instead of being trusted.
                _thisOrAncestorIsAjaxRefreshedValueIsValid = !loader.GetBoolean(ThisOrAncestorIsAjaxRefreshedWasSkippedPropertyMetadata)
;
                _width = loader.GetString(WidthPropertyMetadata);
                _marginLeft = loader.GetString(MarginLeftPropertyMetadata);
                _marginTop = loader.GetString(MarginTopPropertyMetadata);
                _effectiveWidth = loader.GetEnum<BridaNia.Model.Implementation.Enumerations.EffectiveWidthType>(EffectiveWidthPropertyMetadata);
                _effectiveMarginLeft = loader.GetEnum<BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType>(EffectiveMarginLeftPropertyMetadata);
                _height = loader.GetString(HeightPropertyMetadata);
            }

            /// <summary>
            /// Writes each property as an XML attribute when ShouldSave allows it; the
            /// ajax-refreshed flag is the one property that writes a marker attribute when it is
            /// not saved.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, NamePropertyMetadata)) saver.AddAttribute(NamePropertyMetadata, _name);
                if (saver.ShouldSave(this, DescriptionPropertyMetadata)) saver.AddAttribute(DescriptionPropertyMetadata, _description);
                
                if (saver.ShouldSave(this, AlignPropertyMetadata)) saver.AddAttribute(AlignPropertyMetadata, _align);
                
                if (saver.ShouldSave(this, StylePropertyMetadata)) saver.AddAttribute(StylePropertyMetadata, _style);
                if (saver.ShouldSave(this, ThisOrAncestorIsAjaxRefreshedPropertyMetadata))
                {
                    saver.AddAttribute(ThisOrAncestorIsAjaxRefreshedPropertyMetadata, _thisOrAncestorIsAjaxRefreshed);
                }
                else
                {
                    // Records that the flag was left out, so LoadPropertyAttributes marks it
                    // invalid rather than taking its default as a computed value.
                    saver.AddAttribute(ThisOrAncestorIsAjaxRefreshedWasSkippedPropertyMetadata, true);
                }
                if (saver.ShouldSave(this, WidthPropertyMetadata)) saver.AddAttribute(WidthPropertyMetadata, _width);
                if (saver.ShouldSave(this, MarginLeftPropertyMetadata)) saver.AddAttribute(MarginLeftPropertyMetadata, _marginLeft);
                if (saver.ShouldSave(this, MarginTopPropertyMetadata)) saver.AddAttribute(MarginTopPropertyMetadata, _marginTop);
                if (saver.ShouldSave(this, EffectiveWidthPropertyMetadata)) saver.AddAttribute(EffectiveWidthPropertyMetadata, _effectiveWidth);
                if (saver.ShouldSave(this, EffectiveMarginLeftPropertyMetadata)) saver.AddAttribute(EffectiveMarginLeftPropertyMetadata, _effectiveMarginLeft);
                if (saver.ShouldSave(this, HeightPropertyMetadata)) saver.AddAttribute(HeightPropertyMetadata, _height);
            }

            /// <summary>
            /// Each child collection loads only if the loader accepts its metadata, after the base
            /// collections.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                if (loader.ShouldLoad(ChildWidgetsCollectionMetadata)) loader.LoadChildren
(this, CollectionIndex.ChildWidgets);
                if (loader.ShouldLoad(ExtendedPropertiesCollectionMetadata)) loader.LoadChildren(this, CollectionIndex.ExtendedProperties);
            }

            /// <summary>
            /// Passes each collection with its current count; the constructor guarantees neither
            /// collection is null.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.ShouldSave(this, ChildWidgetsCollectionMetadata)) saver.SaveChildren(this, ChildWidgetsCollectionMetadata, ChildWidgets
, ChildWidgets.Count);
                if (saver.ShouldSave(this, ExtendedPropertiesCollectionMetadata)) { saver.SaveChildren(this, ExtendedPropertiesCollectionMetadata, this.ExtendedProperties, this.ExtendedProperties.Count); }
            }


            /// <summary>
            /// Double dispatch into the visitor's overload for this widget type.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override void Accept(WidgetVisitor visitor)
            {
                visitor.Visit(this);
            }

            /// <summary>
            /// Enter and exit hooks let a recursive visitor handle this type before and after its
            /// children.
            /// </summary>
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit(this);
            }

            /// <summary>
            /// Always rendered as a div element.
            /// </summary>
            [DebuggerNonUserCode]
            public string HtmlTag { get { return "div"; } }
            [DebuggerNonUserCode]
            public string[] CssClasses
            {
                get
                {
                    // Style is treated as a space-separated list of CSS class names.
                    return Style.SafeSplit(' ');
                }
            }

            /// <summary>
            /// Fills the dictionary from grid layout first, then text alignment from Align, then
            /// height.
            /// </summary>
            public void GetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
                GridLayout.GetCssPropertiesFromWidgetProperties(dictionary);
                CssParser.ParseTextAlign(Align.ToCssProperty(), dictionary);
                CssParser.ParseHeight(Height.ToCssProperty(), dictionary);
            }

            /// <summary>
            /// Recomputes both derived layout values from the grid layout; InnerRefreshState calls
            /// this after imports and merges and when width is edited.
            /// </summary>
            public void InvalidateLayoutCacheProperties()
            {
                EffectiveWidth = GridLayout.ComputeEffectiveWidth();
                EffectiveMarginLeft = GridLayout.ComputeEffectiveMarginLeft();
            }

            /// <summary>
            /// Runs the base handling first, then lets the grid layout react to the old and new
            /// positions.
            /// </summary>
            protected override void OnAfterMovedInParent(int oldIndexInParent, int newIndexInParent)
            {
                base.OnAfterMovedInParent(oldIndexInParent, newIndexInParent);
                GridLayout.OnAfterWidgetMovedInParent(oldIndexInParent, newIndexInParent);
            }

            /// <summary>
            /// Base removal handling runs first, then the grid layout is told which index was
            /// vacated.
            /// </summary>
            protected override void OnAfterRemovedFromParent(int oldIndexInParent)
            {
                base.OnAfterRemovedFromParent(oldIndexInParent);
                GridLayout.OnAfterWidgetRemovedFromParent(oldIndexInParent);
            }

            /// <summary>
            /// Contributes no inherited CSS properties.
            /// </summary>
            public void GetInheritedCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
            }

            /// <summary>
            /// Child widget collection changes go to OnWidgetCollectionUpdated; after any
            /// collection change, every direct ExtendedProperty child drops its self-verify cache.
            /// </summary>
            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);
                if (collection == ChildWidgetsCollectionMetadata) this.OnWidgetCollectionUpdated(reason);
                this.GetDirectChildrenOfType<ExtendedProperty>().Apply((extProp) => extProp.InvalidateSelfVerifyCache());
            }

            /// <summary>
            /// After the base properties, raises OnPropertyUpdate for each property the merge
            /// actually set; the validity bit has no event of its own.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(NamePropertyMetadata)) OnPropertyUpdate(NamePropertyMetadata);
                if (wasSet(DescriptionPropertyMetadata)) OnPropertyUpdate(DescriptionPropertyMetadata);
                if (wasSet(AlignPropertyMetadata)) OnPropertyUpdate(AlignPropertyMetadata);
                if (wasSet(StylePropertyMetadata)) OnPropertyUpdate(StylePropertyMetadata);
                if (wasSet(ThisOrAncestorIsAjaxRefreshedPropertyMetadata)) OnPropertyUpdate(ThisOrAncestorIsAjaxRefreshedPropertyMetadata);
                if (wasSet(WidthPropertyMetadata)) OnPropertyUpdate(WidthPropertyMetadata);
                if (wasSet(MarginLeftPropertyMetadata)) OnPropertyUpdate(MarginLeftPropertyMetadata);
                if (wasSet(MarginTopPropertyMetadata)) OnPropertyUpdate(MarginTopPropertyMetadata);
                if (wasSet(EffectiveWidthPropertyMetadata)) OnPropertyUpdate(EffectiveWidthPropertyMetadata);
                if (wasSet(EffectiveMarginLeftPropertyMetadata)) OnPropertyUpdate(EffectiveMarginLeftPropertyMetadata);
                if (wasSet(HeightPropertyMetadata)) OnPropertyUpdate(HeightPropertyMetadata);
            }

            /// <summary>
            /// For each property, either copies the foreign value with SetReason.Merge or, when
            /// Match says to skip it, adds its metadata to skippedProperties for the caller.
            /// Effective width and margin are copied as well, although InnerRefreshState recomputes
            /// them for merged objects.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                // The matched foreign object is cast directly, so the match must pair this widget
                // with another of the same type.
                var foreignObject = (Placeholder)Match.ForeignObject;
                if (Match.SkipProperty(NamePropertyMetadata)) skippedProperties.Add(NamePropertyMetadata);
                else SetName(foreignObject.Name, SetReason.Merge);
                if (Match.SkipProperty(DescriptionPropertyMetadata)) skippedProperties.Add(DescriptionPropertyMetadata);
                else SetDescription(foreignObject.Description, SetReason.Merge);
                if (Match.SkipProperty(AlignPropertyMetadata)) skippedProperties.Add(AlignPropertyMetadata);
                else SetAlign(foreignObject.Align, SetReason.Merge);
                if (Match.SkipProperty(StylePropertyMetadata)) skippedProperties.Add(StylePropertyMetadata);
                else SetStyle(foreignObject.Style, SetReason.Merge);
                if (Match.SkipProperty(ThisOrAncestorIsAjaxRefreshedPropertyMetadata)) skippedProperties.Add(ThisOrAncestorIsAjaxRefreshedPropertyMetadata);
                else SetThisOrAncestorIsAjaxRefreshed(foreignObject.ThisOrAncestorIsAjaxRefreshed, SetReason.Merge);
                if (Match.SkipProperty(WidthPropertyMetadata)) skippedProperties.Add(WidthPropertyMetadata);
                else SetWidth(foreignObject.Width, SetReason.Merge);
                if (Match.SkipProperty(MarginLeftPropertyMetadata)) skippedProperties.Add(MarginLeftPropertyMetadata);
                else SetMarginLeft(foreignObject.MarginLeft, SetReason.Merge);
                if (Match.SkipProperty(MarginTopPropertyMetadata)) skippedProperties.Add(MarginTopPropertyMetadata);
                else SetMarginTop(foreignObject.MarginTop, SetReason.Merge);
                if (Match.SkipProperty(EffectiveWidthPropertyMetadata)) skippedProperties.Add(EffectiveWidthPropertyMetadata);
                else SetEffectiveWidth(foreignObject.EffectiveWidth, SetReason.Merge);
                if (Match.SkipProperty(EffectiveMarginLeftPropertyMetadata)) skippedProperties.Add(EffectiveMarginLeftPropertyMetadata);
                else SetEffectiveMarginLeft(foreignObject.EffectiveMarginLeft, SetReason.Merge);
                if (Match.SkipProperty(HeightPropertyMetadata)) skippedProperties.Add(HeightPropertyMetadata);
                else SetHeight(foreignObject.Height, SetReason.Merge);

            }

            /// <summary>
            /// This widget is never excluded from scope, whatever the context or property being
            /// edited.
            /// </summary>
            protected override sealed bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
            {
                return false;
            }

            /// <summary>
            /// Scope lookups see this widget through its own scope entry type.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new PlaceholderScopeEntry(parent, context, this);
            }

            /// <summary>
            /// Top-level scope entries are cached in a cache object specific to this widget type.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new PlaceholderScopeCache(this);
            }

            #region Custom Properties


            /// <summary>
            /// Besides the base caches, clears the ajax-refreshed validity bit, which also notifies
            /// the owner eSpace.
            /// </summary>
            internal override void InvalidateAllCacheProperties()
            {
                base.InvalidateAllCacheProperties();
                InvalidateThisOrAncestorIsAjaxRefreshed();
            }

            /// <summary>
            /// True if the base reports invalid caches or the ajax-refreshed flag is awaiting
            /// recalculation.
            /// </summary>
            internal override bool HasInvalidCacheProperties { get { return base.HasInvalidCacheProperties || !ThisOrAncestorIsAjaxRefreshedValueIsValid; }}
            

            /// <summary>
            /// Recomputes the flag only when its validity bit is clear; a valid cached value is
            /// left as is.
            /// </summary>
            internal override void RefreshCacheProperties()
            {
                base.RefreshCacheProperties();
                if (!ThisOrAncestorIsAjaxRefreshedValueIsValid)
                {
                    // The bit is set before the calculation runs, and both changes go through
                    // property setters.
                    ThisOrAncestorIsAjaxRefreshedValueIsValid = true;
                    ThisOrAncestorIsAjaxRefreshed = CalculateThisOrAncestorIsAjaxRefreshed();
                }
            }

            /// <summary>
            /// Marks the flag valid by writing the field directly, bypassing the property setter,
            /// so no undo change is recorded and the eSpace is not notified.
            /// </summary>
            internal override void OnAfterLoad()
            {
                base.OnAfterLoad();
                _thisOrAncestorIsAjaxRefreshedValueIsValid = true;
            }



            #endregion
            
            /// <summary>
            /// Import or merge invalidates every cache and the layout values. A user edit to width
            /// recomputes layout and invalidates sibling layout; a left-margin edit recomputes only
            /// the effective margin. After the base runs, any visual property change bumps preview
            /// generation for this widget and its referers, while Name and Description changes do
            /// not.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet,
                Func<string, IImportAdditionalData> additionalDataGetter)
            {
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    InvalidateAllCacheProperties();
                    InvalidateLayoutCacheProperties();
                }

                if (reason == RefreshReason.UserEdition)
                {
                    if (wasSet(WidthPropertyMetadata))
                    {
                        InvalidateLayoutCacheProperties();
                        // The siblings' layout is invalidated as well as this widget's own layout
                        // values.
                        GridLayout.InvalidateSiblingsLayout();
                    }

                    if (wasSet(MarginLeftPropertyMetadata))
                    {
                        EffectiveMarginLeft = GridLayout.ComputeEffectiveMarginLeft();
                    }
                }
                
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                // Only these visual properties trigger a preview refresh; a Name or Description
                // change alone does not.
                if (wasSet(AlignPropertyMetadata) || wasSet(StylePropertyMetadata) ||
                    wasSet(WidthPropertyMetadata) || wasSet(MarginLeftPropertyMetadata) ||
                    wasSet(MarginTopPropertyMetadata) || wasSet(EffectiveWidthPropertyMetadata) ||
                    wasSet(EffectiveMarginLeftPropertyMetadata) || wasSet(HeightPropertyMetadata))
                {
                    IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    IncreaseReferersPreviewGeneration();
                }
            }
            
            /// <summary>
            /// The name is required for this widget.
            /// </summary>
            bool IObjectWithWritableName.NameIsOptional { get { return false; } }

            PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor { get { return NamePropertyDescriptor; } }
            
            PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata { get { return
DescriptionPropertyMetadata; } }

            string IObjectWithDescription.CompleteDescription { get { return Description; } }
            
            /// <summary>
            /// Clearing the bit always notifies the owner eSpace, even if it was already clear. A
            /// real change records an undo field change before writing, so undo can restore the
            /// previous bit.
            /// </summary>
            private bool ThisOrAncestorIsAjaxRefreshedValueIsValid
            {
                get => _thisOrAncestorIsAjaxRefreshedValueIsValid;
                set
                {
                    if (!value)
                    {
                        this.OwnerESpace.OnCachePropertyInvalidation(this);
                    }
                    if (value != _thisOrAncestorIsAjaxRefreshedValueIsValid)
                    {
                        Operations.CreateChangeField(this, _thisOrAncestorIsAjaxRefreshedValueIsValidGetter, _thisOrAncestorIsAjaxRefreshedValueIsValidSetter,
                            typeof(bool));
                        _thisOrAncestorIsAjaxRefreshedValueIsValid = value;
                    }
                }
            }
            
            /// <summary>
            /// Marks the cached flag stale; the next RefreshCacheProperties recomputes it.
            /// </summary>
            internal void InvalidateThisOrAncestorIsAjaxRefreshed()
            {
                ThisOrAncestorIsAjaxRefreshedValueIsValid = false;
            }

            #region Property Collections

            /// <summary>
            /// Built on first access without locking; entry order sets descriptor order before
            /// CustomizePropertiesOrder runs in PropertyCollection.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                        specificProperties = new List<IPropertyDescriptor>
                        {
                            NamePropertyDescriptor,
                            DescriptionPropertyDescriptor,
                            AlignPropertyDescriptor,
                            StylePropertyDescriptor,
                            ThisOrAncestorIsAjaxRefreshedPropertyDescriptor,
                            WidthPropertyDescriptor,
                            MarginLeftPropertyDescriptor,
                            MarginTopPropertyDescriptor,
                            EffectiveWidthPropertyDescriptor,
                            EffectiveMarginLeftPropertyDescriptor,
                            HeightPropertyDescriptor,
                            new ChildrenWrapperPropertyDescriptor
(CollectionIndex.ChildWidgets, "ChildWidgets"),
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.ExtendedProperties, "ExtendedProperties")
                        };

                    return specificProperties;
                }
            }

            /// <summary>
            /// Built once under a lock on the type. inheritedProperties is created empty here, so
            /// the combined list is the specific descriptors, reordered by
            /// CustomizePropertiesOrder.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock(typeof(Placeholder)) {
                        if (inheritedProperties == null)
                            inheritedProperties = new List<IPropertyDescriptor>();
                        if (propertyCollection == null)
                        {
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
            /// <summary>
            /// The Style property supplies this widget's style.
            /// </summary>
            public override PropertyDescriptor GetStyleProperty()
            {
                return StylePropertyDescriptor;
            }

            #region Cache Properties Invalidation
            

            /// <summary>
            /// A rename invalidates the self-verify cache of every AjaxRefresh node that refers to
            /// this widget as its target; other metadata needs only the base handling.
            /// </summary>
            protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
            {
                base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);
                if (metadata == NamePropertyMetadata)
                {
                    ReferersOfType<Nodes.AjaxRefresh>().Where((e) => e.WidgetOrWebBlock == this)
                        .Apply((o) => o.InvalidateSelfVerifyCache());
                    return;
                }
            }
            #endregion

            /// <summary>
            /// Always accepted as an argument parameter.
            /// </summary>
            bool IArgumentParameter.IsValidParameter
            {
                get { return true; }
            }
            
            /// <summary>
            /// Custom views treat the owner as this widget's parent.
            /// </summary>
            public override AbstractObject CustomViewParent { get { return Owner.AsAbstractObject; }}
        }
    }
}
