/*
 * Declares the Placeholder widget's stored properties, the metadata that describes them, and how a
 * new Placeholder is built. Each property has a private field and a pair of static delegates that
 * read or write that field directly. Static PropertyMetadata, CollectionMetadata and
 * property-descriptor objects describe each property or collection; the descriptors reach values
 * through the public members, such as Name or Width, rather than the fields. The public and
 * model-API constructors set the collections to empty, then take the write lock and run SetName,
 * InitializeDefaultValues and OnAfterInit in that order. The lock is released in a finally block.
 */
using System;

namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {
        public sealed partial class Placeholder : AbstractTopLevelWidget
        {
            #region Property definitions

            #region Definition of property Name

            /// <summary>
            /// Backing store for Name. It starts null, and the constructors that take a name fill
            /// it through SetName.
            /// </summary>
            private string _name;

            /// <summary>
            /// The getter and setter pair is static, so all instances share one delegate pair, and
            /// the instance is passed in. Both touch _name directly and skip the Name property and
            /// SetName, so any logic in those members does not run.
            /// </summary>
            private static readonly Func<Placeholder, string> _nameGetter = delegate(Placeholder obj) { return obj._name; };

            private static readonly Action<Placeholder, string> _nameSetter = delegate(Placeholder obj, string val) { obj._name = val; };

            #endregion

            #region Definition of property Description

            /// <summary>
            /// Backing store for Description. No constructor or default assigns it, so it stays
            /// null until it is set.
            /// </summary>
            private string _description;

            private static readonly Func<Placeholder, string> _descriptionGetter = delegate(Placeholder obj) { return obj._description; };

            private static readonly Action<Placeholder, string> _descriptionSetter = delegate(Placeholder obj, string val) { obj._description = val; };

            #endregion

            #region Definition of property Align

            /// <summary>
            /// Stores the alignment enum. InitializeDefaultValues treats the Unknown member as "not
            /// yet set".
            /// </summary>
            private BridaNia.Model.Implementation.Enumerations.Align _align;

            /// <summary>
            /// The Align getter and setter delegates read and write the field only, following the
            /// same pattern as the Name pair.
            /// </summary>
            private static readonly Func<Placeholder, BridaNia.Model.Implementation.Enumerations.Align> _alignGetter = delegate(Placeholder obj) { return obj._align; };

            private static readonly Action<Placeholder, BridaNia.Model.Implementation.Enumerations.Align> _alignSetter = delegate(Placeholder obj, BridaNia.Model.Implementation.Enumerations.Align val) { obj._align = val; };

            #endregion

            #region Definition of property Width

            /// <summary>
            /// Stored as a string rather than a number. The constructors end with the text "(fill
            /// parent)" here, because ExtraOnAfterInit assigns it after the null-check default.
            /// </summary>
            private string _width;

            private static readonly Func<Placeholder, string> _widthGetter = delegate(Placeholder obj) { return obj._width; };

            private static readonly Action<Placeholder, string> _widthSetter = delegate(Placeholder obj, string val) { obj._width = val; };

            #endregion

            #region Definition of property MarginLeft

            /// <summary>
            /// Left margin, kept as a string. No default is applied, so it stays null after
            /// construction.
            /// </summary>
            private string _marginLeft;

            private static readonly Func<Placeholder, string> _marginLeftGetter = delegate(Placeholder obj) { return obj._marginLeft; };

            private static readonly Action<Placeholder, string> _marginLeftSetter = delegate(Placeholder obj, string val) { obj._marginLeft = val; };

            #endregion

            #region Definition of property MarginTop

            /// <summary>
            /// Top margin, kept as a string. Like MarginLeft, it has no default in
            /// InitializeDefaultValues.
            /// </summary>
            private string _marginTop;

            private static readonly Func<Placeholder, string> _marginTopGetter = delegate(Placeholder obj) { return obj._marginTop; };

            private static readonly Action<Placeholder, string> _marginTopSetter = delegate(Placeholder obj, string val) { obj._marginTop = val; };

            #endregion

            #region Definition of property EffectiveWidth

            /// <summary>
            /// Holds an EffectiveWidthType value. InitializeDefaultValues replaces Unknown with
            /// EffectiveWidthDefaultValue.
            /// </summary>
            private BridaNia.Model.Implementation.Enumerations.EffectiveWidthType _effectiveWidth;

            private static readonly Func<Placeholder, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> _effectiveWidthGetter = delegate(Placeholder obj) { return obj._effectiveWidth; };

            private static readonly Action<Placeholder, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> _effectiveWidthSetter = delegate(Placeholder obj, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType val) { obj._effectiveWidth = val; };

            #endregion

            #region Definition of property EffectiveMarginLeft

            /// <summary>
            /// Holds an EffectiveMarginLeftType value. It is defaulted the same way as
            /// EffectiveWidth, with Unknown replaced by EffectiveMarginLeftDefaultValue.
            /// </summary>
            private BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType _effectiveMarginLeft;

            private static readonly Func<Placeholder, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> _effectiveMarginLeftGetter = delegate(Placeholder obj) { return obj._effectiveMarginLeft; };

            private static readonly Action<Placeholder, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> _effectiveMarginLeftSetter = delegate(Placeholder obj, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType val) { obj._effectiveMarginLeft = val; };

            #endregion

            #region Definition of property Height

            /// <summary>
            /// Height, kept as a string. No default is applied, so it is null after construction
            /// unless a caller sets it.
            /// </summary>
            private string _height;

            private static readonly Func<Placeholder, string> _heightGetter = delegate(Placeholder obj) { return obj._height; };

            private static readonly Action<Placeholder, string> _heightSetter = delegate(Placeholder obj, string val) { obj._height = val; };

            #endregion

            #endregion

            #region Property Metadata

            /// <summary>
            /// Each metadata object pairs the stored property name with a second string, a default
            /// of string.Empty, and a fixed run of boolean flags. The Name entry differs from the
            /// others in which of those flags are set.
            /// </summary>
            public static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, false, false, false, false, false, true, false, false, null);
            /// <summary>
            /// Description passes true as the third argument, as Name does. Every other property
            /// below passes false there.
            /// </summary>
            public static readonly PropertyMetadata DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, false, null);
            /// <summary>
            /// Align's flags are all false after the default value, unlike the string properties
            /// below, which pass true in the fifth position.
            /// </summary>
            public static readonly PropertyMetadata AlignPropertyMetadata = new PropertyMetadata("Align", "Align", false, string.Empty, false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            /// <summary>
            /// Style has PropertyMetadata here, but its value is not among the property fields
            /// above. It lives in _style under the collection region, and StylePropertyDescriptor
            /// receives this metadata together with CollectionIndex.Style.
            /// </summary>
            public static readonly PropertyMetadata StylePropertyMetadata = new PropertyMetadata("Style", "Style", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            public static readonly PropertyMetadata WidthPropertyMetadata = new PropertyMetadata("Width", "Width", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            public static readonly PropertyMetadata MarginLeftPropertyMetadata = new PropertyMetadata("MarginLeft", "MarginLeft", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            public static readonly PropertyMetadata MarginTopPropertyMetadata = new PropertyMetadata("MarginTop", "MarginTop", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            /// <summary>
            /// Unlike the other entries, EffectiveWidth passes null as its second string and sets
            /// the last boolean flag. EffectiveMarginLeft on the next line follows the same
            /// pattern.
            /// </summary>
            public static readonly PropertyMetadata EffectiveWidthPropertyMetadata = new PropertyMetadata("EffectiveWidth", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
            public static readonly PropertyMetadata EffectiveMarginLeftPropertyMetadata = new PropertyMetadata("EffectiveMarginLeft", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
            /// <summary>
            /// Height's metadata matches Width, MarginLeft and MarginTop flag for flag.
            /// </summary>
            public static readonly PropertyMetadata HeightPropertyMetadata = new PropertyMetadata("Height", "Height", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

            #endregion

            #region List initialization

            #region Children children widgets

            /// <summary>
            /// Has no field initializer, unlike the two sequences below. Every constructor shown
            /// assigns an empty sequence here, so code run during initialization finds a sequence
            /// rather than null.
            /// </summary>
            private ISSSequence<AbstractTopLevelWidget> _childWidgets;

            /// <summary>
            /// Static delegates that read or replace the whole sequence object, not single
            /// elements.
            /// </summary>
            private static readonly Func<Placeholder, ISSSequence<AbstractTopLevelWidget>> _childWidgetsGetter = delegate(Placeholder obj) { return obj._childWidgets; };

            private static readonly Action<Placeholder, ISSSequence<AbstractTopLevelWidget>> _childWidgetsSetter = delegate(Placeholder obj, ISSSequence<AbstractTopLevelWidget> val) { obj._childWidgets = val; };

            /// <summary>
            /// Describes the child-widget collection under CollectionIndex.ChildWidgets with the
            /// label "Widgets" and elements of kind AbstractTopLevelWidgetKind. The argument "All"
            /// also appears in the two extended collections.
            /// </summary>
            public static readonly CollectionMetadata ChildWidgetsCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ChildWidgets, "Widgets", false, false, true, false, false, true, false, null, "All", false, typeof(AbstractTopLevelWidgetKind), false, true, false, false, false, false, false, false, false, true);

            #endregion

            #region Extended Properties children widgets

            /// <summary>
            /// Starts as an empty sequence through the initializer. The constructors assign a fresh
            /// empty sequence again.
            /// </summary>
            private ISSSequence<ExtendedProperty> _extendedProperties = Collections.EmptySequence<ExtendedProperty>();

            private static readonly Func<Placeholder, ISSSequence<ExtendedProperty>> _extendedPropertiesGetter = delegate(Placeholder obj) { return obj._extendedProperties; };

            private static readonly Action<Placeholder, ISSSequence<ExtendedProperty>> _extendedPropertiesSetter = delegate(Placeholder obj, ISSSequence<ExtendedProperty> val) { obj._extendedProperties = val; };

            /// <summary>
            /// Registered under CollectionIndex.ExtendedProperties, with ExtendedProperty.Kind as
            /// the element kind.
            /// </summary>
            public static readonly CollectionMetadata ExtendedPropertiesCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties, "ExtendedProperties", false, false, true, false, false, false, false, null, "All", false, typeof(ExtendedProperty.Kind), false, false, false, false, false, false, false, false, false, false);

            #endregion

            #region Extended Events

            /// <summary>
            /// Starts empty, like _extendedProperties, and the constructors reset it to empty as
            /// well.
            /// </summary>
            private ISSSequence<ExtendedEvent> _extendedEvents = Collections.EmptySequence<ExtendedEvent>();

            private static readonly Func<Placeholder, ISSSequence<ExtendedEvent>> _extendedEventsGetter = delegate(Placeholder obj) { return obj._extendedEvents; };

            private static readonly Action<Placeholder, ISSSequence<ExtendedEvent>> _extendedEventsSetter = delegate(Placeholder obj, ISSSequence<ExtendedEvent> val) { obj._extendedEvents = val; };

            /// <summary>
            /// The only collection here whose name argument is null. It also sets a flag that the
            /// other collections leave false.
            /// </summary>
            public static readonly CollectionMetadata ExtendedEventsCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ExtendedEvents, null, false, false, true, false, false, false, false, null, "All", false, typeof(ExtendedEvent.Kind), false, false, false, false, true, false, false, false, false, false);

            #endregion

            #region Style

            /// <summary>
            /// Holds a single expression rather than a sequence. Even so, it is described by
            /// CollectionMetadata under CollectionIndex.Style.
            /// </summary>
            private ServiceStudio.Expressions.AbstractExpression _style;

            private static readonly Func<Placeholder, ServiceStudio.Expressions.AbstractExpression> _styleGetter = delegate(Placeholder obj) { return obj._style; };

            /// <summary>
            /// Replaces the whole expression object on the instance.
            /// </summary>
            private static readonly Action<Placeholder, ServiceStudio.Expressions.AbstractExpression> _styleSetter = delegate(Placeholder obj, ServiceStudio.Expressions.AbstractExpression val) { obj._style = val; };

            /// <summary>
            /// Unlike the other collections, Style passes false in the third flag position and true
            /// in the fourth, and null in place of "All". The element kind is
            /// AbstractExpressionKind.
            /// </summary>
            public static readonly CollectionMetadata StyleCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Style, "Style", false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);

            #endregion

            #endregion

            #region Objects for property descriptors

            /// <summary>
            /// Each descriptor bundles a PropertyDescriptorInfo (type, name, label and flags), a
            /// delegate returning the property's metadata, a getter, and a setter. Name's setter
            /// calls SetName, the same path the constructors use, rather than assigning a property.
            /// Its default-value delegate returns null.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.NamePropertyDescriptor<Placeholder> NamePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.NamePropertyDescriptor<Placeholder>(
                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.String, "Name", "Name", null, null, false, false, false, true, true, false, false,
                    delegate(ServiceStudio.Model.Interfaces.IObject obj) { return null; }, null),
                delegate(Placeholder o) { return NamePropertyMetadata; },
                delegate(Placeholder obj) { return obj.Name; },
                delegate(Placeholder obj, string val) { obj.SetName(val); });

            /// <summary>
            /// Description is typed as Text rather than String, and its setter assigns the public
            /// Description property.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.DescriptionPropertyDescriptor<Placeholder> DescriptionPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.DescriptionPropertyDescriptor<Placeholder>(
                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Text, "Description", "Description", null, null, false, false, false, true, true, true, false,
                    delegate(ServiceStudio.Model.Interfaces.IObject obj) { return null; }, null),
                delegate(Placeholder o) { return DescriptionPropertyMetadata; },
                delegate(Placeholder obj) { return obj.Description; },
                delegate(Placeholder obj, string val) { obj.Description = val; });

            /// <summary>
            /// The default-value delegate casts the IObject it receives to Placeholder, so passing
            /// any other object type throws InvalidCastException. It returns AlignDefaultValue, the
            /// same value InitializeDefaultValues assigns when Align is Unknown.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<Placeholder, BridaNia.Model.Implementation.Enumerations.Align> AlignPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<Placeholder, BridaNia.Model.Implementation.Enumerations.Align>(
                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Align, "Align", "Align", null, null, false, false, false, true, false, false, false,
                    delegate(ServiceStudio.Model.Interfaces.IObject obj) { return ((NRWebWidgets.Placeholder)obj).AlignDefaultValue; }, null),
                delegate(Placeholder o) { return AlignPropertyMetadata; },
                delegate(Placeholder obj) { return obj.Align; },
                delegate(Placeholder obj, BridaNia.Model.Implementation.Enumerations.Align val) { obj.Align = val; });

            /// <summary>
            /// No setter is passed. Instead, the descriptor receives CollectionIndex.Style and
            /// StylePropertyMetadata, linking this "Style Classes" entry to the _style expression
            /// slot.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.ExpressionStylePropertyDescriptor<Placeholder> StylePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.ExpressionStylePropertyDescriptor<Placeholder>(
                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.StyleClass, "Style", "Style Classes", null, null, false, false, false, true, true, true, false,
                    delegate(ServiceStudio.Model.Interfaces.IObject obj) { return null; }, null),
                delegate(Placeholder o) { return StylePropertyMetadata; },
                delegate(Placeholder obj) { return obj.Style; },
                null, null, BridaNia.Model.Implementation.CollectionIndex.Style, StylePropertyMetadata);

            /// <summary>
            /// Width reads and writes through the public Width property. Its default-value delegate
            /// returns null, even though InitializeDefaultValues uses WidthDefaultValue.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.WidthPropertyDescriptor<Placeholder> WidthPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.WidthPropertyDescriptor<Placeholder>(
                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Width, "Width", "Width", null, null, false, false, false, true, false, true, false,
                    delegate(ServiceStudio.Model.Interfaces.IObject obj) { return null; }, null),
                delegate(Placeholder o) { return WidthPropertyMetadata; },
                delegate(Placeholder obj) { return obj.Width; },
                delegate(Placeholder obj, string val) { obj.Width = val; });

            /// <summary>
            /// Left margin uses the HorizontalMargin type and descriptor, and top margin on the
            /// next descriptor uses the VerticalMargin pair. Both default to null.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.HorizontalMarginPropertyDescriptor<Placeholder> MarginLeftPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.HorizontalMarginPropertyDescriptor<Placeholder>(
                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.HorizontalMargin, "MarginLeft", "Margin Left", null, null, false, false, false, true, false, true, false,
                    delegate(ServiceStudio.Model.Interfaces.IObject obj) { return null; }, null),
                delegate(Placeholder o) { return MarginLeftPropertyMetadata; },
                delegate(Placeholder obj) { return obj.MarginLeft; },
                delegate(Placeholder obj, string val) { obj.MarginLeft = val; });

            /// <summary>
            /// Uses the same info flags as MarginLeft. Only the type, name and label differ.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.VerticalMarginPropertyDescriptor<Placeholder> MarginTopPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.VerticalMarginPropertyDescriptor<Placeholder>(
                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.VerticalMargin, "MarginTop", "Margin Top", null, null, false, false, false, true, false, true, false,
                    delegate(ServiceStudio.Model.Interfaces.IObject obj) { return null; }, null),
                delegate(Placeholder o) { return MarginTopPropertyMetadata; },
                delegate(Placeholder obj) { return obj.MarginTop; },
                delegate(Placeholder obj, string val) { obj.MarginTop = val; });

            /// <summary>
            /// Passes false in the flag position where Align, Width and the margins pass true. Its
            /// default-value delegate casts to Placeholder and returns EffectiveWidthDefaultValue,
            /// the value construction assigns when the field is Unknown.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<Placeholder, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> EffectiveWidthPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<Placeholder, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType>(
                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Align, "EffectiveWidth", "EffectiveWidth", null, null, false, false, false, false, false, false, false,
                    delegate(ServiceStudio.Model.Interfaces.IObject obj) { return ((NRWebWidgets.Placeholder)obj).EffectiveWidthDefaultValue; }, null),
                delegate(Placeholder o) { return EffectiveWidthPropertyMetadata; },
                delegate(Placeholder obj) { return obj.EffectiveWidth; },
                delegate(Placeholder obj, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType val) { obj.EffectiveWidth = val; });

            /// <summary>
            /// Mirrors EffectiveWidthPropertyDescriptor for EffectiveMarginLeftType, including the
            /// cast-based default and the false flag.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<Placeholder, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> EffectiveMarginLeftPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<Placeholder, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType>(
                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Align, "EffectiveMarginLeft", "EffectiveMarginLeft", null, null, false, false, false, false, false, false, false,
                    delegate(ServiceStudio.Model.Interfaces.IObject obj) { return ((NRWebWidgets.Placeholder)obj).EffectiveMarginLeftDefaultValue; }, null),
                delegate(Placeholder o) { return EffectiveMarginLeftPropertyMetadata; },
                delegate(Placeholder obj) { return obj.EffectiveMarginLeft; },
                delegate(Placeholder obj, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType val) { obj.EffectiveMarginLeft = val; });

            /// <summary>
            /// Height uses NonGridSizePropertyDescriptor with the Height type. Its default is null,
            /// and InitializeDefaultValues does not touch Height.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyDescriptors.NonGridSizePropertyDescriptor<Placeholder> HeightPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.NonGridSizePropertyDescriptor<Placeholder>(
                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Height, "Height", "Height", null, null, false, false, false, true, false, true, false,
                    delegate(ServiceStudio.Model.Interfaces.IObject obj) { return null; }, null),
                delegate(Placeholder o) { return HeightPropertyMetadata; },
                delegate(Placeholder obj) { return obj.Height; },
                delegate(Placeholder obj, string val) { obj.Height = val; });

            #endregion
            
            #region Default values

            /// <summary>
            /// Fills in only values that are still unset, meaning the Unknown enum member or a null
            /// Width, so anything assigned earlier survives. For example, a fresh object with Align
            /// == Unknown ends with AlignDefaultValue, while one already set to another member
            /// keeps it. Name, Description, margins and Height are not covered.
            /// </summary>
            private void InitializeDefaultValues()
            {
                // Unknown is the unset marker for Align.
                if (Align == BridaNia.Model.Implementation.Enumerations.Align.Unknown)
                {
                    Align = AlignDefaultValue;
                }
                // Null is the unset marker for the string Width. ExtraOnAfterInit later overwrites
                // this value in the constructors that call OnAfterInit.
                if (Width == null)
                {
                    Width = WidthDefaultValue;
                }
                // Same Unknown check as Align, using the EffectiveWidthType enum.
                if (EffectiveWidth == BridaNia.Model.Implementation.Enumerations.EffectiveWidthType.Unknown)
                {
                    EffectiveWidth = EffectiveWidthDefaultValue;
                };
                // Same pattern for EffectiveMarginLeftType.
                if (EffectiveMarginLeft == BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType.Unknown)
                {
                    EffectiveMarginLeft = EffectiveMarginLeftDefaultValue;
                };
            }
            #endregion
            #region Constructors

            /// <summary>
            /// IClientPlaceholderWidget constructor
            /// 
            /// When creating an object, the name must be passed
            /// as parameter if the object is a name reference
            /// </summary>
            /// <param name="parent">Owner of the object</param>
            /// <param name="name">Name of the object</param>
            public Placeholder(NRNodes.AbstractWebContentNode parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>)parent, name)
            {
            }

            /// <summary>
            /// IClientPlaceholderWidget constructor
            /// 
            /// When creating an object, the name must be passed
            /// as parameter if the object is a name reference
            /// </summary>
            /// <param name="parent">Owner of the object</param>
            /// <param name="name">Name of the object</param>
            public Placeholder(NRWebWidgets.CustomPlaceholderWidget parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>)parent, name)
            {
            }

            /// <summary>
            /// IClientPlaceholderWidget constructor
            /// 
            /// When creating an object, the name must be passed
            /// as parameter if the object is a name reference
            /// </summary>
            /// <param name="parent">Owner of the object</param>
            /// <param name="name">Name of the object</param>
            public Placeholder(NRWebWidgets.Placeholder parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>)parent, name)
            {
            }

            /// <summary>
            /// IClientPlaceholderWidget constructor
            /// 
            /// When creating an object, the name must be passed
            /// as parameter if the object is a name reference
            /// </summary>
            /// <param name="parent">Owner of the object</param>
            /// <param name="name">Name of the object</param>
            public Placeholder(NRWebWidgets.PlaceholderArgument parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>)parent, name)
            {
            }

            /// <summary>
            /// IClientPlaceholderWidget constructor
            /// 
            /// When creating an object, the name must be passed
            /// as parameter if the object is a name reference
            /// </summary>
            /// <param name="parent">Owner of the object</param>
            /// <param name="name">Name of the object</param>
            public Placeholder(NRWebWidgets.IfBranch parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>)parent, name)
            {
            }

            /// <summary>
            /// IClientPlaceholderWidget constructor
            /// 
            /// When creating an object, the name must be passed
            /// as parameter if the object is a name reference
            /// </summary>
            /// <param name="parent">Owner of the object</param>
            /// <param name="name">Name of the object</param>
            public Placeholder(ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget> parent, string name) : base(parent)
            {
                // The empty sequences are assigned before the lock and before OnAfterInit, so
                // layout and grid code called during initialization can read the collections
                // without meeting null.
                _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
                _extendedProperties = Collections.EmptySequence<ExtendedProperty>();
                _extendedEvents = Collections.EmptySequence<ExtendedEvent>();
                // Everything up to the finally block runs under the write lock. SetName, the
                // defaults and OnAfterInit all change state on the same instance.
                EnterWriteLock();
                try
                {
                    // The name is set first, so later initialization steps already see it.
                    SetName(name);
                    // Defaults run before OnAfterInit, so the layout steps there see Align, Width
                    // and the effective types filled in.
                    InitializeDefaultValues();
                    // Completes initialization through the override below, which ends by setting
                    // Width to "(fill parent)".
                    OnAfterInit();
                }
                finally
                {
                    // The finally block releases the lock even if SetName, the defaults or
                    // OnAfterInit throws, so a failed construction does not leave the lock held.
                    ExitWriteLock();
                }
            }
            /// <summary>
            /// Runs last in OnAfterInit. Because it runs after InitializeDefaultValues, the text
            /// "(fill parent)" replaces WidthDefaultValue in every constructor that calls
            /// OnAfterInit.
            /// </summary>
            private void ExtraOnAfterInit()
            {
                Width = "(fill parent)";
            }

            /// <summary>
            /// Order matters here. The base initialization runs first, then the cached layout
            /// properties are invalidated, then GridLayout is notified, and the Width assignment
            /// comes last.
            /// </summary>
            public override void OnAfterInit()
            {
                // Base initialization must come before the layout steps that follow.
                base.OnAfterInit();
                InvalidateLayoutCacheProperties();
                // GridLayout is told about the widget after the layout cache has been invalidated
                // on the line above.
                GridLayout.OnAfterWidgetInit();
                ExtraOnAfterInit();
            }

            /// <summary>
            /// IClientPlaceholderWidget constructor
            /// </summary>
            /// <param name="key">Key of the object</param>
            private Placeholder(BridaNia.ObjectKeys.ObjectKey key) : base(key)
            {
                // The key-only constructor stops after creating the empty collections. It takes no
                // lock and sets no name, defaults or OnAfterInit, so Width stays null and the enum
                // fields keep their default(T) values.
                _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
                _extendedProperties = Collections.EmptySequence<ExtendedProperty>();
                _extendedEvents = Collections.EmptySequence<ExtendedEvent>();
            }
            /// <summary>
            /// Same sequence as the public parent-and-name constructor, except that the given
            /// ObjectKey is passed to the base together with the parent.
            /// </summary>
            [ServiceStudio.Model.ModelAPIConstructor]
            internal Placeholder(ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget> parent, BridaNia.ObjectKeys.ObjectKey key, string name)
                : base(parent, key)
            {
                // The collections are set to empty before initialization, as in the public
                // constructor.
                _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
                _extendedProperties = Collections.EmptySequence<ExtendedProperty>();
                _extendedEvents = Collections.EmptySequence<ExtendedEvent>();
                // The write lock covers naming, defaults and OnAfterInit, just as in the public
                // constructor.
                EnterWriteLock();
                try
                {
                    // Runs the name, defaults and OnAfterInit steps in the same order as the
                    // public constructor, so both paths end with the same Width value.
                    SetName(name);
                    InitializeDefaultValues();
                    OnAfterInit();
                }
                finally
                {
                    // The lock is released even if initialization throws.
                    ExitWriteLock();
                }
            }
            #endregion
        }
    }
}
