/*
 * Models a radio button widget in the reference widget tree and adds five layout values on top of
 * its base widget: width, left margin, top margin and two effective-type enums. Each value lives
 * in a backing field and is changed through a private Set method. That method normalizes the
 * value, compares it with the stored one, takes the write lock, records the change with raw field
 * delegates, assigns the field and raises a property update. The static constructor wires those
 * delegates, the metadata and the descriptors behind Properties, GetPropertyByName and validation.
 * Constructors either initialize defaults under the write lock or restore fields from an undo
 * stream.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ReferenceRadioButton : AbstractReferenceTopLevelWidgetWithParentEditRecord, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Web.Widgets.IRadioButtonWidgetSignature, IRadioButton, IGridChildWidget, IObjectWithSizeProperties
        {
            /// <summary>
            /// Cached grid layout helper. It is built on the first read of GridLayout and cleared
            /// by InvalidateGridLayout, so null means not yet built or invalidated.
            /// </summary>
            private AbstractGridLayoutHelper gridLayout;
            /// <summary>
            /// Raw delegates that read the backing fields directly, bypassing the public
            /// properties. The static constructor assigns them, and the private Set methods hand
            /// them to Operations.CreateChangeField.
            /// </summary>
            private static readonly Func<ReferenceRadioButton, string> _widthGetter;
            private static readonly Func<ReferenceRadioButton, string> _marginLeftGetter;
            private static readonly Func<ReferenceRadioButton, string> _marginTopGetter;
            private static readonly Func<ReferenceRadioButton, EffectiveWidthType> _effectiveWidthGetter;
            private static readonly Func<ReferenceRadioButton, EffectiveMarginLeftType> _effectiveMarginLeftGetter;
            /// <summary>
            /// Setter counterparts of the raw getters, so code holding them can write a field
            /// without going through normalization, locking or property-update notification.
            /// </summary>
            private static readonly Action<ReferenceRadioButton, string> _widthSetter;
            private static readonly Action<ReferenceRadioButton, string> _marginLeftSetter;
            private static readonly Action<ReferenceRadioButton, string> _marginTopSetter;
            private static readonly Action<ReferenceRadioButton, EffectiveWidthType> _effectiveWidthSetter;
            private static readonly Action<ReferenceRadioButton, EffectiveMarginLeftType> _effectiveMarginLeftSetter;
            /// <summary>
            /// Cached combined descriptor list returned by Properties; null until its first read.
            /// </summary>
            private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
            #region Custom code
            /// <summary>
            /// Returns the resources of TextResources, or an empty sequence when TextResources or
            /// its Resources is null, so callers never receive null.
            /// </summary>
            IEnumerable<ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources => TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();

            /// <summary>
            /// Converts the signature-level culture enum to a CultureInfo before delegating to the
            /// widget's own CreateOrUpdateTranslation.
            /// </summary>
            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
            }

            /// <summary>
            /// Forwards the id and behavior unchanged to CreateOrUpdateTranslationBehavior.
            /// </summary>
            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            /// <summary>
            /// Plain enum cast from the implementation enum to the signature enum, so the mapping
            /// is by underlying numeric value and the two enums must keep matching values for each
            /// member.
            /// </summary>
            BridaNia.Model.Enumerations.EffectiveMarginLeftType BridaNia.Model.UI.Web.Widgets.IRadioButtonWidgetSignature.EffectiveMarginLeft => (BridaNia.Model.Enumerations.EffectiveMarginLeftType)EffectiveMarginLeft;

            BridaNia.Model.Enumerations.EffectiveWidthType BridaNia.Model.UI.Web.Widgets.IRadioButtonWidgetSignature.EffectiveWidth => (BridaNia.Model.Enumerations.EffectiveWidthType)EffectiveWidth;

            string BridaNia.Model.UI.Web.Widgets.IRadioButtonWidgetSignature.MarginLeft => this.MarginLeft;

            string BridaNia.Model.UI.Web.Widgets.IRadioButtonWidgetSignature.MarginTop => this.MarginTop;

            /// <summary>
            /// The signature's StyleClasses is served from the widget's Style property.
            /// </summary>
            string BridaNia.Model.UI.Web.Widgets.IRadioButtonWidgetSignature.StyleClasses => this.Style;

            BridaNia.Model.IExpression BridaNia.Model.UI.Web.Widgets.IRadioButtonWidgetSignature.Visible => this.Visible;

            string BridaNia.Model.UI.Web.Widgets.IRadioButtonWidgetSignature.Width => this.Width;

            /// <summary>
            /// Only extended properties that implement IExtendedPropertySignature are exposed;
            /// OfType drops any others without error.
            /// </summary>
            IEnumerable<BridaNia.Model.IExtendedPropertySignature> BridaNia.Model.UI.Web.Widgets.IRadioButtonWidgetSignature.ExtendedProperties => this.ExtendedProperties.OfType<BridaNia.Model.IExtendedPropertySignature>();
            #endregion

            /// <summary>
            /// Returns the shared Kind singleton for this widget type instead of creating an object
            /// on each read.
            /// </summary>
            public sealed override AbstractReferenceTopLevelWidgetWithParentEditRecordKind AbstractReferenceTopLevelWidgetWithParentEditRecordKind
            {
                get { return AbstractReferenceTopLevelWidgetWithParentEditRecordKind<ReferenceRadioButton.Kind>.Instance; }
            }

            /// <summary>
            /// Normalizes the value with FixEmptyStringAndRemoveNewLines and then does nothing if
            /// it equals the stored value, so a write that normalizes to the current width records
            /// no change and raises no update. Otherwise, under the write lock, the change is
            /// recorded while _width still holds the old value, the field is assigned, and
            /// OnPropertyUpdate fires last. The finally block releases the lock even if recording
            /// or notification throws.
            /// </summary>
            private void SetWidth(string value, SetReason reason)
            {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_width != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<ReferenceRadioButton, string>(this, _widthGetter, _widthSetter, WidthPropertyDescriptor.PropertyCSharpType);
                        _width = value;
                        OnPropertyUpdate(WidthPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Same steps as SetWidth, applied to _marginLeft: normalize, skip when equal, then
            /// record, assign and notify under the write lock.
            /// </summary>
            private void SetMarginLeft(string value, SetReason reason)
            {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_marginLeft != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<ReferenceRadioButton, string>(this, _marginLeftGetter, _marginLeftSetter, MarginLeftPropertyDescriptor.PropertyCSharpType);
                        _marginLeft = value;
                        OnPropertyUpdate(MarginLeftPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Same steps as SetWidth, applied to _marginTop and its own metadata and descriptor.
            /// </summary>
            private void SetMarginTop(string value, SetReason reason)
            {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_marginTop != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<ReferenceRadioButton, string>(this, _marginTopGetter, _marginTopSetter, MarginTopPropertyDescriptor.PropertyCSharpType);
                        _marginTop = value;
                        OnPropertyUpdate(MarginTopPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Enum counterpart of SetWidth. There is no string normalization, so the comparison is
            /// on the raw enum value. A change is recorded before assignment and announced after
            /// it, all under the write lock.
            /// </summary>
            private void SetEffectiveWidth(BridaNia.Model.Implementation.Enumerations.EffectiveWidthType value, SetReason reason)
            {
                if (_effectiveWidth != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<ReferenceRadioButton, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType>(this, _effectiveWidthGetter, _effectiveWidthSetter, EffectiveWidthPropertyDescriptor.PropertyCSharpType);
                        _effectiveWidth = value;
                        OnPropertyUpdate(EffectiveWidthPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Same pattern as SetEffectiveWidth, applied to _effectiveMarginLeft.
            /// </summary>
            private void SetEffectiveMarginLeft(BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType value, SetReason reason)
            {
                if (_effectiveMarginLeft != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<ReferenceRadioButton, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType>(this, _effectiveMarginLeftGetter, _effectiveMarginLeftSetter, EffectiveMarginLeftPropertyDescriptor.PropertyCSharpType);
                        _effectiveMarginLeft = value;
                        OnPropertyUpdate(EffectiveMarginLeftPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Double dispatch: the overload of Visit chosen at compile time is the one taking
            /// ReferenceRadioButton.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }

            /// <summary>
            /// Lets a recursive visitor run its ReferenceRadioButton-specific OnEnter; the
            /// VisitorResult it returns is passed back to the caller.
            /// </summary>
            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            /// <summary>
            /// Typed exit hook paired with CallOnEnterOfVisitor.
            /// </summary>
            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            /// <summary>
            /// Built once on the first read: the base descriptors followed by this widget's five
            /// layout descriptors, copied into an array. Later reads return that same array, so
            /// anything base.Properties would yield differently after the first read is not
            /// reflected.
            /// </summary>
            public override IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties
            {
                get
                {
                    if (properties == null)
                    {
                        properties = CollectionsExtensions.Concat<PropertyDescriptors.PropertyDescriptor>(base.Properties, new PropertyDescriptors.PropertyDescriptor[] { WidthPropertyDescriptor, MarginLeftPropertyDescriptor, MarginTopPropertyDescriptor, EffectiveWidthPropertyDescriptor, EffectiveMarginLeftPropertyDescriptor }).ToArray();
                    }
                    return properties;
                }
            }

            /// <summary>
            /// Checks this widget's five descriptors by exact, case-sensitive name before falling
            /// back to the base lookup. For example, "Width" resolves here, while "width" matches
            /// none of them and goes to the base.
            /// </summary>
            public override PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == WidthPropertyDescriptor.Name)
                {
                    return WidthPropertyDescriptor;
                }
                if (name == MarginLeftPropertyDescriptor.Name)
                {
                    return MarginLeftPropertyDescriptor;
                }
                if (name == MarginTopPropertyDescriptor.Name)
                {
                    return MarginTopPropertyDescriptor;
                }
                if (name == EffectiveWidthPropertyDescriptor.Name)
                {
                    return EffectiveWidthPropertyDescriptor;
                }
                if (name == EffectiveMarginLeftPropertyDescriptor.Name)
                {
                    return EffectiveMarginLeftPropertyDescriptor;
                }
                return base.GetPropertyByName(name);
            }

            /// <summary>
            /// Runs base validation first, then checks Width against a minimum of 0 and applies the
            /// value rules of Width, MarginLeft and MarginTop, reporting through addMessage. The
            /// two effective enum values are not validated here.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
                WidthPropertyDescriptor.ValidateMinValue(this, 0, addMessage);
                WidthPropertyDescriptor.ValidateValue(this, addMessage);
                MarginLeftPropertyDescriptor.ValidateValue(this, addMessage);
                MarginTopPropertyDescriptor.ValidateValue(this, addMessage);
            }

            /// <summary>
            /// Flag combination of the three grid dimensions this widget supports; no other
            /// Dimension flag is set.
            /// </summary>
            public Dimension SupportedGridDimensions
            {
                get { return Dimension.Width | Dimension.MarginLeft | Dimension.MarginTop; }
            }

            /// <summary>
            /// Every read throws InvalidOperationException, so no caller can obtain a default width
            /// from this widget.
            /// </summary>
            public string WidthDefaultValue
            {
                get { throw new InvalidOperationException(); }
            }

            /// <summary>
            /// Created on the first read from this widget seen as IAbstractWebWidget, then reused
            /// until InvalidateGridLayout clears it.
            /// </summary>
            public AbstractGridLayoutHelper GridLayout
            {
                get
                {
                    if (gridLayout == null)
                    {
                        gridLayout = AbstractGridLayoutHelper.CreateInstance((IAbstractWebWidget)this);
                    }
                    return gridLayout;
                }
            }

            /// <summary>
            /// Drops the cached helper, so the next GridLayout read builds a new one from the
            /// widget's current state.
            /// </summary>
            public void InvalidateGridLayout()
            {
                gridLayout = null;
            }

            /// <summary>
            /// Iterator method, so nothing runs until the result is enumerated. For
            /// IIntermediateObject or IReferenceElement it yields only the extended-properties
            /// collection. For any other type it yields nothing after calling
            /// CheckIfTypeIsInTypesForESpaceElementSelector, which therefore also runs only on
            /// enumeration.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractReferenceTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferenceElement))
                {
                    yield return AbstractReferenceTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Gives the same answers as GetCollectionsThatMayHaveChildrenOfType for the
            /// direct-children query, with the same deferred check for every other type.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractReferenceTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferenceElement))
                {
                    yield return AbstractReferenceTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Yields the three child collections in a fixed order: text resources, then extended
            /// properties, then the Visible collection.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return AbstractReferenceTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    yield return AbstractReferenceTopLevelWidgetWithParentEditRecord.VisibleCollectionMetadata;
                }
            }

            /// <summary>
            /// The zero-valued member of EffectiveWidthType; the EffectiveWidth descriptor's
            /// default-value function also returns this.
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.EffectiveWidthType EffectiveWidthDefaultValue
            {
                get { return default(BridaNia.Model.Implementation.Enumerations.EffectiveWidthType); }
            }

            /// <summary>
            /// The zero-valued member of EffectiveMarginLeftType, used the same way by its
            /// descriptor.
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType EffectiveMarginLeftDefaultValue
            {
                get { return default(BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType); }
            }

            /// <summary>
            /// Runs once before the type is first used. It binds the raw field delegates first,
            /// then creates metadata for the five properties, then builds descriptors whose getters
            /// and setters go through the public properties rather than the raw fields.
            /// </summary>
            static ReferenceRadioButton()
            {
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

                // The three string properties share identical metadata apart from their names, and
                // each passes its name for both name arguments.
                WidthPropertyMetadataField = new PropertyMetadata("Width", "Width", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                MarginLeftPropertyMetadataField = new PropertyMetadata("MarginLeft", "MarginLeft", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                MarginTopPropertyMetadataField = new PropertyMetadata("MarginTop", "MarginTop", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                // The effective enums differ from the string entries only in having a null second
                // name and in the last boolean flag being true.
                EffectiveWidthPropertyMetadataField = new PropertyMetadata("EffectiveWidth", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
                EffectiveMarginLeftPropertyMetadataField = new PropertyMetadata("EffectiveMarginLeft", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);

                // Property-level accessors, distinct from the raw field delegates above; only the
                // descriptors below receive them.
                Func<ReferenceRadioButton, string> widthGetter = obj => obj.Width;
                Action<ReferenceRadioButton, string> widthSetter = (obj, val) => obj.Width = val;
                Func<ReferenceRadioButton, string> marginLeftGetter = obj => obj.MarginLeft;
                Action<ReferenceRadioButton, string> marginLeftSetter = (obj, val) => obj.MarginLeft = val;
                Func<ReferenceRadioButton, string> marginTopGetter = obj => obj.MarginTop;
                Action<ReferenceRadioButton, string> marginTopSetter = (obj, val) => obj.MarginTop = val;
                Func<ReferenceRadioButton, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> effectiveWidthGetter = obj => obj.EffectiveWidth;
                Action<ReferenceRadioButton, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> effectiveWidthSetter = (obj, val) => obj.EffectiveWidth = val;
                Func<ReferenceRadioButton, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> effectiveMarginLeftGetter = obj => obj.EffectiveMarginLeft;
                Action<ReferenceRadioButton, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> effectiveMarginLeftSetter = (obj, val) => obj.EffectiveMarginLeft = val;

                // Each descriptor takes an info record with display text ("Width" here, "Margin
                // Left" and "Margin Top" below), a metadata lookup deferred through a lambda, and
                // the property accessors. Width, horizontal margin and vertical margin each use
                // their own descriptor type.
                WidthPropertyDescriptorField = new PropertyDescriptors.WidthPropertyDescriptor<ReferenceRadioButton>(
                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Width, "Width", "Width", null, null, false, false, false, true, false, true, false, obj => null, null),
                    o => WidthPropertyMetadata, widthGetter, widthSetter);
                MarginLeftPropertyDescriptorField = new PropertyDescriptors.HorizontalMarginPropertyDescriptor<ReferenceRadioButton>(
                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.HorizontalMargin, "MarginLeft", "Margin Left", null, null, false, false, false, true, false, true, false, obj => null, null),
                    o => MarginLeftPropertyMetadata, marginLeftGetter, marginLeftSetter);
                MarginTopPropertyDescriptorField = new PropertyDescriptors.VerticalMarginPropertyDescriptor<ReferenceRadioButton>(
                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.VerticalMargin, "MarginTop", "Margin Top", null, null, false, false, false, true, false, true, false, obj => null, null),
                    o => MarginTopPropertyMetadata, marginTopGetter, marginTopSetter);
                // The enum descriptors use the generic EnumPropertyDescriptor. Unlike the string
                // descriptors, whose default-value function returns null, they supply one that
                // casts the object and reads EffectiveWidthDefaultValue or
                // EffectiveMarginLeftDefaultValue.
                EffectiveWidthPropertyDescriptorField = new PropertyDescriptors.EnumPropertyDescriptor<ReferenceRadioButton, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType>(
                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Enum, "EffectiveWidth", "EffectiveWidth", null, null, false, false, false, false, false, false, false, obj => ((ReferenceRadioButton)obj).EffectiveWidthDefaultValue, null),
                    o => EffectiveWidthPropertyMetadata, effectiveWidthGetter, effectiveWidthSetter);
                EffectiveMarginLeftPropertyDescriptorField = new PropertyDescriptors.EnumPropertyDescriptor<ReferenceRadioButton, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType>(
                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Enum, "EffectiveMarginLeft", "EffectiveMarginLeft", null, null, false, false, false, false, false, false, false, obj => ((ReferenceRadioButton)obj).EffectiveMarginLeftDefaultValue, null),
                    o => EffectiveMarginLeftPropertyMetadata, effectiveMarginLeftGetter, effectiveMarginLeftSetter);
            }

            /// <summary>
            /// Assigns each effective enum its default only while it still holds the zero value,
            /// leaving a value that is already set untouched. Both parent-taking constructors call
            /// it under the write lock, before OnAfterInit.
            /// </summary>
            private void InitializeDefaultValues()
            {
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
            /// Each typed parent overload only casts to
            /// IParent&lt;AbstractReferenceTopLevelWidget&gt; and delegates, so all of them share
            /// one initialization path.
            /// </summary>
            public ReferenceRadioButton(ReferenceWebBlock parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent)
            {
            }

            public ReferenceRadioButton(ReferenceCustomPlaceholderWidget parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent)
            {
            }

            public ReferenceRadioButton(AbstractReferenceCell parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent)
            {
            }

            public ReferenceRadioButton(AbstractReferenceContainer parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent)
            {
            }

            public ReferenceRadioButton(ReferenceIfBranch parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent)
            {
            }

            public ReferenceRadioButton(ReferenceListRecords parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent)
            {
            }

            public ReferenceRadioButton(ReferenceLink parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent)
            {
            }

            public ReferenceRadioButton(ReferenceEmailLink parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent)
            {
            }

            public ReferenceRadioButton(ReferencePlaceholder parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent)
            {
            }

            public ReferenceRadioButton(ReferencePlaceholderArgument parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent)
            {
            }

            /// <summary>
            /// The base constructor attaches the widget to the parent. Then, under the write lock,
            /// defaults are set before OnAfterInit so that hook sees initialized values. The
            /// finally block releases the lock if either step throws.
            /// </summary>
            public ReferenceRadioButton(IParent<AbstractReferenceTopLevelWidget> parent) : base(parent)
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
            /// Key-only constructor: it runs neither InitializeDefaultValues nor OnAfterInit.
            /// </summary>
            private ReferenceRadioButton(ObjectKey key) : base(key)
            {
            }

            /// <summary>
            /// Model API entry that takes both parent and key, then performs the same locked
            /// initialization as the parent-only constructor.
            /// </summary>
            [ModelAPIConstructor]
            internal ReferenceRadioButton(IParent<AbstractReferenceTopLevelWidget> parent, ObjectKey key) : base(parent, key)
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
            /// Restores state from an undo stream. After the base reads its part, the five values
            /// are read straight into their backing fields, in the order Serialize writes them.
            /// This bypasses the Set methods, so no change is recorded and no update is raised.
            /// </summary>
            public ReferenceRadioButton(IUndoDeserializer reader) : base(reader)
            {
                ((IBinaryDeserializer)reader).Read(out _width);
                ((IBinaryDeserializer)reader).Read(out _marginLeft);
                ((IBinaryDeserializer)reader).Read(out _marginTop);
                ((IBinaryDeserializer)reader).Read<BridaNia.Model.Implementation.Enumerations.EffectiveWidthType>(out _effectiveWidth);
                ((IBinaryDeserializer)reader).Read<BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType>(out _effectiveMarginLeft);
            }

            /// <summary>
            /// Writes the base state first, then each field in a fixed order, each only when the
            /// writer's ShouldSerialize accepts that property's metadata. The enum fields are boxed
            /// as Enum so the writer's Enum overload is used.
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
                    writer.Write((Enum)_effectiveWidth);
                }
                if (writer.ShouldSerialize(EffectiveMarginLeftPropertyMetadata))
                {
                    writer.Write((Enum)_effectiveMarginLeft);
                }
            }
        }
    }
}
