/*
 * Defines the model element for a placeholder inside reference widgets: a sealed class holding a
 * name, description, layout values, an original object key, and collections for child widgets,
 * extended properties and style. A static constructor builds field accessor delegates, property
 * and collection metadata, and property descriptors once per type. Every typed constructor funnels
 * into one general constructor. That constructor creates empty collections, then, under a write
 * lock, sets the key, name and enum defaults before calling OnAfterInit. The nested Kind describes
 * the element type to the model, and two scope classes link placeholders into scope lookup.
 */
#pragma warning disable CS8981
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Model;
using BridaNia.ObjectKeys;
using BridaNia.Model.Concurrency;
using ServiceStudio.WeakReferences;
using ServiceStudio;
using ServiceStudio.Model.NewRuntime;
using ServiceStudio.Expressions;

namespace ServiceStudio.Model
{
    partial class NRWebWidgets
    {
        [GenerateComponent]
        [StableIdentifier("0fcbc1be-9b2a-4f2a-ba28-b427416fa5dd")]
        [BindingWithImplementationComponent(CollectionImplOptions.Never, "System.Collections.Generic.IList<ServiceStudio.Model.NRWebWidgets.AbstractReferenceTopLevelWidget>", "System.Collections.Generic.List<ServiceStudio.Model.NRWebWidgets.AbstractReferenceTopLevelWidget>", true, true)]
        [BindingWithImplementationComponent(CollectionImplOptions.Never, "System.Collections.Generic.IList<ReferenceExtendedProperty>", "System.Collections.Generic.List<ReferenceExtendedProperty>", true, true)]
        [AllowUndoChangesComponent(true)]
        [DuplicatableComponent]
        [DuplicationOriginKeyComponent]
        [XmlSerializableComponent]
        [Description("This is the element to be placed in the additional templates when they have placeholders.", false)]
        [GenerateRawUIMetadata]
        public sealed partial class ReferencePlaceholder : AbstractReferenceTopLevelWidget, global::ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IPlaceholder, global::ServiceStudio.Model.Interfaces.IReferencePlaceholder
        {
            /// <summary>
            /// Per-type accessor delegates, one getter and one setter for each stored value. The
            /// static constructor binds each pair to the same backing field, so reading and writing
            /// through them touches the field directly rather than going through the public
            /// property.
            /// </summary>
            private static readonly Func<ReferencePlaceholder, string> _nameGetter;
            private static readonly Func<ReferencePlaceholder, string> _descriptionGetter;
            private static readonly Func<ReferencePlaceholder, BridaNia.Model.Implementation.Enumerations.Align> _alignGetter;
            private static readonly Func<ReferencePlaceholder, string> _widthGetter;
            private static readonly Func<ReferencePlaceholder, string> _marginLeftGetter;
            private static readonly Func<ReferencePlaceholder, string> _marginTopGetter;
            private static readonly Func<ReferencePlaceholder, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> _effectiveWidthGetter;
            private static readonly Func<ReferencePlaceholder, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> _effectiveMarginLeftGetter;
            private static readonly Func<ReferencePlaceholder, string> _heightGetter;
            private static readonly Func<ReferencePlaceholder, ObjectKey> _originalKeyGetter;
            private static readonly Func<ReferencePlaceholder, ISSSequence<AbstractReferenceTopLevelWidget>> _childWidgetsGetter;
            private static readonly Func<ReferencePlaceholder, ISSSequence<ReferenceExtendedProperty>> _extendedPropertiesGetter;
            private static readonly Func<ReferencePlaceholder, AbstractExpression> _styleGetter;
            private static readonly Action<ReferencePlaceholder, string> _nameSetter;
            private static readonly Action<ReferencePlaceholder, string> _descriptionSetter;
            private static readonly Action<ReferencePlaceholder, BridaNia.Model.Implementation.Enumerations.Align> _alignSetter;
            private static readonly Action<ReferencePlaceholder, string> _widthSetter;
            private static readonly Action<ReferencePlaceholder, string> _marginLeftSetter;
            private static readonly Action<ReferencePlaceholder, string> _marginTopSetter;
            private static readonly Action<ReferencePlaceholder, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> _effectiveWidthSetter;
            private static readonly Action<ReferencePlaceholder, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> _effectiveMarginLeftSetter;
            private static readonly Action<ReferencePlaceholder, string> _heightSetter;
            private static readonly Action<ReferencePlaceholder, ObjectKey> _originalKeySetter;
            private static readonly Action<ReferencePlaceholder, ISSSequence<AbstractReferenceTopLevelWidget>> _childWidgetsSetter;
            private static readonly Action<ReferencePlaceholder, ISSSequence<ReferenceExtendedProperty>> _extendedPropertiesSetter;
            private static readonly Action<ReferencePlaceholder, AbstractExpression> _styleSetter;
            /// <summary>
            /// Name's metadata and descriptor are public, while most metadata fields below are
            /// private. The nested Kind can still read the private ones, because nested types see
            /// their enclosing class's private members.
            /// </summary>
            public static readonly PropertyMetadata NamePropertyMetadata;
            public static readonly NamePropertyDescriptor<ReferencePlaceholder> NamePropertyDescriptor;
            // Declarations of the metadata and descriptors assigned in the static constructor below
            // (NRWebWidgets.ReferencePlaceholder.PropertyDescriptors.cs, left out of the build, read them from a
            // Definition object instead).
            new private static readonly PropertyMetadata DescriptionPropertyMetadata;
            /// <summary>
            /// The new modifier hides any same-named inherited member, so code inside this class
            /// resolves these names to the values assigned in the static constructor rather than to
            /// a base class's.
            /// </summary>
            new private static readonly PropertyMetadata AlignPropertyMetadata;
            new private static readonly PropertyMetadata StylePropertyMetadata;
            new private static readonly PropertyMetadata WidthPropertyMetadata;
            new private static readonly PropertyMetadata MarginLeftPropertyMetadata;
            new private static readonly PropertyMetadata MarginTopPropertyMetadata;
            new private static readonly PropertyMetadata EffectiveWidthPropertyMetadata;
            new private static readonly PropertyMetadata EffectiveMarginLeftPropertyMetadata;
            new private static readonly PropertyMetadata HeightPropertyMetadata;
            new private static readonly PropertyMetadata OriginalKeyPropertyMetadata;
            /// <summary>
            /// Each descriptor pairs display information with its metadata and with typed get and
            /// set lambdas. Each is created exactly once in the static constructor and shared by
            /// all instances.
            /// </summary>
            public static readonly DescriptionPropertyDescriptor<ReferencePlaceholder> DescriptionPropertyDescriptor;
            public static readonly EnumPropertyDescriptor<ReferencePlaceholder, BridaNia.Model.Implementation.Enumerations.Align> AlignPropertyDescriptor;
            public static readonly ExpressionStylePropertyDescriptor<ReferencePlaceholder> StylePropertyDescriptor;
            public static readonly WidthPropertyDescriptor<ReferencePlaceholder> WidthPropertyDescriptor;
            public static readonly HorizontalMarginPropertyDescriptor<ReferencePlaceholder> MarginLeftPropertyDescriptor;
            public static readonly VerticalMarginPropertyDescriptor<ReferencePlaceholder> MarginTopPropertyDescriptor;
            public static readonly EnumPropertyDescriptor<ReferencePlaceholder, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> EffectiveWidthPropertyDescriptor;
            public static readonly EnumPropertyDescriptor<ReferencePlaceholder, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> EffectiveMarginLeftPropertyDescriptor;
            public static readonly NonGridSizePropertyDescriptor<ReferencePlaceholder> HeightPropertyDescriptor;
            /// <summary>
            /// Internal rather than public, so the original-key descriptor can be named directly
            /// only inside this assembly. Kind.Properties still hands it out as a plain
            /// PropertyDescriptor.
            /// </summary>
            internal static readonly PropertyDescriptor<ReferencePlaceholder, ObjectKey> OriginalKeyPropertyDescriptor;
            // Fields from NRWebWidgets.ReferencePlaceholder.PropertyDescriptors.cs (left out of the build).
            string _name;
            /// <summary>
            /// Plain backing fields. The accessor delegates assigned in the static constructor read
            /// and write them with no lock of their own.
            /// </summary>
            string _description;
            BridaNia.Model.Implementation.Enumerations.Align _align;
            string _width;
            string _marginLeft;
            string _marginTop;
            BridaNia.Model.Implementation.Enumerations.EffectiveWidthType _effectiveWidth;
            BridaNia.ObjectKeys.ObjectKey _originalKey;
            /// <summary>
            /// Runs once before the type is first used, and its order matters. All metadata is
            /// assigned before any descriptor, because the Style descriptor receives
            /// StylePropertyMetadata as a value rather than through a lambda. If that metadata were
            /// assigned below the descriptor, the argument would be null.
            /// </summary>
            static ReferencePlaceholder()
            {
                // Each lambda uses only the instance passed in and captures nothing else, so one
                // delegate serves every instance.
                _nameGetter = (obj) => obj._name;
                _nameSetter = (obj, val) => obj._name = val;
                _descriptionGetter = (obj) => obj._description;
                _descriptionSetter = (obj, val) => obj._description = val;
                _alignGetter = (obj) => obj._align;
                _alignSetter = (obj, val) => obj._align = val;
                _widthGetter = (obj) => obj._width;
                _widthSetter = (obj, val) => obj._width = val;
                _marginLeftGetter = (obj) => obj._marginLeft;
                _marginLeftSetter = (obj, val) => obj._marginLeft = val;
                _marginTopGetter = (obj) => obj._marginTop;
                _marginTopSetter = (obj, val) => obj._marginTop = val;
                _effectiveWidthGetter = (obj) => obj._effectiveWidth;
                _effectiveWidthSetter = (obj, val) => obj._effectiveWidth = val;
                _effectiveMarginLeftGetter = (obj) => obj._effectiveMarginLeft;
                _effectiveMarginLeftSetter = (obj, val) => obj._effectiveMarginLeft = val;
                _heightGetter = (obj) => obj._height;
                _heightSetter = (obj, val) => obj._height = val;
                _originalKeyGetter = (obj) => obj._originalKey;
                _originalKeySetter = (obj, val) => obj._originalKey = val;
                // Metadata arguments are positional: the name, display text, a flag and the
                // default value come first, then a run of boolean flags. Only Name, Description
                // and OriginalKey pass true in the third position.
                NamePropertyMetadata = new PropertyMetadata(name: "Name", "Name", true, defaultValue: string.Empty, false, false, false, false, false, true, false, false, false, false, false, true, false, false, null);
                DescriptionPropertyMetadata = new PropertyMetadata(name: "Description", "Description", true, defaultValue: string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
                AlignPropertyMetadata = new PropertyMetadata(name: "Align", "Align", false, defaultValue: string.Empty, false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                StylePropertyMetadata = new PropertyMetadata(name: "Style", "Style", false, defaultValue: string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                WidthPropertyMetadata = new PropertyMetadata(name: "Width", "Width", false, defaultValue: string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                MarginLeftPropertyMetadata = new PropertyMetadata(name: "MarginLeft", "MarginLeft", false, defaultValue: string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                MarginTopPropertyMetadata = new PropertyMetadata(name: "MarginTop", "MarginTop", false, defaultValue: string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                // EffectiveWidth and EffectiveMarginLeft pass null where the other properties
                // repeat their name as the second argument. Like OriginalKey, they set the final
                // flag to true.
                EffectiveWidthPropertyMetadata = new PropertyMetadata(name: "EffectiveWidth", null, false, defaultValue: string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
                EffectiveMarginLeftPropertyMetadata = new PropertyMetadata(name: "EffectiveMarginLeft", null, false, defaultValue: string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
                HeightPropertyMetadata = new PropertyMetadata(name: "Height", "Height", false, defaultValue: string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                OriginalKeyPropertyMetadata = new PropertyMetadata(name: "OriginalKey", "OriginalKey", true, defaultValue: string.Empty, true, false, false, false, false, false, false, true, false, false, false, false, false, true, null);
                _childWidgetsGetter = (obj) => obj._childWidgets;
                _childWidgetsSetter = (obj, val) => obj._childWidgets = val;
                _extendedPropertiesGetter = (obj) => obj._extendedProperties;
                _extendedPropertiesSetter = (obj, val) => obj._extendedProperties = val;
                // Child widgets sit at the ChildWidgets collection index under the label Widgets
                // and accept kinds deriving from AbstractReferenceTopLevelWidgetKind. Extended
                // properties are typed by ReferenceExtendedProperty.Kind.
                ChildWidgetsCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ChildWidgets, "Widgets", false, false, true, false, false, true, false, null, "All", false, typeof(AbstractReferenceTopLevelWidgetKind), false, true, false, false, false, false, false, false, false, false);
                ExtendedPropertiesCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties, "ExtendedProperties", false, false, true, false, false, false, false, null, "All", false, typeof(ReferenceExtendedProperty.Kind), false, false, false, false, false, false, false, false, false, false);
                _styleGetter = (obj) => obj._style;
                _styleSetter = (obj, val) => obj._style = val;
                // Style gets its own collection metadata, typed by AbstractExpressionKind, with
                // null in the slot where the other two pass "All". The Style property descriptor
                // below is bound to this same Style collection index.
                StyleCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Style, "Style", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
                // Name writes go through SetName, unlike the other descriptors, which assign the
                // property directly.
                NamePropertyDescriptor = new NamePropertyDescriptor<ReferencePlaceholder>(
                    new PropertyDescriptorInfo(
                    propertyType: BridaNia.MetaModel.Enumerations.PropertyType.Name,
                    name: "Name",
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
                    o => null,
                    modelFeature: null),
                    o => NamePropertyMetadata,
                    obj => obj.Name,
                    (obj, val) => obj.SetName(val));
                // Description's info block matches Name's except that the sixth flag is true.
                DescriptionPropertyDescriptor = new DescriptionPropertyDescriptor<ReferencePlaceholder>(
                    new PropertyDescriptorInfo(
                    propertyType: BridaNia.MetaModel.Enumerations.PropertyType.Description,
                    name: "Description",
                    "Description",
                    null,
                    null,
                    false,
                    false,
                    false,
                    true,
                    true,
                    true,
                    false,
                    o => null,
                    modelFeature: null),
                    o => DescriptionPropertyMetadata,
                    obj => obj.Description,
                    (obj, val) => obj.Description = val);
                // Align's default lambda casts the object to ReferencePlaceholder and reads
                // AlignDefaultValue on each call, so the default comes from the instance. Passing
                // an object of another type throws InvalidCastException.
                AlignPropertyDescriptor = new EnumPropertyDescriptor<ReferencePlaceholder, BridaNia.Model.Implementation.Enumerations.Align>(
                    new PropertyDescriptorInfo(
                    propertyType: BridaNia.MetaModel.Enumerations.PropertyType.EnumElemProperty,
                    name: "Align",
                    "Align",
                    null,
                    null,
                    false,
                    false,
                    false,
                    true,
                    false,
                    false,
                    false,
                    o => ((ReferencePlaceholder)o).AlignDefaultValue,
                    modelFeature: null),
                    o => AlignPropertyMetadata,
                    obj => obj.Align,
                    (obj, val) => obj.Align = val);
                // Style has no setter lambda: both setter arguments are null. Instead, the
                // descriptor is handed the Style collection index and StylePropertyMetadata as
                // values, so StylePropertyMetadata must already be assigned at this point.
                StylePropertyDescriptor = new ExpressionStylePropertyDescriptor<ReferencePlaceholder>(
                    new PropertyDescriptorInfo(
                    propertyType: BridaNia.MetaModel.Enumerations.PropertyType.StyleClasses,
                    name: "Style",
                    "Style Classes",
                    null,
                    null,
                    false,
                    false,
                    false,
                    true,
                    false,
                    true,
                    false,
                    o => null,
                    modelFeature: null),
                    o => StylePropertyMetadata,
                    obj => obj.Style,
                    null,
                    null,
                    BridaNia.Model.Implementation.CollectionIndex.Style,
                    StylePropertyMetadata);
                // Width, MarginLeft, MarginTop and Height each use a dedicated descriptor type,
                // but their info blocks carry the same flag pattern as Style's: the fourth and
                // sixth flags true, the rest false.
                WidthPropertyDescriptor = new WidthPropertyDescriptor<ReferencePlaceholder>(
                    new PropertyDescriptorInfo(
                    propertyType: BridaNia.MetaModel.Enumerations.PropertyType.Width,
                    name: "Width",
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
                    o => null,
                    modelFeature: null),
                    o => WidthPropertyMetadata,
                    obj => obj.Width,
                    (obj, val) => obj.Width = val);
                MarginLeftPropertyDescriptor = new HorizontalMarginPropertyDescriptor<ReferencePlaceholder>(
                    new PropertyDescriptorInfo(
                    propertyType: BridaNia.MetaModel.Enumerations.PropertyType.MarginLeft,
                    name: "MarginLeft",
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
                    o => null,
                    modelFeature: null),
                    o => MarginLeftPropertyMetadata,
                    obj => obj.MarginLeft,
                    (obj, val) => obj.MarginLeft = val);
                MarginTopPropertyDescriptor = new VerticalMarginPropertyDescriptor<ReferencePlaceholder>(
                    new PropertyDescriptorInfo(
                    propertyType: BridaNia.MetaModel.Enumerations.PropertyType.MarginTop,
                    name: "MarginTop",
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
                    o => null,
                    modelFeature: null),
                    o => MarginTopPropertyMetadata,
                    obj => obj.MarginTop,
                    (obj, val) => obj.MarginTop = val);
                // EffectiveWidth sets every flag in its info block to false, unlike the layout
                // properties above. Like Align, it takes its default from the instance through a
                // cast.
                EffectiveWidthPropertyDescriptor = new EnumPropertyDescriptor<ReferencePlaceholder, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType>(
                    new PropertyDescriptorInfo(
                    propertyType: BridaNia.MetaModel.Enumerations.PropertyType.EnumElemProperty,
                    name: "EffectiveWidth",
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
                    o => ((ReferencePlaceholder)o).EffectiveWidthDefaultValue,
                    modelFeature: null),
                    o => EffectiveWidthPropertyMetadata,
                    obj => obj.EffectiveWidth,
                    (obj, val) => obj.EffectiveWidth = val);
                // Mirrors the EffectiveWidth descriptor for the EffectiveMarginLeft enum, reading
                // EffectiveMarginLeftDefaultValue from the instance through the same cast.
                EffectiveMarginLeftPropertyDescriptor = new EnumPropertyDescriptor<ReferencePlaceholder, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType>(
                    new PropertyDescriptorInfo(
                    propertyType: BridaNia.MetaModel.Enumerations.PropertyType.EnumElemProperty,
                    name: "EffectiveMarginLeft",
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
                    o => ((ReferencePlaceholder)o).EffectiveMarginLeftDefaultValue,
                    modelFeature: null),
                    o => EffectiveMarginLeftPropertyMetadata,
                    obj => obj.EffectiveMarginLeft,
                    (obj, val) => obj.EffectiveMarginLeft = val);
                // Height uses NonGridSizePropertyDescriptor, while Width uses
                // WidthPropertyDescriptor, even though their info blocks are identical apart from
                // type and name.
                HeightPropertyDescriptor = new NonGridSizePropertyDescriptor<ReferencePlaceholder>(
                    new PropertyDescriptorInfo(
                    propertyType: BridaNia.MetaModel.Enumerations.PropertyType.Height,
                    name: "Height",
                    "Height",
                    null,
                    null,
                    false,
                    false,
                    false,
                    true,
                    false,
                    true,
                    false,
                    o => null,
                    modelFeature: null),
                    o => HeightPropertyMetadata,
                    obj => obj.Height,
                    (obj, val) => obj.Height = val);
                // OriginalKey uses the plain generic descriptor typed to ObjectKey, with a default
                // lambda that returns null and every info flag false.
                OriginalKeyPropertyDescriptor = new PropertyDescriptor<ReferencePlaceholder, ObjectKey>(
                    new PropertyDescriptorInfo(
                    propertyType: BridaNia.MetaModel.Enumerations.PropertyType.ObjectID,
                    name: "OriginalKey",
                    "OriginalKey",
                    null,
                    null,
                    false,
                    false,
                    false,
                    false,
                    false,
                    false,
                    false,
                    o => null,
                    modelFeature: null),
                    o => OriginalKeyPropertyMetadata,
                    obj => obj.OriginalKey,
                    (obj, val) => obj.OriginalKey = val);
            }
            /// <summary>
            /// Replaces each enum that still holds its type's zero value with the instance default,
            /// and keeps any other value. Example: if Align equals default(Align) and
            /// AlignDefaultValue is a different member, Align becomes that member. If
            /// AlignDefaultValue is itself the zero value, the assignment changes nothing.
            /// </summary>
            private void InitializeDefaultValues()
            {
                if (Align == default(BridaNia.Model.Implementation.Enumerations.Align))
                {
                    Align = AlignDefaultValue;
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
            /// Each typed parent overload casts the parent to
            /// IParent&lt;AbstractReferenceTopLevelWidget&gt; so the call binds to the general
            /// constructor. Because the cast is explicit, a parent that does not implement that
            /// interface fails at run time with InvalidCastException.
            /// </summary>
            public ReferencePlaceholder(ServiceStudio.Model.NewRuntime.ReferenceWebBlock parent, string name, BridaNia.ObjectKeys.ObjectKey originalKey)
                : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget>)parent, name, originalKey)
            {
            }
            public ReferencePlaceholder(ReferenceCustomPlaceholderWidget parent, string name, BridaNia.ObjectKeys.ObjectKey originalKey)
                : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget>)parent, name, originalKey)
            {
            }
            /// <summary>
            /// For a ReferencePlaceholder parent the cast is essential. Without it, overload
            /// resolution would pick this same constructor, and C# rejects a constructor that
            /// chains to itself.
            /// </summary>
            public ReferencePlaceholder(ReferencePlaceholder parent, string name, BridaNia.ObjectKeys.ObjectKey originalKey)
                : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget>)parent, name, originalKey)
            {
            }
            public ReferencePlaceholder(ReferencePlaceholderArgument parent, string name, BridaNia.ObjectKeys.ObjectKey originalKey)
                : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget>)parent, name, originalKey)
            {
            }
            public ReferencePlaceholder(ReferenceIfBranch parent, string name, BridaNia.ObjectKeys.ObjectKey originalKey)
                : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget>)parent, name, originalKey)
            {
            }
            /// <summary>
            /// The single path that every typed constructor reaches. The collections start as empty
            /// sequences before the lock is taken, so they are not null by the time the key, the
            /// name or OnAfterInit run.
            /// </summary>
            [ModelAPIConstructor]
            public ReferencePlaceholder(
                global::ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget> parent,
                string name, BridaNia.ObjectKeys.ObjectKey originalKey)
                : base(parent)
            {
                _childWidgets = Collections.EmptySequence<AbstractReferenceTopLevelWidget>();
                _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
                // The write lock covers every assignment and OnAfterInit. The finally block
                // releases it even when SetName, a setter or OnAfterInit throws, so a failed
                // construction does not leave the lock held.
                EnterWriteLock();
                try
                {
                    // The key is assigned first, then the name. Defaults follow, so any enum still
                    // at its zero value gets the instance default before OnAfterInit sees the
                    // object.
                    this.OriginalKey = originalKey;
                    this.SetName(name);
                    InitializeDefaultValues();
                    // Runs last and still inside the lock, with the name, key and enum defaults
                    // already in place.
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            // Kind and scope classes from NRWebWidgets.ReferencePlaceholder.PropertyDescriptors.cs (left out of the build).
                /// <summary>
                /// Kind of the object
                /// </summary>
                public sealed partial class Kind : AbstractReferenceTopLevelWidgetKind<ReferencePlaceholder.Kind>, global::ServiceStudio.Model.Interfaces.IReferencePlaceholderKind
                {
                    /// <summary>
                    /// Loaded once by the static constructor and returned from Icon for every Kind
                    /// instance.
                    /// </summary>
                    private static readonly Icon _icon;

                    static Kind()
                    {
                        _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Placeholder.ico");
                    }

                    /// <summary>
                    /// Full tag string for this element type. DisplayName and DocName both return
                    /// the shorter "Placeholder".
                    /// </summary>
                    public override string TagName
                    {
                        get { return "NRWebWidgets.ReferencePlaceholder"; }
                    }

                    public override string DisplayName
                    {
                        get { return "Placeholder"; }
                    }

                    public override Icon Icon
                    {
                        get { return _icon; }
                    }

                    /// <summary>
                    /// Builds a bare instance from only a key, with no parent, name or original
                    /// key, for use when objects are merged.
                    /// </summary>
                    protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                    {
                        return new ReferencePlaceholder(key);
                    }

                    /// <summary>
                    /// Creates a placeholder under the given parent with a null name and a null
                    /// original key. Both nulls pass through the OriginalKey setter and SetName
                    /// inside the constructor's write lock, and enum defaults are filled in as
                    /// usual.
                    /// </summary>
                    public override AbstractReferenceTopLevelWidget CreateInstanceInParent(ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget> parent)
                    {
                        return new ReferencePlaceholder(parent, (string)null, (BridaNia.ObjectKeys.ObjectKey)null);
                    }

                    /// <summary>
                    /// Fixed answers for every element of this kind: allowed only in blocks,
                    /// matched by key, shown in the tree and treated as a software unit.
                    /// </summary>
                    public override bool OnlyAllowedInBlocks
                    {
                        get { return true; }
                    }

                    public override bool MustBeMatchedByKey
                    {
                        get { return true; }
                    }

                    public override bool IsShownInESpaceTree
                    {
                        get { return true; }
                    }

                    /// <summary>
                    /// Fixed help identifiers, one for property help and one for the element
                    /// itself, the same for every instance.
                    /// </summary>
                    public override int PropertyHelpId
                    {
                        get { return 17142; }
                    }

                    public override int HelpId
                    {
                        get { return 17141; }
                    }

                    public override bool IsSoftwareUnit
                    {
                        get { return true; }
                    }

                    public override string DocName
                    {
                        get { return "Placeholder"; }
                    }

                    public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
                    {
                        get { return BridaNia.Model.Implementation.SoftwareUnitClass.ReferencePlaceholder; }
                    }

                    /// <summary>
                    /// Lazily yields ten descriptor and metadata pairs, rebuilt on each
                    /// enumeration. AbstractWidget's custom style pair comes first, followed in
                    /// order by Name, Description, Width, MarginLeft, MarginTop, EffectiveWidth,
                    /// EffectiveMarginLeft, Height and OriginalKey. Each descriptor is cast up to
                    /// the non-generic PropertyDescriptor so all pairs share one type.
                    /// </summary>
                    public override IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                    {
                        get
                        {
                            yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                            yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ReferencePlaceholder.NamePropertyDescriptor, ReferencePlaceholder.NamePropertyMetadata);
                            yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ReferencePlaceholder.DescriptionPropertyDescriptor, ReferencePlaceholder.DescriptionPropertyMetadata);
                            yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ReferencePlaceholder.WidthPropertyDescriptor, ReferencePlaceholder.WidthPropertyMetadata);
                            yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ReferencePlaceholder.MarginLeftPropertyDescriptor, ReferencePlaceholder.MarginLeftPropertyMetadata);
                            yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ReferencePlaceholder.MarginTopPropertyDescriptor, ReferencePlaceholder.MarginTopPropertyMetadata);
                            yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ReferencePlaceholder.EffectiveWidthPropertyDescriptor, ReferencePlaceholder.EffectiveWidthPropertyMetadata);
                            yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ReferencePlaceholder.EffectiveMarginLeftPropertyDescriptor, ReferencePlaceholder.EffectiveMarginLeftPropertyMetadata);
                            yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ReferencePlaceholder.HeightPropertyDescriptor, ReferencePlaceholder.HeightPropertyMetadata);
                            yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ReferencePlaceholder.OriginalKeyPropertyDescriptor, ReferencePlaceholder.OriginalKeyPropertyMetadata);
                        }
                    }

                    /// <summary>
                    /// No runtime properties: an empty sequence is returned on every call.
                    /// </summary>
                    public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
                    {
                        get { return System.Linq.Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>(); }
                    }

                    /// <summary>
                    /// Yields the child widget collection before the extended properties. The
                    /// explicit CollectionsMetadata below repeats this order, so a change here must
                    /// be mirrored there.
                    /// </summary>
                    public override IEnumerable<CollectionMetadata> Children
                    {
                        get
                        {
                            yield return ReferencePlaceholder.ChildWidgetsCollectionMetadata;
                            yield return ReferencePlaceholder.ExtendedPropertiesCollectionMetadata;
                        }
                    }

                    /// <summary>
                    /// The collections a placeholder reference holds, in the same order as Children.
                    /// </summary>
                    IEnumerable<CollectionMetadata> global::ServiceStudio.Model.Interfaces.IReferencePlaceholderKind.CollectionsMetadata
                    {
                        // Implements the interface member separately from Children, yielding the
                        // same two entries in the same order.
                        get
                        {
                            yield return ReferencePlaceholder.ChildWidgetsCollectionMetadata;
                            yield return ReferencePlaceholder.ExtendedPropertiesCollectionMetadata;
                        }
                    }
                }

                /// <summary>
                /// Scope cache for a placeholder. AddEntries delegates entirely to the base, so
                /// this cache adds no entries of its own.
                /// </summary>
                private class ReferencePlaceholderScopeCache : AbstractReferenceTopLevelWidget.AbstractReferenceTopLevelWidgetScopeCache
                {
                    private ReferencePlaceholder Owner
                    {
                        // Casts the stored owner back to ReferencePlaceholder through object. An
                        // owner of any other type throws InvalidCastException.
                        get { return (ReferencePlaceholder)(object)owner; }
                    }

                    public ReferencePlaceholderScopeCache(ReferencePlaceholder owner) : base(owner)
                    {
                    }

                    protected override void AddEntries()
                    {
                        base.AddEntries();
                    }
                }

                /// <summary>
                /// Scope entry for a placeholder. Its constructor passes the parent entry, context
                /// and owner straight to the base.
                /// </summary>
                private class ReferencePlaceholderScopeEntry : AbstractReferenceTopLevelWidget.AbstractReferenceTopLevelWidgetScopeEntry
                {
                    private ReferencePlaceholder Owner
                    {
                        // Same cast pattern as the cache, but reading OwnerObject instead of
                        // owner.
                        get { return (ReferencePlaceholder)(object)OwnerObject; }
                    }

                    public ReferencePlaceholderScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, ReferencePlaceholder owner) : base(parent, context, owner)
                    {
                    }
                }
        }
    }
}
#pragma warning restore CS8981
