/*
 * Models a check box widget inside a reference tree that adds five layout properties to its base
 * class: the free-text Width, MarginLeft and MarginTop, and the computed EffectiveWidth and
 * EffectiveMarginLeft enums. Every public setter goes through a private Set method. That method
 * skips equal values, takes the write lock, passes a static getter/setter pair to
 * Operations.CreateChangeField before overwriting the field, and then raises OnPropertyUpdate. The
 * undo constructor, binary Serialize, XML load/save and merge code all handle the same five fields
 * in one order: width, margin left, margin top, effective width, effective margin left. A lazily
 * built grid layout helper supplies CSS and recomputes the effective values, and static descriptor
 * lists expose the properties to editors.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.ObjectKeys;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Commands;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.PluginAPI;
using ServiceStudio.Serialization;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Telemetry;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Scope;
using ServiceStudio.Model.HtmlModel;
using PropertyDescriptor = global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ReferenceCheckBox : ServiceStudio.Model.WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation, BridaNia.Model.UI.Web.Widgets.ICheckBoxWidgetSignature, ICheckBox, ISubmittableWidget
        {
            /// <summary>
            /// Static, so every instance shares it. PropertyCollection creates it on first use
            /// under the type lock and copies it ahead of the specific descriptors.
            /// </summary>
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Returns the single shared kind object for ReferenceCheckBox through the generic
            /// Instance member, so all instances report the same kind.
            /// </summary>
            public sealed override WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationKind AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationKind => WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationKind<WebWidgets.ReferenceCheckBox.Kind>.Instance;

            #region Private Fields
            /// <summary>
            /// Backing fields for the five properties. The undo constructor, LoadPropertyAttributes
            /// and the static setters assign them directly, bypassing the Set methods, so those
            /// paths raise no update event and record no change.
            /// </summary>
            private string _width;
            private string _marginLeft;
            private string _marginTop;
            private EffectiveWidthType _effectiveWidth;
            private EffectiveMarginLeftType _effectiveMarginLeft;
            #endregion

            #region Static Getters/Setters

            /// <summary>
            /// These static accessor pairs give Operations.CreateChangeField raw field access
            /// without capturing an instance. They hide same-named base members through new and
            /// touch the fields with no lock, equality check or notification. Each pair must read
            /// and write the same field that its Set method changes.
            /// </summary>
            private new static readonly System.Func<ReferenceCheckBox, string> _widthGetter = (obj) => {
                return obj._width;
            };
            private new static readonly System.Action<ReferenceCheckBox, string> _widthSetter = (obj, val) => {
                obj._width = val;
            };
            private new static readonly System.Func<ReferenceCheckBox, string> _marginLeftGetter = (obj) => {
                return obj._marginLeft;
            };
            private new static readonly System.Action<ReferenceCheckBox, string> _marginLeftSetter = (obj, val) => {
                obj._marginLeft = val;
            };
            private new static readonly System.Func<ReferenceCheckBox, string> _marginTopGetter = (obj) => {
                return obj._marginTop;
            };
            private new static readonly System.Action<ReferenceCheckBox, string> _marginTopSetter = (obj, val) => {
                obj._marginTop = val;
            };
            private new static readonly System.Func<ReferenceCheckBox, EffectiveWidthType> _effectiveWidthGetter = (obj) => {
                return obj._effectiveWidth;
            };
            private new static readonly System.Action<ReferenceCheckBox, EffectiveWidthType> _effectiveWidthSetter = (obj, val) => {
                obj._effectiveWidth = val;
            };
            private new static readonly System.Func<ReferenceCheckBox, EffectiveMarginLeftType> _effectiveMarginLeftGetter = (obj) => {
                return obj._effectiveMarginLeft;
            };
            private new static readonly System.Action<ReferenceCheckBox, EffectiveMarginLeftType> _effectiveMarginLeftSetter = (obj, val) => {
                obj._effectiveMarginLeft = val;
            };
            #endregion

            #region Static Initializers

            /// <summary>
            /// Fills only the effective enums that are still Undefined and leaves values already
            /// set untouched. For example, an Undefined EffectiveWidth becomes
            /// EffectiveWidthDefaultValue, which is Auto. The assignments go through the public
            /// setters, so they are recorded and notified like any other change. The three string
            /// properties are not touched here.
            /// </summary>
            private static void InitializeDefaultValues(ReferenceCheckBox instance)
            {
                if (instance.EffectiveWidth == EffectiveWidthType.Undefined)
                {
                    instance.EffectiveWidth = instance.EffectiveWidthDefaultValue;
                }

                if (instance.EffectiveMarginLeft == EffectiveMarginLeftType.Undefined)
                {
                    instance.EffectiveMarginLeft = instance.EffectiveMarginLeftDefaultValue;
                }
            }
            #endregion

            #region PropertyMetadata
            /// <summary>
            /// These metadata objects are the keys by which the serializers, loader, merge and
            /// refresh code below identify each property. The three layout entries hide same-named
            /// base members.
            /// </summary>
            public new static PropertyMetadata WidthPropertyMetadata = new PropertyMetadata("Width",
                "Width", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null
                );

            public new static PropertyMetadata MarginLeftPropertyMetadata = new PropertyMetadata("MarginLeft",
                "MarginLeft", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null
                );

            public new static PropertyMetadata MarginTopPropertyMetadata = new PropertyMetadata("MarginTop",
                "MarginTop", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null
                );

            /// <summary>
            /// The effective entries differ from the layout entries by passing null as the second
            /// argument and true as the last boolean flag.
            /// </summary>
            public static PropertyMetadata EffectiveWidthPropertyMetadata = new PropertyMetadata("EffectiveWidth",
            null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null
            );

            public static PropertyMetadata EffectiveMarginLeftPropertyMetadata = new PropertyMetadata("EffectiveMarginLeft",
            null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null
            );
            #endregion

            #region PropertyDescriptor

            /// <summary>
            /// Each descriptor routes its get and set lambdas through the public property, so an
            /// edit made through a descriptor takes the lock, records the change and notifies. The
            /// layout descriptors report null as their default value.
            /// </summary>
            public new static readonly WidthPropertyDescriptor<ReferenceCheckBox> WidthPropertyDescriptor = new WidthPropertyDescriptor<ReferenceCheckBox>(
                new PropertyDescriptorInfo(PropertyType.Width, "Width", "Width", null, null, false, false, false, true, false, true, false, (obj) => null, null), 
                (o) => ReferenceCheckBox.WidthPropertyMetadata, 
                (obj) => obj.Width, 
                (obj, val) => obj.Width = val
            );

            public new static readonly HorizontalMarginPropertyDescriptor<ReferenceCheckBox> MarginLeftPropertyDescriptor = new HorizontalMarginPropertyDescriptor<ReferenceCheckBox>(
                new PropertyDescriptorInfo(PropertyType.MarginLeft, "MarginLeft", "Margin Left", null, null, false, false, false, true, false, true, false, (obj) => null, null), 
                (o) => ReferenceCheckBox.MarginLeftPropertyMetadata, 
                (obj) => obj.MarginLeft, 
                (obj, val) => obj.MarginLeft = val
            );

            public new static readonly VerticalMarginPropertyDescriptor<ReferenceCheckBox> MarginTopPropertyDescriptor = new VerticalMarginPropertyDescriptor<ReferenceCheckBox>(
                new PropertyDescriptorInfo(PropertyType.MarginTop, "MarginTop", "Margin Top", null, null, false, false, false, true, false, true, false, (obj) => null, null), 
                (o) => ReferenceCheckBox.MarginTopPropertyMetadata, 
                (obj) => obj.MarginTop, 
                (obj, val) => obj.MarginTop = val
            );

            /// <summary>
            /// The default-value lambda casts its argument to ReferenceCheckBox, so it must only
            /// receive instances of this class. It yields Auto through EffectiveWidthDefaultValue,
            /// and the margin descriptor below works the same way.
            /// </summary>
            public static readonly EnumPropertyDescriptor<ReferenceCheckBox, EffectiveWidthType> EffectiveWidthPropertyDescriptor = new EnumPropertyDescriptor<ReferenceCheckBox, EffectiveWidthType>(
                    new PropertyDescriptorInfo(PropertyType.Enum, "EffectiveWidth", "EffectiveWidth", null, null, false, false, false, false, false, false, false,
                    (obj) => ((ReferenceCheckBox)obj).EffectiveWidthDefaultValue, null),
                (o) => EffectiveWidthPropertyMetadata,    
                (obj) => obj.EffectiveWidth,
                (obj, val) => obj.EffectiveWidth = val
            );

            public static readonly EnumPropertyDescriptor<ReferenceCheckBox, EffectiveMarginLeftType> EffectiveMarginLeftPropertyDescriptor = new EnumPropertyDescriptor<ReferenceCheckBox, EffectiveMarginLeftType>(
                    new PropertyDescriptorInfo(PropertyType.Enum, "EffectiveMarginLeft", "EffectiveMarginLeft", null, null, false, false, false, false, false, false, false,
                    (obj) => ((ReferenceCheckBox)obj).EffectiveMarginLeftDefaultValue, null),
                (o) => EffectiveMarginLeftPropertyMetadata,    
                (obj) => obj.EffectiveMarginLeft,
                (obj, val) => obj.EffectiveMarginLeft = val
            );
            #endregion

            #region Properties

            /// <summary>
            /// Reads return the field without taking any lock. Writes go through SetWidth with
            /// PropertyChanged as the reason.
            /// </summary>
            public string Width
            {
                get { return _width; }
                set { SetWidth(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// string.Equals treats two nulls as equal, so setting null on a null width does
            /// nothing, while an empty string differs from null and is recorded. CreateChangeField
            /// runs before the assignment, so it can still read the old value through the getter.
            /// The finally block releases the write lock even when the change record or the update
            /// event throws.
            /// </summary>
            private void SetWidth(string value, SetReason reason)
            {
                if (!string.Equals(_width, value))
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _widthGetter, _widthSetter, WidthPropertyDescriptor.PropertyCSharpType);
                        _width = value;
                        OnPropertyUpdate(WidthPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            public string MarginLeft
            {
                get { return _marginLeft; }
                set { SetMarginLeft(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// Same change protocol as SetWidth for the left margin, keyed by
            /// MarginLeftPropertyMetadata.
            /// </summary>
            private void SetMarginLeft(string value, SetReason reason)
            {
                if (!string.Equals(_marginLeft, value))
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _marginLeftGetter, _marginLeftSetter, MarginLeftPropertyDescriptor.PropertyCSharpType);
                        _marginLeft = value;
                        OnPropertyUpdate(MarginLeftPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            public string MarginTop
            {
                get { return _marginTop; }
                set { SetMarginTop(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// Same protocol for the top margin. MarginTop has no effective counterpart, so
            /// InvalidateLayoutCacheProperties does not recompute anything from it.
            /// </summary>
            private void SetMarginTop(string value, SetReason reason)
            {
                if (!string.Equals(_marginTop, value))
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _marginTopGetter, _marginTopSetter, MarginTopPropertyDescriptor.PropertyCSharpType);
                        _marginTop = value;
                        OnPropertyUpdate(MarginTopPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            public EffectiveWidthType EffectiveWidth
            {
                get { return _effectiveWidth; }
                set { SetEffectiveWidth(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// Same protocol as SetWidth, but equality is a plain enum comparison, so assigning
            /// Auto over Auto records nothing.
            /// </summary>
            private void SetEffectiveWidth(EffectiveWidthType value, SetReason reason)
            {
                if (_effectiveWidth != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _effectiveWidthGetter, _effectiveWidthSetter, EffectiveWidthPropertyDescriptor.PropertyCSharpType);
                        _effectiveWidth = value;
                        OnPropertyUpdate(EffectiveWidthPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            public EffectiveMarginLeftType EffectiveMarginLeft
            {
                get { return _effectiveMarginLeft; }
                set { SetEffectiveMarginLeft(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// Same protocol for the effective left margin. In this class it is written by
            /// InitializeDefaultValues, InvalidateLayoutCacheProperties, merges and the descriptor.
            /// </summary>
            private void SetEffectiveMarginLeft(EffectiveMarginLeftType value, SetReason reason)
            {
                if (_effectiveMarginLeft != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _effectiveMarginLeftGetter, _effectiveMarginLeftSetter, EffectiveMarginLeftPropertyDescriptor.PropertyCSharpType);
                        _effectiveMarginLeft = value;
                        OnPropertyUpdate(EffectiveMarginLeftPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>Like the CheckBox it references, both effective layout settings default to Auto.</summary>
            public EffectiveWidthType EffectiveWidthDefaultValue => EffectiveWidthType.Auto;
            public EffectiveMarginLeftType EffectiveMarginLeftDefaultValue => EffectiveMarginLeftType.Auto;

            /// <summary>
            /// These explicit interface members convert between the two enum types by numeric
            /// value. Each member must therefore keep the same underlying number in both enums, or
            /// the signature reports a different member.
            /// </summary>
            BridaNia.Model.Enumerations.EffectiveWidthType BridaNia.Model.UI.Web.Widgets.ICheckBoxWidgetSignature.EffectiveWidth
            {
                get { return (BridaNia.Model.Enumerations.EffectiveWidthType)EffectiveWidth; }
            }

            BridaNia.Model.Enumerations.EffectiveMarginLeftType BridaNia.Model.UI.Web.Widgets.ICheckBoxWidgetSignature.EffectiveMarginLeft
            {
                get { return (BridaNia.Model.Enumerations.EffectiveMarginLeftType)EffectiveMarginLeft; }
            }

            /// <summary>
            /// The signature's StyleClasses comes straight from the inherited Style value.
            /// </summary>
            string BridaNia.Model.UI.Web.Widgets.ICheckBoxWidgetSignature.StyleClasses
            {
                get { return Style; }
            }

            BridaNia.Model.IExpression BridaNia.Model.UI.Web.Widgets.ICheckBoxWidgetSignature.Visible
            {
                // Exposes the inherited Visible expression unchanged through the signature
                // interface.
                get { return Visible; }
            }

            /// <summary>
            /// OfType drops any extended property that does not implement
            /// IExtendedPropertySignature instead of throwing. The sequence is evaluated lazily on
            /// each enumeration.
            /// </summary>
            IEnumerable<BridaNia.Model.IExtendedPropertySignature> BridaNia.Model.UI.Web.Widgets.ICheckBoxWidgetSignature.ExtendedProperties
            {
                get { return System.Linq.Enumerable.OfType<BridaNia.Model.IExtendedPropertySignature>(ExtendedProperties); }
            }
            #endregion

            #region Constructors
            /// <summary>
            /// Each typed overload casts its parent to
            /// IParent&lt;AbstractReferenceTopLevelWidget&gt; and chains to the general
            /// constructor, so every parent kind gets the same initialization.
            /// </summary>
            public ReferenceCheckBox(ReferenceWebBlock parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
            public ReferenceCheckBox(ReferenceCustomPlaceholderWidget parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
            public ReferenceCheckBox(AbstractReferenceCell parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
            public ReferenceCheckBox(AbstractReferenceContainer parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
            public ReferenceCheckBox(ReferenceIfBranch parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
            public ReferenceCheckBox(ReferenceListRecords parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
            public ReferenceCheckBox(ReferenceLink parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
            public ReferenceCheckBox(ReferenceEmailLink parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
            public ReferenceCheckBox(ReferencePlaceholder parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
            public ReferenceCheckBox(ReferencePlaceholderArgument parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
            /// <summary>
            /// Default filling and OnAfterInit run inside one write lock, and finally releases it
            /// even if either step throws.
            /// </summary>
            public ReferenceCheckBox(IParent<AbstractReferenceTopLevelWidget> parent) : base(parent) 
            { 
                EnterWriteLock();
                try
                {
                    InitializeDefaultValues(this);
                    OnAfterInit(); 
                }
                finally
                {
                    ExitWriteLock();
                }
            }
            /// <summary>
            /// Builds from a key only. It skips default filling and OnAfterInit, so the effective
            /// fields keep their default enum value here.
            /// </summary>
            private ReferenceCheckBox(ObjectKey key) : base(key) { }
            #endregion

            #region Model API Constructors
            /// <summary>
            /// Attaches to the parent and assigns the given key, then initializes inside the lock
            /// exactly like the parent-only constructor.
            /// </summary>
            [ModelAPIConstructor]
            internal ReferenceCheckBox(IParent<AbstractReferenceTopLevelWidget> parent, ObjectKey key) : base(parent, key)
            {
                EnterWriteLock();
                try
                {
                    InitializeDefaultValues(this);
                    OnAfterInit(); 
                }
                finally
                {
                    ExitWriteLock();
                }
            }
            #endregion

            #region Undo Constructor
            /// <summary>
            /// Restores the five fields straight from the reader, with no setters, locking or
            /// default filling. The read order matches the write order in Serialize, so keep the
            /// two sequences aligned when adding a field.
            /// </summary>
            public ReferenceCheckBox(IUndoDeserializer reader) : base(reader)
            {
                reader.Read(out _width);
                reader.Read(out _marginLeft);
                reader.Read(out _marginTop);
                reader.Read(out _effectiveWidth);
                reader.Read(out _effectiveMarginLeft);
            }
            #endregion

            #region Serialization
            /// <summary>
            /// Writes base data first, then each field only when the writer's ShouldSerialize
            /// accepts its metadata, so which fields appear depends on the writer.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);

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

            /// <summary>
            /// Reads every field from the loader by its metadata and assigns the fields directly.
            /// No change is recorded, no update event fires and no defaults are filled here. What
            /// an absent attribute yields depends on the loader's GetString and GetEnum.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);

                _width = loader.GetString(WidthPropertyMetadata);
                _marginLeft = loader.GetString(MarginLeftPropertyMetadata);
                _marginTop = loader.GetString(MarginTopPropertyMetadata);
                _effectiveWidth = loader.GetEnum<EffectiveWidthType>(EffectiveWidthPropertyMetadata);
                _effectiveMarginLeft = loader.GetEnum<EffectiveMarginLeftType>(EffectiveMarginLeftPropertyMetadata);
            }

            /// <summary>
            /// Adds base attributes first, then each field only when ShouldSave accepts both this
            /// object and that metadata.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);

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
                    saver.AddAttribute(EffectiveWidthPropertyMetadata, _effectiveWidth);
                }

                if (saver.ShouldSave(this, EffectiveMarginLeftPropertyMetadata))
                {
                    saver.AddAttribute(EffectiveMarginLeftPropertyMetadata, _effectiveMarginLeft);
                }

            }
            #endregion

            #region Accept Method

            /// <summary>
            /// Double dispatch: the call binds to the visitor's Visit overload for
            /// ReferenceCheckBox.
            /// </summary>
            [DebuggerNonUserCode()]
            public override sealed void Accept(WidgetVisitor visitor)
            {
                visitor.Visit(this);
            }

            /// <summary>
            /// Forwards this object to the recursive visitor's OnEnter overload and returns its
            /// result to the base traversal. The exit hook below does the same for OnExit.
            /// </summary>
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit(this);
            }
            #endregion

            #region Generator Methods

            /// <summary>
            /// The widget renders as an HTML input element.
            /// </summary>
            [DebuggerNonUserCode()]
            public override string HtmlTag
            {
                [DebuggerNonUserCode()]
                get
                {
                    return "input";
                }
            }

            /// <summary>
            /// Combines the flags for width, margin left and margin top, the grid dimensions this
            /// widget reports.
            /// </summary>
            public ServiceStudio.Model.Interfaces.Dimension SupportedGridDimensions { get { return ServiceStudio.Model.Interfaces.Dimension.Width | ServiceStudio.Model.Interfaces.Dimension.MarginLeft | ServiceStudio.Model.Interfaces.Dimension.MarginTop; } }

            /// <summary>
            /// Reading this property always throws InvalidOperationException, so callers must not
            /// ask this widget for a width default.
            /// </summary>
            public string WidthDefaultValue { get { throw new System.InvalidOperationException(); } }

            /// <summary>
            /// Cached helper, created on first GridLayout access and cleared by
            /// InvalidateGridLayout.
            /// </summary>
            private AbstractGridLayoutHelper gridLayout;

            /// <summary>
            /// The first read calls CreateInstance(this). Later reads return that same object until
            /// InvalidateGridLayout sets the cache back to null.
            /// </summary>
            public AbstractGridLayoutHelper GridLayout
            {
                get
                {
                    if (gridLayout == null)
                    {
                        gridLayout = AbstractGridLayoutHelper.CreateInstance(this);
                    }
                    return gridLayout;
                }
            }

            public void InvalidateGridLayout()
            {
                gridLayout = null;
            }

            /// <summary>
            /// The base CSS entries are added first, and the grid helper then adds its own entries
            /// into the same dictionary.
            /// </summary>
            public override void GetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
                base.GetCssPropertiesFromWidgetProperties(dictionary);

                GridLayout.GetCssPropertiesFromWidgetProperties(dictionary);

            }
            #endregion
            #region Custom Methods

            /// <summary>
            /// Only allowed while the owner eSpace is upgrading or merging; otherwise it throws
            /// InvalidOperationException. With IsUpgrading false and MergeStep NotMerging it
            /// throws, but during any merge step it proceeds even when not upgrading. The computed
            /// values go through the public setters, so a result equal to the current value records
            /// nothing.
            /// </summary>
            public void InvalidateLayoutCacheProperties()
            {
                if (!OwnerESpace.IsUpgrading && OwnerESpace.MergeStep == MergeStep.NotMerging)
                {
                    throw new InvalidOperationException();
                }
                EffectiveWidth = GridLayout.ComputeEffectiveWidth();
                EffectiveMarginLeft = GridLayout.ComputeEffectiveMarginLeft();
            }

            #endregion

            #region Custom Hooks
            /// <summary>
            /// Base handling runs first, then the old and new indexes are passed to the grid
            /// helper.
            /// </summary>
            protected override void OnAfterMovedInParent(int oldIndexInParent, int newIndexInParent)
            {
                base.OnAfterMovedInParent(oldIndexInParent, newIndexInParent);

                GridLayout.OnAfterWidgetMovedInParent(oldIndexInParent, newIndexInParent);
            }

            /// <summary>
            /// Same order for removal: the base class runs first, then the grid helper gets the
            /// former index.
            /// </summary>
            protected override void OnAfterRemovedFromParent(int oldIndexInParent)
            {
                base.OnAfterRemovedFromParent(oldIndexInParent);

                GridLayout.OnAfterWidgetRemovedFromParent(oldIndexInParent);
            }

            /// <summary>
            /// After a merge, lets the base class handle its own properties, then raises
            /// OnPropertyUpdate for each of the five properties that wasSet reports.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);

                if (wasSet(WidthPropertyMetadata)) OnPropertyUpdate(WidthPropertyMetadata);
                if (wasSet(MarginLeftPropertyMetadata)) OnPropertyUpdate(MarginLeftPropertyMetadata);
                if (wasSet(MarginTopPropertyMetadata)) OnPropertyUpdate(MarginTopPropertyMetadata);
                if (wasSet(EffectiveWidthPropertyMetadata)) OnPropertyUpdate(EffectiveWidthPropertyMetadata);
                if (wasSet(EffectiveMarginLeftPropertyMetadata)) OnPropertyUpdate(EffectiveMarginLeftPropertyMetadata);

            }

            /// <summary>
            /// Casts Match.ForeignObject to ReferenceCheckBox, so a match with another widget type
            /// throws InvalidCastException. Each property is either added to skippedProperties or
            /// copied through its private setter with SetReason.Merge. Because of the setter's
            /// equality check, a foreign Width of "100" over a local "100" changes nothing, while
            /// "50" over "100" is recorded and notified.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);

                ReferenceCheckBox foreignObject = (ReferenceCheckBox)Match.ForeignObject;

                if (Match.SkipProperty(WidthPropertyMetadata))
                {
                    skippedProperties.Add(WidthPropertyMetadata);
                }
                else
                {
                    SetWidth(foreignObject.Width, SetReason.Merge);
                }

                if (Match.SkipProperty(MarginLeftPropertyMetadata))
                {
                    skippedProperties.Add(MarginLeftPropertyMetadata);
                }
                else
                {
                    SetMarginLeft(foreignObject.MarginLeft, SetReason.Merge);
                }

                if (Match.SkipProperty(MarginTopPropertyMetadata))
                {
                    skippedProperties.Add(MarginTopPropertyMetadata);
                }
                else
                {
                    SetMarginTop(foreignObject.MarginTop, SetReason.Merge);
                }

                if (Match.SkipProperty(EffectiveWidthPropertyMetadata))
                {
                    skippedProperties.Add(EffectiveWidthPropertyMetadata);
                }
                else
                {
                    SetEffectiveWidth(foreignObject.EffectiveWidth, SetReason.Merge);
                }

                if (Match.SkipProperty(EffectiveMarginLeftPropertyMetadata))
                {
                    skippedProperties.Add(EffectiveMarginLeftPropertyMetadata);
                }
                else
                {
                    SetEffectiveMarginLeft(foreignObject.EffectiveMarginLeft, SetReason.Merge);
                }

            }
            #endregion

            #region Scope Methods

            /// <summary>
            /// Each call wraps this widget, the parent entry and the context in a new
            /// ReferenceCheckBoxScopeEntry.
            /// </summary>
            public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
            {
                return new ReferenceCheckBoxScopeEntry(parent, context, this);
            }

            /// <summary>
            /// Supplies a ReferenceCheckBoxScopeCache built for this widget as its top-level scope
            /// cache.
            /// </summary>
            protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new ReferenceCheckBoxScopeCache(this);
            }

            #endregion

            #region Refresh State

            /// <summary>
            /// Base refresh runs first. If any of the five properties was set, this widget's
            /// preview generation and its referers' preview generations are increased.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, System.Func<PropertyMetadata, bool> wasSet, System.Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter)
            {

                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                if (wasSet(WidthPropertyMetadata) || wasSet(MarginLeftPropertyMetadata) || wasSet(MarginTopPropertyMetadata) || wasSet(EffectiveWidthPropertyMetadata) || wasSet(EffectiveMarginLeftPropertyMetadata))
                {
                    IncreasePreviewGeneration(ContentObjectChangeType.Self);
                            IncreaseReferersPreviewGeneration();
                        
                }
            }

            #endregion

            #region Property Descriptors

            /// <summary>
            /// Built lazily once and shared by all instances.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties = null;

            /// <summary>
            /// Descriptors appear in a fixed order: width, margin left, margin top, effective
            /// width, effective margin left.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>{ WidthPropertyDescriptor, MarginLeftPropertyDescriptor, MarginTopPropertyDescriptor, EffectiveWidthPropertyDescriptor, EffectiveMarginLeftPropertyDescriptor };        
                    }

                    return specificProperties;
                }
            }

            private static List<IPropertyDescriptor> propertyCollection = null;
            /// <summary>
            /// Locks on the type object, so concurrent first reads build only one list. The list
            /// holds the inherited descriptors, then the specific ones, reordered by
            /// CustomizePropertiesOrder. Because it is cached statically, that order is fixed after
            /// the first call.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock (typeof(ReferenceCheckBox))
                    {
                        if(inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>();
                        }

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

            /// <summary>
            /// Style edits are exposed through the inherited StylePropertyDescriptor.
            /// </summary>
            public override PropertyDescriptor GetStyleProperty()
            {
                return StylePropertyDescriptor;
            }

            #endregion

            /// <summary>
            /// The cast to ICheckBox makes the call bind to the WidgetExtensions overload taking
            /// ICheckBox.
            /// </summary>
            public override string GetHtmlAttributeValue(String attribute)
            {
                return WidgetExtensions.GetHtmlAttributeValue((ICheckBox)this, attribute);
            }

        }
    }
}
