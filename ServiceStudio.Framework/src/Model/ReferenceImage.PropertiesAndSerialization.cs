/*
 * Holds the stored state of a reference image widget within a web widget tree: eleven values
 * (image, type, URL, width, height, style, two margins, two effective enums and extended
 * properties). It also builds the static metadata and property descriptors that expose each value
 * to the editor's property system, and round-trips all of it through a binary stream. Building
 * from a parent fills in any enum still at None with its default, under the object's write lock,
 * and then calls OnAfterInit. Building from a deserializer or from a bare key fills in no
 * defaults. Serialize writes the base state and then each value in the exact order the
 * deserializing constructor reads them back.
 */
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Expressions;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.ObjectKeys;
using ServiceStudio.Serialization;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Model;
using System;
using System.Resources;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.DragDrop;
using BridaNia.Internal.Db;
using ServiceStudio.Model.API;

namespace ServiceStudio.Model {
    public static partial class WebWidgets {
        public sealed partial class ReferenceImage :
            AbstractReferenceTopLevelWidget,
            IImageWebWidget,
            IObjectWithExtendedProperties {
            /// <summary>
            /// Replaces a value only while it is still at its None member, so a value already set
            /// earlier is kept. The assignments go through the public properties, not the backing
            /// fields, so whatever those setters do also runs. Both parent constructors call this
            /// while holding the write lock.
            /// </summary>
            private void InitializeDefaultValues() {
                if (Type == ImageType.None) {
                    Type = TypeDefaultValue;
                }
                // Example: a new image whose EffectiveWidth is still None gets
                // EffectiveWidthDefaultValue, while one holding any other member keeps it
                // unchanged.
                if (EffectiveWidth == EffectiveWidthType.None) {
                    EffectiveWidth = EffectiveWidthDefaultValue;
                }
                if (EffectiveMarginLeft == EffectiveMarginLeftType.None) {
                    EffectiveMarginLeft = EffectiveMarginLeftDefaultValue;
                }
            }


            /// <summary>
            /// Each typed-parent overload only casts its argument to
            /// IParent&lt;AbstractReferenceTopLevelWidget&gt; and forwards to the general
            /// constructor. Every one of them therefore gets the same lock, default filling and
            /// OnAfterInit call. Allowing a new parent type means adding another one-line overload
            /// of this shape.
            /// </summary>
            public ReferenceImage(ReferenceWebBlock parent): this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
        public ReferenceImage(ReferenceCustomPlaceholderWidget parent): this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
        public ReferenceImage(AbstractReferenceCell parent): this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
        public ReferenceImage(AbstractReferenceContainer parent): this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
        public ReferenceImage(ReferenceIfBranch parent): this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
        public ReferenceImage(ReferenceListRecords parent): this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
        public ReferenceImage(ReferenceLink parent): this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
        public ReferenceImage(ReferenceEmailLink parent): this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
        public ReferenceImage(ReferencePlaceholder parent): this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
        public ReferenceImage(ReferencePlaceholderArgument parent): this((IParent<AbstractReferenceTopLevelWidget>)parent) { }
            
            /// <summary>
            /// Builds a new image attached to a parent, with no caller-supplied key.
            /// </summary>
            public ReferenceImage(IParent<AbstractReferenceTopLevelWidget> parent): base(parent) {
                // The sequence is set to empty before the locked block, so InitializeDefaultValues
                // and OnAfterInit never see it null.
                _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
                // Default filling and OnAfterInit run inside the write lock. The finally block
                // releases the lock even when either step throws, so a failed construction does
                // not leave it held.
                EnterWriteLock();
                try {
                    InitializeDefaultValues();
                    // Runs after the defaults are filled, so it already sees Type, EffectiveWidth
                    // and EffectiveMarginLeft with non-None values.
                    OnAfterInit();
                } finally {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Same steps as the public parent constructor, except that the object key comes from
            /// the caller and is handed to the base constructor.
            /// </summary>
            [ModelAPIConstructor]
            internal ReferenceImage(IParent<AbstractReferenceTopLevelWidget> parent, ObjectKey key): base(parent, key) {
                _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
                EnterWriteLock();
                try {
                    InitializeDefaultValues();
                    OnAfterInit();
                } finally {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Key-only construction sets no parent, takes no lock, fills no defaults and skips
            /// OnAfterInit. Its enum values stay at their field defaults until something assigns
            /// them; only the extended-properties sequence is made non-null.
            /// </summary>
            private ReferenceImage(ObjectKey key): base(key) {
                _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
            }

            /// <summary>
            /// Restores an image from an undo stream. The reads follow a fixed order: image, type,
            /// URL, width, height, style, left margin, top margin, effective width, effective left
            /// margin, extended properties. This order matches the write order in Serialize, and
            /// reordering one side without the other pairs values with the wrong fields.
            /// </summary>
            public ReferenceImage(IUndoDeserializer reader): base(reader) {
                // No defaults are filled in and no lock is taken here, so restored values,
                // including a None enum, are kept exactly as read.
                _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
                ((IBinaryDeserializer)reader).Read<AbstractImage>(out _actualImage);
                ((IBinaryDeserializer)reader).Read<ImageType>(out _type);
                ((IBinaryDeserializer)reader).Read<AbstractExpression>(out _url);
                ((IBinaryDeserializer)reader).Read<AbstractExpression>(out _width);
                ((IBinaryDeserializer)reader).Read<AbstractExpression>(out _height);
                ((IBinaryDeserializer)reader).Read(out _style);
                ((IBinaryDeserializer)reader).Read(out _marginLeft);
                ((IBinaryDeserializer)reader).Read(out _marginTop);
                ((IBinaryDeserializer)reader).Read<EffectiveWidthType>(out _effectiveWidth);
                ((IBinaryDeserializer)reader).Read<EffectiveMarginLeftType>(out _effectiveMarginLeft);
                ((IBinaryDeserializer)reader).Read<ISSSequence<ReferenceExtendedProperty>>(out _extendedProperties);
                // A null sequence read from the stream is replaced with an empty one. This keeps
                // the non-null rule that every other constructor in this file sets up.
                if (_extendedProperties == null) {
                    _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
                }
            }

            /// <summary>
            /// Each value is written only when writer.ShouldSerialize accepts its metadata, so the
            /// writer decides, property by property, what goes into the stream.
            /// </summary>
            public override void Serialize(IBinarySerializer writer) {
                // Base state goes first because the deserializing constructor runs base(reader)
                // before reading this type's values.
                base.Serialize(writer);
                if (writer.ShouldSerialize(ActualImagePropertyMetadata)) {
                    // Images and expressions are cast to ISSSerializable to pick that Write
                    // overload.
                    writer.Write((ISSSerializable)_actualImage);
                }
                if (writer.ShouldSerialize(TypePropertyMetadata)) {
                    // Enum values are cast to Enum to pick the enum Write overload; the three
                    // string values below are written directly.
                    writer.Write((Enum)_type);
                }
                if (writer.ShouldSerialize(URLPropertyMetadata)) {
                    writer.Write((ISSSerializable)_url);
                }
                if (writer.ShouldSerialize(WidthPropertyMetadata)) {
                    writer.Write((ISSSerializable)_width);
                }
                if (writer.ShouldSerialize(HeightPropertyMetadata)) {
                    writer.Write((ISSSerializable)_height);
                }
                if (writer.ShouldSerialize(StylePropertyMetadata)) {
                    writer.Write(_style);
                }
                if (writer.ShouldSerialize(MarginLeftPropertyMetadata)) {
                    writer.Write(_marginLeft);
                }
                if (writer.ShouldSerialize(MarginTopPropertyMetadata)) {
                    writer.Write(_marginTop);
                }
                if (writer.ShouldSerialize(EffectiveWidthPropertyMetadata)) {
                    writer.Write((Enum)_effectiveWidth);
                }
                if (writer.ShouldSerialize(EffectiveMarginLeftPropertyMetadata)) {
                    writer.Write((Enum)_effectiveMarginLeft);
                }
                // Extended properties are gated by their collection metadata, not a property
                // metadata. They are written through the ExtendedProperties property rather than
                // the backing field.
                if (writer.ShouldSerialize(ExtendedPropertiesCollectionMetadata)) {
                    writer.Write<ReferenceExtendedProperty>(ExtendedProperties);
                }
            }

            /// <summary>
            /// This static accessor pair reads and writes the backing field directly, bypassing the
            /// ActualImage property and its setter. Each property below has a pair built the same
            /// way.
            /// </summary>
            private static Func<ReferenceImage,AbstractImage> _actualImageGetter = (ReferenceImage obj) => 
                    obj._actualImage;


            private static Action<ReferenceImage,AbstractImage> _actualImageSetter = (ReferenceImage obj, AbstractImage val) =>
                    obj._actualImage = val;


            /// <summary>
            /// This is the metadata that Serialize passes to ShouldSerialize and that the
            /// descriptor below returns. The first two strings are the property name and its
            /// display name, and among the flags only Reads is true.
            /// </summary>
            public static readonly PropertyMetadata ActualImagePropertyMetadata = new PropertyMetadata(
                "ActualImage",
                "Image",
				false,
                string.Empty,
				/*Reads*/true,
				/*Writes*/false,
				/*Persisted*/false,
				/*Locked*/false,
				/*ReadOnly*/false,
				/*Deprecated*/false,
				/*IsDefaultValue*/false,
				/*IsInheritedValue*/false,
				/*CreatedWithinPackage*/false,
				/*IsSingleFeedback*/false,
				/*RequiresFeedback*/false,
				/*IsMultiFeedback*/false,
				/*IsMultiFeedbackUniqueName*/false,
				/*NoCheck*/false,
				/*TriggerServerSync*/ null
            );


            /// <summary>
            /// Exposes ActualImage to the property system with a null default, and it is
            /// customizable and ordered. Edits made through this descriptor use the public property
            /// rather than the static field accessors above.
            /// </summary>
            public static readonly ModelObjectPropertyDescriptor<ReferenceImage, AbstractImage> ActualImagePropertyDescriptor = new ModelObjectPropertyDescriptor<ReferenceImage, AbstractImage>(
                new PropertyDescriptorInfo(
                    PropertyType.ActualImage,
                    "ActualImage", "Image", null, null, 
                    false, /*Primary*/false, /*Constant*/false, /*Customizable*/true, /*Hidden*/false, /*Ordered*/true, /*isTransient*/false, /*GetDefaultValue*/o => (object) null,
                    /*feature*/null
				), o => ActualImagePropertyMetadata,
                obj => obj.ActualImage,
                (obj, val) => obj.ActualImage = val);

            /// <summary>
            /// Backing field for the image. Among the constructors in this file, only the
            /// deserializing one assigns it, and InitializeDefaultValues does not touch it.
            /// </summary>
            private AbstractImage _actualImage;



            /// <summary>
            /// Direct field accessors for Type; assignments made through them skip the Type setter
            /// used by InitializeDefaultValues.
            /// </summary>
            private static Func<ReferenceImage,ImageType> _typeGetter = (ReferenceImage obj) => 
                    obj._type;


            private static Action<ReferenceImage,ImageType> _typeSetter = (ReferenceImage obj, ImageType val) =>
                    obj._type = val;


            /// <summary>
            /// Same flag set as ActualImage: only Reads is true and the display name equals the
            /// property name.
            /// </summary>
            public static readonly PropertyMetadata TypePropertyMetadata = new PropertyMetadata(
                "Type",
                "Type",
				false,
                string.Empty,
				/*Reads*/true,
				/*Writes*/false,
				/*Persisted*/false,
				/*Locked*/false,
				/*ReadOnly*/false,
				/*Deprecated*/false,
				/*IsDefaultValue*/false,
				/*IsInheritedValue*/false,
				/*CreatedWithinPackage*/false,
				/*IsSingleFeedback*/false,
				/*RequiresFeedback*/false,
				/*IsMultiFeedback*/false,
				/*IsMultiFeedbackUniqueName*/false,
				/*NoCheck*/false,
				/*TriggerServerSync*/ null
            );


            /// <summary>
            /// The default comes from the instance's TypeDefaultValue, the same value
            /// InitializeDefaultValues assigns when Type is None. The default this descriptor
            /// reports therefore matches what a new image is given.
            /// </summary>
            public static readonly global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor TypePropertyDescriptor = new EnumPropertyDescriptor<ReferenceImage, ImageType>(
                new PropertyDescriptorInfo(
                    PropertyType.Enum,
                    "Type", "Type", null, null, 
                    false, /*Primary*/false, /*Constant*/false, /*Customizable*/true, /*Hidden*/false, /*Ordered*/false, /*isTransient*/false, /*GetDefaultValue*/o => ((ReferenceImage)o).TypeDefaultValue,
                    /*feature*/null
				), o => TypePropertyMetadata,
                obj => obj.Type,
                (obj, val) => obj.Type = val);






            /// <summary>
            /// Direct accessors for the URL expression field, the same shape as the other pairs.
            /// </summary>
            private static Func<ReferenceImage,AbstractExpression> _urlGetter = (ReferenceImage obj) => 
                    obj._url;


            private static Action<ReferenceImage,AbstractExpression> _urlSetter = (ReferenceImage obj, AbstractExpression val) =>
                    obj._url = val;



            /// <summary>
            /// Serialize checks this metadata before writing the URL expression, and the descriptor
            /// below also passes it as an argument.
            /// </summary>
            public static readonly PropertyMetadata URLPropertyMetadata = new PropertyMetadata(
                "URL",
                "URL",
				false,
                string.Empty,
				/*Reads*/true,
				/*Writes*/false,
				/*Persisted*/false,
				/*Locked*/false,
				/*ReadOnly*/false,
				/*Deprecated*/false,
				/*IsDefaultValue*/false,
				/*IsInheritedValue*/false,
				/*CreatedWithinPackage*/false,
				/*IsSingleFeedback*/false,
				/*RequiresFeedback*/false,
				/*IsMultiFeedback*/false,
				/*IsMultiFeedbackUniqueName*/false,
				/*NoCheck*/false,
				/*TriggerServerSync*/ null
            );


            /// <summary>
            /// Registers URL as an expression collection under CollectionIndex.URL with
            /// AbstractExpressionKind elements. It is unordered and has expressions; the descriptor
            /// below refers to the same index.
            /// </summary>
            public static readonly CollectionMetadata URLCollectionMetadata = new CollectionMetadata(
                CollectionIndex.URL,
                "URL",
                false,
                /* IsPrimary */ false,
                /* IsOrdered */ false,
                /* HasExpressions */ true,
                /* CreatedWithinPackage */ false,
                /* RequiresFeedback */ false,
                false,
                /*Feedback*/null,
                /* FeedbackMode */null,
                /* Deprecated */ false,
                typeof(AbstractExpressionKind),
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false
            );


            /// <summary>
            /// Unlike the plain descriptors, this one passes null in the two slots after the
            /// getter. Instead it names CollectionIndex.URL and URLPropertyMetadata, so no setter
            /// lambda for the expression is supplied here.
            /// </summary>
            public static readonly ExpressionPropertyDescriptor<ReferenceImage> URLPropertyDescriptor = new ExpressionPropertyDescriptor<ReferenceImage>(
                new PropertyDescriptorInfo(
                    PropertyType.Expression,
                    "URL", "URL", null, null, 
                    false, /*Primary*/false, /*Constant*/false, /*Customizable*/true, /*Hidden*/false, /*Ordered*/true, /*isTransient*/false, /*GetDefaultValue*/o => (object) null,
                    /*feature*/null
				), o => URLPropertyMetadata,
                obj => obj.URL,
                null,
                null,
                CollectionIndex.URL,
                URLPropertyMetadata,
                false);




            /// <summary>
            /// Direct accessors for the Width expression field.
            /// </summary>
            private static Func<ReferenceImage,AbstractExpression> _widthGetter = (ReferenceImage obj) => 
                    obj._width;


            private static Action<ReferenceImage,AbstractExpression> _widthSetter = (ReferenceImage obj, AbstractExpression val) =>
                    obj._width = val;



            /// <summary>
            /// Checked by Serialize before writing the width expression; its flags match URL's,
            /// with only Reads true.
            /// </summary>
            public static readonly PropertyMetadata WidthPropertyMetadata = new PropertyMetadata(
                "Width",
                "Width",
				false,
                string.Empty,
				/*Reads*/true,
				/*Writes*/false,
				/*Persisted*/false,
				/*Locked*/false,
				/*ReadOnly*/false,
				/*Deprecated*/false,
				/*IsDefaultValue*/false,
				/*IsInheritedValue*/false,
				/*CreatedWithinPackage*/false,
				/*IsSingleFeedback*/false,
				/*RequiresFeedback*/false,
				/*IsMultiFeedback*/false,
				/*IsMultiFeedbackUniqueName*/false,
				/*NoCheck*/false,
				/*TriggerServerSync*/ null
            );


            /// <summary>
            /// Same shape as the URL collection metadata, keyed by CollectionIndex.Width.
            /// </summary>
            public static readonly CollectionMetadata WidthCollectionMetadata = new CollectionMetadata(
                CollectionIndex.Width,
                "Width",
                false,
                /* IsPrimary */ false,
                /* IsOrdered */ false,
                /* HasExpressions */ true,
                /* CreatedWithinPackage */ false,
                /* RequiresFeedback */ false,
                false,
                /*Feedback*/null,
                /* FeedbackMode */null,
                /* Deprecated */ false,
                typeof(AbstractExpressionKind),
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false
            );


            /// <summary>
            /// Width follows the URL pattern: a getter only, with CollectionIndex.Width and
            /// WidthPropertyMetadata in place of a setter.
            /// </summary>
            public static readonly ExpressionPropertyDescriptor<ReferenceImage> WidthPropertyDescriptor = new ExpressionPropertyDescriptor<ReferenceImage>(
                new PropertyDescriptorInfo(
                    PropertyType.Expression,
                    "Width", "Width", null, null, 
                    false, /*Primary*/false, /*Constant*/false, /*Customizable*/true, /*Hidden*/false, /*Ordered*/true, /*isTransient*/false, /*GetDefaultValue*/o => (object) null,
                    /*feature*/null
				), o => WidthPropertyMetadata,
                obj => obj.Width,
                null,
                null,
                CollectionIndex.Width,
                WidthPropertyMetadata,
                false);




            /// <summary>
            /// Direct accessors for the Height expression field.
            /// </summary>
            private static Func<ReferenceImage,AbstractExpression> _heightGetter = (ReferenceImage obj) => 
                    obj._height;


            private static Action<ReferenceImage,AbstractExpression> _heightSetter = (ReferenceImage obj, AbstractExpression val) =>
                    obj._height = val;



            /// <summary>
            /// Checked by Serialize before writing the height expression; only Reads is true.
            /// </summary>
            public static readonly PropertyMetadata HeightPropertyMetadata = new PropertyMetadata(
                "Height",
                "Height",
				false,
                string.Empty,
				/*Reads*/true,
				/*Writes*/false,
				/*Persisted*/false,
				/*Locked*/false,
				/*ReadOnly*/false,
				/*Deprecated*/false,
				/*IsDefaultValue*/false,
				/*IsInheritedValue*/false,
				/*CreatedWithinPackage*/false,
				/*IsSingleFeedback*/false,
				/*RequiresFeedback*/false,
				/*IsMultiFeedback*/false,
				/*IsMultiFeedbackUniqueName*/false,
				/*NoCheck*/false,
				/*TriggerServerSync*/ null
            );


            /// <summary>
            /// Same shape as the URL and Width collection metadata, keyed by
            /// CollectionIndex.Height.
            /// </summary>
            public static readonly CollectionMetadata HeightCollectionMetadata = new CollectionMetadata(
                CollectionIndex.Height,
                "Height",
                false,
                /* IsPrimary */ false,
                /* IsOrdered */ false,
                /* HasExpressions */ true,
                /* CreatedWithinPackage */ false,
                /* RequiresFeedback */ false,
                false,
                /*Feedback*/null,
                /* FeedbackMode */null,
                /* Deprecated */ false,
                typeof(AbstractExpressionKind),
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false
            );


            /// <summary>
            /// Height follows the URL pattern as well: a getter only, with CollectionIndex.Height
            /// and HeightPropertyMetadata in place of a setter.
            /// </summary>
            public static readonly ExpressionPropertyDescriptor<ReferenceImage> HeightPropertyDescriptor = new ExpressionPropertyDescriptor<ReferenceImage>(
                new PropertyDescriptorInfo(
                    PropertyType.Expression,
                    "Height", "Height", null, null, 
                    false, /*Primary*/false, /*Constant*/false, /*Customizable*/true, /*Hidden*/false, /*Ordered*/true, /*isTransient*/false, /*GetDefaultValue*/o => (object) null,
                    /*feature*/null
				), o => HeightPropertyMetadata,
                obj => obj.Height,
                null,
                null,
                CollectionIndex.Height,
                HeightPropertyMetadata,
                false);







            /// <summary>
            /// Direct accessors for the style string field.
            /// </summary>
            private static Func<ReferenceImage,string> _styleGetter = (ReferenceImage obj) => 
                    obj._style;


            private static Action<ReferenceImage,string> _styleSetter = (ReferenceImage obj, string val) =>
                    obj._style = val;


            /// <summary>
            /// Checked by Serialize before the style string is written.
            /// </summary>
            public static readonly PropertyMetadata StylePropertyMetadata = new PropertyMetadata(
                "Style",
                "Style",
				false,
                string.Empty,
				/*Reads*/true,
				/*Writes*/false,
				/*Persisted*/false,
				/*Locked*/false,
				/*ReadOnly*/false,
				/*Deprecated*/false,
				/*IsDefaultValue*/false,
				/*IsInheritedValue*/false,
				/*CreatedWithinPackage*/false,
				/*IsSingleFeedback*/false,
				/*RequiresFeedback*/false,
				/*IsMultiFeedback*/false,
				/*IsMultiFeedbackUniqueName*/false,
				/*NoCheck*/false,
				/*TriggerServerSync*/ null
            );


            /// <summary>
            /// Style descriptor displayed as Style Classes, reading and writing through the Style
            /// property with a null default.
            /// </summary>
            public static readonly StylePropertyDescriptor<ReferenceImage> StylePropertyDescriptor = new StylePropertyDescriptor<ReferenceImage>(
                new PropertyDescriptorInfo(
                    PropertyType.Style,
                    "Style", "Style Classes", null, null, 
                    false, /*Primary*/false, /*Constant*/false, /*Customizable*/true, /*Hidden*/false, /*Ordered*/true, /*isTransient*/false, /*GetDefaultValue*/o => (object) null,
                    /*feature*/null
				), o => StylePropertyMetadata,
                obj => obj.Style,
                (obj, val) => obj.Style = val);


            /// <summary>
            /// Direct accessors for the left margin string field.
            /// </summary>
            private static Func<ReferenceImage,string> _marginLeftGetter = (ReferenceImage obj) => 
                    obj._marginLeft;


            private static Action<ReferenceImage,string> _marginLeftSetter = (ReferenceImage obj, string val) =>
                    obj._marginLeft = val;


            /// <summary>
            /// Checked by Serialize before the left margin string is written.
            /// </summary>
            public static readonly PropertyMetadata MarginLeftPropertyMetadata = new PropertyMetadata(
                "MarginLeft",
                "MarginLeft",
				false,
                string.Empty,
				/*Reads*/true,
				/*Writes*/false,
				/*Persisted*/false,
				/*Locked*/false,
				/*ReadOnly*/false,
				/*Deprecated*/false,
				/*IsDefaultValue*/false,
				/*IsInheritedValue*/false,
				/*CreatedWithinPackage*/false,
				/*IsSingleFeedback*/false,
				/*RequiresFeedback*/false,
				/*IsMultiFeedback*/false,
				/*IsMultiFeedbackUniqueName*/false,
				/*NoCheck*/false,
				/*TriggerServerSync*/ null
            );


            /// <summary>
            /// The left margin uses a horizontal margin descriptor displayed as Margin Left, while
            /// the top margin below uses a vertical one. Both read and write through their public
            /// properties.
            /// </summary>
            public static readonly HorizontalMarginPropertyDescriptor<ReferenceImage> MarginLeftPropertyDescriptor = new HorizontalMarginPropertyDescriptor<ReferenceImage>(
                new PropertyDescriptorInfo(
                    PropertyType.MarginLeft,
                    "MarginLeft", "Margin Left", null, null, 
                    false, /*Primary*/false, /*Constant*/false, /*Customizable*/true, /*Hidden*/false, /*Ordered*/true, /*isTransient*/false, /*GetDefaultValue*/o => (object) null,
                    /*feature*/null
				), o => MarginLeftPropertyMetadata,
                obj => obj.MarginLeft,
                (obj, val) => obj.MarginLeft = val);


            /// <summary>
            /// Direct accessors for the top margin string field.
            /// </summary>
            private static Func<ReferenceImage,string> _marginTopGetter = (ReferenceImage obj) => 
                    obj._marginTop;


            private static Action<ReferenceImage,string> _marginTopSetter = (ReferenceImage obj, string val) =>
                    obj._marginTop = val;


            /// <summary>
            /// Checked by Serialize before the top margin string is written.
            /// </summary>
            public static readonly PropertyMetadata MarginTopPropertyMetadata = new PropertyMetadata(
                "MarginTop",
                "MarginTop",
				false,
                string.Empty,
				/*Reads*/true,
				/*Writes*/false,
				/*Persisted*/false,
				/*Locked*/false,
				/*ReadOnly*/false,
				/*Deprecated*/false,
				/*IsDefaultValue*/false,
				/*IsInheritedValue*/false,
				/*CreatedWithinPackage*/false,
				/*IsSingleFeedback*/false,
				/*RequiresFeedback*/false,
				/*IsMultiFeedback*/false,
				/*IsMultiFeedbackUniqueName*/false,
				/*NoCheck*/false,
				/*TriggerServerSync*/ null
            );


            /// <summary>
            /// Vertical margin descriptor displayed as Margin Top, with a null default.
            /// </summary>
            public static readonly VerticalMarginPropertyDescriptor<ReferenceImage> MarginTopPropertyDescriptor = new VerticalMarginPropertyDescriptor<ReferenceImage>(
                new PropertyDescriptorInfo(
                    PropertyType.MarginTop,
                    "MarginTop", "Margin Top", null, null, 
                    false, /*Primary*/false, /*Constant*/false, /*Customizable*/true, /*Hidden*/false, /*Ordered*/true, /*isTransient*/false, /*GetDefaultValue*/o => (object) null,
                    /*feature*/null
				), o => MarginTopPropertyMetadata,
                obj => obj.MarginTop,
                (obj, val) => obj.MarginTop = val);


            /// <summary>
            /// Direct accessors for the effective width enum field.
            /// </summary>
            private static Func<ReferenceImage,EffectiveWidthType> _effectiveWidthGetter = (ReferenceImage obj) => 
                    obj._effectiveWidth;


            private static Action<ReferenceImage,EffectiveWidthType> _effectiveWidthSetter = (ReferenceImage obj, EffectiveWidthType val) =>
                    obj._effectiveWidth = val;


            /// <summary>
            /// Unlike the metadata for visible properties, this one has no display name and sets
            /// NoCheck to true. Reads is the only other true flag.
            /// </summary>
            public static readonly PropertyMetadata EffectiveWidthPropertyMetadata = new PropertyMetadata(
                "EffectiveWidth",
                null, // No friendly name found
				false,
                string.Empty,
				/*Reads*/true,
				/*Writes*/false,
				/*Persisted*/false,
				/*Locked*/false,
				/*ReadOnly*/false,
				/*Deprecated*/false,
				/*IsDefaultValue*/false,
				/*IsInheritedValue*/false,
				/*CreatedWithinPackage*/false,
				/*IsSingleFeedback*/false,
				/*RequiresFeedback*/false,
				/*IsMultiFeedback*/false,
				/*IsMultiFeedbackUniqueName*/false,
				/*NoCheck*/true,
				/*TriggerServerSync*/ null
            );


            /// <summary>
            /// Unlike Type, this property is not customizable. Its default comes from
            /// EffectiveWidthDefaultValue, the value InitializeDefaultValues assigns when
            /// EffectiveWidth is None.
            /// </summary>
            public static readonly global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor EffectiveWidthPropertyDescriptor = new EnumPropertyDescriptor<ReferenceImage, EffectiveWidthType>(
                new PropertyDescriptorInfo(
                    PropertyType.Enum,
                    "EffectiveWidth", "EffectiveWidth", null, null, 
                    false, /*Primary*/false, /*Constant*/false, /*Customizable*/false, /*Hidden*/false, /*Ordered*/false, /*isTransient*/false, /*GetDefaultValue*/o => ((ReferenceImage)o).EffectiveWidthDefaultValue,
                    /*feature*/null
				), o => EffectiveWidthPropertyMetadata,
                obj => obj.EffectiveWidth,
                (obj, val) => obj.EffectiveWidth = val);


            /// <summary>
            /// Direct accessors for the effective left margin enum field.
            /// </summary>
            private static Func<ReferenceImage,EffectiveMarginLeftType> _effectiveMarginLeftGetter = (ReferenceImage obj) => 
                    obj._effectiveMarginLeft;


            private static Action<ReferenceImage,EffectiveMarginLeftType> _effectiveMarginLeftSetter = (ReferenceImage obj, EffectiveMarginLeftType val) =>
                    obj._effectiveMarginLeft = val;


            /// <summary>
            /// Same as the effective-width metadata: a null display name and NoCheck set to true.
            /// </summary>
            public static readonly PropertyMetadata EffectiveMarginLeftPropertyMetadata = new PropertyMetadata(
                "EffectiveMarginLeft",
                null, // No friendly name found
				false,
                string.Empty,
				/*Reads*/true,
				/*Writes*/false,
				/*Persisted*/false,
				/*Locked*/false,
				/*ReadOnly*/false,
				/*Deprecated*/false,
				/*IsDefaultValue*/false,
				/*IsInheritedValue*/false,
				/*CreatedWithinPackage*/false,
				/*IsSingleFeedback*/false,
				/*RequiresFeedback*/false,
				/*IsMultiFeedback*/false,
				/*IsMultiFeedbackUniqueName*/false,
				/*NoCheck*/true,
				/*TriggerServerSync*/ null
            );


            /// <summary>
            /// Mirrors the effective-width descriptor, with EffectiveMarginLeftDefaultValue as its
            /// default and Customizable set to false.
            /// </summary>
            public static readonly global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor EffectiveMarginLeftPropertyDescriptor = new EnumPropertyDescriptor<ReferenceImage, EffectiveMarginLeftType>(
                new PropertyDescriptorInfo(
                    PropertyType.Enum,
                    "EffectiveMarginLeft", "EffectiveMarginLeft", null, null, 
                    false, /*Primary*/false, /*Constant*/false, /*Customizable*/false, /*Hidden*/false, /*Ordered*/false, /*isTransient*/false, /*GetDefaultValue*/o => ((ReferenceImage)o).EffectiveMarginLeftDefaultValue,
                    /*feature*/null
				), o => EffectiveMarginLeftPropertyMetadata,
                obj => obj.EffectiveMarginLeft,
                (obj, val) => obj.EffectiveMarginLeft = val);


            /// <summary>
            /// Accessor pair for the sequence field that the constructors keep non-null. Assigning
            /// null through the setter lambda would bypass that rule.
            /// </summary>
            private static Func<ReferenceImage, ISSSequence<ReferenceExtendedProperty>> _extendedPropertiesGetter = (ReferenceImage obj) => 
                    obj._extendedProperties;


            private static Action<ReferenceImage, ISSSequence<ReferenceExtendedProperty>> _extendedPropertiesSetter = (ReferenceImage obj, ISSSequence<ReferenceExtendedProperty> val) =>
                    obj._extendedProperties = val;


            /// <summary>
            /// The only collection metadata in this file marked ordered and without expressions. It
            /// holds ReferenceExtendedProperty.Kind elements with feedback mode All, and Serialize
            /// uses it to decide whether extended properties are written.
            /// </summary>
            public static readonly CollectionMetadata ExtendedPropertiesCollectionMetadata = new CollectionMetadata(
                CollectionIndex.ExtendedProperties,
                "ExtendedProperties",
                false,
                /* IsPrimary */ false,
                /* IsOrdered */ true,
                /* HasExpressions */ false,
                /* CreatedWithinPackage */ false,
                /* RequiresFeedback */ false,
                false,
                /*Feedback*/null,
                /* FeedbackMode */"All",
                /* Deprecated */ false,
                typeof(ReferenceExtendedProperty.Kind),
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false
            );

        }
    }
}
