/*
 * Models a list box widget whose HTML element is a select, holding seven properties: selection
 * mode, width, left and top margins, height, and two computed "effective" layout values. The
 * static constructor builds, for each property, a PropertyMetadata key, a pair of delegates that
 * read and write the backing field directly, and a PropertyDescriptor that works through the
 * public property instead. The metadata keys drive every persistence path: the undo constructor
 * and Serialize move the seven fields in one fixed order, and LoadPropertyAttributes and
 * SavePropertyAttributes exchange them as XML attributes. Public constructors take a write lock,
 * fill in enum defaults and then call OnAfterInit. Layout work is handed to GridLayout: CSS
 * generation, recomputing the effective values during upgrade or merge, and reacting when the
 * widget is moved or removed.
 */
using System;
using System.Diagnostics;
using System.Text;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Import;
using PropertyType = BridaNia.MetaModel.Enumerations.PropertyType;
using PropertyDescriptorInfo = ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo;
using ModelKey = BridaNia.ObjectKeys.ObjectKey;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        //
        // Web 'ListBox' Widget.
        //
        public sealed partial class ReferenceListBox : AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation, IListBox
        {
            /// <summary>
            /// These delegates read and write the backing fields directly and skip the public
            /// property accessors. Each pair is assigned in the static constructor right after its
            /// property's metadata.
            /// </summary>
            private static readonly Func<ReferenceListBox, BridaNia.Model.Implementation.Enumerations.ListBoxSelectionMode> _selectionModeGetter;
            private static readonly Func<ReferenceListBox, string> _widthGetter;
            private static readonly Func<ReferenceListBox, string> _marginLeftGetter;
            private static readonly Func<ReferenceListBox, string> _marginTopGetter;
            private static readonly Func<ReferenceListBox, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> _effectiveWidthGetter;
            private static readonly Func<ReferenceListBox, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> _effectiveMarginLeftGetter;
            private static readonly Func<ReferenceListBox, string> _heightGetter;
            private static readonly Action<ReferenceListBox, BridaNia.Model.Implementation.Enumerations.ListBoxSelectionMode> _selectionModeSetter;
            private static readonly Action<ReferenceListBox, string> _widthSetter;
            private static readonly Action<ReferenceListBox, string> _marginLeftSetter;
            private static readonly Action<ReferenceListBox, string> _marginTopSetter;
            private static readonly Action<ReferenceListBox, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> _effectiveWidthSetter;
            private static readonly Action<ReferenceListBox, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> _effectiveMarginLeftSetter;
            private static readonly Action<ReferenceListBox, string> _heightSetter;
            /// <summary>
            /// Each metadata object names a property for the binary writer, the XML saver and
            /// loader, and merge notifications. Every persistence method below passes one of these
            /// keys per field.
            /// </summary>
            public static readonly PropertyMetadata SelectionModePropertyMetadata;
            public static readonly PropertyMetadata WidthPropertyMetadata;
            public static readonly PropertyMetadata MarginLeftPropertyMetadata;
            public static readonly PropertyMetadata MarginTopPropertyMetadata;
            public static readonly PropertyMetadata EffectiveWidthPropertyMetadata;
            public static readonly PropertyMetadata EffectiveMarginLeftPropertyMetadata;
            public static readonly PropertyMetadata HeightPropertyMetadata;
            /// <summary>
            /// Descriptors expose the properties through the public getters and setters, unlike the
            /// raw field delegates above. Width, margins and height use specialised descriptor
            /// types matching their PropertyType, and the other three use the generic enum
            /// descriptor.
            /// </summary>
            public static readonly PropertyDescriptors.EnumPropertyDescriptor<ReferenceListBox, BridaNia.Model.Implementation.Enumerations.ListBoxSelectionMode> SelectionModePropertyDescriptor;
            public static readonly PropertyDescriptors.WidthPropertyDescriptor<ReferenceListBox> WidthPropertyDescriptor;
            public static readonly PropertyDescriptors.HorizontalMarginPropertyDescriptor<ReferenceListBox> MarginLeftPropertyDescriptor;
            public static readonly PropertyDescriptors.VerticalMarginPropertyDescriptor<ReferenceListBox> MarginTopPropertyDescriptor;
            public static readonly PropertyDescriptors.EnumPropertyDescriptor<ReferenceListBox, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> EffectiveWidthPropertyDescriptor;
            public static readonly PropertyDescriptors.EnumPropertyDescriptor<ReferenceListBox, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> EffectiveMarginLeftPropertyDescriptor;
            public static readonly PropertyDescriptors.NonGridSizePropertyDescriptor<ReferenceListBox> HeightPropertyDescriptor;
            #region Constructors

            /// <summary>
            /// Only replaces an enum that still holds its type's default value, the member whose
            /// underlying value is zero. A value already set to something else is kept. The four
            /// string properties are not touched here.
            /// </summary>
            private void InitializeDefaultValues()
            {
                // For example, if SelectionMode reads as default(ListBoxSelectionMode), it is set
                // to SelectionModeDefaultValue. A value that happens to equal the zero member is
                // treated the same way as an unset one.
                if (SelectionMode == default(BridaNia.Model.Implementation.Enumerations.ListBoxSelectionMode))
                {
                    SelectionMode = SelectionModeDefaultValue;
                }
                if (EffectiveWidth == default(BridaNia.Model.Implementation.Enumerations.EffectiveWidthType))
                {
                    EffectiveWidth = EffectiveWidthDefaultValue;
                }
                if (EffectiveMarginLeft == default(BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType))
                {
                    EffectiveMarginLeft = EffectiveMarginLeftDefaultValue;
                }
            }

            /// <summary>
            /// Each typed overload below casts its parent to
            /// IParent&lt;AbstractReferenceTopLevelWidget&gt; and forwards to the general
            /// constructor, so locking, defaulting and OnAfterInit stay in one place.
            /// </summary>
            public ReferenceListBox(ReferenceWebBlock parent)
                : this((IParent<AbstractReferenceTopLevelWidget>)parent)
            {
            }            
            public ReferenceListBox(ReferenceCustomPlaceholderWidget parent)
                : this((IParent<AbstractReferenceTopLevelWidget>)parent)
            {
            }            
            public ReferenceListBox(AbstractReferenceCell parent)
                : this((IParent<AbstractReferenceTopLevelWidget>)parent)
            {
            }            
            public ReferenceListBox(AbstractReferenceContainer parent)
                : this((IParent<AbstractReferenceTopLevelWidget>)parent)
            {
            }            
            public ReferenceListBox(ReferenceIfBranch parent)
                : this((IParent<AbstractReferenceTopLevelWidget>)parent)
            {
            }            
            public ReferenceListBox(ReferenceListRecords parent)
                : this((IParent<AbstractReferenceTopLevelWidget>)parent)
            {
            }            
            public ReferenceListBox(ReferenceLink parent)
                : this((IParent<AbstractReferenceTopLevelWidget>)parent)
            {
            }            
            public ReferenceListBox(ReferenceEmailLink parent)
                : this((IParent<AbstractReferenceTopLevelWidget>)parent)
            {
            }            
            public ReferenceListBox(ReferencePlaceholder parent)
                : this((IParent<AbstractReferenceTopLevelWidget>)parent)
            {
            }            
            public ReferenceListBox(ReferencePlaceholderArgument parent)
                : this((IParent<AbstractReferenceTopLevelWidget>)parent)
            {
            }
            /// <summary>
            /// Creates a widget under a parent and sets it up while holding the instance write
            /// lock.
            /// </summary>
            public ReferenceListBox(IParent<AbstractReferenceTopLevelWidget> parent)
                : base(parent)
            {
                // The lock covers both default initialisation and OnAfterInit, so the object is
                // not seen half-initialised by code that honours the lock.
                EnterWriteLock();
                try
                {
                    // Defaults are filled in before OnAfterInit so that hook already sees the
                    // selection mode and effective values set.
                    InitializeDefaultValues();

                    OnAfterInit();
                }
                finally
                {
                    // Placed in finally so the lock is released even if initialisation or
                    // OnAfterInit throws.
                    ExitWriteLock();
                }
            }
            /// <summary>
            /// Key-only construction does not run InitializeDefaultValues or OnAfterInit, and takes
            /// no lock. Fields keep whatever state the base constructor leaves.
            /// </summary>
            private ReferenceListBox(ModelKey key)
                : base(key)
            {
            }
            /// <summary>
            /// Same steps as the parent constructor, but the base receives an existing ModelKey
            /// instead of making the widget from the parent alone.
            /// </summary>
            [ModelAPIConstructor]
            internal ReferenceListBox(IParent<AbstractReferenceTopLevelWidget> parent, ModelKey key)
                : base(parent, key)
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
            /// <summary>
            /// Restores state from an undo stream after the base has read its own part. No defaults
            /// are applied and OnAfterInit is not called.
            /// </summary>
            public ReferenceListBox(Undo.IUndoDeserializer reader)
                : base(reader)
            {
                // The read order matches the write order in Serialize: selection mode, width,
                // margin left, margin top, effective width, effective margin left, height. A
                // property added or reordered in one place must change in the other as well, or
                // later reads pick up the wrong values.
                reader.Read(out _selectionMode);
                reader.Read(out _width);
                reader.Read(out _marginLeft);
                reader.Read(out _marginTop);
                reader.Read(out _effectiveWidth);
                reader.Read(out _effectiveMarginLeft);
                reader.Read(out _height);
            }

            /// <summary>
            /// Runs once per type before first use. For each of the seven properties it builds the
            /// metadata and its raw field delegates, and then it builds all the descriptors.
            /// </summary>
            static ReferenceListBox()
            {
                // SelectionMode is the only one of the seven with trackable set to false. Its
                // second name argument differs from the first, whereas Width, MarginLeft,
                // MarginTop and Height repeat the same name twice.
                SelectionModePropertyMetadata = new PropertyMetadata(
                    "SelectionMode",
                    "SelectionModel" ,
                    false /*mergeable*/,
                    string.Empty /*defaultValue*/,
                    false /*trackable*/,
                    false /*isXmlKey*/,
                    false /*isReference*/,
                    false /*isAutoGenerated*/,
                    false /*serializable*/,
                    false /*isPublic*/,
                    false /*compareWithCRC*/,
                    false /*doSave*/,
                    false /*isScaffoldingProperty*/,
                    false /*isListChild*/,
                    false /*skipParentUpdate*/,
                    false /*isComparable*/,
                    false /*isStable*/,
                    false /*hasDefaultValue*/,
                    null /*customMergeLogic*/
                );
                // Raw access to _selectionMode, with no property setter logic involved.
                _selectionModeGetter = obj => (obj)._selectionMode;
                _selectionModeSetter = (obj, val) => (obj)._selectionMode = val;

                // Width, MarginLeft, MarginTop and Height all share the same flag pattern:
                // trackable set, hasDefaultValue not set, and a second name equal to the first.
                WidthPropertyMetadata = new PropertyMetadata(
                    "Width",
                    "Width",
                    false /*mergeable*/,
                    string.Empty /*defaultValue*/,
                    true /*trackable*/,
                    false /*isXmlKey*/,
                    false /*isReference*/,
                    false /*isAutoGenerated*/,
                    false /*serializable*/,
                    false /*isPublic*/,
                    false /*compareWithCRC*/,
                    false /*doSave*/,
                    false /*isScaffoldingProperty*/,
                    false /*isListChild*/,
                    false /*skipParentUpdate*/,
                    false /*isComparable*/,
                    false /*isStable*/,
                    false /*hasDefaultValue*/,
                    null /*customMergeLogic*/
                );
                _widthGetter = obj => (obj)._width;
                _widthSetter = (obj, val) => (obj)._width = val;

                MarginLeftPropertyMetadata = new PropertyMetadata(
                    "MarginLeft",
                    "MarginLeft",
                    false /*mergeable*/,
                    string.Empty /*defaultValue*/,
                    true /*trackable*/,
                    false /*isXmlKey*/,
                    false /*isReference*/,
                    false /*isAutoGenerated*/,
                    false /*serializable*/,
                    false /*isPublic*/,
                    false /*compareWithCRC*/,
                    false /*doSave*/,
                    false /*isScaffoldingProperty*/,
                    false /*isListChild*/,
                    false /*skipParentUpdate*/,
                    false /*isComparable*/,
                    false /*isStable*/,
                    false /*hasDefaultValue*/,
                    null /*customMergeLogic*/
                );
                _marginLeftGetter = obj => (obj)._marginLeft;
                _marginLeftSetter = (obj, val) => (obj)._marginLeft = val;

                MarginTopPropertyMetadata = new PropertyMetadata(
                    "MarginTop",
                    "MarginTop",
                    false /*mergeable*/,
                    string.Empty /*defaultValue*/,
                    true /*trackable*/,
                    false /*isXmlKey*/,
                    false /*isReference*/,
                    false /*isAutoGenerated*/,
                    false /*serializable*/,
                    false /*isPublic*/,
                    false /*compareWithCRC*/,
                    false /*doSave*/,
                    false /*isScaffoldingProperty*/,
                    false /*isListChild*/,
                    false /*skipParentUpdate*/,
                    false /*isComparable*/,
                    false /*isStable*/,
                    false /*hasDefaultValue*/,
                    null /*customMergeLogic*/
                );
                _marginTopGetter = obj => (obj)._marginTop;
                _marginTopSetter = (obj, val) => (obj)._marginTop = val;

                // EffectiveWidth and EffectiveMarginLeft are the only properties whose second name
                // argument is null and whose hasDefaultValue flag is true.
                EffectiveWidthPropertyMetadata = new PropertyMetadata(
                    "EffectiveWidth",
                    null,
                    false /*mergeable*/,
                    string.Empty /*defaultValue*/,
                    true /*trackable*/,
                    false /*isXmlKey*/,
                    false /*isReference*/,
                    false /*isAutoGenerated*/,
                    false /*serializable*/,
                    false /*isPublic*/,
                    false /*compareWithCRC*/,
                    false /*doSave*/,
                    false /*isScaffoldingProperty*/,
                    false /*isListChild*/,
                    false /*skipParentUpdate*/,
                    false /*isComparable*/,
                    false /*isStable*/,
                    true /*hasDefaultValue*/,
                    null /*customMergeLogic*/
                );
                _effectiveWidthGetter = obj => (obj)._effectiveWidth;
                _effectiveWidthSetter = (obj, val) => (obj)._effectiveWidth = val;

                // Same flags as EffectiveWidth. Both values are filled by
                // InvalidateLayoutCacheProperties and by InitializeDefaultValues.
                EffectiveMarginLeftPropertyMetadata = new PropertyMetadata(
                    "EffectiveMarginLeft",
                    null,
                    false /*mergeable*/,
                    string.Empty /*defaultValue*/,
                    true /*trackable*/,
                    false /*isXmlKey*/,
                    false /*isReference*/,
                    false /*isAutoGenerated*/,
                    false /*serializable*/,
                    false /*isPublic*/,
                    false /*compareWithCRC*/,
                    false /*doSave*/,
                    false /*isScaffoldingProperty*/,
                    false /*isListChild*/,
                    false /*skipParentUpdate*/,
                    false /*isComparable*/,
                    false /*isStable*/,
                    true /*hasDefaultValue*/,
                    null /*customMergeLogic*/
                );
                _effectiveMarginLeftGetter = obj => (obj)._effectiveMarginLeft;
                _effectiveMarginLeftSetter = (obj, val) => (obj)._effectiveMarginLeft = val;

                // Height metadata, used by the descriptor, persistence methods and merge
                // notifications like the other string properties.
                HeightPropertyMetadata = new PropertyMetadata(
                    "Height",
                    "Height",
                    false /*mergeable*/,
                    string.Empty /*defaultValue*/,
                    true /*trackable*/,
                    false /*isXmlKey*/,
                    false /*isReference*/,
                    false /*isAutoGenerated*/,
                    false /*serializable*/,
                    false /*isPublic*/,
                    false /*compareWithCRC*/,
                    false /*doSave*/,
                    false /*isScaffoldingProperty*/,
                    false /*isListChild*/,
                    false /*skipParentUpdate*/,
                    false /*isComparable*/,
                    false /*isStable*/,
                    false /*hasDefaultValue*/,
                    null /*customMergeLogic*/
                );
                _heightGetter = obj => (obj)._height;
                _heightSetter = (obj, val) => (obj)._height = val;

                // The default-value lambda casts its argument to ReferenceListBox and reads
                // SelectionModeDefaultValue, the same value InitializeDefaultValues uses.
                // savePropertyValue is true here.
                SelectionModePropertyDescriptor = new PropertyDescriptors.EnumPropertyDescriptor<ReferenceListBox, BridaNia.Model.Implementation.Enumerations.ListBoxSelectionMode>(
                    new PropertyDescriptorInfo(
                        PropertyType.Enumeration,
                        "SelectionMode",
                        "Selection Mode",
                        null /*description*/,
                        null /*scriptingName*/,
                        false /*overridable*/,
                        false /*reference*/,
                        false /*mergeable*/,
                        true /*savePropertyValue*/,
                        false /*isStable*/,
                        false /*isXmlKey*/,
                        false /*isScaffoldingProperty*/,
                        obj => ((ReferenceListBox)obj).SelectionModeDefaultValue,
                        null /*featureDescriptor*/
                    ),
                    o => SelectionModePropertyMetadata,
                    obj => obj.SelectionMode,
                    (obj, val) => obj.SelectionMode = val
                );
                // The layout descriptors for width, margins and height return null as their
                // default value and set the scaffolding flag to true. Their arguments after
                // isStable are labelled in a different order from the enum descriptors.
                WidthPropertyDescriptor = new PropertyDescriptors.WidthPropertyDescriptor<ReferenceListBox>(
                    new PropertyDescriptorInfo(
                        PropertyType.Width,
                        "Width",
                        "Width",
                        null /*description*/,
                        null /*scriptingName*/,
                        false /*overridable*/,
                        false /*reference*/,
                        false /*mergeable*/,
                        true /*savePropertyValue*/,
                        false /*isStable*/,
                        true /*isScaffoldingProperty*/,
                        false /*isXmlKey*/,
                        obj => null,
                        null /*featureDescriptor*/
                    ),
                    o => WidthPropertyMetadata,
                    obj => obj.Width,
                    (obj, val) => obj.Width = val
                );
                // Left margin uses the horizontal margin descriptor type and
                // PropertyType.HorizontalMargin.
                MarginLeftPropertyDescriptor = new PropertyDescriptors.HorizontalMarginPropertyDescriptor<ReferenceListBox>(
                    new PropertyDescriptorInfo(
                        PropertyType.HorizontalMargin,
                        "MarginLeft",
                        "Margin Left",
                        null /*description*/,
                        null /*scriptingName*/,
                        false /*overridable*/,
                        false /*reference*/,
                        false /*mergeable*/,
                        true /*savePropertyValue*/,
                        false /*isStable*/,
                        true /*isScaffoldingProperty*/,
                        false /*isXmlKey*/,
                        obj => null,
                        null /*featureDescriptor*/
                    ),
                    o => MarginLeftPropertyMetadata,
                    obj => obj.MarginLeft,
                    (obj, val) => obj.MarginLeft = val
                );
                // Top margin uses the vertical margin descriptor type and
                // PropertyType.VerticalMargin.
                MarginTopPropertyDescriptor = new PropertyDescriptors.VerticalMarginPropertyDescriptor<ReferenceListBox>(
                    new PropertyDescriptorInfo(
                        PropertyType.VerticalMargin,
                        "MarginTop",
                        "Margin Top",
                        null /*description*/,
                        null /*scriptingName*/,
                        false /*overridable*/,
                        false /*reference*/,
                        false /*mergeable*/,
                        true /*savePropertyValue*/,
                        false /*isStable*/,
                        true /*isScaffoldingProperty*/,
                        false /*isXmlKey*/,
                        obj => null,
                        null /*featureDescriptor*/
                    ),
                    o => MarginTopPropertyMetadata,
                    obj => obj.MarginTop,
                    (obj, val) => obj.MarginTop = val
                );
                // Both effective-value descriptors are the only ones with savePropertyValue set to
                // false. Their default lambdas read the matching DefaultValue property from the
                // instance.
                EffectiveWidthPropertyDescriptor = new PropertyDescriptors.EnumPropertyDescriptor<ReferenceListBox, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType>(
                    new PropertyDescriptorInfo(
                        PropertyType.Enumeration,
                        "EffectiveWidth",
                        "EffectiveWidth",
                        null /*description*/,
                        null /*scriptingName*/,
                        false /*overridable*/,
                        false /*reference*/,
                        false /*mergeable*/,
                        false /*savePropertyValue*/,
                        false /*isStable*/,
                        false /*isXmlKey*/,
                        false /*isScaffoldingProperty*/,
                        obj => ((ReferenceListBox)obj).EffectiveWidthDefaultValue,
                        null /*featureDescriptor*/
                    ),
                    o => EffectiveWidthPropertyMetadata,
                    obj => obj.EffectiveWidth,
                    (obj, val) => obj.EffectiveWidth = val
                );
                // Same settings as EffectiveWidthPropertyDescriptor, but for the effective left
                // margin enum.
                EffectiveMarginLeftPropertyDescriptor = new PropertyDescriptors.EnumPropertyDescriptor<ReferenceListBox, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType>(
                    new PropertyDescriptorInfo(
                        PropertyType.Enumeration,
                        "EffectiveMarginLeft",
                        "EffectiveMarginLeft",
                        null /*description*/,
                        null /*scriptingName*/,
                        false /*overridable*/,
                        false /*reference*/,
                        false /*mergeable*/,
                        false /*savePropertyValue*/,
                        false /*isStable*/,
                        false /*isXmlKey*/,
                        false /*isScaffoldingProperty*/,
                        obj => ((ReferenceListBox)obj).EffectiveMarginLeftDefaultValue,
                        null /*featureDescriptor*/
                    ),
                    o => EffectiveMarginLeftPropertyMetadata,
                    obj => obj.EffectiveMarginLeft,
                    (obj, val) => obj.EffectiveMarginLeft = val
                );
                // Height uses the non-grid size descriptor and PropertyType.Size, since its value
                // is not one of the grid-based widths.
                HeightPropertyDescriptor = new PropertyDescriptors.NonGridSizePropertyDescriptor<ReferenceListBox>(
                    new PropertyDescriptorInfo(
                        PropertyType.Size,
                        "Height",
                        "Height",
                        null /*description*/,
                        null /*scriptingName*/,
                        false /*overridable*/,
                        false /*reference*/,
                        false /*mergeable*/,
                        true /*savePropertyValue*/,
                        false /*isStable*/,
                        true /*isScaffoldingProperty*/,
                        false /*isXmlKey*/,
                        obj => null,
                        null /*featureDescriptor*/
                    ),
                    o => HeightPropertyMetadata,
                    obj => obj.Height,
                    (obj, val) => obj.Height = val
                );
            }

            #endregion

            #region IObject

            /// <summary>
            /// Writes the base part first and then each field only when the writer accepts that
            /// property's metadata. The field order here must stay aligned with the undo
            /// constructor's reads.
            /// </summary>
            public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer)
            {
                // The base writes first so base data comes before this class's fields in the
                // stream.
                base.Serialize(writer);

                if (writer.ShouldSerialize(SelectionModePropertyMetadata))
                    writer.Write(_selectionMode);
                if (writer.ShouldSerialize(WidthPropertyMetadata))
                    writer.Write(_width);
                if (writer.ShouldSerialize(MarginLeftPropertyMetadata))
                    writer.Write(_marginLeft);
                if (writer.ShouldSerialize(MarginTopPropertyMetadata))
                    writer.Write(_marginTop);
                if (writer.ShouldSerialize(EffectiveWidthPropertyMetadata))
                    writer.Write(_effectiveWidth);
                if (writer.ShouldSerialize(EffectiveMarginLeftPropertyMetadata))
                    writer.Write(_effectiveMarginLeft);
                if (writer.ShouldSerialize(HeightPropertyMetadata))
                    writer.Write(_height);
            }


            #endregion
            #region Load/Save Logic

            /// <summary>
            /// Reads all seven fields from the loader unconditionally, after the base has loaded
            /// its attributes. Values are assigned to the fields directly, so no property setter
            /// runs during load. The enum and string results come from the loader as is.
            /// </summary>
            public override void LoadPropertyAttributes(Serialization.IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                
                _selectionMode = loader.GetEnum<BridaNia.Model.Implementation.Enumerations.ListBoxSelectionMode>(SelectionModePropertyMetadata);
                _width = loader.GetString(WidthPropertyMetadata);
                _marginLeft = loader.GetString(MarginLeftPropertyMetadata);
                _marginTop = loader.GetString(MarginTopPropertyMetadata);
                _effectiveWidth = loader.GetEnum<BridaNia.Model.Implementation.Enumerations.EffectiveWidthType>(EffectiveWidthPropertyMetadata);
                _effectiveMarginLeft = loader.GetEnum<BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType>(EffectiveMarginLeftPropertyMetadata);
                _height = loader.GetString(HeightPropertyMetadata);
            }

            /// <summary>
            /// Mirrors the load path: base attributes first, then each field is added as an
            /// attribute only when saver.ShouldSave accepts this widget and that metadata.
            /// </summary>
            public override void SavePropertyAttributes(Serialization.IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);

                if(saver.ShouldSave(this, SelectionModePropertyMetadata))
                    saver.AddAttribute(SelectionModePropertyMetadata, _selectionMode);
                if(saver.ShouldSave(this, WidthPropertyMetadata))
                    saver.AddAttribute(WidthPropertyMetadata, _width);
                if(saver.ShouldSave(this, MarginLeftPropertyMetadata))
                    saver.AddAttribute(MarginLeftPropertyMetadata, _marginLeft);
                if(saver.ShouldSave(this, MarginTopPropertyMetadata))
                    saver.AddAttribute(MarginTopPropertyMetadata, _marginTop);
                if(saver.ShouldSave(this, EffectiveWidthPropertyMetadata))
                    saver.AddAttribute(EffectiveWidthPropertyMetadata, _effectiveWidth);
                if(saver.ShouldSave(this, EffectiveMarginLeftPropertyMetadata))
                    saver.AddAttribute(EffectiveMarginLeftPropertyMetadata, _effectiveMarginLeft);
                if(saver.ShouldSave(this, HeightPropertyMetadata))
                    saver.AddAttribute(HeightPropertyMetadata, _height);
            }

            #endregion

            #region Visitors
            /// <summary>
            /// Double dispatch: calling Visit(this) picks the visitor overload for
            /// ReferenceListBox.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override void Accept(WidgetVisitor visitor)
            {
                visitor.Visit(this);
            }

            /// <summary>
            /// Passes the visitor's OnEnter result back to the base traversal, which receives it as
            /// a VisitorResult.
            /// </summary>
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            /// <summary>
            /// Exit counterpart of the enter hook, called with this widget's concrete type.
            /// </summary>
            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit(this);
            }
            #endregion

            #region Properties Generic Mergeability

            /// <summary>
            /// After a merge, raises a property update for every one of the seven properties that
            /// wasSet reports as changed. The base handles its own properties first.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);

                // Each check is independent, so several updates can fire in one call, in the same
                // order the fields are declared.
                if (wasSet(SelectionModePropertyMetadata))
                    OnPropertyUpdate(SelectionModePropertyMetadata);
                if (wasSet(WidthPropertyMetadata))
                    OnPropertyUpdate(WidthPropertyMetadata);
                if (wasSet(MarginLeftPropertyMetadata))
                    OnPropertyUpdate(MarginLeftPropertyMetadata);
                if (wasSet(MarginTopPropertyMetadata))
                    OnPropertyUpdate(MarginTopPropertyMetadata);
                if (wasSet(EffectiveWidthPropertyMetadata))
                    OnPropertyUpdate(EffectiveWidthPropertyMetadata);
                if (wasSet(EffectiveMarginLeftPropertyMetadata))
                    OnPropertyUpdate(EffectiveMarginLeftPropertyMetadata);
                if (wasSet(HeightPropertyMetadata))
                    OnPropertyUpdate(HeightPropertyMetadata);

            }

            #endregion


            /// <summary>
            /// The HTML element name for this widget.
            /// </summary>
            [DebuggerNonUserCode]
            public override string HtmlTag
            {
                [DebuggerNonUserCode]
                get { return "select"; }
            }

            /// <summary>
            /// Builds CSS in three steps: base entries first, then the grid layout's entries, then
            /// height converted to a CSS value and parsed last.
            /// </summary>
            public override void GetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
                base.GetCssPropertiesFromWidgetProperties(dictionary);
                GridLayout.GetCssPropertiesFromWidgetProperties(dictionary);
                CssParser.ParseHeight(Height.ToCssProperty(), dictionary);
            }

            /// <summary>
            /// Recomputes the cached effective width and left margin from the grid layout.
            /// </summary>
            public void InvalidateLayoutCacheProperties()
            {
                // Allowed only while upgrading or during a merge. For example, with IsUpgrading
                // false and MergeStep equal to NotMerging it throws. With IsUpgrading true it
                // proceeds whatever the merge step.
                if (!OwnerESpace.IsUpgrading&& OwnerESpace.MergeStep == ServiceStudio.Merge.MergeStep.NotMerging)
                {
                    throw new InvalidOperationException();
                }
                // Assigned through the properties, so any logic in the setters runs. Width is
                // computed before the left margin.
                EffectiveWidth = GridLayout.ComputeEffectiveWidth();
                EffectiveMarginLeft = GridLayout.ComputeEffectiveMarginLeft();
            }

            /// <summary>
            /// After the base handling, passes the old and new positions to the grid layout so it
            /// can update for the new order.
            /// </summary>
            protected override void OnAfterMovedInParent(int oldIndexInParent, int newIndexInParent)
            {
                base.OnAfterMovedInParent(oldIndexInParent, newIndexInParent);
                GridLayout.OnAfterWidgetMovedInParent(oldIndexInParent, newIndexInParent);
            }

            /// <summary>
            /// After the base handling, tells the grid layout which index the widget left, so it
            /// can adjust the siblings that remain.
            /// </summary>
            protected override void OnAfterRemovedFromParent(int oldIndexInParent)
            {
                base.OnAfterRemovedFromParent(oldIndexInParent);
                GridLayout.OnAfterWidgetRemovedFromParent(oldIndexInParent);
            }
        }
    }
}
