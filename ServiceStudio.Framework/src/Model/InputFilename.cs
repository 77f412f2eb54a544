/*
 * Models a file-name input widget as a node with a name, a width, a left and a top margin, and two
 * layout enum values, exposed both as typed properties and through static property descriptors
 * used for lookup by name and for validation. A change made through a public accessor or
 * descriptor goes to a private SetX method, which normalizes strings, ignores writes that change
 * nothing, and takes the write lock. It then records the change via Operations.CreateChangeField
 * with a static getter/setter pair, assigns the field and raises OnPropertyUpdate with the
 * matching metadata. The static constructor, which C# runs before the first instance exists,
 * builds those delegates, metadata objects and descriptors. Construction sets the name, fills
 * default values and runs OnAfterInit, which uses the lazily created grid-layout helper that width
 * changes also consult.
 */
namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BridaNia.ObjectKeys;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Verify;
    using BridaNia.RuntimeCommon;
    using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
    using BridaNia.Model;
    using BridaNia.Model.UI.Web.Widgets;
    using BridaNia.Model.Implementation.Enumerations;

    /// <summary>
    /// Class that represents an InputFilename.
    /// </summary>
    public static partial class WebWidgets
    {
        public sealed partial class InputFilename : AbstractTopLevelWidgetWithParentEditRecord, IInputFilenameWidgetSignature, IInputFilename
        {
            /// <summary>
            /// Created on first read of GridLayout and reset to null by InvalidateGridLayout;
            /// SetWidth and OnAfterInit both reach it through that property, so after an
            /// invalidation a new helper is built by whichever of them runs next.
            /// </summary>
            private AbstractGridLayoutHelper gridLayout;
            /// <summary>
            /// Backing fields for the layout properties; in this code they are written only by the
            /// matching SetX method or by the static setter delegates, and those delegates skip
            /// normalization, locking and update notification.
            /// </summary>
            private string _width;
            private string _marginLeft;
            private string _marginTop;
            private EffectiveWidthType _effectiveWidth;
            private EffectiveMarginLeftType _effectiveMarginLeft;
            /// <summary>
            /// Getter delegates give Operations.CreateChangeField a way to read a private field on
            /// any instance; they are assigned once in the static constructor.
            /// </summary>
            private static readonly Func<InputFilename, string> _nameGetter;
            private static readonly Func<InputFilename, string> _widthGetter;
            private static readonly Func<InputFilename, string> _marginLeftGetter;
            private static readonly Func<InputFilename, string> _marginTopGetter;
            private static readonly Func<InputFilename, EffectiveWidthType> _effectiveWidthGetter;
            private static readonly Func<InputFilename, EffectiveMarginLeftType> _effectiveMarginLeftGetter;
            /// <summary>
            /// Setter delegates that write the private field directly, with none of the checks or
            /// notifications the SetX methods add.
            /// </summary>
            private static readonly Action<InputFilename, string> _nameSetter;
            private static readonly Action<InputFilename, string> _widthSetter;
            private static readonly Action<InputFilename, string> _marginLeftSetter;
            private static readonly Action<InputFilename, string> _marginTopSetter;
            private static readonly Action<InputFilename, EffectiveWidthType> _effectiveWidthSetter;
            private static readonly Action<InputFilename, EffectiveMarginLeftType> _effectiveMarginLeftSetter;
            /// <summary>
            /// Metadata passed to OnPropertyUpdate after each change and returned by each
            /// descriptor's metadata lambda; those lambdas read the static field when invoked, so
            /// the value assigned in the static constructor is the one they return.
            /// </summary>
            public static readonly PropertyMetadata NamePropertyMetadata;
            public static readonly PropertyMetadata WidthPropertyMetadata;
            public static readonly PropertyMetadata MarginLeftPropertyMetadata;
            public static readonly PropertyMetadata MarginTopPropertyMetadata;
            public static readonly PropertyMetadata EffectiveWidthPropertyMetadata;
            public static readonly PropertyMetadata EffectiveMarginLeftPropertyMetadata;
            /// <summary>
            /// Each descriptor wraps the public getter and setter, so a value set through a
            /// descriptor runs the same SetX path, including normalization and the write lock, as a
            /// direct property assignment.
            /// </summary>
            public static readonly NamePropertyDescriptor<InputFilename> NamePropertyDescriptor;
            public static readonly WidthPropertyDescriptor<InputFilename> WidthPropertyDescriptor;
            public static readonly HorizontalMarginPropertyDescriptor<InputFilename> MarginLeftPropertyDescriptor;
            public static readonly VerticalMarginPropertyDescriptor<InputFilename> MarginTopPropertyDescriptor;
            public static readonly EnumPropertyDescriptor<InputFilename, EffectiveWidthType> EffectiveWidthPropertyDescriptor;
            public static readonly EnumPropertyDescriptor<InputFilename, EffectiveMarginLeftType> EffectiveMarginLeftPropertyDescriptor;
            /// <summary>
            /// Per-instance cache for Properties: null until the first read, then the built array
            /// is returned on every later read.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            #region ICollection

            /// <summary>
            /// OfType drops items of ExtendedProperties that are null or do not implement
            /// IExtendedPropertySignature, and the filter is re-evaluated each time the result is
            /// enumerated.
            /// </summary>
            IEnumerable<IExtendedPropertySignature> IInputFilenameWidgetSignature.ExtendedProperties
            {
                get { return ExtendedProperties.OfType<IExtendedPropertySignature>(); }
            }

            #endregion

            #region AbstractTopLevelWidgetWithParentEditRecord overrides

            /// <summary>
            /// Returns the static Instance of the kind type closed over Kind, so this override
            /// creates nothing per call.
            /// </summary>
            public sealed override AbstractTopLevelWidgetWithParentEditRecordKind AbstractTopLevelWidgetWithParentEditRecordKind
            {
                get { return AbstractTopLevelWidgetWithParentEditRecordKind<Kind>.Instance; }
            }

            #endregion

            #region Setters and Getters
            /// <summary>
            /// Shared body of every name change; the reason decides whether the value is first run
            /// through NameClash.
            /// </summary>
            private void SetName(string value, SetReason reason)
            {
                // Normalizing before the comparison below means a value that normalizes to the
                // stored name counts as no change, so it takes no lock, records nothing and raises
                // no update.
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                // Only PropertyChanged triggers NameClash; the public SetName and the constructor
                // both pass PropertyChanged, so names given either way go through it.
                if (reason == SetReason.PropertyChanged)
                {
                    value = NameClash(this, value);
                }

                // Plain string equality, so a change of letter case alone still counts as a change
                // and is recorded.
                if (_name != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // Runs before _name is assigned, so Name still returns the old value
                        // passed as the first argument; the owner's SkipOnBeforeNameChange flag
                        // suppresses this call while leaving the rest of the update in place.
                        if(!OwnerESpace.SkipOnBeforeNameChange) CallOnBeforeNameChange(Name, value, reason);
                        // Called before the assignment, so the getter it receives still reads the
                        // old value at this point; swapping this line with the next would hand it
                        // the new one.
                        Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                        _name = value;
                        // Raised after the field holds the new value, so handlers reading Name see
                        // the updated name.
                        OnPropertyUpdate(NamePropertyMetadata);
                    }
                    finally
                    {
                        // Releasing in finally keeps the lock balanced even if NameClash-free
                        // steps such as the before-change callback or OnPropertyUpdate throw.
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Same sequence as SetName, plus a grid-layout hook, without any clash check; the
            /// reason argument does not alter the steps here.
            /// </summary>
            private void SetWidth(string value, SetReason reason)
            {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

                if (_width != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // The helper is told the incoming value before the field changes, so it
                        // can compare it with the still-current Width; reading GridLayout here
                        // creates the helper if it does not exist yet.
                        GridLayout.OnBeforeWidthChanged(value);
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

            /// <summary>
            /// Same normalize, compare, lock, record, assign and notify sequence as SetWidth,
            /// without the grid-layout hook; SetMarginTop below follows the identical pattern.
            /// </summary>
            private void SetMarginLeft(string value, SetReason reason)
            {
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

            private void SetMarginTop(string value, SetReason reason)
            {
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

            /// <summary>
            /// Enum values need no normalization, so only the equality check guards the write;
            /// SetEffectiveMarginLeft below works the same way.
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

            #endregion

            #region Accessors

            /// <summary>
            /// Read-only here; changes go through the SetName method below, which the Name
            /// descriptor's setter lambda also calls.
            /// </summary>
            public override sealed string Name
            {
                get
                {
                    return _name;
                }
            }

            /// <summary>
            /// Public entry point that always uses PropertyChanged, so callers outside this class
            /// always get the NameClash adjustment.
            /// </summary>
            public void SetName(string value)
            {
                SetName(value, SetReason.PropertyChanged);
            }

            /// <summary>
            /// Assigning runs SetWidth, which normalizes the value, so the getter may return
            /// something other than the exact string assigned.
            /// </summary>
            public string Width
            {
                get
                {
                    return _width;
                }
                set
                {
                    SetWidth(value, SetReason.PropertyChanged);
                }
            }

            public string MarginLeft
            {
                get
                {
                    return _marginLeft;
                }
                set
                {
                    SetMarginLeft(value, SetReason.PropertyChanged);
                }
            }

            public string MarginTop
            {
                get
                {
                    return _marginTop;
                }
                set
                {
                    SetMarginTop(value, SetReason.PropertyChanged);
                }
            }

            public EffectiveWidthType EffectiveWidth
            {
                get
                {
                    return _effectiveWidth;
                }
                set
                {
                    SetEffectiveWidth(value, SetReason.PropertyChanged);
                }
            }

            public EffectiveMarginLeftType EffectiveMarginLeft
            {
                get
                {
                    return _effectiveMarginLeft;
                }
                set
                {
                    SetEffectiveMarginLeft(value, SetReason.PropertyChanged);
                }
            }

            #endregion

            #region Acceptance of visitor

            /// <summary>
            /// Accepts a visitor.
            /// The visitor's Visit method is called with the instance it is set to.
            /// </summary>
            /// <param name="visitor"> The visitor to accept. </param>
            [System.Diagnostics.DebuggerNonUserCode]
            public override sealed void Accept(ServiceStudio.Model.Visitor visitor)
            {
                visitor.Visit(this);
            }

            /// <summary>
            /// Calls the OnEnter method on a given visitor with the current node
            /// </summary>
            /// <param name="visitor">
            /// The visitor class
            /// </param>
            [System.Diagnostics.DebuggerNonUserCode]
            protected override sealed VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            /// <summary>
            /// Calls the OnExit method on a given visitor with the current node
            /// </summary>
            /// <param name="visitor">
            /// The visitor class
            /// </param>
            [System.Diagnostics.DebuggerNonUserCode]
            protected override sealed void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }
            #endregion

            #region Get-Set by reflection

            /// <summary>
            /// An enumerator of supported properties
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties
            {
                // Built on first access and cached per instance; every later call returns the same
                // array.
                get
                {
                    if (properties == null)
                    {
                        // Base descriptors come first, followed by these six in a fixed order, and
                        // ToArray materializes the sequence so it is not re-enumerated on later
                        // reads.
                        properties = CollectionsExtensions.Concat(base.Properties, new PropertyDescriptor[] {
                            NamePropertyDescriptor,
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

            /// <summary>
            /// Gets a supported PropertyDescriptor for a given property name
            /// </summary>
            /// <param name="name">The name of the property</param>
            /// <returns>The property descriptor for the given property name</returns>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                // This class's six names are checked before the base class, so if the base also
                // defines one of these names the descriptor here wins; comparison is ordinal and
                // case-sensitive.
                if (name == NamePropertyDescriptor.Name)
                    return NamePropertyDescriptor;
                if (name == WidthPropertyDescriptor.Name)
                    return WidthPropertyDescriptor;
                if (name == MarginLeftPropertyDescriptor.Name)
                    return MarginLeftPropertyDescriptor;
                if (name == MarginTopPropertyDescriptor.Name)
                    return MarginTopPropertyDescriptor;
                if (name == EffectiveWidthPropertyDescriptor.Name)
                    return EffectiveWidthPropertyDescriptor;
                if (name == EffectiveMarginLeftPropertyDescriptor.Name)
                    return EffectiveMarginLeftPropertyDescriptor;
                // Any name not matched above, including null, is resolved by the base
                // implementation.
                return base.GetPropertyByName(name);
            }

            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                // Base checks run first, so their messages come before the ones added here; the
                // two enum properties get no checks of their own.
                base.ValidateProperties(addMessage);
                // Width gets a minimum-value check with a bound of zero in addition to its general
                // value check on the next line.
                WidthPropertyDescriptor.ValidateMinValue(this, 0, addMessage);
                WidthPropertyDescriptor.ValidateValue(this, addMessage);
                MarginLeftPropertyDescriptor.ValidateValue(this, addMessage);
                MarginTopPropertyDescriptor.ValidateValue(this, addMessage);
            }
            #endregion

            #region Interface implementations

            public Dimension SupportedGridDimensions
            {
                get
                {
                    // Flags combined with bitwise OR; only width and the left and top margins are
                    // reported as grid-managed, matching the three layout string properties this
                    // widget stores.
                    return Dimension.Width | Dimension.MarginLeft | Dimension.MarginTop;
                }
            }

            /// <summary>
            /// Ignores the incoming value: it always writes "300px" first and replaces that with
            /// "(fill parent)" only when a theme is found and it is marked Mobile.
            /// </summary>
            private void WidthDefaultValueOverride(ref string width)
            {
                width = "300px";
                var theme = WidgetExtensions.GetThemeBeingUsed(Owner);
                // A missing theme is treated like a non-mobile one, so with no theme the width
                // default is "300px".
                if (theme != null && theme.Mobile)
                {
                    width = "(fill parent)";
                }
            }

            public string WidthDefaultValue
            {
                get
                {
                    // This seed is always overwritten by WidthDefaultValueOverride, so the getter
                    // returns either "300px" or "(fill parent)", never an empty string.
                    var defaultValue = string.Empty;
                    WidthDefaultValueOverride(ref defaultValue);
                    return defaultValue;
                }
            }

            public AbstractGridLayoutHelper GridLayout
            {
                get
                {
                    // Lazy creation; not locked here, so two threads reading GridLayout at once on
                    // a null field could each call CreateInstance.
                    if (gridLayout == null)
                    {
                        gridLayout = AbstractGridLayoutHelper.CreateInstance(this);
                    }
                    return gridLayout;
                }
            }

            /// <summary>
            /// Only clears the cached helper; the next access through GridLayout builds a fresh one
            /// from the current widget state.
            /// </summary>
            public void InvalidateGridLayout()
            {
                gridLayout = null;
            }
            #endregion

            #region Get the list of collections that may have the generic type children

            [System.Diagnostics.DebuggerNonUserCode]
            public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Chooses by the exact generic type argument, so a type that merely derives from
                // or implements one of these gets no match here and falls through to the final
                // else.
                if (typeof(Type) == typeof(ExtendedProperty))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IIntermediateObject))
                {
                    // For intermediate objects two collections are yielded, metadata first, then
                    // extended properties.
                    yield return MetadataCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;

                }
                else if (typeof(Type) == typeof(IObjectThatMayContainJavaScript))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                }
                else
                {
                    // Because this is an iterator, this check and every yield only run when the
                    // caller starts enumerating, and a type that reaches this branch produces an
                    // empty sequence unless the check throws.
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            /// <summary>
            /// Get the list of collections that may have the generic type children directly, not checking for children collections (other objects that have this object as child)
            /// </summary>
            /// <typeparam name="Type">the generic type children</typeparam>
            /// <returns>list of collections</returns>
            [System.Diagnostics.DebuggerNonUserCode]
            public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // Same type-to-collection mapping as GetCollectionsThatMayHaveChildrenOfType
                // above; the two stay in step only if both are edited together.
                if (typeof(Type) == typeof(ExtendedProperty))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectThatMayContainJavaScript))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                }
                else
                {
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            public override sealed IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    // Yields the five child collections in a fixed order (text resources, extended
                    // properties, metadata, visible, enabled), lazily on each enumeration.
                    yield return TextResourcesCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return VisibleCollectionMetadata;
                    yield return EnabledCollectionMetadata;
                }
            }
            #endregion
            #region Enums Default Values Accessors

            public EffectiveWidthType EffectiveWidthDefaultValue
            {
                get
                {
                    // Used both by InitializeDefaultValues and by the EffectiveWidth descriptor's
                    // default-value lambda, so both see the same default.
                    return EffectiveWidthType.Minified;
                }
            }

            public EffectiveMarginLeftType EffectiveMarginLeftDefaultValue
            {
                get
                {
                    return EffectiveMarginLeftType.Minified;
                }
            }
            #endregion

            #region Fields

            //
            // Current value of the property Name.
            //
            private string _name;

            /// <summary>
            /// The static constructor assigns all delegates, metadata and descriptors before any
            /// instance exists, so every SetX call and descriptor lambda finds them set.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "See below")]
            static InputFilename()
            {
                // Each lambda reads or writes a private field directly, so values written through
                // these setters bypass normalization, locking and OnPropertyUpdate.
                _nameGetter = (obj) => obj._name;
                _nameSetter = (obj, val) => { obj._name = val; };
                _widthGetter = (obj) => obj._width;
                _widthSetter = (obj, val) => { obj._width = val; };
                _marginLeftGetter = (obj) => obj._marginLeft;
                _marginLeftSetter = (obj, val) => { obj._marginLeft = val; };
                _marginTopGetter = (obj) => obj._marginTop;
                _marginTopSetter = (obj, val) => { obj._marginTop = val; };
                _effectiveWidthGetter = (obj) => obj._effectiveWidth;
                _effectiveWidthSetter = (obj, val) => { obj._effectiveWidth = val; };
                _effectiveMarginLeftGetter = (obj) => obj._effectiveMarginLeft;
                _effectiveMarginLeftSetter = (obj, val) => { obj._effectiveMarginLeft = val; };
                // The Name metadata is assigned before its descriptor; the descriptor's setter
                // lambda calls SetName(string), so names set through the descriptor also pass
                // through NameClash.
                NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, true, false, false, false, false, true, false, false);

                //
                // Descriptor for property Name (name Name, type CaseInsensitive).
                //
                NamePropertyDescriptor = new NamePropertyDescriptor<InputFilename>(
                    new PropertyDescriptorInfo(
                        BridaNia.MetaModel.Enumerations.PropertyType.CaseInsensitive,
                        "Name",
                        "Name",
                        null,
                        null,
                        false,
                        false,
                        false,
                        true,
                        true,
                        false,
                        false,
                        (o) => null
                    ),
                    (o) => NamePropertyMetadata,
                    (obj) => obj.Name,
                    (obj, val) => obj.SetName(val)
                );
                // Width metadata and descriptor; the descriptor's setter uses the Width property,
                // so values set through it reach SetWidth and its grid-layout hook.
                WidthPropertyMetadata = new PropertyMetadata("Width", "Width", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false);
                WidthPropertyDescriptor = new WidthPropertyDescriptor<InputFilename>(
                    new PropertyDescriptorInfo(
                        BridaNia.MetaModel.Enumerations.PropertyType.Width,
                        "Width",
                        "Width",
                        null,
                        null,
                        false,
                        false,
                        false,
                        true,
                        false,
                        true,
                        false,
                        (o) => null
                    ),
                    (o) => WidthPropertyMetadata,
                    (obj) => obj.Width,
                    (obj, val) => obj.Width = val
                );
                // Left-margin pair built the same way as Width; its descriptor is a
                // horizontal-margin type and its setter goes through the MarginLeft property.
                MarginLeftPropertyMetadata = new PropertyMetadata("MarginLeft", "MarginLeft", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false);
                MarginLeftPropertyDescriptor = new HorizontalMarginPropertyDescriptor<InputFilename>(
                    new PropertyDescriptorInfo(
                        BridaNia.MetaModel.Enumerations.PropertyType.MarginLeft,
                        "MarginLeft",
                        "Margin Left",
                        null,
                        null,
                        false,
                        false,
                        false,
                        true,
                        false,
                        true,
                        false,
                        (o) => null
                    ),
                    (o) => MarginLeftPropertyMetadata,
                    (obj) => obj.MarginLeft,
                    (obj, val) => obj.MarginLeft = val
                );
                MarginTopPropertyMetadata = new PropertyMetadata("MarginTop", "MarginTop", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false);
                MarginTopPropertyDescriptor = new VerticalMarginPropertyDescriptor<InputFilename>(
                    new PropertyDescriptorInfo(
                        BridaNia.MetaModel.Enumerations.PropertyType.MarginTop,
                        "MarginTop",
                        "Margin Top",
                        null,
                        null,
                        false,
                        false,
                        false,
                        true,
                        false,
                        true,
                        false,
                        (o) => null
                    ),
                    (o) => MarginTopPropertyMetadata,
                    (obj) => obj.MarginTop,
                    (obj, val) => obj.MarginTop = val
                );
                // Enum metadata differs from the string ones in its second argument and its last
                // flag; the descriptor's default lambda casts its argument to InputFilename, so it
                // assumes it is given an instance of this class.
                EffectiveWidthPropertyMetadata = new PropertyMetadata("EffectiveWidth", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true);
                EffectiveWidthPropertyDescriptor = new EnumPropertyDescriptor<InputFilename, EffectiveWidthType>(
                    new PropertyDescriptorInfo(
                         BridaNia.MetaModel.Enumerations.PropertyType.Enum,
                         "EffectiveWidth",
                         "EffectiveWidth",
                         null,
                         null,
                         false,
                         false,
                         false,
                         false,
                         false,
                         false,
                         false,
                         (obj) => ((InputFilename)obj).EffectiveWidthDefaultValue
                    ),
                    (o) => EffectiveWidthPropertyMetadata,
                    (obj) => obj.EffectiveWidth,
                    (obj, val) => obj.EffectiveWidth = val
                );
                // Same arrangement as EffectiveWidth, with the default taken from
                // EffectiveMarginLeftDefaultValue.
                EffectiveMarginLeftPropertyMetadata = new PropertyMetadata("EffectiveMarginLeft", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true);
                EffectiveMarginLeftPropertyDescriptor = new EnumPropertyDescriptor<InputFilename, EffectiveMarginLeftType>(
                    new PropertyDescriptorInfo(
                         BridaNia.MetaModel.Enumerations.PropertyType.Enum,
                         "EffectiveMarginLeft",
                         "EffectiveMarginLeft",
                         null,
                         null,
                         false,
                         false,
                         false,
                         false,
                         false,
                         false,
                         false,
                         (obj) => ((InputFilename)obj).EffectiveMarginLeftDefaultValue
                    ),
                    (o) => EffectiveMarginLeftPropertyMetadata,
                    (obj) => obj.EffectiveMarginLeft,
                    (obj, val) => obj.EffectiveMarginLeft = val
                );
            }
            #endregion

            #region Constructors

            /// <summary>
            /// Fills only values still at their empty state; called from the constructor, where
            /// every field is freshly null or zero, so all three assignments run there.
            /// </summary>
            void InitializeDefaultValues()
            {
                if (this.Width == null) this.Width = this.WidthDefaultValue; //The int value for a string-like Widget is null because it also corresponds to an empty string. In these cases the Widget's default value is getting overwritten
                // default(EffectiveWidthType) is the enum's zero value, so a field still at zero
                // is replaced by Minified through the normal setter.
                if (this.EffectiveWidth == default(EffectiveWidthType)) this.EffectiveWidth = this.EffectiveWidthDefaultValue;
                if (this.EffectiveMarginLeft == default(EffectiveMarginLeftType)) this.EffectiveMarginLeft = this.EffectiveMarginLeftDefaultValue;
            }

            /// <summary>
            /// Constructor of the class InputFilename for which you must supply the Owner and the Name.
            /// </summary>
            /// <param name="parent">Parent.</param>
            /// <param name="name">Name of the INPUTFILENAME.</param>
            public InputFilename(ServiceStudio.Model.Nodes.AbstractWebContentNode parent, string name) : this((IParent<WebWidgets.AbstractTopLevelWidget>)parent, name) { }
            /// <summary>
            /// Constructor of the class InputFilename for which you must supply the Owner and the Name.
            /// </summary>
            /// <param name="parent">Parent.</param>
            /// <param name="name">Name of the INPUTFILENAME.</param>
            public InputFilename(ServiceStudio.Model.WebWidgets.CustomPlaceholderWidget parent, string name) : this((IParent<WebWidgets.AbstractTopLevelWidget>)parent, name) { }
            /// <summary>
            /// Constructor of the class InputFilename for which you must supply the Owner and the Name.
            /// </summary>
            /// <param name="parent">Parent.</param>
            /// <param name="name">Name of the INPUTFILENAME.</param>
            public InputFilename(ServiceStudio.Model.WebWidgets.AbstractCell parent, string name) : this((IParent<WebWidgets.AbstractTopLevelWidget>)parent, name) { }
            /// <summary>
            /// Constructor of the class InputFilename for which you must supply the Owner and the Name.
            /// </summary>
            /// <param name="parent">Parent.</param>
            /// <param name="name">Name of the INPUTFILENAME.</param>
            public InputFilename(ServiceStudio.Model.WebWidgets.AbstractContainer parent, string name) : this((IParent<WebWidgets.AbstractTopLevelWidget>)parent, name) { }
            /// <summary>
            /// Constructor of the class InputFilename for which you must supply the Owner and the Name.
            /// </summary>
            /// <param name="parent">Parent.</param>
            /// <param name="name">Name of the INPUTFILENAME.</param>
            public InputFilename(ServiceStudio.Model.WebWidgets.IfBranch parent, string name) : this((IParent<WebWidgets.AbstractTopLevelWidget>)parent, name) { }
            /// <summary>
            /// Constructor of the class InputFilename for which you must supply the Owner and the Name.
            /// </summary>
            /// <param name="parent">Parent.</param>
            /// <param name="name">Name of the INPUTFILENAME.</param>
            public InputFilename(ServiceStudio.Model.WebWidgets.ListRecords parent, string name) : this((IParent<WebWidgets.AbstractTopLevelWidget>)parent, name) { }
            /// <summary>
            /// Constructor of the class InputFilename for which you must supply the Owner and the Name.
            /// </summary>
            /// <param name="parent">Parent.</param>
            /// <param name="name">Name of the INPUTFILENAME.</param>
            public InputFilename(ServiceStudio.Model.WebWidgets.Link parent, string name) : this((IParent<WebWidgets.AbstractTopLevelWidget>)parent, name) { }
            /// <summary>
            /// Constructor of the class InputFilename for which you must supply the Owner and the Name.
            /// </summary>
            /// <param name="parent">Parent.</param>
            /// <param name="name">Name of the INPUTFILENAME.</param>
            public InputFilename(ServiceStudio.Model.WebWidgets.EmailLink parent, string name) : this((IParent<WebWidgets.AbstractTopLevelWidget>)parent, name) { }
            /// <summary>
            /// Constructor of the class InputFilename for which you must supply the Owner and the Name.
            /// </summary>
            /// <param name="parent">Parent.</param>
            /// <param name="name">Name of the INPUTFILENAME.</param>
            public InputFilename(ServiceStudio.Model.WebWidgets.Placeholder parent, string name) : this((IParent<WebWidgets.AbstractTopLevelWidget>)parent, name) { }
            /// <summary>
            /// Constructor of the class InputFilename for which you must supply the Owner and the Name.
            /// </summary>
            /// <param name="parent">Parent.</param>
            /// <param name="name">Name of the INPUTFILENAME.</param>
            public InputFilename(ServiceStudio.Model.WebWidgets.PlaceholderArgument parent, string name) : this((IParent<WebWidgets.AbstractTopLevelWidget>)parent, name) { }
            /// <summary>
            /// Every typed constructor above casts its parent and chains here, so all construction
            /// runs this one body after base(parent).
            /// </summary>
            public InputFilename(IParent<AbstractTopLevelWidget> parent, string name)
                : base(parent)
            {
                // Name, defaults and after-init steps run inside one write-lock section; the
                // setters they call also enter the write lock themselves.
                EnterWriteLock();
                try
                {
                    // The name is set first, through the PropertyChanged path, so it goes through
                    // NameClash before defaults are applied.
                    this.SetName(name);
                    // Defaults go through the public setters, so each one is recorded and raises
                    // OnPropertyUpdate; setting Width here also creates the grid-layout helper
                    // through SetWidth.
                    InitializeDefaultValues();
                    // Runs last, once name and defaults are in place, so the layout steps in
                    // OnAfterInit see the initial values.
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }
            #endregion

            #region On after init
            /// <summary>
            /// Base initialization runs first, then layout cache invalidation, then the grid helper
            /// is told that the widget is initialized.
            /// </summary>
            public override void OnAfterInit()
            {
                base.OnAfterInit();
                this.InvalidateLayoutCacheProperties();
                // When reached from the constructor, the helper already exists because the default
                // Width was set just before; elsewhere, reading GridLayout creates it if needed.
                this.GridLayout.OnAfterWidgetInit();
            }
            #endregion

            /// <summary>
            /// Builds an instance from an object key alone, without setting a name, applying
            /// defaults or running OnAfterInit, so its fields stay null or zero until set by other
            /// means.
            /// </summary>
            private InputFilename(ObjectKey key) : base(key) { }
        }
    }
}
