/*
 * Defines the shared editable properties of a container widget: name, alignment, style classes, a
 * Display condition, width, margins, height, two layout-derived values, and the child-widget and
 * extended-property collections. Each property has a static PropertyMetadata, a typed descriptor
 * that reads and writes it through the public accessors, and a private field with static getter
 * and setter delegates. Display is held as an expression, so the expression overrides send a
 * Display expression to its own collection, require it to be Boolean, and clear Display when it is
 * removed. The parent-typed constructors all route to one constructor that creates empty
 * collections and then, under the write lock, sets the name and applies defaults.
 */
using ServiceStudio.DragDrop;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using BridaNia.ObjectKeys;
using ServiceStudio.Properties;
using BridaNia.Internal.Db;
using ServiceStudio.Expressions;
using System;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.Commands;
using global::ServiceStudio.Model.Exceptions;
using static ServiceStudio.Model.Filter;
using System.Diagnostics.Contracts;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public abstract partial class AbstractContainer : AbstractTopLevelWidget,
            BridaNia.Model.UI.IWidget,
            BridaNia.Model.IObject,
            BridaNia.Model.IObjectSignature,
            BridaNia.Model.UI.IWidgetSignature,
            BridaNia.Model.UI.Web.Widgets.IWebWidget,
            BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature,
            ServiceStudio.Model.Interfaces.IHtmlElementWidget,
            ServiceStudio.Model.Interfaces.IWidget,
            ServiceStudio.Model.Interfaces.IContentObject,
            ServiceStudio.Model.Interfaces.IObject,
            ServiceStudio.Undo.ITrackableObject,
            ServiceStudio.Serialization.ISSSerializable,
            ServiceStudio.WeakReferences.IObjectWithIdentifier,
            ServiceStudio.Serialization.IXmlSerializable,
            ServiceStudio.Commands.ICommandTarget,
            ServiceStudio.Import.IImportTarget,
            ServiceStudio.CopyPaste.IPasteTarget,
            ServiceStudio.DragDrop.IDropTarget,
            ServiceStudio.DragDrop.IDraggableObject,
            ServiceStudio.PluginAPI.DragDrop.IDraggableType,
            ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
            ServiceStudio.Model.HtmlModel.IHtmlElement,
            ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting,
            ServiceStudio.Model.Interfaces.IWidgetWithVisibility,
            ServiceStudio.Model.Interfaces.ITopLevelWebWidgetParent,
            ServiceStudio.Model.Interfaces.ITopLevelWidgetParent,
            ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties,
            ServiceStudio.Model.Interfaces.IContainerWidget,
            ServiceStudio.Model.Interfaces.IGridChildWidgetWithHeight,
            ServiceStudio.Model.Interfaces.IGridChildWidget,
            ServiceStudio.Model.Interfaces.IObjectWithSizeProperties,
            ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractContainer,
            ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget,
            ServiceStudio.Model.Interfaces.IAbstractServerWebWidget,
            ServiceStudio.Model.Interfaces.IServerWidget,
            ServiceStudio.Model.Interfaces.IAbstractWebWidget,
            ServiceStudio.Model.Interfaces.IObjectWithWritableName,
            ServiceStudio.PluginAPI.Model.UI.IBuiltinWidget,
            ServiceStudio.PluginAPI.Model.IReferenceableObject,
            ServiceStudio.PluginAPI.Model.IModelObjectWithName,
            ServiceStudio.Model.Interfaces.IWidgetWithAlignment
        {
            #region PropertyMetadata

            // Each entry pairs a property name with a display name and a default text. Descriptors
            // fetch these through their `o => ...Metadata` lambdas rather than holding their own
            // copy.
            public static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, true, false, false, false, false, true, false, false, null);
            public static readonly PropertyMetadata AlignPropertyMetadata = new PropertyMetadata("Align", "Align", false, string.Empty, false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            public static readonly PropertyMetadata StylePropertyMetadata = new PropertyMetadata("Style", "Style", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            // The default text "True" is the same string that DisplayDefaultValue returns and that
            // InitializeDefaultValues applies to every new container.
            public static readonly PropertyMetadata DisplayPropertyMetadata = new PropertyMetadata("Display", "Display", false, "True", true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            public static readonly PropertyMetadata WidthPropertyMetadata = new PropertyMetadata("Width", "Width", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            public static readonly PropertyMetadata MarginLeftPropertyMetadata = new PropertyMetadata("MarginLeft", "MarginLeft", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            public static readonly PropertyMetadata MarginTopPropertyMetadata = new PropertyMetadata("MarginTop", "MarginTop", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            // Unlike the user-facing entries above, the two Effective* entries pass null where the
            // others repeat the name as a second string.
            public static readonly PropertyMetadata EffectiveWidthPropertyMetadata = new PropertyMetadata("EffectiveWidth", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
            public static readonly PropertyMetadata EffectiveMarginLeftPropertyMetadata = new PropertyMetadata("EffectiveMarginLeft", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
            public static readonly PropertyMetadata HeightPropertyMetadata = new PropertyMetadata("Height", "Height", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

            #endregion

            #region Properties

            #region Name

            // The setter lambda calls SetName rather than assigning the property, so name changes
            // from the property grid go through the same path the constructors use. The
            // default-value lambda returns null, so Name has no descriptor-level default.
            public static readonly NamePropertyDescriptor<AbstractContainer> NamePropertyDescriptor = new NamePropertyDescriptor<AbstractContainer>(
                new PropertyDescriptorInfo(PropertyType.Name, "Name", "Name", null, null, false, false, false, true, true, false, false, obj => null, null),
                o => NamePropertyMetadata,
                obj => obj.Name,
                (obj, val) => obj.SetName(val)
            );

            // The backing field for Name. The static getter and setter delegates next to it reach
            // the field directly and skip the public accessor; the same pattern repeats for every
            // property below.
            private string _name;
            private static readonly Func<AbstractContainer, string> _nameGetter = obj => obj._name;
            private static readonly Action<AbstractContainer, string> _nameSetter = (obj, val) => obj._name = val;

            #endregion

            #region Align

            // The default-value lambda receives an untyped object and casts it to
            // AbstractContainer before reading AlignDefaultValue, so it assumes the descriptor is
            // only used on containers.
            public static readonly EnumPropertyDescriptor<AbstractContainer, Align> AlignPropertyDescriptor = new EnumPropertyDescriptor<AbstractContainer, Align>(
                new PropertyDescriptorInfo(PropertyType.Align, "Align", "Align", null, null, false, false, false, true, false, false, false, (obj) => ((AbstractContainer)obj).AlignDefaultValue, null),
                o => AlignPropertyMetadata,
                obj => obj.Align,
                (obj, val) => obj.Align = val
            );

            // Align.Null is the default and also the value treated as unset in
            // InitializeDefaultValues.
            public Align AlignDefaultValue { get { return Align.Null; } }

            // Starts as the enum's default value until the constructor's InitializeDefaultValues
            // runs. The key-only constructor never runs it, so there the field keeps that value.
            private Align _align;
            private static readonly Func<AbstractContainer, Align> _alignGetter = obj => obj._align;
            private static readonly Action<AbstractContainer, Align> _alignSetter = (obj, val) => obj._align = val;

            #endregion

            #region Style

            // Style holds the style-class text and has no descriptor-level default, because its
            // default lambda returns null.
            public static readonly StylePropertyDescriptor<AbstractContainer> StylePropertyDescriptor = new StylePropertyDescriptor<AbstractContainer>(
                new PropertyDescriptorInfo(PropertyType.Style, "Style", "Style Classes", null, null, false, false, false, true, true, true, false, obj => null, null),
                o => StylePropertyMetadata,
                obj => obj.Style,
                (obj, val) => obj.Style = val
            );

            // A null field means no style classes are set. The constructors never assign it.
            private string _style;
            private static readonly Func<AbstractContainer, string> _styleGetter = obj => obj._style;
            private static readonly Action<AbstractContainer, string> _styleSetter = (obj, val) => obj._style = val;

            #endregion

            #region Display

            // Display is stored in a property slot rather than in the base class's expression
            // list, so removing its expression has to clear that slot. Any other expression is
            // passed to the base implementation.
            protected override void RemoveExpression(AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == DisplayPropertyDescriptor)
                {
                    // Asserts that Display holds a value before it is cleared, because a Display
                    // expression can only be removed if it was set.
                    DebugExtensions.MustBeSet(Display);
                    // Setting Display to null with SetReason.PropertyChanged leaves the container
                    // with no Display expression.
                    SetDisplay(null, SetReason.PropertyChanged);
                }
                else
                    base.RemoveExpression(child);
            }

            // Maps the Display expression to DisplayCollectionMetadata so callers find it under
            // CollectionIndex.Display. Other expressions use whatever collection the base class
            // reports.
            protected override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == DisplayPropertyDescriptor)
                    return DisplayCollectionMetadata;
                else
                    return base.GetExpressionCollectionId(child);
            }

            // A Display expression must evaluate to Boolean within the owner's ESpace.
            // Requirements for every other expression property come from the base class.
            public override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
            {
                RequiredTypes result;
                if (exprProperty.AsPropertyDescriptor == DisplayPropertyDescriptor)
                    result = new RequiredTypes(OwnerESpace, TypeKind.Boolean);
                else
                    result = base.GetRequiredExpressionTypes(exprProperty);

                return result;
            }

            // Both setter arguments are null, so the descriptor does not assign Display itself.
            // The field is changed through SetDisplay, as RemoveExpression and
            // InitializeDefaultValues do. CollectionIndex.Display and DisplayPropertyMetadata link
            // it to the collection used by GetExpressionCollectionId.
            public static readonly ExpressionPropertyDescriptor<AbstractContainer> DisplayPropertyDescriptor = new ExpressionPropertyDescriptor<AbstractContainer>(
                new PropertyDescriptorInfo(PropertyType.Display, "Display", "Display", null, null, false, false, false, true, true, true, false, (obj) => (((AbstractContainer)obj).DisplayDefaultValue), null),
                o => DisplayPropertyMetadata,
                obj => obj.Display,
                null,
                null,
                CollectionIndex.Display,
                DisplayPropertyMetadata,
                false
                );

            // The default is expression text rather than a built expression;
            // InitializeDefaultValues passes it to SetDisplay.
            public string DisplayDefaultValue { get { return "True"; } }

            // Holds the parsed Display expression object. A null value means Display is unset,
            // which is the state RemoveExpression leaves it in.
            private AbstractExpression _display;
            private static readonly Func<AbstractContainer, AbstractExpression> _displayGetter = obj => obj._display;
            private static readonly Action<AbstractContainer, AbstractExpression> _displaySetter = (obj, val) => obj._display = val;

            // The element type is AbstractExpressionKind, so this collection holds expressions,
            // namely the single Display expression.
            public static readonly CollectionMetadata DisplayCollectionMetadata = new CollectionMetadata(CollectionIndex.Display, "Display", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);

            #endregion

            #region Width

            // Width uses its own descriptor type. Its default lambda returns null, while
            // InitializeDefaultValues takes the container's default from WidthDefaultValue
            // instead.
            public static readonly WidthPropertyDescriptor<AbstractContainer> WidthPropertyDescriptor = new WidthPropertyDescriptor<AbstractContainer>(
                new PropertyDescriptorInfo(PropertyType.Width, "Width", "Width", null, null, false, false, false, true, false, true, false, obj => null, null),
                o => WidthPropertyMetadata,
                obj => obj.Width,
                (obj, val) => obj.Width = val
            );

            // Width is stored as text. A null value is what InitializeDefaultValues treats as
            // unset.
            private string _width;
            private static readonly Func<AbstractContainer, string> _widthGetter = obj => obj._width;
            private static readonly Action<AbstractContainer, string> _widthSetter = (obj, val) => obj._width = val;

            #endregion

            #region MarginLeft

            // The left margin uses the horizontal-margin descriptor, and MarginTop below uses the
            // vertical one. Both store text and have null descriptor defaults.
            public static readonly HorizontalMarginPropertyDescriptor<AbstractContainer> MarginLeftPropertyDescriptor = new HorizontalMarginPropertyDescriptor<AbstractContainer>(
                new PropertyDescriptorInfo(PropertyType.MarginLeft, "MarginLeft", "Margin Left", null, null, false, false, false, true, false, true, false, obj => null, null),
                o => MarginLeftPropertyMetadata,
                obj => obj.MarginLeft,
                (obj, val) => obj.MarginLeft = val
            );

            private string _marginLeft;
            private static readonly Func<AbstractContainer, string> _marginLeftGetter = obj => obj._marginLeft;
            private static readonly Action<AbstractContainer, string> _marginLeftSetter = (obj, val) => obj._marginLeft = val;

            #endregion

            #region MarginTop

            // The constructors never assign MarginTop, so it stays null until it is set through
            // this descriptor or the public property.
            public static readonly VerticalMarginPropertyDescriptor<AbstractContainer> MarginTopPropertyDescriptor = new VerticalMarginPropertyDescriptor<AbstractContainer>(
                new PropertyDescriptorInfo(PropertyType.MarginTop, "MarginTop", "Margin Top", null, null, false, false, false, true, false, true, false, obj => null, null),
                o => MarginTopPropertyMetadata,
                obj => obj.MarginTop,
                (obj, val) => obj.MarginTop = val
            );

            private string _marginTop;
            private static readonly Func<AbstractContainer, string> _marginTopGetter = obj => obj._marginTop;
            private static readonly Action<AbstractContainer, string> _marginTopSetter = (obj, val) => obj._marginTop = val;

            #endregion

            #region EffectiveWidth

            // Holds a layout-derived enum that is not part of the user-facing set; its metadata
            // has a null display name. Its default lambda casts to AbstractContainer and reads
            // EffectiveWidthDefaultValue.
            public static readonly EnumPropertyDescriptor<AbstractContainer, EffectiveWidthType> EffectiveWidthPropertyDescriptor = new EnumPropertyDescriptor<AbstractContainer, EffectiveWidthType>(
                new PropertyDescriptorInfo(PropertyType.Align, "EffectiveWidth", "EffectiveWidth", null, null, false, false, false, false, false, false, false, (obj) => ((AbstractContainer)obj).EffectiveWidthDefaultValue, null),
                o => EffectiveWidthPropertyMetadata,
                obj => obj.EffectiveWidth, 
                (obj, val) => obj.EffectiveWidth = val
            );

            // None is both the default and the value that InitializeDefaultValues treats as unset.
            // Tracing that method: None is replaced by EffectiveWidthDefaultValue, which is None
            // again.
            public EffectiveWidthType EffectiveWidthDefaultValue { get { return EffectiveWidthType.None; } }

            private EffectiveWidthType _effectiveWidth;
            private static readonly Func<AbstractContainer, EffectiveWidthType> _effectiveWidthGetter = obj => obj._effectiveWidth;
            private static readonly Action<AbstractContainer, EffectiveWidthType> _effectiveWidthSetter = (obj, val) => obj._effectiveWidth = val;

            #endregion

            #region EffectiveMarginLeft

            // Mirrors EffectiveWidth for the left margin, with its own enum and a default of
            // EffectiveMarginLeftType.None.
            public static readonly EnumPropertyDescriptor<AbstractContainer, EffectiveMarginLeftType> EffectiveMarginLeftPropertyDescriptor = new EnumPropertyDescriptor<AbstractContainer, EffectiveMarginLeftType>(
                new PropertyDescriptorInfo(PropertyType.Align, "EffectiveMarginLeft", "EffectiveMarginLeft", null, null, false, false, false, false, false, false, false, (obj) => ((AbstractContainer)obj).EffectiveMarginLeftDefaultValue, null),
                o => EffectiveMarginLeftPropertyMetadata,
                obj => obj.EffectiveMarginLeft,
                (obj, val) => obj.EffectiveMarginLeft = val
            );

            // As with EffectiveWidth, None is both the default and the unset marker checked in
            // InitializeDefaultValues.
            public EffectiveMarginLeftType EffectiveMarginLeftDefaultValue { get { return EffectiveMarginLeftType.None; } }

            private EffectiveMarginLeftType _effectiveMarginLeft;
            private static readonly Func<AbstractContainer, EffectiveMarginLeftType> _effectiveMarginLeftGetter = obj => obj._effectiveMarginLeft;
            private static readonly Action<AbstractContainer, EffectiveMarginLeftType> _effectiveMarginLeftSetter = (obj, val) => obj._effectiveMarginLeft = val;

            #endregion

            #region Height

            // Height uses a non-grid size descriptor and has no descriptor-level default, because
            // its lambda returns null.
            public static readonly NonGridSizePropertyDescriptor<AbstractContainer> HeightPropertyDescriptor = new NonGridSizePropertyDescriptor<AbstractContainer>(
                new PropertyDescriptorInfo(PropertyType.Height, "Height", "Height", null, null, false, false, false, true, false, true, false, obj => null, null),
                o => HeightPropertyMetadata,
                obj => obj.Height,
                (obj, val) => obj.Height = val
            );

            // Height is stored as text, and the constructors never assign it.
            private string _height;
            private static readonly Func<AbstractContainer, string> _heightGetter = obj => obj._height;
            private static readonly Action<AbstractContainer, string> _heightSetter = (obj, val) => obj._height = val;

            #endregion

            #endregion

            #region Setting defaults and creation time properties

            // Fills in defaults for a newly created container. It is called only from the two
            // name-taking constructors, inside the write lock and after SetName. Each property
            // other than Display is overwritten only while it still holds its unset value, so
            // anything already assigned is kept.
            private void InitializeDefaultValues()
            {
                // Align only takes its default while it is still Align.Null. AlignDefaultValue is
                // itself Align.Null, so this assignment changes nothing unless that default is
                // changed.
                if (Align == Align.Null)
                    Align = AlignDefaultValue;

                // Display is set without any check, so every name-taking constructor resets it to
                // the "True" expression.
                SetDisplay(DisplayDefaultValue);

                // Only a null Width counts as unset. An empty string is kept as it is.
                if (Width == null)
                {
                    Width = WidthDefaultValue;
                }

                // With the current defaults this branch reassigns None to a value that is already
                // None.
                if (EffectiveWidth == EffectiveWidthType.None)
                {
                    EffectiveWidth = EffectiveWidthDefaultValue;
                }

                if (EffectiveMarginLeft == EffectiveMarginLeftType.None)
                {
                    EffectiveMarginLeft = EffectiveMarginLeftDefaultValue;
                }
            }
            #endregion

            #region Constructors

            // Each parent-specific overload converts its parent with `as
            // IParent<AbstractTopLevelWidget>` and forwards it to the shared constructor. If the
            // parent does not implement that interface, the cast yields null, and the base
            // constructor receives null.
            protected AbstractContainer(Nodes.AbstractWebContentNode parent, string name)
                :
                this(parent as IParent<AbstractTopLevelWidget>, name)
            { }

            protected AbstractContainer(CustomPlaceholderWidget parent, string name)
                :
                this(parent as IParent<AbstractTopLevelWidget>, name)
            { }

            protected AbstractContainer(AbstractCell parent, string name)
                :
                this(parent as IParent<AbstractTopLevelWidget>, name)
            { }

            protected AbstractContainer(AbstractContainer parent, string name)
                :
                this(parent as IParent<AbstractTopLevelWidget>, name)
            { }

            protected AbstractContainer(IfBranch parent, string name)
                :
                this(parent as IParent<AbstractTopLevelWidget>, name)
            { }

            protected AbstractContainer(ListRecords parent, string name)
               :
               this(parent as IParent<AbstractTopLevelWidget>, name)
            { }

            protected AbstractContainer(Link parent, string name)
                :
                this(parent as IParent<AbstractTopLevelWidget>, name)
            { }

            protected AbstractContainer(EmailLink parent, string name)
                :
                this(parent as IParent<AbstractTopLevelWidget>, name)
            { }

            protected AbstractContainer(Placeholder parent, string name)
                :
                this(parent as IParent<AbstractTopLevelWidget>, name)
            { }

            protected AbstractContainer(PlaceholderArgument parent, string name)
                :
                this(parent as IParent<AbstractTopLevelWidget>, name)
            { }

            // The shared constructor for new containers. It creates empty sequences first, so the
            // collections are never null during or after initialization.
            protected AbstractContainer(IParent<AbstractTopLevelWidget> parent, string name)
               :
               base(parent)
            {
                // Starts with an empty child-widget sequence, so a new container has no children.
                _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
                _extendedProperties = Collections.EmptySequence<ExtendedProperty>();

                // Name and defaults are written while the object's write lock is held. The finally
                // block below releases the lock even if SetName or InitializeDefaultValues throws.
                EnterWriteLock();
                try
                {
                    // The name is assigned before defaults are applied, so it is already in place
                    // when InitializeDefaultValues runs.
                    SetName(name);
                    InitializeDefaultValues();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            // Invalidates the cached layout properties after base initialization, then notifies
            // GridLayout, so the grid sees the container with its layout cache already cleared.
            public override void OnAfterInit()
            {
                base.OnAfterInit();
                InvalidateLayoutCacheProperties();
                GridLayout.OnAfterWidgetInit();
            }

            // Builds a container from a key alone. It only creates the empty collections; it takes
            // no lock, sets no name and skips InitializeDefaultValues, so every property keeps its
            // field default: null strings, a null Display and default enum values.
            protected AbstractContainer(ObjectKey key)
                :
                base(key)
            {
                _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
                _extendedProperties = Collections.EmptySequence<ExtendedProperty>();
            }

            // Matches the shared name-taking constructor, but passes an explicit ObjectKey to the
            // base class, so the container gets that key instead of one produced by the base.
            protected internal AbstractContainer(IParent<AbstractTopLevelWidget> parent, ObjectKey key, string name)
                :
                base(parent, key)
            {
                _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
                _extendedProperties = Collections.EmptySequence<ExtendedProperty>();

                EnterWriteLock();
                try
                {
                    SetName(name);
                    InitializeDefaultValues();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            #endregion

            #region Collections

            #region Child Widgets

            // Metadata for the child-widget collection. It is exposed under the name "Widgets",
            // and its element kind is AbstractTopLevelWidgetKind.
            public static readonly CollectionMetadata ChildWidgetsCollectionMetadata = new CollectionMetadata(CollectionIndex.ChildWidgets, "Widgets", false, false, true, false, false, true, false, null, "All", false, typeof(AbstractTopLevelWidgetKind), false, false, false, false, false, false, false, false, false, false);

            // The sequence of child widgets. Every constructor sets it to an empty sequence, so it
            // is never null after construction.
            private ISSSequence<AbstractTopLevelWidget> _childWidgets;
            private static readonly Func<AbstractContainer, ISSSequence<AbstractTopLevelWidget>> _childWidgetsGetter = obj => obj._childWidgets;
            private static readonly Action<AbstractContainer, ISSSequence<AbstractTopLevelWidget>> _childWidgetsSetter = (obj, val) => obj._childWidgets = val;

            #endregion

            #region Extended Properties

            // Metadata for the extended-properties collection, whose element kind is
            // ExtendedProperty.Kind.
            public static readonly CollectionMetadata ExtendedPropertiesCollectionMetadata = new CollectionMetadata(CollectionIndex.ExtendedProperties, "ExtendedProperties", false, false, true, false, false, false, false, null, "All", false, typeof(ExtendedProperty.Kind), false, false, false, false, false, false, false, false, false, false);

            // Starts as an empty sequence from this field initializer, and every constructor
            // assigns a fresh empty sequence again.
            private ISSSequence<ExtendedProperty> _extendedProperties = Collections.EmptySequence<ExtendedProperty>();
            private static readonly Func<AbstractContainer, ISSSequence<ExtendedProperty>> _extendedPropertiesGetter = obj => obj._extendedProperties;
            private static readonly Action<AbstractContainer, ISSSequence<ExtendedProperty>> _extendedPropertiesSetter = (obj, val) => obj._extendedProperties = val;

            #endregion

            #endregion
        }
    }
}
