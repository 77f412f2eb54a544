/*
 * Exposes a custom widget through the BridaNia IWidget and IWidgetSignature interfaces by wrapping
 * or forwarding to its own members. It also holds the backing fields and change-tracked setters
 * for several layout and identity properties. Every setter follows one sequence: normalize a
 * string value, return early when nothing changed, take the write lock, record the change through
 * Operations.CreateChangeField with the static delegate pair, assign the field, raise
 * OnPropertyUpdate, and release the lock in a finally block. Name adds clash resolution and a
 * before-rename notice, while Width first tells GridLayout about the new value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.API;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.Serialization;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.Model.UI.Legacy;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.DragDrop;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.UI;
using ISequence = BridaNia.Model.ISequence<BridaNia.Model.IMetadata>;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public partial class CustomWidget : BridaNia.Model.UI.IWidget
        {
            /// <summary>
            /// In the code shown, this is written only by SetName and the _nameSetter delegate, so
            /// every change is recorded and announced.
            /// </summary>
            private string _name;
            /// <summary>
            /// Written only through SetCustomObjectImplKey, which the private property setter
            /// calls.
            /// </summary>
            private Guid _customObjectImplKey;
            private string _width;
            private string _marginLeft;
            private string _marginTop;
            #region IWidget

            #region Members

            /// <summary>
            /// Builds a fresh wrapper on each read; it pulls Metadata lazily through the delegate,
            /// and the identity conversion c =&gt; c maps each item.
            /// </summary>
            ISequence BridaNia.Model.UI.IWidget.Metadata => new Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(()=>Metadata,c => c);
            /// <summary>
            /// Delegates to ModelFactory with this widget as owner, no second argument, and
            /// managedBy as the only extra constructor argument.
            /// </summary>
            T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy) => Model.API.ModelFactory.Create<T>(this, null, name, new object[]{managedBy});

            #endregion

            #endregion

            #region IWidgetSignature

            #region Members

            /// <summary>
            /// A null TextResources yields an empty sequence instead of null, so callers can always
            /// enumerate the result.
            /// </summary>
            IEnumerable<BridaNia.Model.ITextResource> IWidgetSignature.TextResources => TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
            void IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                // The interface passes a BridaNia Culture enum, which is converted to a
                // CultureInfo before calling the internal method.
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }
            void IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            #endregion

            #endregion

            #region ExtendedProperties

            /// <summary>
            /// Exposes ExtendedProperties as a lazily evaluated interface sequence, using the same
            /// wrapper pattern as Metadata.
            /// </summary>
            protected BridaNia.Model.ISequence<BridaNia.Model.IExtendedProperty> ExtendedPropertiesSequence => new Model.API.SequenceOfModelObjects<BridaNia.Model.IExtendedProperty, ExtendedProperty>(()=>ExtendedProperties,c => c);

            #endregion

            #region Signature

            /// <summary>
            /// When ChildPlaceholders.IsSingle() is true, the children of those placeholders are
            /// appended after the base children, so their contents appear directly under this
            /// widget; otherwise only the base children are returned.
            /// </summary>
            internal override IEnumerable<BridaNia.Model.IObjectSignature> DirectV1Children => !ChildPlaceholders.IsSingle() ? base.DirectV1Children: base.DirectV1Children.Concat(ChildPlaceholders.SelectMany(p => p.DirectV1Children));
            #endregion

            #region AbstractTopLevelWidgetKind

            /// <summary>
            /// Casts ConcreteKind, so any override of ConcreteKind must return an
            /// AbstractTopLevelWidgetKind or this getter throws.
            /// </summary>
            public override AbstractTopLevelWidgetKind AbstractTopLevelWidgetKind => (AbstractTopLevelWidgetKind)ConcreteKind;

            /// <summary>
            /// Virtual so a subclass can report its own kind; the default is the singleton kind for
            /// Kind.
            /// </summary>
            protected virtual AbstractObjectKind ConcreteKind => AbstractTopLevelWidgetKind<Kind>.Instance;
            #endregion

            #region Members

            #region Name

            static Func<CustomWidget, string> _nameGetter =
             (obj) => obj._name;
            static Action<CustomWidget, string> _nameSetter =
                (obj, val) => obj._name = val;

            /// <summary>
            /// Only SetReason.PropertyChanged runs NameClash, so merges and other reasons keep the
            /// given name as is; the equality test runs after normalization.
            /// </summary>
            private void SetName(string value, SetReason reason)
            {
                value = value.FixEmptyStringAndRemoveNewLines();
                if (reason == SetReason.PropertyChanged) { value = NameClash(this, value); }
                if (_name != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // When the owning eSpace sets SkipOnBeforeNameChange, the before-change
                        // hook is skipped; otherwise it gets the current Name and the new value.
                        if (!OwnerESpace.SkipOnBeforeNameChange)
                        {
                            CallOnBeforeNameChange(Name, value, reason);
                        }
                        // Runs before the field is assigned, so the getter it receives still reads
                        // the old name at that point.
                        Operations.CreateChangeField<CustomWidget, String>(this, _nameGetter, _nameSetter,
                            NamePropertyDescriptor.PropertyCSharpType);
                        _name = value;
                        // Listeners are notified only after _name holds the new value, and still
                        // under the write lock.
                        OnPropertyUpdate(NamePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Gets Name.
            /// </summary>
            /// <value>
            /// The <see cref="System.String"/>.
            /// </value>

            public sealed override string Name
            {
                // There is no setter; callers change the name through SetName(string).
                get
                {
                    return _name;
                }
            }

            public void SetName(string value)
            {
                // The public entry point always uses PropertyChanged, so a name set here goes
                // through clash resolution.
                SetName((String)value, SetReason.PropertyChanged);
            }
            #endregion Name

            #region CustomObjectImplKey

            static Func<CustomWidget, System.Guid> _customObjectImplKeyGetter =
             (obj) => obj._customObjectImplKey;
            static Action<CustomWidget, System.Guid> _customObjectImplKeySetter =
                (obj, val) => obj._customObjectImplKey = val;

            private void SetCustomObjectImplKey(System.Guid value, SetReason reason)
            {
                // Guids are compared as values, and there is no normalization step as the string
                // setters have.
                if (_customObjectImplKey != value)
                {
                    EnterWriteLock();
                    try
                    {

                        Operations.CreateChangeField<CustomWidget, System.Guid>(this, _customObjectImplKeyGetter, _customObjectImplKeySetter,
                            CustomObjectImplKeyPropertyDescriptor.PropertyCSharpType);
                        _customObjectImplKey = value;
                        OnPropertyUpdate(CustomObjectImplKeyPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Gets or sets CustomObjectImplKey.
            /// </summary>
            /// <value>
            /// The <see cref="System.Guid"/>.
            /// </value>

            public Guid CustomObjectImplKey
            {
                get
                {
                    return _customObjectImplKey;
                }
                // The setter is private, so outside code can only read the key.
                private set
                {
                    SetCustomObjectImplKey((Guid)value, SetReason.PropertyChanged);
                }
            }
            #endregion CustomObjectImplKey

            #region Width

            static Func<CustomWidget, string> _widthGetter =
             (obj) => obj._width;
            static Action<CustomWidget, string> _widthSetter =
                (obj, val) => obj._width = val;

            private void SetWidth(string value, SetReason reason)
            {
                // Normalizing first means two inputs that differ only in what
                // FixEmptyStringAndRemoveNewLines alters count as equal and cause no change.
                value = value.FixEmptyStringAndRemoveNewLines();
                if (_width != value)
                {
                    EnterWriteLock();
                    try
                    {

                        // GridLayout hears of the new width before the change is recorded and
                        // assigned, while _width still holds the old value.
                        GridLayout.OnBeforeWidthChanged(value);
                        Operations.CreateChangeField<CustomWidget, String>(this, _widthGetter, _widthSetter,
                            WidthPropertyDescriptor.PropertyCSharpType);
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
            /// Gets or sets Width.
            /// </summary>
            /// <value>
            /// The <see cref="System.String"/>.
            /// </value>

            public string Width
            {
                get
                {
                    return _width;
                }
                set
                {
                    SetWidth((String)value, SetReason.PropertyChanged);
                }
            }
            #endregion Width

            #region MarginLeft

            static Func<CustomWidget, string> _marginLeftGetter =
             (obj) => obj._marginLeft;
            static Action<CustomWidget, string> _marginLeftSetter =
                (obj, val) => obj._marginLeft = val;

            private void SetMarginLeft(string value, SetReason reason)
            {
                // MarginLeft follows the same normalize, compare, lock, record, assign and notify
                // sequence as Width, but makes no GridLayout call.
                value = value.FixEmptyStringAndRemoveNewLines();
                if (_marginLeft != value)
                {
                    EnterWriteLock();
                    try
                    {

                        Operations.CreateChangeField<CustomWidget, String>(this, _marginLeftGetter, _marginLeftSetter,
                            MarginLeftPropertyDescriptor.PropertyCSharpType);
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
            /// Gets or sets MarginLeft.
            /// </summary>
            /// <value>
            /// The <see cref="System.String"/>.
            /// </value>

            public string MarginLeft
            {
                get
                {
                    return _marginLeft;
                }
                set
                {
                    SetMarginLeft((String)value, SetReason.PropertyChanged);
                }
            }
            #endregion MarginLeft

            #region MarginTop

            static Func<CustomWidget, string> _marginTopGetter =
             (obj) => obj._marginTop;
            static Action<CustomWidget, string> _marginTopSetter =
                (obj, val) => obj._marginTop = val;

            private void SetMarginTop(string value, SetReason reason)
            {
                // MarginTop follows the same sequence as MarginLeft, with its own delegates and
                // metadata.
                value = value.FixEmptyStringAndRemoveNewLines();
                if (_marginTop != value)
                {
                    EnterWriteLock();
                    try
                    {

                        Operations.CreateChangeField<CustomWidget, String>(this, _marginTopGetter, _marginTopSetter,
                            MarginTopPropertyDescriptor.PropertyCSharpType);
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
            /// Gets or sets MarginTop.
            /// </summary>
            /// <value>
            /// The <see cref="System.String"/>.
            /// </value>

            public string MarginTop
            {
                get
                {
                    return _marginTop;
                }
                set
                {
                    SetMarginTop((String)value, SetReason.PropertyChanged);
                }
            }
            #endregion MarginTop

            #region EffectiveWidth

            static Func<CustomWidget, global::BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> _effectiveWidthGetter =
             (obj) => obj._effectiveWidth;
            static Action<CustomWidget, global::BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> _effectiveWidthSetter =
                (obj, val) => obj._effectiveWidth = val;

            private void SetEffectiveWidth(global::BridaNia.Model.Implementation.Enumerations.EffectiveWidthType value, SetReason reason)
            {
                // Enum values are compared directly, with no normalization; an equal value leaves
                // the lock, undo record and notification untouched.
                if (_effectiveWidth != value)
                {
                    EnterWriteLock();
                    try
                    {

                        Operations.CreateChangeField<CustomWidget, global::BridaNia.Model.Implementation.Enumerations.EffectiveWidthType>(this, _effectiveWidthGetter, _effectiveWidthSetter,
                            EffectiveWidthPropertyDescriptor.PropertyCSharpType);
                        _effectiveWidth = value;
                        OnPropertyUpdate(EffectiveWidthPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            #endregion EffectiveWidth

            #region EffectiveMarginLeft

            static Func<CustomWidget, global::BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> _effectiveMarginLeftGetter =
             (obj) => obj._effectiveMarginLeft;
            static Action<CustomWidget, global::BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> _effectiveMarginLeftSetter =
                (obj, val) => obj._effectiveMarginLeft = val;

            private void SetEffectiveMarginLeft(global::BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType value, SetReason reason)
            {
                // Same pattern as SetEffectiveWidth, applied to the left-margin enum with its own
                // delegates and metadata.
                if (_effectiveMarginLeft != value)
                {
                    EnterWriteLock();
                    try
                    {

                        Operations.CreateChangeField<CustomWidget, global::BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType>(this, _effectiveMarginLeftGetter, _effectiveMarginLeftSetter,
                            EffectiveMarginLeftPropertyDescriptor.PropertyCSharpType);
                        _effectiveMarginLeft = value;
                        OnPropertyUpdate(EffectiveMarginLeftPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            #endregion EffectiveMarginLeft
            #endregion Members
        }
    }
}
