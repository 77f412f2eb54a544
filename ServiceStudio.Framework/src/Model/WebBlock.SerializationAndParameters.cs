/*
 * Holds the persistence, merge, parameter and cached-property plumbing of a web block node. The
 * undo-stream constructor reads fields in the same order Serialize writes them, while the XML path
 * splits into attributes, binary elements and child collections. Two cached booleans,
 * CallsNotifyWidget and ContainsInvalidEmailWidgets, each have a validity flag. Invalidating a
 * flag notifies the owning eSpace and records an undoable change, and RefreshCacheProperties
 * recomputes any stale value. A merge copies each non-skipped property from the matched foreign
 * block, and CallEventsForMergedProperties then raises update events for the properties that were
 * set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ServiceStudio.Serialization;
using System.Collections;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using BridaNia.ObjectKeys;
using BridaNia.Model.Concurrency;

namespace ServiceStudio.Model
{
    using PropertyDescriptors;
    using static Variables;
    using static Flows;
    using BridaNia.RuntimeCommon;
    using BridaNia.Internal.Db;
    using ServiceStudio.Merge;
    using System.Collections.Concurrent;

    public static partial class Nodes
    {
        public sealed partial class WebBlock : AbstractWebInteractiveContentNode,
            IServerWebBlock, IReferenceParametersProvider, ICustomEventsProvider, IWebWidgetOwner, ITopLevelWebWidgetParent,
            IObjectWithDescription, IDownloadAndOpenTarget, IObjectWithChangeTracking, IAjaxRefreshTarget, IArgumentParametersProvider<ICustomEvent>, IInputOrReferenceParametersProvider<IReferenceParameter>
        {
            private Icon icon; // cached effective icon (see GetEffectiveIcon)
            /// <summary>
            /// False means the cached CallsNotifyWidget value is stale and must be recomputed by
            /// RefreshCacheProperties. It is set true by OnAfterLoad, and it travels in the binary
            /// stream only when that stream is written for undo.
            /// </summary>
            private bool _callsNotifyWidgetValueIsValid;
            /// <summary>
            /// Same role as the flag above, but for the cached ContainsInvalidEmailWidgets value.
            /// </summary>
            private bool _containsInvalidEmailWidgetsValueIsValid;
            /// <summary>
            /// Rebuilds a block from an undo stream. Each field must be read in exactly the order
            /// Serialize writes it, because moving one read shifts every later field.
            /// </summary>
            public WebBlock(IUndoDeserializer reader) : base(reader)
            {
                // Collections start as empty sequences, so the block never holds a null collection
                // even before the reads run.
                _referenceParameters = Collections.EmptySequence<ReferenceParameter>();
                _customRuntimeProperties = Collections.EmptyCollection<CustomRuntimeProperty>();
                _customEvents = Collections.EmptyCollection<WebBlockCustomEvent>();
                this.icon = ServiceStudio.Model.Icon.Empty;
                reader.Read(out _description);
                reader.Read(out _image);
                reader.Read(out _isNotAjaxSelfRefreshable);
                reader.Read(out _includeRuntimeJavascript);
                reader.Read(out _cache);
                reader.Read(out _hasValidationBehavior);
                reader.Read(out _callsNotifyWidget);
                // Serialize writes this flag only when ForUndo is set, directly after the
                // CallsNotifyWidget value, so this read lines up with that undo-only write.
                reader.Read(out _callsNotifyWidgetValueIsValid);
                reader.Read(out _containsInvalidEmailWidgets);
                reader.Read(out _containsInvalidEmailWidgetsValueIsValid);
                reader.Read(out _public);
                reader.Read(out _referenceParameters);
                // A null collection read from the stream is replaced by an empty one, so callers
                // can enumerate ReferenceParameters without a null check.
                if (_referenceParameters == null)
                {
                    _referenceParameters = Collections.EmptySequence<ReferenceParameter>();
                }
                reader.Read(out _customRuntimeProperties);
                if (_customRuntimeProperties == null)
                {
                    _customRuntimeProperties = Collections.EmptyCollection<CustomRuntimeProperty>();
                }
                reader.Read(out _validRuntimeProperty);
                reader.Read(out _onSubmitAction);
                reader.Read(out _onRenderJavascript);
                reader.Read(out _customEvents);
                if (_customEvents == null)
                {
                    _customEvents = Collections.EmptyCollection<WebBlockCustomEvent>();
                }
            }

            /// <summary>
            /// Writes each property only when the writer's ShouldSerialize accepts its metadata.
            /// The order of writes must stay aligned with the reads in the constructor above.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);

                if (writer.ShouldSerialize(DescriptionPropertyMetadata))
                {
                    writer.Write(_description);
                }

                if (writer.ShouldSerialize(ImagePropertyMetadata))
                {
                    writer.Write(_image);
                }

                if (writer.ShouldSerialize(IsNotAjaxSelfRefreshablePropertyMetadata))
                {
                    writer.Write(_isNotAjaxSelfRefreshable);
                }

                if (writer.ShouldSerialize(IncludeRuntimeJavascriptPropertyMetadata))
                {
                    writer.Write(_includeRuntimeJavascript);
                }

                if (writer.ShouldSerialize(CachePropertyMetadata))
                {
                    writer.Write(_cache);
                }

                if (writer.ShouldSerialize(HasValidationBehaviorPropertyMetadata))
                {
                    writer.Write(_hasValidationBehavior);
                }

                if (writer.ShouldSerialize(CallsNotifyWidgetPropertyMetadata))
                {
                    writer.Write(_callsNotifyWidget);
                    // Validity flags are written only into undo snapshots, so that undo also
                    // restores whether the cached value still needs recomputing. XML saves record
                    // the same fact through the WasSkipped attributes instead.
                    if (writer.ForUndo)
                    {
                        writer.Write(_callsNotifyWidgetValueIsValid);
                    }
                }

                if (writer.ShouldSerialize(ContainsInvalidEmailWidgetsPropertyMetadata))
                {
                    writer.Write(_containsInvalidEmailWidgets);
                    if (writer.ForUndo)
                    {
                        writer.Write(_containsInvalidEmailWidgetsValueIsValid);
                    }
                }

                if (writer.ShouldSerialize(PublicPropertyMetadata))
                {
                    writer.Write(_public);
                }

                if (writer.ShouldSerialize(ReferenceParametersCollectionMetadata))
                {
                    // Child collections are written through their public properties rather than
                    // the backing fields, and the explicit type argument fixes the element type
                    // the writer uses.
                    writer.Write<ReferenceParameter>(ReferenceParameters);
                }

                if (writer.ShouldSerialize(CustomRuntimePropertiesCollectionMetadata))
                {
                    writer.Write(CustomRuntimeProperties);
                }

                if (writer.ShouldSerialize(ValidRuntimePropertyCollectionMetadata))
                {
                    writer.Write(ValidRuntimeProperty);
                }

                if (writer.ShouldSerialize(OnSubmitActionCollectionMetadata))
                {
                    writer.Write(OnSubmitAction);
                }

                if (writer.ShouldSerialize(OnRenderJavascriptCollectionMetadata))
                {
                    writer.Write(OnRenderJavascript);
                }

                if (writer.ShouldSerialize(CustomEventsCollectionMetadata))
                {
                    writer.Write<WebBlockCustomEvent>(CustomEvents);
                }
            }

            /// <summary>
            /// Reads scalar properties from XML attributes. The image is not read here, because it
            /// is stored as an element.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                _description = loader.GetString(DescriptionPropertyMetadata);
                _isNotAjaxSelfRefreshable = loader.GetBoolean(IsNotAjaxSelfRefreshablePropertyMetadata);
                _includeRuntimeJavascript = loader.GetBoolean(IncludeRuntimeJavascriptPropertyMetadata);
                _cache = loader.GetNullableInteger(CachePropertyMetadata);
                _hasValidationBehavior = loader.GetBoolean(HasValidationBehaviorPropertyMetadata);
                _callsNotifyWidget = loader.GetBoolean(CallsNotifyWidgetPropertyMetadata);
                // The validity flag is the inverse of the WasSkipped attribute. If a save wrote
                // CallsNotifyWidgetWasSkipped=true, the flag loads as false and the value is
                // recomputed on the next refresh, instead of trusting the default false from
                // GetBoolean.
                _callsNotifyWidgetValueIsValid = !loader.GetBoolean(CallsNotifyWidgetWasSkippedPropertyMetadata);
                _containsInvalidEmailWidgets = loader.GetBoolean(ContainsInvalidEmailWidgetsPropertyMetadata);
                _containsInvalidEmailWidgetsValueIsValid = !loader.GetBoolean(ContainsInvalidEmailWidgetsWasSkippedPropertyMetadata);
                _public = loader.GetBoolean(PublicPropertyMetadata);
            }

            /// <summary>
            /// Writes each scalar property as an XML attribute when the saver accepts it. The two
            /// cached booleans get a fallback marker when they are not saved.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, DescriptionPropertyMetadata))
                    saver.AddAttribute(DescriptionPropertyMetadata, _description);
                if (saver.ShouldSave(this, IsNotAjaxSelfRefreshablePropertyMetadata))
                    saver.AddAttribute(IsNotAjaxSelfRefreshablePropertyMetadata, _isNotAjaxSelfRefreshable);
                if (saver.ShouldSave(this, IncludeRuntimeJavascriptPropertyMetadata))
                    saver.AddAttribute(IncludeRuntimeJavascriptPropertyMetadata, _includeRuntimeJavascript);
                if (saver.ShouldSave(this, CachePropertyMetadata))
                    saver.AddAttribute(CachePropertyMetadata, _cache);
                if (saver.ShouldSave(this, HasValidationBehaviorPropertyMetadata))
                    saver.AddAttribute(HasValidationBehaviorPropertyMetadata, _hasValidationBehavior);
                // When the cached value is not saved, a WasSkipped=true attribute is written
                // instead. This lets LoadPropertyAttributes tell a missing value apart from a real
                // false and mark it stale.
                if (saver.ShouldSave(this, CallsNotifyWidgetPropertyMetadata))
                    saver.AddAttribute(CallsNotifyWidgetPropertyMetadata, _callsNotifyWidget);
                else
                    saver.AddAttribute(CallsNotifyWidgetWasSkippedPropertyMetadata, true);
                if (saver.ShouldSave(this, ContainsInvalidEmailWidgetsPropertyMetadata))
                    saver.AddAttribute(ContainsInvalidEmailWidgetsPropertyMetadata, _containsInvalidEmailWidgets);
                else
                    saver.AddAttribute(ContainsInvalidEmailWidgetsWasSkippedPropertyMetadata, true);
                if (saver.ShouldSave(this, PublicPropertyMetadata))
                    saver.AddAttribute(PublicPropertyMetadata, _public);
            }

            /// <summary>
            /// The image is loaded as a binary XML element rather than as an attribute, and it is
            /// matched by SavePropertyElements.
            /// </summary>
            public override void LoadPropertyElements(IObjectAttributeReader loader)
            {
                base.LoadPropertyElements(loader);
                _image = loader.GetElementBinary(ImagePropertyMetadata);
            }

            public override void SavePropertyElements(IXmlSerializer saver)
            {
                base.SavePropertyElements(saver);
                if (saver.ShouldSave(this, ImagePropertyMetadata))
                    saver.AddElement(ImagePropertyMetadata, _image);
            }

            /// <summary>
            /// Each child collection is loaded by its collection index, and only when the loader's
            /// ShouldLoad accepts that collection's metadata.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                if (loader.ShouldLoad(ReferenceParametersCollectionMetadata))
                {
                    loader.LoadChildren(this, ReferenceParametersCollectionMetadata.Index);
                }
                if (loader.ShouldLoad(CustomRuntimePropertiesCollectionMetadata))
                {
                    loader.LoadChildren(this, CustomRuntimePropertiesCollectionMetadata.Index);
                }
                if (loader.ShouldLoad(ValidRuntimePropertyCollectionMetadata))
                {
                    loader.LoadChildren(this, ValidRuntimePropertyCollectionMetadata.Index);
                }
                if (loader.ShouldLoad(OnSubmitActionCollectionMetadata))
                {
                    loader.LoadChildren(this, OnSubmitActionCollectionMetadata.Index);
                }
                if (loader.ShouldLoad(OnRenderJavascriptCollectionMetadata))
                {
                    loader.LoadChildren(this, OnRenderJavascriptCollectionMetadata.Index);
                }
                if (loader.ShouldLoad(CustomEventsCollectionMetadata))
                {
                    loader.LoadChildren(this, CustomEventsCollectionMetadata.Index);
                }
            }

            /// <summary>
            /// Saves the child collections in the same sequence InnerLoadChildren loads them.
            /// Single-valued children use SaveChild, and collections use SaveChildren with an
            /// explicit count.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.ShouldSave(this, ReferenceParametersCollectionMetadata))
                {
                    saver.SaveChildren(this, ReferenceParametersCollectionMetadata, ReferenceParameters, ReferenceParameters.Count);
                }
                if (saver.ShouldSave(this, CustomRuntimePropertiesCollectionMetadata))
                {
                    // Custom runtime properties and custom events are sorted by Key, so the XML
                    // order does not depend on in-memory order. Reference parameters keep their
                    // sequence order, because that order is written as is.
                    saver.SaveChildren(this, CustomRuntimePropertiesCollectionMetadata, CustomRuntimeProperties.OrderBy(o => o.Key), CustomRuntimeProperties.Count);
                }
                if (saver.ShouldSave(this, ValidRuntimePropertyCollectionMetadata))
                {
                    saver.SaveChild(this, ValidRuntimePropertyCollectionMetadata, ValidRuntimeProperty);
                }
                if (saver.ShouldSave(this, OnSubmitActionCollectionMetadata))
                {
                    saver.SaveChild(this, OnSubmitActionCollectionMetadata, OnSubmitAction);
                }
                if (saver.ShouldSave(this, OnRenderJavascriptCollectionMetadata))
                {
                    saver.SaveChild(this, OnRenderJavascriptCollectionMetadata, OnRenderJavascript);
                }
                if (saver.ShouldSave(this, CustomEventsCollectionMetadata))
                {
                    saver.SaveChildren(this, CustomEventsCollectionMetadata, CustomEvents.OrderBy(o => o.Key), CustomEvents.Count);
                }
            }

            /// <summary>
            /// Explicit interface implementations expose the custom events and reference parameters
            /// as read-only typed views via Cast, without copying them into new collections.
            /// </summary>
            IEnumerable<ICustomEvent> IArgumentParametersProvider<ICustomEvent>.Parameters { get { return CustomEvents.Cast<ICustomEvent>(); } }

            IEnumerable<IReferenceParameter> IArgumentParametersProvider<IReferenceParameter>.Parameters { get { return ReferenceParameters.Cast<IReferenceParameter>(); } }

            //-- IInputOrReferenceParametersProvider --//
            bool IInputOrReferenceParametersProvider<IReferenceParameter>.MayAddNewParameter
            {
                // Returns false when the block is read-only. Otherwise it asks
                // AbstractObjectKind.AllowImportOf whether a ReferenceParameter may be imported
                // into this block, and the lambda supplies null for every tag name.
                get
                {
                    if (!IsReadOnly)
                    {
                        return AbstractObjectKind.AllowImportOf(this, ReferenceParameter.Kind.Instance, (tagName) => { return null; });
                    }
                    return false;
                }
            }

            AbstractObjectKind IInputOrReferenceParametersProvider<IReferenceParameter>.ParametersKind { get { return ReferenceParameter.Kind.Instance; } }

            IReferenceParameter IInputOrReferenceParametersProvider<IReferenceParameter>.AddNewParameter(string name, AbstractType type)
            {
                // Checks MayAddNewParameter again so that direct callers cannot bypass it. A
                // read-only block, or one that refuses the import, raises
                // InvalidOperationException.
                if (!((IInputOrReferenceParametersProvider<IReferenceParameter>)this).MayAddNewParameter)
                {
                    throw new InvalidOperationException("Cannot add parameters because the object is readonly");
                }

                // The new parameter is created with this block as its parent. The type is
                // converted with as, so a type that is not an AbstractConstantDBType leaves Type
                // null rather than throwing.
                return new ReferenceParameter(this, name) { Type = type as AbstractConstantDBType };
            }

            /// <summary>
            /// A constant true for every web block, whatever its state.
            /// </summary>
            public bool HiddenWhenIndirectlyReferenced { get { return true; } }

            /// <summary>
            /// Double dispatch that hands the visitor this block through its WebBlock-specific
            /// OnEnter overload; the paired OnExit call is below.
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
            /// Runs after a merge has applied properties. The base events are raised first, then
            /// OnPropertyUpdate fires for each of this block's properties that wasSet reports,
            /// including the two cached booleans.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(DescriptionPropertyMetadata)) OnPropertyUpdate(DescriptionPropertyMetadata);
                if (wasSet(ImagePropertyMetadata)) OnPropertyUpdate(ImagePropertyMetadata);
                if (wasSet(IsNotAjaxSelfRefreshablePropertyMetadata)) OnPropertyUpdate(IsNotAjaxSelfRefreshablePropertyMetadata);
                if (wasSet(IncludeRuntimeJavascriptPropertyMetadata)) OnPropertyUpdate(IncludeRuntimeJavascriptPropertyMetadata);
                if (wasSet(CachePropertyMetadata)) OnPropertyUpdate(CachePropertyMetadata);
                if (wasSet(HasValidationBehaviorPropertyMetadata)) OnPropertyUpdate(HasValidationBehaviorPropertyMetadata);
                if (wasSet(CallsNotifyWidgetPropertyMetadata)) OnPropertyUpdate(CallsNotifyWidgetPropertyMetadata);
                if (wasSet(ContainsInvalidEmailWidgetsPropertyMetadata)) OnPropertyUpdate(ContainsInvalidEmailWidgetsPropertyMetadata);
                if (wasSet(PublicPropertyMetadata)) OnPropertyUpdate(PublicPropertyMetadata);
            }

            /// <summary>
            /// Copies each regular property from the matched foreign block. A property either goes
            /// into skippedProperties when Match says to skip it, or is assigned through its setter
            /// with SetReason.Merge. The cast throws InvalidCastException if the foreign object is
            /// not a WebBlock.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                WebBlock webBlock = (WebBlock)Match.ForeignObject;
                if (Match.SkipProperty(DescriptionPropertyMetadata))
                {
                    skippedProperties.Add(DescriptionPropertyMetadata);
                }
                else
                {
                    SetDescription(webBlock.Description, SetReason.Merge);
                }
                if (Match.SkipProperty(ImagePropertyMetadata))
                {
                    skippedProperties.Add(ImagePropertyMetadata);
                }
                else
                {
                    SetImage(webBlock.Image, SetReason.Merge);
                }
                if (Match.SkipProperty(IsNotAjaxSelfRefreshablePropertyMetadata))
                {
                    skippedProperties.Add(IsNotAjaxSelfRefreshablePropertyMetadata);
                }
                else
                {
                    SetIsNotAjaxSelfRefreshable(webBlock.IsNotAjaxSelfRefreshable, SetReason.Merge);
                }
                if (Match.SkipProperty(IncludeRuntimeJavascriptPropertyMetadata))
                {
                    skippedProperties.Add(IncludeRuntimeJavascriptPropertyMetadata);
                }
                else
                {
                    SetIncludeRuntimeJavascript(webBlock.IncludeRuntimeJavascript, SetReason.Merge);
                }
                if (Match.SkipProperty(CachePropertyMetadata))
                {
                    skippedProperties.Add(CachePropertyMetadata);
                }
                else
                {
                    SetCache(webBlock.Cache, SetReason.Merge);
                }
                if (Match.SkipProperty(HasValidationBehaviorPropertyMetadata))
                {
                    skippedProperties.Add(HasValidationBehaviorPropertyMetadata);
                }
                else
                {
                    SetHasValidationBehavior(webBlock.HasValidationBehavior, SetReason.Merge);
                }
                if (Match.SkipProperty(CallsNotifyWidgetPropertyMetadata))
                {
                    skippedProperties.Add(CallsNotifyWidgetPropertyMetadata);
                }
                else
                {
                    // Cached values are merged like plain properties here. InnerRefreshState
                    // invalidates them afterwards for merged objects, so they are recomputed from
                    // the merged content.
                    SetCallsNotifyWidget(webBlock.CallsNotifyWidget, SetReason.Merge);
                }
                if (Match.SkipProperty(ContainsInvalidEmailWidgetsPropertyMetadata))
                {
                    skippedProperties.Add(ContainsInvalidEmailWidgetsPropertyMetadata);
                }
                else
                {
                    SetContainsInvalidEmailWidgets(webBlock.ContainsInvalidEmailWidgets, SetReason.Merge);
                }
                if (Match.SkipProperty(PublicPropertyMetadata))
                {
                    skippedProperties.Add(PublicPropertyMetadata);
                }
                else
                {
                    SetPublic(webBlock.Public, SetReason.Merge);
                }
            }

            /// <summary>
            /// Sealed and always false, so a web block is never excluded from any scope, whatever
            /// the context or property being edited.
            /// </summary>
            protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
            {
                return false;
            }

            /// <summary>
            /// Wraps the block in a WebBlockScopeEntry tied to the given parent entry and context.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new WebBlockScopeEntry(parent, context, this);
            }

            /// <summary>
            /// Top-level scope lookups inside this block go through a WebBlockScopeCache built on
            /// this instance.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new WebBlockScopeCache(this);
            }

            /// <summary>
            /// The setter notifies the owning eSpace on every false assignment, even when the flag
            /// is already false. It records an undo change only when the stored value actually
            /// changes.
            /// </summary>
            private bool CallsNotifyWidgetValueIsValid
            {
                get
                {
                    return _callsNotifyWidgetValueIsValid;
                }
                set
                {
                    // First invalidate preempting cache (the one this depends on), then invalidate anything that depends on this
                    if (!value) OwnerESpace.OnCachePropertyInvalidation(this);

                    // The change record is created before the field is assigned, so the undo
                    // operation can capture the old value through the getter and setter delegates.
                    if (value != _callsNotifyWidgetValueIsValid)
                    {
                        Operations.CreateChangeField(this,
                            _callsNotifyWidgetValueIsValidGetter,
                            _callsNotifyWidgetValueIsValidSetter,
                            typeof(bool));

                        _callsNotifyWidgetValueIsValid = value;
                    }
                }
            }

            /// <summary>
            /// Marks CallsNotifyWidget stale through the property setter, so the eSpace is notified
            /// and the change can be undone.
            /// </summary>
            internal void InvalidateCallsNotifyWidget()
            {
                CallsNotifyWidgetValueIsValid = false;
            }

            /// <summary>
            /// Mirrors CallsNotifyWidgetValueIsValid for the ContainsInvalidEmailWidgets cache. It
            /// notifies on every false assignment and records undo only on a real change.
            /// </summary>
            private bool ContainsInvalidEmailWidgetsValueIsValid
            {
                get
                {
                    return _containsInvalidEmailWidgetsValueIsValid;
                }
                set
                {
                    // First invalidate preempting cache (the one this depends on), then invalidate anything that depends on this
                    if (!value) OwnerESpace.OnCachePropertyInvalidation(this);

                    // The undo record is taken before assignment, just as in the CallsNotifyWidget
                    // flag setter.
                    if (value != _containsInvalidEmailWidgetsValueIsValid)
                    {
                        Operations.CreateChangeField(this,
                            _containsInvalidEmailWidgetsValueIsValidGetter,
                            _containsInvalidEmailWidgetsValueIsValidSetter,
                            typeof(bool));

                        _containsInvalidEmailWidgetsValueIsValid = value;
                    }
                }
            }

            /// <summary>
            /// Marks ContainsInvalidEmailWidgets stale. It is used by InvalidateAllCacheProperties
            /// and by InnerRefreshState on import or merge.
            /// </summary>
            internal void InvalidateContainsInvalidEmailWidgets()
            {
                ContainsInvalidEmailWidgetsValueIsValid = false;
            }

            //--- Overrides of properties/methods of cached properties ---///
            internal override void InvalidateAllCacheProperties()
            {
                // Base cached properties are invalidated first, then both of this block's cached
                // values, so one call marks everything for recomputation.
                base.InvalidateAllCacheProperties();

                InvalidateCallsNotifyWidget();
                InvalidateContainsInvalidEmailWidgets();
            }

            /// <summary>
            /// True if the base or either of this block's flags reports a stale value. For example,
            /// a block with only ContainsInvalidEmailWidgets stale still returns true.
            /// </summary>
            internal override bool HasInvalidCacheProperties
            {
                get { return base.HasInvalidCacheProperties ||
                        !CallsNotifyWidgetValueIsValid ||
                        !ContainsInvalidEmailWidgetsValueIsValid; }
            }

            /// <summary>
            /// Only stale values are recomputed, so a valid cache costs nothing. Each flag is set
            /// true before the recalculated value is assigned, so the property is already marked
            /// valid when its new value is stored.
            /// </summary>
            internal override void RefreshCacheProperties()
            {
                base.RefreshCacheProperties();

                if (!CallsNotifyWidgetValueIsValid)
                {
                    CallsNotifyWidgetValueIsValid = true;
                    CallsNotifyWidget = CalculateCallsNotifyWidget();
                }

                if (!ContainsInvalidEmailWidgetsValueIsValid)
                {
                    ContainsInvalidEmailWidgetsValueIsValid = true;
                    ContainsInvalidEmailWidgets = CalculateContainsInvalidEmailWidgets();
                }
            }

            /// <summary>
            /// Sets the backing fields directly instead of going through the setters. Loading
            /// therefore creates no undo records and no eSpace notifications, and treats the loaded
            /// values as current.
            /// </summary>
            internal override void OnAfterLoad()
            {
                base.OnAfterLoad();

                _callsNotifyWidgetValueIsValid = true;
                _containsInvalidEmailWidgetsValueIsValid = true;
            }

            /// <summary>
            /// For imported or merged objects, it invalidates caches and makes sure an on-render
            /// JavaScript object exists before the base refresh runs. It then bumps preview
            /// generations when IncludeRuntimeJavascript was set.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                //- For value that are cached, we need to allow them to be invalidated before
                //refreshing them (so they can be refreshed from the next widget).
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    InvalidateAllCacheProperties();
                }

                // An imported or merged block with no OnRenderJavascript gets a new RichJavaScript
                // constructed with this block, so later code does not find the on-render script
                // missing.
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    if (OnRenderJavascript == null) new RichJavaScript(this);
                }

                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                // Changing IncludeRuntimeJavascript alters generated output, so the preview
                // generation of this block and of every block that references it is increased.
                if (wasSet(IncludeRuntimeJavascriptPropertyMetadata))
                {
                    IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    IncreaseReferersPreviewGeneration();
                }
            }

            /// <summary>
            /// Explicit IObjectWithDescription members map the description metadata and the
            /// complete description onto this block's own Description property.
            /// </summary>
            PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata { get { return DescriptionPropertyMetadata; } }
            string IObjectWithDescription.CompleteDescription { get { return Description; } }
        }
    }
}
