/*
 * Defines how a reference custom widget is built, stored, merged and kept in sync with its
 * custom-object descriptor. The reader constructor and Serialize handle the binary form and use
 * the same field order. The XML form is split across several hooks: the implementation key is read
 * as a critical attribute, the other scalars as regular attributes, and Visible is stored either
 * as an attribute or as a child element. Merge hooks copy foreign values or record skipped
 * properties, and InnerRefreshState then forwards changes to the descriptor and bumps preview
 * generations. Name-based property access checks CustomProperties before falling back to the base.
 */
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.RecursiveVisitor;
using ServiceStudio.Properties;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {
        public partial class ReferenceCustomWidget : AbstractReferenceTopLevelWidget, IWebCustomWidget, BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature, ServiceStudio.PluginAPI.Model.UI.ICustomWidget, NRWebWidgetInterfaces.ICustomWidget, IHtmlElementWidget, CustomWidgetCommonBehaviors.ICustomWidgetCommon
        {
            /// <summary>
            /// Has a public setter; in the code here it is set to true only at the end of
            /// LoadPropertyAttributes.
            /// </summary>
            public bool IsInitialized { get; set; }
            /// <summary>
            /// These three lists are static, so one copy is shared by every instance.
            /// specificProperties is filled lazily by SpecificPropertyCollection.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Created empty inside PropertyCollection; its entries are copied ahead of the
            /// specific descriptors.
            /// </summary>
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Combined descriptor list built once under the type lock in PropertyCollection and
            /// returned to every caller afterwards.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;
            private CustomWidgetCommonBehaviors commonBehaviors;
            /// <summary>
            /// Built on first read and bound to this widget; later reads return the same instance.
            /// </summary>
            private CustomWidgetCommonBehaviors CommonBehaviors
            {
                get
                {
                    if (commonBehaviors == null)
                    {
                        commonBehaviors = new CustomWidgetCommonBehaviors(this);
                    }
                    return commonBehaviors;
                }
            }

            /// <summary>
            /// Never returns null: when GetCustomObjectDescriptor yields null, the shared
            /// DummyCustomWidgetDescriptor.Instance is returned instead. A non-null descriptor that
            /// does not implement ICustomWidgetDescriptor makes the explicit cast throw
            /// InvalidCastException.
            /// </summary>
            public ServiceStudio.PluginAPI.Descriptors.ICustomWidgetDescriptor CustomWidgetDescriptor
            {
                get
                {
                    var descriptor = (ServiceStudio.PluginAPI.Descriptors.ICustomWidgetDescriptor)GetCustomObjectDescriptor();
                    if (descriptor == null)
                        descriptor = ServiceStudio.PluginAPI.Descriptors.DummyCustomWidgetDescriptor.Instance;
                    return descriptor;
                }
            }

            /// <summary>
            /// Cast is deferred, so each placeholder is converted to IWebCustomPlaceholderWidget
            /// only as the sequence is enumerated.
            /// </summary>
            IEnumerable<ServiceStudio.Model.Interfaces.IWebCustomPlaceholderWidget> ServiceStudio.Model.Interfaces.IWebCustomWidget.ChildPlaceholders { get { return this.ChildPlaceholders.Cast<IWebCustomPlaceholderWidget>(); } }

            #region Constructor

            /// <summary>
            /// Binary deserialization constructor; the base reads its own data first, then the
            /// fields below are read from the same stream.
            /// </summary>
            public ReferenceCustomWidget(IUndoDeserializer reader)
                : base(reader)
            {
                // Defaults are set before reading so the collections start out non-null; reads
                // that yield null are replaced again below, so none of the three collections is
                // null once construction completes.
                this._customProperties = Collections.EmptySequence<ReferenceCustomProperty>();
                this._childPlaceholders = Collections.EmptySequence<ReferenceCustomPlaceholderWidget>();
                this._extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();

                // The read order (visible, implementation key, width, left and top margins, the
                // two effective values, then the three collections) matches the write order in
                // Serialize; changing one without the other misaligns the stream.
                reader.Read(out this._visible);
                reader.Read(out this._customObjectImplKey);
                reader.Read(out this._width);
                reader.Read(out this._marginLeft);
                reader.Read(out this._marginTop);
                reader.Read(out this._effectiveWidth);
                reader.Read(out this._effectiveMarginLeft);
                reader.Read(out this._customProperties);
                if (this._customProperties == null)
                {
                    this._customProperties = Collections.EmptySequence<ReferenceCustomProperty>();
                }
                reader.Read(out this._childPlaceholders);
                if (this._childPlaceholders == null)
                {
                    this._childPlaceholders = Collections.EmptySequence<ReferenceCustomPlaceholderWidget>();
                }
                reader.Read(out this._extendedProperties);
                if (this._extendedProperties == null)
                {
                    this._extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
                }
            }

            /// <summary>
            /// Writes the base data first and then each field in the constructor's read order. Each
            /// write is guarded by writer.ShouldSerialize for that property's metadata. The
            /// collections are written through their public properties rather than the backing
            /// fields.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);

                if (writer.ShouldSerialize(VisiblePropertyMetadata)) writer.Write(this._visible);
                if (writer.ShouldSerialize(CustomObjectImplKeyPropertyMetadata)) writer.Write(this._customObjectImplKey);
                if (writer.ShouldSerialize(WidthPropertyMetadata)) writer.Write(this._width);
                if (writer.ShouldSerialize(MarginLeftPropertyMetadata)) writer.Write(this._marginLeft);
                if (writer.ShouldSerialize(MarginTopPropertyMetadata)) writer.Write(this._marginTop);
                if (writer.ShouldSerialize(EffectiveWidthPropertyMetadata)) writer.Write(this._effectiveWidth);
                if (writer.ShouldSerialize(EffectiveMarginLeftPropertyMetadata)) writer.Write(this._effectiveMarginLeft);
                if (writer.ShouldSerialize(CustomPropertiesCollectionMetadata)) writer.Write(this.CustomProperties);
                if (writer.ShouldSerialize(ChildPlaceholdersCollectionMetadata)) writer.Write(this.ChildPlaceholders);
                if (writer.ShouldSerialize(ExtendedPropertiesCollectionMetadata)) writer.Write(this.ExtendedProperties);
            }

            /// <summary>
            /// The implementation key is not read here; LoadCriticalPropertyAttributes handles it.
            /// Visible is read from an attribute only when it is not stored as an element, and in
            /// that case InnerLoadChildren loads it instead.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                
                this._width = loader.GetString(WidthPropertyMetadata);
                this._marginLeft = loader.GetString(MarginLeftPropertyMetadata);
                this._marginTop = loader.GetString(MarginTopPropertyMetadata);
                // Enum attributes are parsed into their typed values through GetEnum, while width
                // and margins stay as raw strings.
                this._effectiveWidth = loader.GetEnum<EffectiveWidthType>(EffectiveWidthPropertyMetadata);
                this._effectiveMarginLeft = loader.GetEnum<EffectiveMarginLeftType>(EffectiveMarginLeftPropertyMetadata);

                if (!loader.LoadExpressionOrSQLExpressionAsElement(VisiblePropertyMetadata))
                {
                    // The setter is handed to ExecuteDuringLoadOrImport instead of being called
                    // directly. The delegate captures loader and reads the attribute whenever it
                    // runs.
                    ExecuteDuringLoadOrImport(delegate() { this.SetVisible(loader.GetString(VisiblePropertyMetadata)); });
                }

                // Set only after all attribute handling above, including scheduling the Visible
                // setter.
                this.IsInitialized = true;
            }

            /// <summary>
            /// The only critical attribute here is the implementation key GUID, read through the
            /// simpler attribute reader apart from the regular attributes.
            /// </summary>
            public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader)
            {
                base.LoadCriticalPropertyAttributes(loader);

                this._customObjectImplKey = loader.GetGuid(CustomObjectImplKeyPropertyMetadata);
            }

            /// <summary>
            /// Writes the implementation key together with the regular attributes, although loading
            /// splits them between two methods. Each attribute is guarded by ShouldSave.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);

                if (saver.ShouldSave(this, CustomObjectImplKeyPropertyMetadata)) saver.AddAttribute(CustomObjectImplKeyPropertyMetadata, this._customObjectImplKey);
                if (saver.ShouldSave(this, WidthPropertyMetadata)) saver.AddAttribute(WidthPropertyMetadata, this._width);
                if (saver.ShouldSave(this, MarginLeftPropertyMetadata)) saver.AddAttribute(MarginLeftPropertyMetadata, this._marginLeft);
                if (saver.ShouldSave(this, MarginTopPropertyMetadata)) saver.AddAttribute(MarginTopPropertyMetadata, this._marginTop);
                if (saver.ShouldSave(this, EffectiveWidthPropertyMetadata)) saver.AddAttribute(EffectiveWidthPropertyMetadata, this._effectiveWidth);
                if (saver.ShouldSave(this, EffectiveMarginLeftPropertyMetadata)) saver.AddAttribute(EffectiveMarginLeftPropertyMetadata, this._effectiveMarginLeft);

                // Complements SaveChildren: when Visible is saved as an element this branch writes
                // nothing, and SaveChildren writes the child instead. Only one of the two forms is
                // written.
                if (!saver.SaveExpressionOrSQLExpressionAsElement(VisiblePropertyMetadata))
                {
                    if (saver.ShouldSave(this, VisiblePropertyMetadata)) { saver.AddAttribute(VisiblePropertyMetadata, this._visible); }
                }
            }

            /// <summary>
            /// Runs the base first, then loads Visible as a child only in element form, then the
            /// three collections by their CollectionIndex, each gated by ShouldLoad.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {

                base.InnerLoadChildren(loader);
                if (loader.LoadExpressionOrSQLExpressionAsElement(VisiblePropertyMetadata))
                {
                    // Uses the Visible descriptor's collection index so the element lands in the
                    // slot that SaveChildren writes from.
                    loader.LoadChildren(this, VisiblePropertyDescriptor.CollectionIndex);
                }

                if (loader.ShouldLoad(CustomPropertiesCollectionMetadata)) loader.LoadChildren(this, CollectionIndex.CustomProperties);
                if (loader.ShouldLoad(ChildPlaceholdersCollectionMetadata)) loader.LoadChildren(this, CollectionIndex.ChildPlaceholders);
                if (loader.ShouldLoad(ExtendedPropertiesCollectionMetadata)) loader.LoadChildren(this, CollectionIndex.ExtendedProperties);
            }

            /// <summary>
            /// Mirrors InnerLoadChildren: Visible as a child element when element form applies,
            /// then custom properties, child placeholders and extended properties, in that order.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);

                if (saver.SaveExpressionOrSQLExpressionAsElement(VisiblePropertyMetadata))
                {
                    if (saver.ShouldSave(this, VisiblePropertyMetadata)) { saver.SaveChild(VisiblePropertyMetadata, VisiblePropertyDescriptor.CollectionIndex, this.Visible); }
                }

                // The collection count is passed alongside the collection itself.
                if (saver.ShouldSave(this, CustomPropertiesCollectionMetadata)) saver.SaveChildren(this, CustomPropertiesCollectionMetadata, this.CustomProperties, this.CustomProperties.Count);
                if (saver.ShouldSave(this, ChildPlaceholdersCollectionMetadata)) saver.SaveChildren(this, ChildPlaceholdersCollectionMetadata, this.ChildPlaceholders, this.ChildPlaceholders.Count);
                if (saver.ShouldSave(this, ExtendedPropertiesCollectionMetadata)) saver.SaveChildren(this, ExtendedPropertiesCollectionMetadata, this.ExtendedProperties, this.ExtendedProperties.Count);
            }
            #endregion

            #region WidgetVisitor Methods

            /// <summary>
            /// Double dispatch: calls the visitor overload for this concrete type. The method is
            /// sealed, so subclasses cannot change which overload is chosen.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(WidgetVisitor visitor)
            {
                visitor.Visit(this);
            }


            /// <summary>
            /// Passes this as ReferenceCustomWidget so the visitor's type-specific OnEnter runs;
            /// its VisitorResult is returned unchanged to the base traversal.
            /// </summary>
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            /// <summary>
            /// Counterpart of CallOnEnterOfVisitor, invoking the type-specific OnExit.
            /// </summary>
            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit(this);
            }
            #endregion

            /// <summary>
            /// Runs the base hook first, then tells the descriptor. This uses
            /// GetCustomObjectDescriptor directly, not CustomWidgetDescriptor, so with no
            /// descriptor nothing is notified and the dummy is not involved.
            /// </summary>
            protected override void OnStartingToDelete()
            {
                base.OnStartingToDelete();
                if (GetCustomObjectDescriptor() != null)
                {
                    GetCustomObjectDescriptor().OnDelete(this);
                }
            }

            /// <summary>
            /// Same pattern as OnStartingToDelete, but forwarding to the descriptor's
            /// OnBeforeDelete.
            /// </summary>
            protected override void OnBeforeDelete()
            {
                base.OnBeforeDelete();
                if (GetCustomObjectDescriptor() != null)
                {
                    GetCustomObjectDescriptor().OnBeforeDelete(this);
                }
            }

            [System.Diagnostics.DebuggerNonUserCode]
            public string HtmlTag
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get { return " "; }
            }

            #region CSS Properties
            /// <summary>
            /// Delegates entirely to GridLayout, which fills the dictionary from this widget's
            /// layout values.
            /// </summary>
            public void GetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
                this.GridLayout.GetCssPropertiesFromWidgetProperties(dictionary);
            }

            /// <summary>
            /// Throws InvalidOperationException unless the owning eSpace is upgrading or a merge
            /// step is in progress. For example, IsUpgrading false with MergeStep NotMerging
            /// throws, while either condition true lets the recomputation run.
            /// </summary>
            public void InvalidateLayoutCacheProperties()
            {
                if (!OwnerESpace.IsUpgrading && OwnerESpace.MergeStep == ServiceStudio.Merge.MergeStep.NotMerging) throw new InvalidOperationException();

                // Assigned through the properties, not the backing fields, so any setter logic and
                // change notification apply.
                this.EffectiveWidth = this.GridLayout.ComputeEffectiveWidth();
                this.EffectiveMarginLeft = this.GridLayout.ComputeEffectiveMarginLeft();
            }
            #endregion

            #region GridLayout

            /// <summary>
            /// The base bookkeeping runs before GridLayout is told the old and new index, so the
            /// grid sees the widget already moved.
            /// </summary>
            protected override void OnAfterMovedInParent(int oldIndexInParent, int newIndexInParent)
            {
                base.OnAfterMovedInParent(oldIndexInParent, newIndexInParent);

                this.GridLayout.OnAfterWidgetMovedInParent(oldIndexInParent, newIndexInParent);
            }

            /// <summary>
            /// The grid is notified after the base removal, using the index the widget held before
            /// it was removed.
            /// </summary>
            protected override void OnAfterRemovedFromParent(int oldIndexInParent)
            {
                base.OnAfterRemovedFromParent(oldIndexInParent);

                this.GridLayout.OnAfterWidgetRemovedFromParent(oldIndexInParent);
            }
            #endregion

            #region IHtmlElementWidget Members

            public void GetInheritedCssPropertiesFromWidgetProperties(ServiceStudio.Model.HtmlModel.CssPropertyDictionary dictionary)
            {
                //Custom widgets do not generate css. Place holders can have styles applied to them since they are referenced inside the custom widget
                //That is why the selection styles are inherited if placeholders have anything inside
            }

            #endregion

            #region Custom Property Methods


            /// <summary>
            /// Only changes to ChildPlaceholders trigger OnWidgetCollectionUpdated; updates to
            /// custom or extended properties go to the base alone.
            /// </summary>
            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);

                if (collection == ChildPlaceholdersCollectionMetadata)
                {
                    this.OnWidgetCollectionUpdated(reason);
                }
            }

            /// <summary>
            /// After a merge, raises OnPropertyUpdate for each of the seven scalar properties that
            /// wasSet reports. The three collections are not covered here.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);

                if (wasSet(VisiblePropertyMetadata)) OnPropertyUpdate(VisiblePropertyMetadata);
                if (wasSet(CustomObjectImplKeyPropertyMetadata)) OnPropertyUpdate(CustomObjectImplKeyPropertyMetadata);
                if (wasSet(WidthPropertyMetadata)) OnPropertyUpdate(WidthPropertyMetadata);
                if (wasSet(MarginLeftPropertyMetadata)) OnPropertyUpdate(MarginLeftPropertyMetadata);
                if (wasSet(MarginTopPropertyMetadata)) OnPropertyUpdate(MarginTopPropertyMetadata);
                if (wasSet(EffectiveWidthPropertyMetadata)) OnPropertyUpdate(EffectiveWidthPropertyMetadata);
                if (wasSet(EffectiveMarginLeftPropertyMetadata)) OnPropertyUpdate(EffectiveMarginLeftPropertyMetadata);
            }

            /// <summary>
            /// Handles the six non-expression scalars; Visible is merged in
            /// MergeExpressionsAndSQLExpressions. For each one, a skipped property is recorded in
            /// skippedProperties; otherwise the foreign value is applied through its setter with
            /// SetReason.Merge.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);

                // The explicit cast throws InvalidCastException if the matched foreign object is
                // of another type.
                ReferenceCustomWidget foreignObject = (ReferenceCustomWidget)Match.ForeignObject;

                if (Match.SkipProperty(CustomObjectImplKeyPropertyMetadata))
                {
                    skippedProperties.Add(CustomObjectImplKeyPropertyMetadata);
                }
                else
                {
                    this.SetCustomObjectImplKey(foreignObject.CustomObjectImplKey, SetReason.Merge);
                }

                if (Match.SkipProperty(WidthPropertyMetadata))
                {
                    skippedProperties.Add(WidthPropertyMetadata);
                }
                else
                {
                    this.SetWidth(foreignObject.Width, SetReason.Merge);
                }

                if (Match.SkipProperty(MarginLeftPropertyMetadata))
                {
                    skippedProperties.Add(MarginLeftPropertyMetadata);
                }
                else
                {
                    this.SetMarginLeft(foreignObject.MarginLeft, SetReason.Merge);
                }

                if (Match.SkipProperty(MarginTopPropertyMetadata))
                {
                    skippedProperties.Add(MarginTopPropertyMetadata);
                }
                else
                {
                    this.SetMarginTop(foreignObject.MarginTop, SetReason.Merge);
                }

                if (Match.SkipProperty(EffectiveWidthPropertyMetadata))
                {
                    skippedProperties.Add(EffectiveWidthPropertyMetadata);
                }
                else
                {
                    this.SetEffectiveWidth(foreignObject.EffectiveWidth, SetReason.Merge);
                }

                if (Match.SkipProperty(EffectiveMarginLeftPropertyMetadata))
                {
                    skippedProperties.Add(EffectiveMarginLeftPropertyMetadata);
                }
                else
                {
                    this.SetEffectiveMarginLeft(foreignObject.EffectiveMarginLeft, SetReason.Merge);
                }
            }

            internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeExpressionsAndSQLExpressions(skippedProperties);

                ReferenceCustomWidget foreignObject = (ReferenceCustomWidget)Match.ForeignObject;

                // The null-conditional access passes null to SkipProperty when there is no foreign
                // object, letting the match decide on a missing expression.
                if (Match.SkipProperty(VisiblePropertyMetadata, foreignObject?.Visible))
                {
                    skippedProperties.Add(VisiblePropertyMetadata);
                }
                else
                {
                    // Copies the foreign expression onto this widget, mapping any referenced
                    // objects through MatchTree.ForeignToLocal so they resolve to local
                    // counterparts.
                    AbstractExpression.SetExpression(this, VisiblePropertyDescriptor, foreignObject.Visible, obj => MatchTree.ForeignToLocal(obj));

                    if (foreignObject.Visible != null)
                    {
                        // The local Visible reuses the foreign expression's match object, which is
                        // then pointed back at the local expression so the match links both sides.
                        Visible.Match = foreignObject.Visible.Match;
                        Visible.Match.LocalObject = Visible;
                    }
                }
            }

            /// <summary>
            /// Sealed, so scope lookups always see this widget through a
            /// ReferenceCustomWidgetScopeEntry.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new ReferenceCustomWidgetScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new ReferenceCustomWidgetScopeCache(this);
            }

            /// <summary>
            /// The descriptor is processed before the base refresh, and preview invalidation runs
            /// after it. If the descriptor reports dependent properties, every custom property's
            /// self-verify cache is dropped. On import or merge the custom properties are
            /// resynchronized. Each built-in property whose metadata wasSet is then reported to the
            /// descriptor.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                if (GetCustomObjectDescriptor() != null)
                {
                    if (GetCustomObjectDescriptor().GetHasDependentProperties())
                    {
                        foreach (var customProperties in this.CustomProperties)
                        {
                            customProperties.InvalidateSelfVerifyCache();
                        }
                    }

                    if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                    {
                        this.SynchronizeCustomProperties(true);
                    }

                    foreach (ReferenceCustomProperty customProperty in this.CustomProperties.Where(p => p.IsBuiltInProperty))
                    {
                        // Built-in properties whose real descriptor cannot be resolved are skipped
                        // rather than reported.
                        var descriptor = customProperty.GetBuiltInPropertyRealDescriptor();
                        if (descriptor == null)
                        {
                            continue;
                        }

                        var metadata = descriptor.GetMetadata(this);
                        if (wasSet(metadata))
                        {
                            // Sends the current value read through the real descriptor, with the
                            // refresh reason converted to the matching update reason.
                            this.GetCustomObjectDescriptor().OnPropertyUpdate(this, customProperty.Property, descriptor.GetValue(this), reason.ToUpdateReason());
                        }

                    }
                }

                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                // The implementation key is not in this list. For example, if only
                // WidthPropertyMetadata was set, both this widget's and its referers' preview
                // generations are increased; if only the key was set, neither is.
                if (wasSet(VisiblePropertyMetadata) || wasSet(WidthPropertyMetadata) || wasSet(MarginLeftPropertyMetadata) ||
                    wasSet(MarginTopPropertyMetadata) || wasSet(EffectiveWidthPropertyMetadata) || wasSet(EffectiveMarginLeftPropertyMetadata))
                {
                    IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    IncreaseReferersPreviewGeneration();
                }
            }

            public override object GetPropertyValue(string propertyName)
            {
                // SingleOrDefault throws InvalidOperationException if two custom properties share
                // the name. The comparison uses string ==, which is ordinal and case-sensitive;
                // unmatched names fall through to the base.
                ReferenceCustomProperty property = this.CustomProperties.SingleOrDefault(p => p.Name == propertyName);
                if (property != null)
                {
                    return property.EffectiveValue;
                }
                
                return base.GetPropertyValue(propertyName);
            }

            public override void SetPropertyValue(string propertyName, object value)
            {
                // Same lookup as GetPropertyValue: a matching custom property receives the value
                // in EffectiveValue and the base is not called.
                ReferenceCustomProperty property = this.CustomProperties.SingleOrDefault(p => p.Name == propertyName);
                if (property != null)
                {
                    property.EffectiveValue = value;
                    return;
                }

                base.SetPropertyValue(propertyName, value);
            }

            #endregion

            #region Properties
            /// <summary>
            /// Returns null in every case, so InnerDefaultProperty below also yields null for this
            /// type.
            /// </summary>
            public CustomProperty DefaultCustomProperty { get { return null; } }

            protected override PropertyDescriptor InnerDefaultProperty
            {
                get
                {
                    var defaultProperty = this.DefaultCustomProperty;
                    // Reads EffectiveValuePropertyDescriptor through the ICustomProperty interface
                    // when a default custom property exists.
                    return defaultProperty == null ? null : ((ServiceStudio.Model.Interfaces.ICustomProperty)defaultProperty).EffectiveValuePropertyDescriptor;
                }
            }

            /// <summary>
            /// Built once and shared by all instances. The order is implementation key, effective
            /// width, effective left margin, then child wrappers for the three collections. Width,
            /// margins and Visible are not part of this list.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        specificProperties =
                            new List<IPropertyDescriptor>
                    {
                        CustomObjectImplKeyPropertyDescriptor,

                        EffectiveWidthPropertyDescriptor,
                        EffectiveMarginLeftPropertyDescriptor,

                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.CustomProperties, nameof(CustomProperties)),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.ChildPlaceholders, nameof(ChildPlaceholders)),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.ExtendedProperties, nameof(ExtendedProperties)),

                    };
                    }
                    return specificProperties;
                }
            }

            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Caching static properties will not work.
                    // This method runs code on an instance object and the result differs amongst instances.
                    lock (typeof(ReferenceCustomWidget))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>();
                        }

                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            // The inherited entries go first and the specific ones after;
                            // CustomizePropertiesOrder then rearranges the combined list once
                            // before it is cached.
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                    }
                    return propertyCollection;
                }
            }
            #endregion

            #region Marketplace

            /// <summary>
            /// The explicit interface member forwards to a protected virtual method, so derived
            /// types can report usages by overriding it.
            /// </summary>
            void ServiceStudio.Model.Interfaces.ICustomObject.AddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, ServiceStudio.PluginAPI.Descriptors.Properties.Property> addUsage)
            {
                AddModelFeaturesUsages(addUsage);
            }

            /// <summary>
            /// Reports no model-feature usages unless a derived type overrides it.
            /// </summary>
            protected virtual void AddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, ServiceStudio.PluginAPI.Descriptors.Properties.Property> addUsage)
            {
            }
            #endregion

            #region ICustomWidget implementation

            /// <summary>
            /// Constructor for creating a widget under a parent. It sets only the three collections
            /// to empty sequences; other fields are left at their defaults.
            /// </summary>
            public ReferenceCustomWidget(IParent<AbstractReferenceTopLevelWidget> parent) : base(parent)
            {
                this._customProperties = Collections.EmptySequence<ReferenceCustomProperty>();
                this._childPlaceholders = Collections.EmptySequence<ReferenceCustomPlaceholderWidget>();
                this._extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
            }

            IEnumerable<IWidgetWithChildren> IWidgetWithPlaceholders.Placeholders { get { return this.ChildPlaceholders; } }

            /// <summary>
            /// Placeholder creation through the plugin interface is not supported on this type and
            /// always throws.
            /// </summary>
            global::ServiceStudio.PluginAPI.Model.UI.IPlaceholderWidget ServiceStudio.PluginAPI.Model.UI.ICustomWidget.CreatePlaceholder(ServiceStudio.PluginAPI.Descriptors.Placeholder placeholderName)
            {
                throw new InvalidOperationException();
            }

            global::ServiceStudio.PluginAPI.Model.UI.IPlaceholderWidget ServiceStudio.PluginAPI.Model.UI.ICustomWidget.GetPlaceholder(ServiceStudio.PluginAPI.Descriptors.Placeholder placeholder)
            {
                // Matches the placeholder's Name against each child's TemplateName and returns the
                // first match, or null when none matches.
                return this.ChildPlaceholders.FirstOrDefault(p => p.TemplateName == placeholder.Name);
            }

            IEnumerable<global::ServiceStudio.PluginAPI.Model.UI.IPlaceholderWidget> ServiceStudio.PluginAPI.Model.UI.ICustomWidget.Placeholders { get { return this.ChildPlaceholders; } }

            IExpression ServiceStudio.PluginAPI.Model.UI.ICustomWidget.GetExtendedPropertyValue(string name)
            {
                // Returns the matched property's Value expression, or null when
                // FirstIfSingleOrDefault yields no property.
                var prop = this.ExtendedProperties.FirstIfSingleOrDefault(p => p.AttributeName == name);
                if (prop != null) return prop.Value;
                return null;
            }

            /// <summary>
            /// Adding extended properties through the plugin interface always throws
            /// InvalidOperationException.
            /// </summary>
            void ServiceStudio.PluginAPI.Model.UI.ICustomWidget.AddExtendedProperty(string name, string value)
            {
                throw new System.InvalidOperationException();
            }

            #endregion
        }
    }
}
