/*
 * Defines the model object for a web button: how it is created, given default values, laid out,
 * saved and loaded, and visited. The static constructor builds per-property metadata, field-level
 * accessor delegates and property descriptors, which the serializers and property editors then
 * use. Every constructor that takes a parent funnels into one general constructor; that
 * constructor and the key-based one set defaults and run OnAfterInit under the object's write
 * lock. Binary undo data, XML attributes and XML child elements each have their own save and load
 * pair, and each pair must stay in step. Nested types add the designer Kind, conversions to and
 * from ReferenceButton, and scope caching.
 */
namespace ServiceStudio.Model
{
    using ServiceStudio.CopyPaste;
    using ServiceStudio.Import;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using System;
    using System.Diagnostics;
    using System.Linq;
    using BridaNia.ObjectKeys;
    using BridaNia.MetaModel;
    using BridaNia.MetaModel.ModelFeatures;
    using BridaNia.MetaModel.Enumerations;
    using SkiaSharp;
    using ServiceStudio.Properties;
    using BridaNia.Model.Implementation.Enumerations;
    using BridaNia.Model.Implementation;
    using BridaNia.Model.Concurrency;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.UserSettings;
    using ServiceStudio.PluginAPI.Telemetry;
    using Telemetry = ServiceStudio.PluginAPI.Telemetry;
    
    using BridaNia.Model.Implementation.Keys;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using BridaNia.Model;
    using BridaNia.Model.UI;
    using BridaNia.Model.UI.Web;
    using BridaNia.Model.UI.Web.Events;
    using BridaNia.Model.UI.Web.Widgets;

    public static partial class WebWidgets
    {
        public sealed partial class Button : ServiceStudio.Model.WebWidgets.AbstractSubmitWidget, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IButton
        {
            /// <summary>
            /// Delegate pairs like this one read and write the backing field directly, so they skip
            /// any logic in the public property setters. All of them are assigned in the static
            /// constructor.
            /// </summary>
            private static readonly Func<Button, WebWidgetEvents.ButtonOnClick> _onClickGetter;
            private static readonly Func<Button, Expressions.AbstractExpression> _labelGetter;
            private static readonly Action<Button, WebWidgetEvents.ButtonOnClick> _onClickSetter;
            private static readonly Action<Button, Expressions.AbstractExpression> _labelSetter;
            /// <summary>
            /// Collection metadata for the Label expression under CollectionIndex.Label. The Label
            /// descriptor and the element-based Label load path use the same index.
            /// </summary>
            public static readonly CollectionMetadata LabelCollectionMetadata;
            /// <summary>
            /// Descriptor through which property editors reach Label. It reads through the public
            /// Label property, and its default comes from each instance's LabelDefaultValue.
            /// </summary>
            public static readonly ExpressionPropertyDescriptor<Button> LabelPropertyDescriptor;
            public static readonly StringPropertyDescriptor<Button> ExamplePropertyDescriptor;
            public static readonly WidthPropertyDescriptor<Button> WidthPropertyDescriptor;
            public static readonly HorizontalMarginPropertyDescriptor<Button> MarginLeftPropertyDescriptor;
            public static readonly VerticalMarginPropertyDescriptor<Button> MarginTopPropertyDescriptor;
            public static readonly EnumPropertyDescriptor<Button, EffectiveWidthType> EffectiveWidthPropertyDescriptor;
            public static readonly EnumPropertyDescriptor<Button, EffectiveMarginLeftType> EffectiveMarginLeftPropertyDescriptor;
            public static readonly NonGridSizePropertyDescriptor<Button> HeightPropertyDescriptor;
            /// <summary>
            /// Backing field for Label. New objects get it through SetLabel, the undo reader fills
            /// it directly, and it is written out either as an XML attribute or as a child element.
            /// </summary>
            private ServiceStudio.Expressions.AbstractExpression _label;
            /// <summary>
            /// Accessors for the raw _example field. The descriptors are built from separate local
            /// delegates that go through the public properties, not from these.
            /// </summary>
            private static readonly Func<WebWidgets.Button, System.String> _exampleGetter;
            private static readonly Action<WebWidgets.Button, System.String> _exampleSetter;
            private System.String _example;
            private static readonly Func<WebWidgets.Button, System.String> _widthGetter;
            private static readonly Action<WebWidgets.Button, System.String> _widthSetter;
            /// <summary>
            /// A null width counts as unset: InitializeDefaultValues only replaces _width with
            /// WidthDefaultValue when it is null.
            /// </summary>
            private System.String _width;
            private static readonly Func<WebWidgets.Button, System.String> _marginLeftGetter;
            private static readonly Action<WebWidgets.Button, System.String> _marginLeftSetter;
            private System.String _marginLeft;
            private static readonly Func<WebWidgets.Button, System.String> _marginTopGetter;
            private static readonly Action<WebWidgets.Button, System.String> _marginTopSetter;
            private System.String _marginTop;
            private static readonly Func<WebWidgets.Button, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> _effectiveWidthGetter;
            private static readonly Action<WebWidgets.Button, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> _effectiveWidthSetter;
            /// <summary>
            /// Cached layout result. A zero value counts as unset in InitializeDefaultValues, and
            /// InvalidateLayoutCacheProperties overwrites the value from
            /// GridLayout.ComputeEffectiveWidth.
            /// </summary>
            private BridaNia.Model.Implementation.Enumerations.EffectiveWidthType _effectiveWidth;
            private static readonly Func<WebWidgets.Button, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> _effectiveMarginLeftGetter;
            private static readonly Action<WebWidgets.Button, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> _effectiveMarginLeftSetter;
            /// <summary>
            /// Cached left margin computed from the grid layout, handled the same way as
            /// _effectiveWidth: zero means unset, and InvalidateLayoutCacheProperties recomputes
            /// it.
            /// </summary>
            private BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType _effectiveMarginLeft;
            private static readonly Func<WebWidgets.Button, System.String> _heightGetter;
            private static readonly Action<WebWidgets.Button, System.String> _heightSetter;
            private System.String _height;
            /// <summary>
            /// Runs once before the first use of Button and assigns every static readonly field,
            /// which can only be assigned here. Order matters: the Label descriptor receives
            /// LabelPropertyMetadata as a direct argument that is evaluated when the descriptor is
            /// built, so the metadata must already be assigned. The other descriptors read their
            /// metadata through lambdas, which are evaluated later.
            /// </summary>
            static Button()
            {
                _exampleGetter = (WebWidgets.Button obj) => obj._example;
                _exampleSetter = (WebWidgets.Button obj, System.String val) => obj._example = val;
                _widthGetter = (WebWidgets.Button obj) => obj._width;
                _widthSetter = (WebWidgets.Button obj, System.String val) => obj._width = val;
                _marginLeftGetter = (WebWidgets.Button obj) => obj._marginLeft;
                _marginLeftSetter = (WebWidgets.Button obj, System.String val) => obj._marginLeft = val;
                _marginTopGetter = (WebWidgets.Button obj) => obj._marginTop;
                _marginTopSetter = (WebWidgets.Button obj, System.String val) => obj._marginTop = val;
                _effectiveWidthGetter = (WebWidgets.Button obj) => obj._effectiveWidth;
                _effectiveWidthSetter = (WebWidgets.Button obj, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType val) => obj._effectiveWidth = val;
                _effectiveMarginLeftGetter = (WebWidgets.Button obj) => obj._effectiveMarginLeft;
                _effectiveMarginLeftSetter = (WebWidgets.Button obj, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType val) => obj._effectiveMarginLeft = val;
                _heightGetter = (WebWidgets.Button obj) => obj._height;
                _heightSetter = (WebWidgets.Button obj, System.String val) => obj._height = val;
                // Metadata for each persisted property: its name, its XML name, its default text
                // and a set of flags passed by position. Label's default text is the quoted
                // literal written here.
                LabelPropertyMetadata = new PropertyMetadata("Label", "Label", false, "\\\"Ok\\\"", true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                ExamplePropertyMetadata = new PropertyMetadata("Example", "Example", false, String.Empty, false, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
                WidthPropertyMetadata = new PropertyMetadata("Width", "Width", false, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                MarginLeftPropertyMetadata = new PropertyMetadata("MarginLeft", "MarginLeft", false, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                MarginTopPropertyMetadata = new PropertyMetadata("MarginTop", "MarginTop", false, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                // Unlike the plain layout properties, the two Effective* metadata entries pass
                // null as the second name and true as the last flag.
                EffectiveWidthPropertyMetadata = new PropertyMetadata("EffectiveWidth", null, false, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
                EffectiveMarginLeftPropertyMetadata = new PropertyMetadata("EffectiveMarginLeft", null, false, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
                HeightPropertyMetadata = new PropertyMetadata("Height", "Height", false, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                // OnClick uses the same direct-field delegate pattern as the properties above.
                _onClickGetter = (WebWidgets.Button obj) => obj._onClick;
                _onClickSetter = (WebWidgets.Button obj, WebWidgetEvents.ButtonOnClick val) => obj._onClick = val;
                // OnClick children live under CollectionIndex.OnClick and hold ButtonOnClick
                // kinds. InnerLoadChildren and SaveChildren use this metadata to decide whether
                // the event is loaded or saved.
                OnClickCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.OnClick, "OnClick", false, false, true, true, false, false, false, null, "All", false, typeof(WebWidgetEvents.ButtonOnClick.Kind), false, false, false, false, true, false, false, false, false, false);
                _labelGetter = (WebWidgets.Button obj) => obj._label;
                _labelSetter = (WebWidgets.Button obj, ServiceStudio.Expressions.AbstractExpression val) => obj._label = val;
                LabelCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Label, "Label", false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
                // These local delegates go through the public properties, so edits made through a
                // descriptor run the property setters instead of writing fields directly. The
                // Label descriptor is given only the getter.
                Func<WebWidgets.Button, ServiceStudio.Expressions.AbstractExpression> labelGetter = (WebWidgets.Button obj) => obj.Label;
                Func<WebWidgets.Button, System.String> exampleGetter = (WebWidgets.Button obj) => obj.Example;
                Action<WebWidgets.Button, System.String> exampleSetter = (WebWidgets.Button obj, System.String val) => obj.Example = val;
                Func<WebWidgets.Button, System.String> widthGetter = (WebWidgets.Button obj) => obj.Width;
                Action<WebWidgets.Button, System.String> widthSetter = (WebWidgets.Button obj, System.String val) => obj.Width = val;
                Func<WebWidgets.Button, System.String> marginLeftGetter = (WebWidgets.Button obj) => obj.MarginLeft;
                Action<WebWidgets.Button, System.String> marginLeftSetter = (WebWidgets.Button obj, System.String val) => obj.MarginLeft = val;
                Func<WebWidgets.Button, System.String> marginTopGetter = (WebWidgets.Button obj) => obj.MarginTop;
                Action<WebWidgets.Button, System.String> marginTopSetter = (WebWidgets.Button obj, System.String val) => obj.MarginTop = val;
                Func<WebWidgets.Button, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> effectiveWidthGetter = (WebWidgets.Button obj) => obj.EffectiveWidth;
                Action<WebWidgets.Button, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> effectiveWidthSetter = (WebWidgets.Button obj, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType val) => obj.EffectiveWidth = val;
                Func<WebWidgets.Button, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> effectiveMarginLeftGetter = (WebWidgets.Button obj) => obj.EffectiveMarginLeft;
                Action<WebWidgets.Button, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> effectiveMarginLeftSetter = (WebWidgets.Button obj, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType val) => obj.EffectiveMarginLeft = val;
                Func<WebWidgets.Button, System.String> heightGetter = (WebWidgets.Button obj) => obj.Height;
                Action<WebWidgets.Button, System.String> heightSetter = (WebWidgets.Button obj, System.String val) => obj.Height = val;
                // The Label descriptor takes its default from the instance's LabelDefaultValue and
                // is tied to CollectionIndex.Label, which SaveChildren and InnerLoadChildren use
                // when Label is stored as an element.
                LabelPropertyDescriptor = new ExpressionPropertyDescriptor<WebWidgets.Button>(new PropertyDescriptorInfo(PropertyType.Text, "Label", "Label", null, default, false, false, false, true, true, true, false, obj => ((WebWidgets.Button)obj).LabelDefaultValue, null), (Button o) => LabelPropertyMetadata, labelGetter, null, null, CollectionIndex.Label, LabelPropertyMetadata, true);
                // Example has a null default and a final false argument; it is an Image-type
                // property.
                ExamplePropertyDescriptor = new StringPropertyDescriptor<WebWidgets.Button>(new PropertyDescriptorInfo(PropertyType.Image, "Example", "Example", null, default, false, false, false, true, true, true, false, obj => null, null), (o) => ExamplePropertyMetadata, exampleGetter, exampleSetter, false);
                // Width, MarginLeft, MarginTop and Height get specialised size and margin
                // descriptors, each with a null default.
                WidthPropertyDescriptor = new WidthPropertyDescriptor<WebWidgets.Button>(new PropertyDescriptorInfo(PropertyType.Width, "Width", "Width", null, default, false, false, false, true, false, true, false, obj => null, null), (o) => WidthPropertyMetadata, widthGetter, widthSetter);
                MarginLeftPropertyDescriptor = new HorizontalMarginPropertyDescriptor<WebWidgets.Button>(new PropertyDescriptorInfo(PropertyType.MarginLeft, "MarginLeft", "Margin Left", null, default, false, false, false, true, false, true, false, obj => null, null), (o) => MarginLeftPropertyMetadata, marginLeftGetter, marginLeftSetter);
                MarginTopPropertyDescriptor = new VerticalMarginPropertyDescriptor<WebWidgets.Button>(new PropertyDescriptorInfo(PropertyType.MarginTop, "MarginTop", "Margin Top", null, default, false, false, false, true, false, true, false, obj => null, null), (o) => MarginTopPropertyMetadata, marginTopGetter, marginTopSetter);
                // The Effective* descriptors pass false where the editable layout descriptors pass
                // true. Their defaults come from the instance's *DefaultValue members.
                EffectiveWidthPropertyDescriptor = new EnumPropertyDescriptor<WebWidgets.Button, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType>(new PropertyDescriptorInfo(PropertyType.Enum, "EffectiveWidth", "EffectiveWidth", null, default, false, false, false, false, false, false, false, obj => ((WebWidgets.Button)obj).EffectiveWidthDefaultValue, null), (o) => EffectiveWidthPropertyMetadata, effectiveWidthGetter, effectiveWidthSetter);
                EffectiveMarginLeftPropertyDescriptor = new EnumPropertyDescriptor<WebWidgets.Button, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType>(new PropertyDescriptorInfo(PropertyType.Enum, "EffectiveMarginLeft", "EffectiveMarginLeft", null, default, false, false, false, false, false, false, false, obj => ((WebWidgets.Button)obj).EffectiveMarginLeftDefaultValue, null), (o) => EffectiveMarginLeftPropertyMetadata, effectiveMarginLeftGetter, effectiveMarginLeftSetter);
                HeightPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.NonGridSizePropertyDescriptor<WebWidgets.Button>(new PropertyDescriptorInfo(PropertyType.Height, "Height", "Height", null, default, false, false, false, true, false, true, false, obj => null, null), (o) => HeightPropertyMetadata, heightGetter, heightSetter);
            }

            /// <summary>
            /// Called by both initializing constructors before OnAfterInit. Label is always reset
            /// to its default. Width is set only when null, and the two enums only when they are
            /// zero, so values already set survive. OnAfterInit then recomputes both enums through
            /// InvalidateLayoutCacheProperties, replacing the defaults set here.
            /// </summary>
            private void InitializeDefaultValues()
            {
                SetLabel(LabelDefaultValue);
                if (Width == null)
                {
                    Width = WidthDefaultValue;
                }
                if (EffectiveWidth == 0)
                {
                    EffectiveWidth = EffectiveWidthDefaultValue;
                }
                if (EffectiveMarginLeft == 0)
                {
                    EffectiveMarginLeft = EffectiveMarginLeftDefaultValue;
                }
            }
            /// <summary>
            /// Each typed parent overload casts the parent to IParent of AbstractTopLevelWidget and
            /// chains to the general constructor, so every parent kind gets the same
            /// initialization.
            /// </summary>
            public Button(ServiceStudio.Model.Nodes.AbstractWebContentNode parent, System.String name) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractTopLevelWidget>)parent, name)
            {
            }

            public Button(WebWidgets.CustomPlaceholderWidget parent, System.String name) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractTopLevelWidget>)parent, name)
            {
            }

            public Button(WebWidgets.AbstractCell parent, System.String name) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractTopLevelWidget>)parent, name)
            {
            }

            public Button(WebWidgets.AbstractContainer parent, System.String name) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractTopLevelWidget>)parent, name)
            {
            }

            public Button(WebWidgets.IfBranch parent, System.String name) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractTopLevelWidget>)parent, name)
            {
            }

            public Button(WebWidgets.ListRecords parent, System.String name) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractTopLevelWidget>)parent, name)
            {
            }

            public Button(WebWidgets.Link parent, System.String name) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractTopLevelWidget>)parent, name)
            {
            }

            public Button(WebWidgets.EmailLink parent, System.String name) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractTopLevelWidget>)parent, name)
            {
            }

            public Button(WebWidgets.Placeholder parent, System.String name) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractTopLevelWidget>)parent, name)
            {
            }

            public Button(WebWidgets.PlaceholderArgument parent, System.String name) : this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractTopLevelWidget>)parent, name)
            {
            }

            /// <summary>
            /// Main creation path. The base class attaches the button to its parent; then defaults
            /// and OnAfterInit run under the write lock. The finally block releases the lock even
            /// if initialization throws.
            /// </summary>
            public Button(ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractTopLevelWidget> parent, System.String name) : base(parent, name)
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
            /// Sets the style to "Button". If no TableRecords ancestor is found from Owner, the
            /// button becomes the default submit widget unless one of Owner's submit widgets
            /// already is. For example, the first button added to an owner with no default becomes
            /// default, and a second one does not. A button inside a TableRecords is never made
            /// default here.
            /// </summary>
            private void ExtraOnAfterInit()
            {
                Style = "Button";
                if (this.FindParent<WebWidgets.TableRecords>(Owner) == null)
                {
                    if (!((ServiceStudio.Model.Interfaces.IObject)Owner).AsAbstractObject.GetAllChildrenOfType<ServiceStudio.Model.WebWidgets.AbstractSubmitWidget>().Any((widget) => widget.IsDefault))
                    {
                        this.IsDefault = true;
                    }
                }
            }

            /// <summary>
            /// Order of steps: base initialization runs first, then a ButtonOnClick event object is
            /// created with this button as its argument. Next the effective layout is recomputed,
            /// the grid layout is told the widget is initialized, and finally the style and
            /// default-button logic runs.
            /// </summary>
            public override void OnAfterInit()
            {
                base.OnAfterInit();
                new WebWidgetEvents.ButtonOnClick(this);
                // Recomputes EffectiveWidth and EffectiveMarginLeft before
                // GridLayout.OnAfterWidgetInit runs.
                InvalidateLayoutCacheProperties();
                this.GridLayout.OnAfterWidgetInit();
                ExtraOnAfterInit();
            }

            /// <summary>
            /// Builds an object from its key alone. It runs no defaults, no OnAfterInit and takes
            /// no lock, so its fields keep their type defaults until something fills them.
            /// </summary>
            private Button(BridaNia.ObjectKeys.ObjectKey key) : base(key)
            {
            }

            /// <summary>
            /// Same initialization as the general constructor, but with an explicit object key
            /// passed to the base.
            /// </summary>
            [ModelAPIConstructor()]
            internal Button(ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractTopLevelWidget> parent, BridaNia.ObjectKeys.ObjectKey key, System.String name) : base(parent, key, name)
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
            /// Rebuilds a button from undo data. Fields are read in a fixed order: label, example,
            /// width, margins, effective values, height, then OnClick. That order must match
            /// Serialize exactly, so a new field has to be added at the same position in both.
            /// </summary>
            public Button(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader)
            {
                reader.Read(out _label);
                reader.Read(out _example);
                reader.Read(out _width);
                reader.Read(out _marginLeft);
                reader.Read(out _marginTop);
                reader.Read(out _effectiveWidth);
                reader.Read(out _effectiveMarginLeft);
                reader.Read(out _height);
                reader.Read(out _onClick);
            }

            /// <summary>
            /// Writes the base state first, then each field in the order the undo reader expects.
            /// Each write happens only when the writer's ShouldSerialize accepts that metadata.
            /// OnClick is written through its property rather than the field.
            /// </summary>
            public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(LabelPropertyMetadata))
                {
                    writer.Write(_label);
                }
                if (writer.ShouldSerialize(ExamplePropertyMetadata))
                {
                    writer.Write(_example);
                }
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
                if (writer.ShouldSerialize(HeightPropertyMetadata))
                {
                    writer.Write(_height);
                }
                if (writer.ShouldSerialize(OnClickCollectionMetadata))
                {
                    writer.Write(OnClick);
                }
            }

            /// <summary>
            /// Reads plain attributes straight into the fields, which skips the property setters.
            /// If the loader treats Label as an element, InnerLoadChildren loads it. Otherwise the
            /// attribute string is passed to SetLabel inside ExecuteDuringLoadOrImport.
            /// </summary>
            public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                _example = loader.GetString(ExamplePropertyMetadata);
                _width = loader.GetString(WidthPropertyMetadata);
                _marginLeft = loader.GetString(MarginLeftPropertyMetadata);
                _marginTop = loader.GetString(MarginTopPropertyMetadata);
                _effectiveWidth = loader.GetEnum<BridaNia.Model.Implementation.Enumerations.EffectiveWidthType>(EffectiveWidthPropertyMetadata);
                _effectiveMarginLeft = loader.GetEnum<BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType>(EffectiveMarginLeftPropertyMetadata);
                _height = loader.GetString(HeightPropertyMetadata);
                if (!loader.LoadExpressionOrSQLExpressionAsElement(LabelPropertyMetadata))
                {
                    ExecuteDuringLoadOrImport(() => { SetLabel(loader.GetString(LabelPropertyMetadata)); });
                }
            }

            /// <summary>
            /// Mirrors LoadPropertyAttributes: each attribute is written only when ShouldSave
            /// accepts it.
            /// </summary>
            public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, ExamplePropertyMetadata))
                {
                    saver.AddAttribute(ExamplePropertyMetadata, _example);
                }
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
                if (saver.ShouldSave(this, HeightPropertyMetadata))
                {
                    saver.AddAttribute(HeightPropertyMetadata, _height);
                }
                // Label is written as an attribute only when the saver does not store it as an
                // element. SaveChildren handles the element case, so exactly one of the two writes
                // it.
                if (!saver.SaveExpressionOrSQLExpressionAsElement(LabelPropertyMetadata) && saver.ShouldSave(this, LabelPropertyMetadata))
                {
                    saver.AddAttribute(LabelPropertyMetadata, _label);
                }
            }

            /// <summary>
            /// Loads the child collections after the base: the Label expression goes under its
            /// descriptor's collection index when Label is stored as an element, and OnClick
            /// children load when the loader accepts OnClickCollectionMetadata.
            /// </summary>
            protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                if (loader.LoadExpressionOrSQLExpressionAsElement(LabelPropertyMetadata))
                {
                    loader.LoadChildren(this, LabelPropertyDescriptor.CollectionIndex);
                }
                if (loader.ShouldLoad(OnClickCollectionMetadata))
                {
                    loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.OnClick);
                }
            }

            /// <summary>
            /// Complement of SavePropertyAttributes: Label is saved as a child element only when
            /// element mode is on and ShouldSave agrees. OnClick is saved as a child collection.
            /// </summary>
            public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.SaveExpressionOrSQLExpressionAsElement(LabelPropertyMetadata) && saver.ShouldSave(this, LabelPropertyMetadata))
                {
                    saver.SaveChild(LabelPropertyMetadata, LabelPropertyDescriptor.CollectionIndex, Label);
                }
                if (saver.ShouldSave(this, OnClickCollectionMetadata))
                {
                    saver.SaveChild(this, OnClickCollectionMetadata, OnClick);
                }
            }
            /// <summary>
            /// Double dispatch: the visitor's overload for Button is chosen at compile time from
            /// the static type of this.
            /// </summary>
            [DebuggerNonUserCode]
            public override sealed void Accept(WidgetVisitor visitor)
            {
                visitor.Visit(this);
            }

            /// <summary>
            /// Hooks for recursive visitors. The enter result controls how the traversal continues;
            /// exit is called after it.
            /// </summary>
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit(this);
            }
            /// <summary>
            /// Buttons are rendered with the input HTML tag.
            /// </summary>
            [DebuggerNonUserCode]
            public override System.String HtmlTag
            {
                [DebuggerNonUserCode]
                get
                {
                    return "input";
                }
            }
            /// <summary>
            /// Collects CSS in layers: base widget properties first, then grid layout values, then
            /// the Height string converted to CSS and parsed into the same dictionary.
            /// </summary>
            public override void GetCssPropertiesFromWidgetProperties(ServiceStudio.Model.HtmlModel.CssPropertyDictionary dictionary)
            {
                base.GetCssPropertiesFromWidgetProperties(dictionary);
                GridLayout.GetCssPropertiesFromWidgetProperties(dictionary);
                ServiceStudio.Model.HtmlModel.CssParser.ParseHeight(Height.ToCssProperty(), dictionary);
            }
            /// <summary>
            /// Refreshes the cached layout values from GridLayout. OnAfterInit calls it, and it is
            /// public so the cache can be recomputed after other layout changes.
            /// </summary>
            public void InvalidateLayoutCacheProperties()
            {
                EffectiveWidth = GridLayout.ComputeEffectiveWidth();
                EffectiveMarginLeft = GridLayout.ComputeEffectiveMarginLeft();
            }

			// Declared here and assigned in the static constructor above.
			public static readonly CollectionMetadata OnClickCollectionMetadata;
			/// <summary>
			/// Static readonly metadata for each property. Because they are readonly, they can be
			/// assigned only in the static constructor above.
			/// </summary>
			public static readonly PropertyMetadata LabelPropertyMetadata;
			public new static readonly PropertyMetadata ExamplePropertyMetadata;
			public new static readonly PropertyMetadata WidthPropertyMetadata;
			public new static readonly PropertyMetadata MarginLeftPropertyMetadata;
			public new static readonly PropertyMetadata MarginTopPropertyMetadata;
			public new static readonly PropertyMetadata EffectiveWidthPropertyMetadata;
			public new static readonly PropertyMetadata EffectiveMarginLeftPropertyMetadata;
			public new static readonly PropertyMetadata HeightPropertyMetadata;

			/// <summary>
			/// Caches access to the On Click
			/// </summary>
			internal WebWidgetEvents.ButtonOnClick _onClick;

			public sealed partial class Kind : WebWidgets.AbstractSubmitWidgetKind<WebWidgets.Button.Kind>			
			{
				/// <summary>
				/// Child collections the designer knows for this kind, in fixed order: widget
				/// metadata, extended properties, then OnClick. The Label collection is not listed.
				/// </summary>
				public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children
				{
					get
					{
						yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
						yield return AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
						yield return Button.OnClickCollectionMetadata;
					}
				}
				
				/// <summary>
				/// Loads the kind's icon once, when Kind is first used.
				/// </summary>
				static Kind()
				{
					_icon = "ServiceStudio.Framework/Images/Button.ico".ToIcon();
				}
			} // class Kind

			#region Nested class: FromButtonToReferenceButtonConversion
			
			/// <summary>
			/// Registers conversion of a Button into a ReferenceButton. SourceKind and TargetKind
			/// identify the two kinds.
			/// </summary>
			public sealed class FromButtonToReferenceButtonConversion : ServiceStudio.Import.FromReferenceableElementToReferenceElementConversion<WebWidgets.Button.FromButtonToReferenceButtonConversion>
			{
				#region Kind Overridden Override
				public override global::ServiceStudio.Model.AbstractObjectKind SourceKind
				{
					get { return Button.Kind.Instance; }
				}
			
				public override global::ServiceStudio.Model.AbstractObjectKind TargetKind
				{
					get { return ReferenceButton.Kind.Instance; }
				}
				#endregion
			} // class FromButtonToReferenceButtonConversion
			#endregion // Nested class: FromButtonToReferenceButtonConversion
			
			#region Nested class: FromReferenceButtonToButtonConversion
			
			/// <summary>
			/// Reverse conversion from ReferenceButton back to Button, built on
			/// AutoRegistryKindConversion rather than the referenceable-element base.
			/// </summary>
			public sealed class FromReferenceButtonToButtonConversion : ServiceStudio.Import.AutoRegistryKindConversion<WebWidgets.Button.FromReferenceButtonToButtonConversion>
			{
				#region Kind Overridden Override
				public override global::ServiceStudio.Model.AbstractObjectKind SourceKind
				{
					get { return ReferenceButton.Kind.Instance; }
				}
			
				public override global::ServiceStudio.Model.AbstractObjectKind TargetKind
				{
					get { return Button.Kind.Instance; }
				}
				#endregion
			} // class FromReferenceButtonToButtonConversion
			#endregion // Nested class: FromReferenceButtonToButtonConversion

			#region Scope
			
			/// <summary>
			/// Scope cache for a button. The Owner property narrows the base owner to Button with a
			/// cast.
			/// </summary>
			private class ButtonScopeCache : WebWidgets.AbstractSubmitWidget.AbstractSubmitWidgetScopeCache
			{
				private new Button Owner
				{
					get { return (Button)owner; }
				}
			
				public ButtonScopeCache(Button owner) : base (owner) {}
			
				/// <summary>
				/// Adds no button-specific entries: only the base submit-widget entries are added.
				/// </summary>
				protected override void AddEntries()
				{
					//Add entries from base class
					base.AddEntries();
				}
			}
			
			/// <summary>
			/// Scope entry whose Owner is the owning button, cast from OwnerObject.
			/// </summary>
			private class ButtonScopeEntry : WebWidgets.AbstractSubmitWidget.AbstractSubmitWidgetScopeEntry
			{
				private new Button Owner
				{
					get { return (Button)OwnerObject; }
				}
			
				public ButtonScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, Button owner)  : base(parent, context, owner) {}
			}
			#endregion // Scope
        }
    }
}
