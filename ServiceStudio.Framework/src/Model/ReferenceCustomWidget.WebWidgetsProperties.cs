/*
 * Holds the state of a custom widget whose behaviour comes from a plugin descriptor. That
 * descriptor is looked up by the stored implementation key, and the widget also stores a width,
 * margins and their effective enum forms. Every setter follows one sequence: it normalizes the
 * value where needed, returns early when nothing changed, and otherwise takes the write lock,
 * records the change through Operations.CreateChangeField, assigns the field and raises
 * OnPropertyUpdate. The descriptor lookup feeds read-only and deletion checks, rename
 * notifications, verify-cache invalidation after collection changes, and the icon; when no
 * descriptor is found the widget counts as read-only and deletable. The property descriptor list
 * and the grid layout helper are built lazily per instance, and InvalidateGridLayout clears the
 * helper.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Import;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using ServiceStudio.Scope;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.WeakReferences;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.API;
using BridaNia.Model.Enumerations;


namespace ServiceStudio.Model
{
    [Hidden]
    public static partial class WebWidgets
    {
        [Serializable]
        public partial class ReferenceCustomWidget :
        AbstractReferenceTopLevelWidget,
        ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ICustomWidget,
        ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget,
        ServiceStudio.PluginAPI.Model.UI.Legacy.ILegacyCustomWidget,
        ServiceStudio.PluginAPI.Model.UI.IWidgetWithPlaceholders
        {
            /// <summary>
            /// Built on first GridLayout access and reset to null by InvalidateGridLayout.
            /// </summary>
            private AbstractGridLayoutHelper gridLayout;
            /// <summary>
            /// Plugin implementation key resolved by GetCustomObjectDescriptor; changed only
            /// through SetCustomObjectImplKey.
            /// </summary>
            private Guid _customObjectImplKey;
            private string _width;
            private string _marginLeft;
            private string _marginTop;
            private BridaNia.Model.Implementation.Enumerations.EffectiveWidthType _effectiveWidth;
            private BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType _effectiveMarginLeft;
            /// <summary>
            /// Per-instance cache of the combined descriptor list, filled on the first Properties
            /// read.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;

            #region Constructors

            /// <summary>
            /// Converts the descriptor to its Guid key and chains to the key-based constructor; the
            /// parent must implement IParent&lt;AbstractReferenceTopLevelWidget&gt; or the cast
            /// throws.
            /// </summary>
            protected ReferenceCustomWidget(AbstractObject parent, ObjectKey key, ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor)
                : this((IParent<AbstractReferenceTopLevelWidget>)parent, key, customObjectDescriptor.GetGuid())
            {
            }

            #endregion Constructors
            #region Properties

            #region CustomObjectImplKey

            PropertyMetadata ServiceStudio.Model.Interfaces.ICustomObject.CustomObjectImplKeyPropertyMetadata { get { return CustomObjectImplKeyPropertyMetadata; } }

            public ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor GetCustomObjectDescriptor()
            {
                // Resolved anew on every call and may be null; callers in this class check for
                // null before use, and some call it more than once per check.
                return ServiceStudio.PluginAPI.PluginProvider.GetImplementation(CustomObjectImplKey);
            }

            /// <summary>
            /// The equality check comes first, so setting the current value takes no lock, records
            /// no change and raises no update.
            /// </summary>
            private void SetCustomObjectImplKey(Guid value, SetReason reason)
            {
                if (_customObjectImplKey != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // Called while the field still holds the old value, before the assignment
                        // below, using the accessor pair for this field.
                        Operations.CreateChangeField(this, _customObjectImplKeyGetter, _customObjectImplKeySetter, CustomObjectImplKeyPropertyDescriptor.PropertyCSharpType);
                        _customObjectImplKey = value;
                        OnPropertyUpdate(CustomObjectImplKeyPropertyMetadata);
                    }
                    finally
                    {
                        // Released in finally, so the write lock is freed even if recording the
                        // change or the update notification throws.
                        ExitWriteLock();
                    }
                }
            }

            #endregion CustomObjectImplKey

            #region CustomPropertyEntries

            public IEnumerable<ICustomProperty> GetCustomProperties()
            {
                // Cast is lazy: an element that is not an ICustomProperty throws only when the
                // result is enumerated.
                return CustomProperties.Cast<ICustomProperty>();
            }

            public void SetCustomPropertiesOrderTo(IEnumerable<ICustomProperty> orderList)
            {
                // Every item in orderList must be a ReferenceCustomProperty, or the cast throws
                // while SetOrderTo enumerates it.
                CustomProperties.SetOrderTo(orderList.Cast<ReferenceCustomProperty>());
            }

            ServiceStudio.PluginAPI.Model.IModelObject ServiceStudio.PluginAPI.Model.IModelObject.GetParent()
            {
                return GetParent();
            }
            #endregion

            #region Width
            /// <summary>
            /// Gets or sets the Width property
            /// </summary>
            public string Width
            {
                get { return _width; }
                set { SetWidth(value, SetReason.PropertyChanged); }
            }

            private void SetWidth(string value, SetReason reason)
            {
                // The value is normalized before the comparison, so both the change test and the
                // stored field use the form returned by
                // StringUtils.FixEmptyStringAndRemoveNewLines.
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_width != value)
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

            #endregion Width

            #region MarginLeft
            /// <summary>
            /// Gets or sets the MarginLeft property
            /// </summary>
            public string MarginLeft
            {
                get { return _marginLeft; }
                set { SetMarginLeft(value, SetReason.PropertyChanged); }
            }

            private void SetMarginLeft(string value, SetReason reason)
            {
                // Same normalize, compare, lock and record sequence as SetWidth, applied to the
                // left margin.
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_marginLeft != value)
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

            #endregion MarginLeft

            #region MarginTop
            /// <summary>
            /// Gets or sets the MarginTop property
            /// </summary>
            public string MarginTop
            {
                get { return _marginTop; }
                set { SetMarginTop(value, SetReason.PropertyChanged); }
            }

            private void SetMarginTop(string value, SetReason reason)
            {
                // Same sequence again, applied to the top margin.
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_marginTop != value)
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

            #endregion MarginTop

            #region EffectiveWidth
            /// <summary>
            /// Gets or sets the effective width to apply the widget
            /// </summary>
            public global::BridaNia.Model.Implementation.Enumerations.EffectiveWidthType EffectiveWidth
            {
                get { return _effectiveWidth; }
                set { SetEffectiveWidth(value, SetReason.PropertyChanged); }
            }

            private void SetEffectiveWidth(global::BridaNia.Model.Implementation.Enumerations.EffectiveWidthType value, SetReason reason)
            {
                // Enum values are compared directly, with no normalization step.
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

            #endregion EffectiveWidth

            #region EffectiveMarginLeft
            /// <summary>
            /// Gets or sets the effectivemarginLeft property
            /// </summary>
            public global::BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType EffectiveMarginLeft
            {
                get { return _effectiveMarginLeft; }
                set { SetEffectiveMarginLeft(value, SetReason.PropertyChanged); }
            }

            private void SetEffectiveMarginLeft(global::BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType value, SetReason reason)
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

            #endregion EffectiveMarginLeft

            #endregion Properties
            #region State

            public Guid CustomObjectImplKey
            {
                get { return _customObjectImplKey; }
                // Private setter, so outside code can read the key but cannot reassign it through
                // this property.
                private set { SetCustomObjectImplKey(value, SetReason.PropertyChanged); }
            }

            #endregion State

            #region IReadOnly
            public override bool IsReadOnly
            {
                get
                {
                    // A missing descriptor short-circuits to true before IsReadOnly(this) is
                    // called on it; otherwise the descriptor's verdict or the base flag makes the
                    // widget read-only.
                    return (GetCustomObjectDescriptor() == null) ||
                            GetCustomObjectDescriptor().IsReadOnly(this) ||
                           base.IsReadOnly;
                }
            }
            #endregion IReadOnly

            #region IDeletable

            public override bool CanBeUserDeleted
            {
                get
                {
                    // A widget whose plugin descriptor cannot be found can always be deleted;
                    // otherwise the base rule decides.
                    return (GetCustomObjectDescriptor() == null) ||
                           base.CanBeUserDeleted;
                }
            }

            #endregion
            #region Visitor

            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                // Double dispatch: the overload chosen is the one for ReferenceCustomWidget, and
                // sealing stops subclasses from redirecting it.
                visitor.Visit(this);
            }

            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            #endregion Visitor

            #region Properties

            /// <summary>
            /// Enumerator which provides for each property of the current handler, an instance of the PropertyDescriptor class
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    // Built once per instance as the base descriptors followed by the six declared
                    // here; ToArray fixes the snapshot so later reads do not re-enumerate
                    // base.Properties.
                    if (properties == null)
                    {
                        properties =
                            base.Properties.Concat(
                                new PropertyDescriptor[] {
                                                          CustomObjectImplKeyPropertyDescriptor,
                                                          WidthPropertyDescriptor,
                                                          MarginLeftPropertyDescriptor,
                                                          MarginTopPropertyDescriptor,
                                                          EffectiveWidthPropertyDescriptor,
                                                          EffectiveMarginLeftPropertyDescriptor
                                }).ToArray();
                    }

                    return properties;
                }
            }

            #endregion Properties

            #region GetPropertyByName

            /// <summary>
            /// Returns the PropertyDescriptor instance associated with the specified property name.
            /// </summary>
            /// <param name="name">Property name.</param>
            /// <returns>PropertyDescriptor instance associated with the specified property name.</returns>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                // The six local names are checked before the base lookup, so a base property with
                // the same name would be shadowed.
                if (name == CustomObjectImplKeyPropertyDescriptor.Name)
                {
                    return CustomObjectImplKeyPropertyDescriptor;
                }
                else if (name == WidthPropertyDescriptor.Name)
                {
                    return WidthPropertyDescriptor;
                }
                else if (name == MarginLeftPropertyDescriptor.Name)
                {
                    return MarginLeftPropertyDescriptor;
                }
                else if (name == MarginTopPropertyDescriptor.Name)
                {
                    return MarginTopPropertyDescriptor;
                }
                else if (name == EffectiveWidthPropertyDescriptor.Name)
                {
                    return EffectiveWidthPropertyDescriptor;
                }
                else if (name == EffectiveMarginLeftPropertyDescriptor.Name)
                {
                    return EffectiveMarginLeftPropertyDescriptor;
                }
                else
                {
                    return base.GetPropertyByName(name);
                }
            }

            #endregion GetPropertyByName

            #region ValidateProperties

            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);

                // Width is checked against a minimum of 0 before its general value check; the
                // margins get only the value check.
                WidthPropertyDescriptor.ValidateMinValue(this, 0, addMessage);
                WidthPropertyDescriptor.ValidateValue(this, addMessage);
                MarginLeftPropertyDescriptor.ValidateValue(this, addMessage);
                MarginTopPropertyDescriptor.ValidateValue(this, addMessage);
            }

            #endregion ValidateProperties

            #region ExtendedProperties

            public IEnumerable<string> GetBasicExtendedPropertiesPredefinedValues()
            {
                return this.GetExtendedPropertySuggestions();
            }

            /// <summary>
            /// Builds a new sequence wrapper on each access, and its lambda reads
            /// ExtendedProperties at enumeration time.
            /// </summary>
            protected BridaNia.Model.ISequence<global::BridaNia.Model.IExtendedPropertySignature> ExtendedPropertiesSequence => new SequenceOfModelObjects<global::BridaNia.Model.IExtendedPropertySignature, ReferenceExtendedProperty>(() => this.ExtendedProperties, c => c);

            IEnumerable<AbstractExtendedProperty> ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties.ExtendedProperties { get => this.ExtendedProperties.Cast<AbstractExtendedProperty>(); }
            CollectionMetadata ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties.ExtendedPropertiesCollectionMetadata { get => ExtendedPropertiesCollectionMetadata; }
            /// <summary>
            /// Yields an empty sequence instead of null when there are no text resources.
            /// </summary>
            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources => TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
            /// <summary>
            /// Converts the model culture to a CultureInfo before delegating.
            /// </summary>
            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(Culture culture, string id, string value) => CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, TranslationBehavior behavior) => CreateOrUpdateTranslationBehavior(id, behavior);

            /// <summary>
            /// Flattens placeholder children into this widget only when there is exactly one child
            /// placeholder; with zero or two or more, only the base children are returned.
            /// </summary>
            internal override IEnumerable<BridaNia.Model.IObjectSignature> DirectV1Children => Collections.IsSingle(ChildPlaceholders) ? base.DirectV1Children.Concat(ChildPlaceholders.SelectMany(p => p.DirectV1Children)) : base.DirectV1Children;
            #endregion ExtendedProperties

            /// <summary>
            /// Cast of ConcreteKind; a subclass that overrides ConcreteKind must return a kind that
            /// fits this type.
            /// </summary>
            public override AbstractReferenceTopLevelWidgetKind AbstractReferenceTopLevelWidgetKind => (AbstractReferenceTopLevelWidgetKind)ConcreteKind;

            protected virtual AbstractObjectKind ConcreteKind => AbstractReferenceTopLevelWidgetKind<Kind>.Instance;

            protected override void OnBeforeNameChange(string oldName, string newName, SetReason reason)
            {
                base.OnBeforeNameChange(oldName, newName, reason);

                // Plugin rename hooks are skipped during merges and when no descriptor exists.
                if (GetCustomObjectDescriptor() != null && reason != SetReason.Merge)
                {
                    GetCustomObjectDescriptor().OnBeforeNameChange(this, oldName, newName);
                }
            }

            protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.OnAfterCollectionUpdate(collection, reason);

                // Skipped for widgets created in the current command and when the plugin
                // descriptor is missing.
                if (!CreatedDuringCurrentCommand && GetCustomObjectDescriptor() != null)
                {
                    if (GetCustomObjectDescriptor().GetHasDependentChilds())
                    {
                        // Child custom objects and their custom properties may depend on this
                        // widget's children, so their cached verify results are discarded.
                        DirectChildren.OfType<ICustomObject>().Apply(child =>
                        {
                            child.AsAbstractObject.InvalidateSelfVerifyCache();

                            child.GetCustomProperties().Apply(property => property.AsAbstractObject.InvalidateSelfVerifyCache());
                        });
                    }

                    if (GetCustomObjectDescriptor().GetHasDependentProperties())
                    {
                        // Discards the cached verify results of this widget's own custom
                        // properties when the descriptor marks them as dependent.
                        CustomProperties.Apply(prop => prop.InvalidateSelfVerifyCache());
                    }
                }
            }

            protected override Icon InnerGetIcon()
            {
                // Falls back to the base icon when the descriptor is missing or returns no icon
                // URI.
                var iconUri = GetCustomObjectDescriptor()?.GetIcon();

                return iconUri != null ? iconUri.ToIcon() : base.InnerGetIcon();
            }

            /// <summary>
            /// Width, left margin and top margin are the grid dimensions this widget exposes.
            /// </summary>
            public Dimension SupportedGridDimensions { get => Dimension.Width | Dimension.MarginLeft | Dimension.MarginTop; }

            /// <summary>
            /// Always throws; callers must not read a default width from this widget.
            /// </summary>
            public string WidthDefaultValue { get => throw new InvalidOperationException(); }

            public AbstractGridLayoutHelper GridLayout
            {
                get
                {
                    if (gridLayout == null)
                    {
                        // Created on first access and kept until InvalidateGridLayout sets it back
                        // to null, after which the next access builds a new helper.
                        gridLayout = AbstractGridLayoutHelper.CreateInstance(this);
                    }

                    return gridLayout;
                }
            }

            public void InvalidateGridLayout()
            {
                gridLayout = null;
            }
        }
    }
}
