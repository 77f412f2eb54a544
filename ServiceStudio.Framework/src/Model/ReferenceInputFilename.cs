/*
 * Models a file-input widget (its HTML tag is "input") that can sit under many kinds of parent and
 * adds five layout properties: the strings Width, MarginLeft and MarginTop, and the enums
 * EffectiveWidth and EffectiveMarginLeft. The static constructor wires each property's field
 * accessors, metadata and property descriptor, and the instance constructors then replace
 * Undefined effective values with defaults while holding the write lock. Undo copies, binary
 * serialization, XML load and XML save all move the same five fields, keyed by their metadata.
 * Merging copies unskipped values from the matched foreign widget, and refresh bumps preview
 * generations when any of the five changed.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Merge;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Telemetry;
using System.Linq;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Telemetry;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ReferenceInputFilename : AbstractReferenceTopLevelWidgetWithParentEditRecord, IInputFilename
        {
                /// <summary>
                /// Static caches shared by every instance; specificProperties is filled lazily by
                /// SpecificPropertyCollection and propertyCollection by PropertyCollection.
                /// </summary>
                private static List<IPropertyDescriptor> specificProperties;
                /// <summary>
                /// If still null when PropertyCollection is first read, it is created as an empty
                /// list, and its entries are placed ahead of the specific ones.
                /// </summary>
                private static List<IPropertyDescriptor> inheritedProperties;
                private static List<IPropertyDescriptor> propertyCollection;
            #region Attributes
                /// <summary>
                /// Runs once per type. The metadata objects are created before the descriptors,
                /// although the descriptors reach metadata only through lambdas such as o =&gt;
                /// WidthPropertyMetadata, so they read it at call time.
                /// </summary>
                static ReferenceInputFilename()
                {
                    // Raw field accessors: they bypass the public property setters, unlike the
                    // descriptors below.
                    _widthGetter = obj => obj._width;
                    _widthSetter = (obj, val) => obj._width = val;
                    _marginLeftGetter = obj => obj._marginLeft;
                    _marginLeftSetter = (obj, val) => obj._marginLeft = val;
                    _marginTopGetter = obj => obj._marginTop;
                    _marginTopSetter = (obj, val) => obj._marginTop = val;
                    _effectiveWidthGetter = obj => obj._effectiveWidth;
                    _effectiveWidthSetter = (obj, val) => obj._effectiveWidth = val;
                    _effectiveMarginLeftGetter = obj => obj._effectiveMarginLeft;
                    _effectiveMarginLeftSetter = (obj, val) => obj._effectiveMarginLeft = val;
                    _widthPropertyMetadata = new PropertyMetadata("Width", "Width", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false);
                    _marginLeftPropertyMetadata = new PropertyMetadata("MarginLeft", "MarginLeft", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false);
                    _marginTopPropertyMetadata = new PropertyMetadata("MarginTop", "MarginTop", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false);
                    // The two effective properties differ from the three plain ones in their
                    // metadata only by a null second argument and a true final flag.
                    _effectiveWidthPropertyMetadata = new PropertyMetadata("EffectiveWidth", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true);
                    _effectiveMarginLeftPropertyMetadata = new PropertyMetadata("EffectiveMarginLeft", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true);
                    // The descriptor's getter and setter go through the public Width property
                    // rather than _width, so edits made through it pass through whatever that
                    // setter does.
                    WidthPropertyDescriptor = new WidthPropertyDescriptor<ReferenceInputFilename>(new PropertyDescriptorInfo(PropertyType.Width, "Width", "Width", null, null, false, false, false, true, false, true, false, (obj) => null, null), o => WidthPropertyMetadata, obj => obj.Width, (obj, val) => obj.Width = val);
                    MarginLeftPropertyDescriptor = new HorizontalMarginPropertyDescriptor<ReferenceInputFilename>(new PropertyDescriptorInfo(PropertyType.MarginLeft, "MarginLeft", "Margin Left", null, null, false, false, false, true, false, true, false, (obj) => null, null), o => MarginLeftPropertyMetadata, obj => obj.MarginLeft, (obj, val) => obj.MarginLeft = val);
                    MarginTopPropertyDescriptor = new VerticalMarginPropertyDescriptor<ReferenceInputFilename>(new PropertyDescriptorInfo(PropertyType.MarginTop, "MarginTop", "Margin Top", null, null, false, false, false, true, false, true, false, (obj) => null, null), o => MarginTopPropertyMetadata, obj => obj.MarginTop, (obj, val) => obj.MarginTop = val);
                    // The enum descriptors take their default from the instance's
                    // EffectiveWidthDefaultValue or EffectiveMarginLeftDefaultValue, while the
                    // three string descriptors return null as the default.
                    EffectiveWidthPropertyDescriptor = new EnumPropertyDescriptor<ReferenceInputFilename, EffectiveWidthType>(new PropertyDescriptorInfo(PropertyType.Enumeration, "EffectiveWidth", "EffectiveWidth", null, null, false, false, false, false, false, false, false, (obj) => ((ReferenceInputFilename) obj).EffectiveWidthDefaultValue, null), o => EffectiveWidthPropertyMetadata, obj => obj.EffectiveWidth, (obj, val) => obj.EffectiveWidth = val);
                    EffectiveMarginLeftPropertyDescriptor = new EnumPropertyDescriptor<ReferenceInputFilename, EffectiveMarginLeftType>(new PropertyDescriptorInfo(PropertyType.Enumeration, "EffectiveMarginLeft", "EffectiveMarginLeft", null, null, false, false, false, false, false, false, false, (obj) => ((ReferenceInputFilename) obj).EffectiveMarginLeftDefaultValue, null), o => EffectiveMarginLeftPropertyMetadata, obj => obj.EffectiveMarginLeft, (obj, val) => obj.EffectiveMarginLeft = val);
                }

                    // Initialize Attributes with default values from metadata if they weren't already
                    private void InitializeDefaultValues()
                    {
                        // Undefined acts as the "not yet set" marker: a freshly built widget still
                        // holds Undefined, so it gets the default, while a value that is already
                        // set is kept.
                        if (EffectiveWidth == EffectiveWidthType.Undefined)
                        {
                            EffectiveWidth = EffectiveWidthDefaultValue;
                        }
                        if (EffectiveMarginLeft == EffectiveMarginLeftType.Undefined)
                        {
                            EffectiveMarginLeft = EffectiveMarginLeftDefaultValue;
                        }
                    }
            #endregion


            #region Constructors
                /// <summary>
                /// Each typed overload only casts its parent to
                /// IParent&lt;AbstractReferenceTopLevelWidget&gt; and chains to the general
                /// constructor, so every public path runs the same initialization.
                /// </summary>
                public ReferenceInputFilename(ReferenceWebBlock parent) : this((IParent<AbstractReferenceTopLevelWidget>) parent) { }
                public ReferenceInputFilename(ReferenceCustomPlaceholderWidget parent) : this((IParent<AbstractReferenceTopLevelWidget>) parent) { }

                /// <summary>
                /// These overloads limit, at compile time, which parent kinds a caller can pass
                /// directly.
                /// </summary>
                public ReferenceInputFilename(AbstractReferenceCell parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
                public ReferenceInputFilename(AbstractReferenceContainer parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
                public ReferenceInputFilename(ReferenceIfBranch parent ) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
                public ReferenceInputFilename(ReferenceListRecords parent ) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
                public ReferenceInputFilename(ReferenceLink parent ) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
                public ReferenceInputFilename(ReferenceEmailLink parent ) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
                public ReferenceInputFilename(ReferencePlaceholder parent ) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
                public ReferenceInputFilename(ReferencePlaceholderArgument parent ) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }

                /// <summary>
                /// The base constructor runs first with the parent; the default values are set
                /// afterwards.
                /// </summary>
                public ReferenceInputFilename(IParent<AbstractReferenceTopLevelWidget> parent) : base( parent)
                {
                    // The lock covers both default initialization and OnAfterInit so they happen
                    // as one step; the finally block releases it even if either call throws.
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
                
                /// <summary>
                /// Key-only construction skips the lock, InitializeDefaultValues and OnAfterInit,
                /// so effective values stay whatever the base left.
                /// </summary>
                private ReferenceInputFilename(ObjectKey key) : base(key) { }

                /// <summary>
                /// Same sequence as the public parent constructor, but with an explicit ObjectKey
                /// passed to the base.
                /// </summary>
                [ModelAPIConstructor]
                internal ReferenceInputFilename(IParent<AbstractReferenceTopLevelWidget> parent, ObjectKey key) : base(parent, key)
                {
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
            #endregion

            #region Persistence

            // Copy Constructor (Undo)
            public ReferenceInputFilename(IUndoDeserializer reader) : base(reader)
            {
                // The five reads follow the same order in which Serialize writes the fields:
                // width, marginLeft, marginTop, effectiveWidth, effectiveMarginLeft; changing the
                // order on either side would assign values to the wrong fields.
                reader.Read(out _width);
                reader.Read(out _marginLeft);
                reader.Read(out _marginTop);
                reader.Read(out _effectiveWidth);
                reader.Read(out _effectiveMarginLeft);
            }

            // User Interface Persistence
            public override void Serialize(IBinarySerializer writer)
            {
                // The base state is written first; the undo copy constructor reads it back through
                // base(reader) before these fields.
                base.Serialize(writer);
                // Each field is written only when the writer's ShouldSerialize accepts that
                // property's metadata.
                if (writer.ShouldSerialize(WidthPropertyMetadata))
                {
                    writer.Write(_width);
                }
                if (writer.ShouldSerialize(MarginLeftPropertyMetadata))
                {
                    writer.Write(_marginLeft);
                }
                if (writer.ShouldSerialize(MarginTopPropertyMetadata))
                {
                    writer.Write(_marginTop);
                }
                
                if (writer.ShouldSerialize(EffectiveWidthPropertyMetadata))
                {
                    writer.Write(_effectiveWidth);
                }
                if (writer.ShouldSerialize(EffectiveMarginLeftPropertyMetadata))
                {
                    writer.Write(_effectiveMarginLeft);
                }
                
            }

            // Load
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                // Fields are assigned directly rather than through the property setters, so
                // loading does not go through the setter path.
                base.LoadPropertyAttributes(loader);
                _width = loader.GetString(WidthPropertyMetadata);
                _marginLeft = loader.GetString(MarginLeftPropertyMetadata);
                _marginTop = loader.GetString(MarginTopPropertyMetadata);
                
                // Enum values are read with GetEnum typed to each property's enumeration.
                _effectiveWidth = loader.GetEnum<EffectiveWidthType>(EffectiveWidthPropertyMetadata);
                _effectiveMarginLeft = loader.GetEnum<EffectiveMarginLeftType>(EffectiveMarginLeftPropertyMetadata);
                
            }

            // Save
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);

                // ShouldSave gets both this widget and the metadata, so the decision can depend on
                // the instance as well as on the property.
                if (saver.ShouldSave(this, WidthPropertyMetadata))
                {
                    saver.AddAttribute(WidthPropertyMetadata, _width);
                }
                if (saver.ShouldSave(this, MarginLeftPropertyMetadata))
                {
                    saver.AddAttribute(MarginLeftPropertyMetadata, _marginLeft);
                }
                if (saver.ShouldSave(this, MarginTopPropertyMetadata))
                {
                    saver.AddAttribute(MarginTopPropertyMetadata, _marginTop);
                }
                if (saver.ShouldSave(this, EffectiveWidthPropertyMetadata))
                {
                    // The enum fields are passed to AddAttribute just like the string ones.
                    saver.AddAttribute(EffectiveWidthPropertyMetadata, _effectiveWidth);
                }
                if (saver.ShouldSave(this, EffectiveMarginLeftPropertyMetadata))
                {
                    saver.AddAttribute(EffectiveMarginLeftPropertyMetadata, _effectiveMarginLeft);
                }
            }
            #endregion 

            #region Visitor's Pattern
                /// <summary>
                /// Double dispatch: visitor.Visit(this) picks the overload for this concrete type,
                /// and the sealed override keeps subclasses from changing it.
                /// </summary>
                [global::System.Diagnostics.DebuggerNonUserCode]
                public sealed override void Accept(WidgetVisitor visitor)
                {
                    visitor.Visit(this);
                }

                /// <summary>
                /// Entry hook of the recursive walk; the returned VisitorResult comes straight from
                /// the visitor's OnEnter for this type.
                /// </summary>
                protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
                {
                    return visitor.OnEnter(this);
                }

                /// <summary>
                /// Matching exit hook, called by the base walk after the enter step.
                /// </summary>
                protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
                {
                    visitor.OnExit(this);
                }

                /// <summary>
                /// Fixed tag used when the widget is rendered as HTML.
                /// </summary>
                [global::System.Diagnostics.DebuggerNonUserCode]
                public override string HtmlTag
                {
                    [global::System.Diagnostics.DebuggerNonUserCode]
                    get { return "input"; }
                }

                /// <summary>
                /// Base CSS entries are added first, then GridLayout adds its layout-derived
                /// entries to the same dictionary.
                /// </summary>
                public override void GetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
                {
                    base.GetCssPropertiesFromWidgetProperties(dictionary);

                    GridLayout.GetCssPropertiesFromWidgetProperties(dictionary);
                }

                /// <summary>
                /// Recomputes the cached effective layout values from the grid layout.
                /// </summary>
                public void InvalidateLayoutCacheProperties()
                {
                    // Guard: allowed only while the owning ESpace is upgrading or a merge is in
                    // progress. For example, IsUpgrading false with MergeStep NotMerging throws
                    // InvalidOperationException before either value is touched.
                    if (!this.OwnerESpace.IsUpgrading && this.OwnerESpace.MergeStep == global::ServiceStudio.Merge.MergeStep.NotMerging)
                    {
                        throw new System.InvalidOperationException();
                    }

                    // Assigned through the properties, so the same setter path as any other change
                    // is used.
                    EffectiveWidth = GridLayout.ComputeEffectiveWidth();
                    EffectiveMarginLeft = GridLayout.ComputeEffectiveMarginLeft();

                }

                /// <summary>
                /// After the base handles the move, GridLayout receives both the old and the new
                /// index so its layout state follows the widget.
                /// </summary>
                protected override void OnAfterMovedInParent(int oldIndexInParent, int newIndexInParent)
                {
                    base.OnAfterMovedInParent(oldIndexInParent, newIndexInParent);
                    GridLayout.OnAfterWidgetMovedInParent(oldIndexInParent, newIndexInParent);

                }
                /// <summary>
                /// Same idea for removal; only the old index exists, since the widget no longer has
                /// a position.
                /// </summary>
                protected override void OnAfterRemovedFromParent(int oldIndexInParent)
                {
                    base.OnAfterRemovedFromParent(oldIndexInParent);
                    GridLayout.OnAfterWidgetRemovedFromParent(oldIndexInParent);

                }
                /// <summary>
                /// Base events fire first; then each of the five properties that wasSet reports as
                /// changed by the merge gets exactly one OnPropertyUpdate.
                /// </summary>
                protected override void CallEventsForMergedProperties(global::System.Func<PropertyMetadata, bool> wasSet)
                {
                    base.CallEventsForMergedProperties(wasSet);
                    if (wasSet(WidthPropertyMetadata))
                    {
                        OnPropertyUpdate(WidthPropertyMetadata);
                    }
                    if (wasSet(MarginLeftPropertyMetadata))
                    {
                        OnPropertyUpdate(MarginLeftPropertyMetadata);
                    }
                    if (wasSet(MarginTopPropertyMetadata))
                    {
                        OnPropertyUpdate(MarginTopPropertyMetadata);
                    }
                    
                    if (wasSet(EffectiveWidthPropertyMetadata))
                    {
                        OnPropertyUpdate(EffectiveWidthPropertyMetadata);
                    }
                    if (wasSet(EffectiveMarginLeftPropertyMetadata))
                    {
                        OnPropertyUpdate(EffectiveMarginLeftPropertyMetadata);
                    }
                    

                }
                /// <summary>
                /// Runs after the base merges its own properties; skippedProperties is the same set
                /// the base fills, so the caller sees the skips from both levels.
                /// </summary>
                internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
                {
                    base.MergeRegularProperties(skippedProperties);

                    // Match.ForeignObject is cast to this type; if it held another type, the cast
                    // would throw InvalidCastException.
                    ReferenceInputFilename match = (ReferenceInputFilename)Match.ForeignObject;

                    // Each property is either recorded as skipped or set from the foreign widget
                    // with SetReason.Merge, never both.
                    if (Match.SkipProperty(WidthPropertyMetadata))
                    {
                        skippedProperties.Add(WidthPropertyMetadata);
                    }
                    else
                    {
                        SetWidth(match.Width, SetReason.Merge);
                    }
                    if (Match.SkipProperty(MarginLeftPropertyMetadata))
                    {
                        skippedProperties.Add(MarginLeftPropertyMetadata);
                    }
                    else
                    {
                        SetMarginLeft(match.MarginLeft, SetReason.Merge);
                    }
                    if (Match.SkipProperty(MarginTopPropertyMetadata))
                    {
                        skippedProperties.Add(MarginTopPropertyMetadata);
                    }
                    else
                    {
                        SetMarginTop(match.MarginTop, SetReason.Merge);
                    }
                    
                    if (Match.SkipProperty(EffectiveWidthPropertyMetadata))
                    {
                        skippedProperties.Add(EffectiveWidthPropertyMetadata);
                    }
                    else
                    {
                        // The effective values are merged like the plain ones instead of being
                        // recomputed here.
                        SetEffectiveWidth(match.EffectiveWidth, SetReason.Merge);
                    }
                    if (Match.SkipProperty(EffectiveMarginLeftPropertyMetadata))
                    {
                        skippedProperties.Add(EffectiveMarginLeftPropertyMetadata);
                    }
                    else
                    {
                        SetEffectiveMarginLeft(match.EffectiveMarginLeft, SetReason.Merge);
                    }

                }

            #endregion

            #region Scope
                public override sealed ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
                {
                    return new ReferenceInputFilenameScopeEntry(parent, context, this);
                }

                protected override ScopeCache CreateTopLevelScopeEntriesCache()
                {
                    return new ReferenceInputFilenameScopeCache(this);
                }
            #endregion

            /// <summary>
            /// The base refresh runs first; this override only adds preview invalidation for the
            /// five layout properties.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, global::System.Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                // A change to any one of the five is enough, e.g. only MarginTop set still bumps
                // both this widget's and its referers' preview generations.
                if (wasSet(WidthPropertyMetadata) || wasSet(MarginLeftPropertyMetadata) || wasSet(MarginTopPropertyMetadata) || wasSet(EffectiveWidthPropertyMetadata) || wasSet(EffectiveMarginLeftPropertyMetadata))
                {
                    IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    // Widgets referring to this one also get a new preview generation, so their
                    // previews are invalidated too.
                    IncreaseReferersPreviewGeneration();
                } 
            }
            /// <summary>
            /// Built on first read and then reused by every instance; the order here is the order
            /// handed to PropertyCollection.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection  
            {
                get
                {
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>
                        {
                            WidthPropertyDescriptor,
                            MarginLeftPropertyDescriptor,
                            MarginTopPropertyDescriptor,
                            
                            EffectiveWidthPropertyDescriptor,
                            EffectiveMarginLeftPropertyDescriptor,
                        };
                    }                    
                    return specificProperties;
                }
            }

            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locking on the type object lets only one thread at a time run the lazy
                    // creation below.
                    lock (typeof(ReferenceInputFilename))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>();
                        }
                        
                        // Built once: inherited entries first, then the specific ones;
                        // CustomizePropertiesOrder may then rearrange the combined list in place
                        // before it is cached.
                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties); //main properties
                            propertyCollection.AddRange(SpecificPropertyCollection); //child properties

                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }
            /// <summary>
            /// Returns the shared static style descriptor from the base widget class rather than a
            /// type-specific one.
            /// </summary>
            public override PropertyDescriptor GetStyleProperty()
            {
                return AbstractReferenceTopLevelWidgetWithParentEditRecord.StylePropertyDescriptor;
            }
            /// <summary>
            /// Delegates to the shared IInputFilename helper; the cast selects the overload written
            /// for this interface.
            /// </summary>
            public override string GetHtmlAttributeValue(string attribute)
            {
                return WidgetExtensions.GetHtmlAttributeValue((IInputFilename)this, attribute);
            }

        }
    }
}
