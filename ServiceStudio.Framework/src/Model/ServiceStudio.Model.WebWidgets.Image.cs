/*
 * Sets up, once for the type, the delegates and descriptor objects that give model framework code
 * access to each property of the web Image widget without touching its members directly. The
 * static constructor works in four steps. First it assigns getter/setter delegate pairs bound to
 * the private backing fields. Next it builds a PropertyMetadata or CollectionMetadata record per
 * property. Then it defines local lambdas that go through the public properties instead of the
 * fields. Finally it wraps those lambdas into typed descriptors. Descriptors receive metadata
 * objects and, for previous-value slots, other descriptors as constructor arguments, so each
 * dependency must be assigned before the statement that consumes it.
 */
using System;

namespace ServiceStudio.Model {
    public static partial class WebWidgets {
        public sealed partial class Image : AbstractTopLevelWidget, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Web.Widgets.IWebWidget, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, Interfaces.IObjectWithExtendedProperties, Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, Interfaces.ILegacyWidgetWithFormatting, Interfaces.IWidget, Interfaces.IContentObject, Interfaces.IImageWebWidget, Interfaces.IImageWidget, Interfaces.IHtmlElementWidget, HtmlModel.IHtmlElement, Interfaces.IGridChildWidget, Interfaces.IObjectWithSizeProperties, Interfaces.WebWidgetInterfaces.IImage, Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget, Interfaces.IAbstractServerWebWidget, Interfaces.IServerWidget, Interfaces.IAbstractWebWidget, Interfaces.IObjectWithWritableName, Interfaces.IObjectWithPropertiesReferedByName, Interfaces.IReferer, ServiceStudio.PluginAPI.Model.UI.Legacy.IImage, ServiceStudio.PluginAPI.Model.IReferenceableObject, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.PluginAPI.Model.UI.IBuiltinWidget {
            // Getter delegates that read private backing fields directly, skipping whatever the
            // public properties do. They are assigned only in the static constructor, and none of
            // them is handed to the descriptors built there, which receive property-based lambdas
            // instead.
            private static readonly Func<Image, string> _nameGetter;
            // Pairs with the PreviousValue getter on the next line. The ReferedByName property
            // ActualImage keeps a PreviousValue slot beside it, and Attribute has the same pairing
            // further down.
            private static readonly Func<Image, AbstractImage> _actualImageGetter;
            private static readonly Func<Image, PreviousValue> _previousActualImageValueGetter;
            private static readonly Func<Image, BridaNia.Model.Implementation.Enumerations.ImageType> _typeGetter;
            private static readonly Func<Image, BridaNia.Model.Implementation.Enumerations.ImageCache> _cacheGetter;
            private static readonly Func<Image, AbstractEntityAttribute> _attributeGetter;
            private static readonly Func<Image, PreviousValue> _previousAttributeValueGetter;
            private static readonly Func<Image, string> _styleGetter;
            private static readonly Func<Image, string> _marginLeftGetter;
            private static readonly Func<Image, string> _marginTopGetter;
            private static readonly Func<Image, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> _effectiveWidthGetter;
            private static readonly Func<Image, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> _effectiveMarginLeftGetter;
            // The only collection-typed field accessor. ExtendedProperties gets CollectionMetadata
            // in the static constructor, but no property descriptor.
            private static readonly Func<Image, ISSSequence<ExtendedProperty>> _extendedPropertiesGetter;
            // Expression-valued fields (Label through Height) have both raw getters and raw
            // setters here. Their descriptors, however, receive only a property getter and null
            // where a setter could go.
            private static readonly Func<Image, Expressions.AbstractExpression> _labelGetter;
            private static readonly Func<Image, Expressions.AbstractExpression> _urlGetter;
            private static readonly Func<Image, Expressions.AbstractExpression> _filenameGetter;
            private static readonly Func<Image, Expressions.AbstractExpression> _entityIdentifierGetter;
            private static readonly Func<Image, Expressions.AbstractExpression> _widthGetter;
            private static readonly Func<Image, Expressions.AbstractExpression> _heightGetter;
            // Setter delegates whose bodies do nothing but assign the backing field. Any check or
            // bookkeeping in the matching public setter or in SetName is bypassed when these are
            // used.
            private static readonly Action<Image, string> _nameSetter;
            private static readonly Action<Image, AbstractImage> _actualImageSetter;
            private static readonly Action<Image, PreviousValue> _previousActualImageValueSetter;
            private static readonly Action<Image, BridaNia.Model.Implementation.Enumerations.ImageType> _typeSetter;
            private static readonly Action<Image, BridaNia.Model.Implementation.Enumerations.ImageCache> _cacheSetter;
            private static readonly Action<Image, AbstractEntityAttribute> _attributeSetter;
            private static readonly Action<Image, PreviousValue> _previousAttributeValueSetter;
            private static readonly Action<Image, string> _styleSetter;
            private static readonly Action<Image, string> _marginLeftSetter;
            private static readonly Action<Image, string> _marginTopSetter;
            private static readonly Action<Image, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> _effectiveWidthSetter;
            private static readonly Action<Image, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> _effectiveMarginLeftSetter;
            private static readonly Action<Image, ISSSequence<ExtendedProperty>> _extendedPropertiesSetter;
            private static readonly Action<Image, Expressions.AbstractExpression> _labelSetter;
            private static readonly Action<Image, Expressions.AbstractExpression> _urlSetter;
            private static readonly Action<Image, Expressions.AbstractExpression> _filenameSetter;
            private static readonly Action<Image, Expressions.AbstractExpression> _entityIdentifierSetter;
            private static readonly Action<Image, Expressions.AbstractExpression> _widthSetter;
            private static readonly Action<Image, Expressions.AbstractExpression> _heightSetter;
            // One PropertyMetadata per property, built positionally from a name, a second string,
            // many booleans and an optional lambda. The descriptors below return these instances
            // from their metadata lambdas, and expression descriptors also receive them directly.
            public static readonly PropertyMetadata NamePropertyMetadata;
            public static readonly PropertyMetadata LabelPropertyMetadata;
            public static readonly PropertyMetadata ActualImagePropertyMetadata;
            public static readonly PropertyMetadata PreviousActualImageValuePropertyMetadata;
            public static readonly PropertyMetadata TypePropertyMetadata;
            public static readonly PropertyMetadata URLPropertyMetadata;
            public static readonly PropertyMetadata FilenamePropertyMetadata;
            public static readonly PropertyMetadata CachePropertyMetadata;
            public static readonly PropertyMetadata AttributePropertyMetadata;
            public static readonly PropertyMetadata PreviousAttributeValuePropertyMetadata;
            public static readonly PropertyMetadata EntityIdentifierPropertyMetadata;
            public static readonly PropertyMetadata WidthPropertyMetadata;
            public static readonly PropertyMetadata HeightPropertyMetadata;
            public static readonly PropertyMetadata StylePropertyMetadata;
            public static readonly PropertyMetadata MarginLeftPropertyMetadata;
            public static readonly PropertyMetadata MarginTopPropertyMetadata;
            public static readonly PropertyMetadata EffectiveWidthPropertyMetadata;
            public static readonly PropertyMetadata EffectiveMarginLeftPropertyMetadata;
            // Collection records for ExtendedProperties and for each of the six expression
            // properties. Each expression property is described both as a property and as a
            // collection keyed by a CollectionIndex value.
            public static readonly CollectionMetadata ExtendedPropertiesCollectionMetadata;
            public static readonly CollectionMetadata LabelCollectionMetadata;
            public static readonly CollectionMetadata URLCollectionMetadata;
            public static readonly CollectionMetadata FilenameCollectionMetadata;
            public static readonly CollectionMetadata EntityIdentifierCollectionMetadata;
            public static readonly CollectionMetadata WidthCollectionMetadata;
            public static readonly CollectionMetadata HeightCollectionMetadata;
            // Public descriptors, one per property in the PropertyMetadata list above. Each is
            // built from a PropertyDescriptorInfo, a lambda returning its metadata, and accessor
            // delegates whose number and shape depend on the descriptor type.
            public static readonly PropertyDescriptors.NamePropertyDescriptor<Image> NamePropertyDescriptor;
            public static readonly ExpressionPropertyDescriptor<Image> LabelPropertyDescriptor;
            // A ReferedByName descriptor takes four delegates: value getter and setter, plus
            // getter and setter for the companion PreviousValue slot.
            public static readonly PropertyDescriptors.ReferedByNamePropertyDescriptor<Image, AbstractImage> ActualImagePropertyDescriptor;
            // Built from the ActualImage descriptor above, so it can only be constructed after
            // that field is assigned.
            public static readonly PropertyDescriptors.PreviousValuePropertyDescriptor<Image> PreviousActualImageValuePropertyDescriptor;
            public static readonly PropertyDescriptors.EnumPropertyDescriptor<Image, BridaNia.Model.Implementation.Enumerations.ImageType> TypePropertyDescriptor;
            public static readonly ExpressionPropertyDescriptor<Image> URLPropertyDescriptor;
            public static readonly ExpressionPropertyDescriptor<Image> FilenamePropertyDescriptor;
            public static readonly PropertyDescriptors.EnumPropertyDescriptor<Image, BridaNia.Model.Implementation.Enumerations.ImageCache> CachePropertyDescriptor;
            public static readonly PropertyDescriptors.ReferedByNamePropertyDescriptor<Image, AbstractEntityAttribute> AttributePropertyDescriptor;
            public static readonly PropertyDescriptors.PreviousValuePropertyDescriptor<Image> PreviousAttributeValuePropertyDescriptor;
            public static readonly ExpressionPropertyDescriptor<Image> EntityIdentifierPropertyDescriptor;
            public static readonly ExpressionPropertyDescriptor<Image> WidthPropertyDescriptor;
            public static readonly ExpressionPropertyDescriptor<Image> HeightPropertyDescriptor;
            public static readonly PropertyDescriptors.StylePropertyDescriptor<Image> StylePropertyDescriptor;
            public static readonly PropertyDescriptors.HorizontalMarginPropertyDescriptor<Image> MarginLeftPropertyDescriptor;
            public static readonly PropertyDescriptors.VerticalMarginPropertyDescriptor<Image> MarginTopPropertyDescriptor;
            public static readonly PropertyDescriptors.EnumPropertyDescriptor<Image, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> EffectiveWidthPropertyDescriptor;
            public static readonly PropertyDescriptors.EnumPropertyDescriptor<Image, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> EffectiveMarginLeftPropertyDescriptor;
            // Runs once, before the first instance is created or any static member is read. Every
            // static readonly field above gets its only value here. Statements that read another
            // static field read whatever it holds at that moment, which is null if it has not been
            // assigned yet.
            static Image() {
                // The field accessor lambdas capture nothing; they reach the fields through the
                // obj parameter, which works because the lambdas are written inside the class that
                // declares those private fields.
                _nameGetter = ((WebWidgets.Image obj) => {
                    return obj._name;
                });
                // Writes _name straight to the field. The descriptor's own name setter, defined
                // later, calls SetName instead.
                _nameSetter = ((WebWidgets.Image obj, string val) => {
                    obj._name = val;
                });
                _actualImageGetter = ((WebWidgets.Image obj) => {
                    return obj._actualImage;
                });
                _actualImageSetter = ((WebWidgets.Image obj, AbstractImage val) => {
                    obj._actualImage = val;
                });
                _previousActualImageValueGetter = ((WebWidgets.Image obj) => {
                    return obj._previousActualImageValue;
                });
                _previousActualImageValueSetter = ((WebWidgets.Image obj, PreviousValue val) => {
                    obj._previousActualImageValue = val;
                });
                _typeGetter = ((WebWidgets.Image obj) => {
                    return obj._type;
                });
                _typeSetter = ((WebWidgets.Image obj, BridaNia.Model.Implementation.Enumerations.ImageType val) => {
                    obj._type = val;
                });
                _cacheGetter = ((WebWidgets.Image obj) => {
                    return obj._cache;
                });
                _cacheSetter = ((WebWidgets.Image obj, BridaNia.Model.Implementation.Enumerations.ImageCache val) => {
                    obj._cache = val;
                });
                _attributeGetter = ((WebWidgets.Image obj) => {
                    return obj._attribute;
                });
                _attributeSetter = ((WebWidgets.Image obj, AbstractEntityAttribute val) => {
                    obj._attribute = val;
                });
                _previousAttributeValueGetter = ((WebWidgets.Image obj) => {
                    return obj._previousAttributeValue;
                });
                _previousAttributeValueSetter = ((WebWidgets.Image obj, PreviousValue val) => {
                    obj._previousAttributeValue = val;
                });
                _styleGetter = ((WebWidgets.Image obj) => {
                    return obj._style;
                });
                _styleSetter = ((WebWidgets.Image obj, string val) => {
                    obj._style = val;
                });
                _marginLeftGetter = ((WebWidgets.Image obj) => {
                    return obj._marginLeft;
                });
                _marginLeftSetter = ((WebWidgets.Image obj, string val) => {
                    obj._marginLeft = val;
                });
                _marginTopGetter = ((WebWidgets.Image obj) => {
                    return obj._marginTop;
                });
                _marginTopSetter = ((WebWidgets.Image obj, string val) => {
                    obj._marginTop = val;
                });
                _effectiveWidthGetter = ((WebWidgets.Image obj) => {
                    return obj._effectiveWidth;
                });
                _effectiveWidthSetter = ((WebWidgets.Image obj, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType val) => {
                    obj._effectiveWidth = val;
                });
                _effectiveMarginLeftGetter = ((WebWidgets.Image obj) => {
                    return obj._effectiveMarginLeft;
                });
                _effectiveMarginLeftSetter = ((WebWidgets.Image obj, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType val) => {
                    obj._effectiveMarginLeft = val;
                });
                // Name is the only metadata here with true as its third argument. It also differs
                // from Label in several later flags, so the boolean patterns are per property and
                // cannot be copied blindly when adding a new one.
                NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, String.Empty, false, false, false, false, false, true, true, false, false, false, false, true, false, false, null);
                LabelPropertyMetadata = new PropertyMetadata("Label", "Label", false, String.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, false, null);
                // ActualImage is the only metadata in this constructor with a non-null final
                // lambda. The lambda ignores obj and returns the singleton
                // AbstractImageKind<ServiceStudio.Model.Image.Kind>.Instance. The full namespace
                // is needed because, inside this class, a bare Image resolves to the nested
                // WebWidgets.Image rather than ServiceStudio.Model.Image.
                ActualImagePropertyMetadata = new PropertyMetadata("ActualImage", "Image", false, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, (AbstractObject obj) => {
                    return AbstractImageKind<ServiceStudio.Model.Image.Kind>.Instance;
                });
                // Previous-value metadata passes an empty second string rather than a display
                // text, and sets true in two boolean positions no other property uses together.
                // PreviousAttributeValue below repeats exactly this argument pattern.
                PreviousActualImageValuePropertyMetadata = new PropertyMetadata("PreviousActualImageValue", "", false, String.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
                TypePropertyMetadata = new PropertyMetadata("Type", "Type", false, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                URLPropertyMetadata = new PropertyMetadata("URL", "URL", false, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                FilenamePropertyMetadata = new PropertyMetadata("Filename", "Filename", false, String.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, false, null);
                // Cache passes false as its fifth argument, where most other properties here,
                // apart from Name, pass true.
                CachePropertyMetadata = new PropertyMetadata("Cache", "Cache", false, String.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, false, null);
                AttributePropertyMetadata = new PropertyMetadata("Attribute", "Attribute", false, String.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, false, null);
                PreviousAttributeValuePropertyMetadata = new PropertyMetadata("PreviousAttributeValue", "", false, String.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
                EntityIdentifierPropertyMetadata = new PropertyMetadata("EntityIdentifier", "EntityIdentifier", false, String.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, false, null);
                WidthPropertyMetadata = new PropertyMetadata("Width", "Width", false, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                HeightPropertyMetadata = new PropertyMetadata("Height", "Height", false, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                StylePropertyMetadata = new PropertyMetadata("Style", "Style", false, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                MarginLeftPropertyMetadata = new PropertyMetadata("MarginLeft", "MarginLeft", false, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                MarginTopPropertyMetadata = new PropertyMetadata("MarginTop", "MarginTop", false, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                // EffectiveWidth and EffectiveMarginLeft pass null as the second string, where
                // every other record passes text or an empty string. Their last boolean is true,
                // as with the previous-value records.
                EffectiveWidthPropertyMetadata = new PropertyMetadata("EffectiveWidth", null, false, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
                EffectiveMarginLeftPropertyMetadata = new PropertyMetadata("EffectiveMarginLeft", null, false, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
                // These accessors are assigned after the metadata records. The order does not
                // matter for them, because no statement in this constructor reads the
                // extended-property accessor fields.
                _extendedPropertiesGetter = ((WebWidgets.Image obj) => {
                    return obj._extendedProperties;
                });
                _extendedPropertiesSetter = ((WebWidgets.Image obj, ISSSequence<ExtendedProperty> val) => {
                    obj._extendedProperties = val;
                });
                // Collection record for ExtendedProperties, with ExtendedProperty.Kind as the
                // element kind and "All" in the string slot where the expression collections below
                // pass null.
                ExtendedPropertiesCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties, "ExtendedProperties", false, false, true, false, false, false, false, null, "All", false, typeof(ExtendedProperty.Kind), false, false, false, false, false, false, false, false, false, false);
                // Raw accessors for the expression-valued fields, built the same way as the scalar
                // ones above.
                _labelGetter = ((WebWidgets.Image obj) => {
                    return obj._label;
                });
                _labelSetter = ((WebWidgets.Image obj, ServiceStudio.Expressions.AbstractExpression val) => {
                    obj._label = val;
                });
                _urlGetter = ((WebWidgets.Image obj) => {
                    return obj._url;
                });
                _urlSetter = ((WebWidgets.Image obj, ServiceStudio.Expressions.AbstractExpression val) => {
                    obj._url = val;
                });
                _filenameGetter = ((WebWidgets.Image obj) => {
                    return obj._filename;
                });
                _filenameSetter = ((WebWidgets.Image obj, ServiceStudio.Expressions.AbstractExpression val) => {
                    obj._filename = val;
                });
                _entityIdentifierGetter = ((WebWidgets.Image obj) => {
                    return obj._entityIdentifier;
                });
                _entityIdentifierSetter = ((WebWidgets.Image obj, ServiceStudio.Expressions.AbstractExpression val) => {
                    obj._entityIdentifier = val;
                });
                _widthGetter = ((WebWidgets.Image obj) => {
                    return obj._width;
                });
                _widthSetter = ((WebWidgets.Image obj, ServiceStudio.Expressions.AbstractExpression val) => {
                    obj._width = val;
                });
                _heightGetter = ((WebWidgets.Image obj) => {
                    return obj._height;
                });
                _heightSetter = ((WebWidgets.Image obj, ServiceStudio.Expressions.AbstractExpression val) => {
                    obj._height = val;
                });
                // Expression collections use AbstractExpressionKind as their element kind. Label,
                // Filename and EntityIdentifier pass true in the fifth boolean after the kind
                // type.
                LabelCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Label, "Label", false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, true, false, false, false, false, false);
                // URL, Width and Height pass false in that fifth position after the kind type,
                // unlike Label, Filename and EntityIdentifier. Otherwise the six expression
                // collection records share one argument pattern.
                URLCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.URL, "URL", false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
                FilenameCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Filename, "Filename", false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, true, false, false, false, false, false);
                EntityIdentifierCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.EntityIdentifier, "EntityIdentifier", false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, true, false, false, false, false, false);
                WidthCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Width, "Width", false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
                HeightCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Height, "Height", false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);

                // A second set of accessors, this time through the public properties, so any logic
                // in those properties runs whenever a descriptor reads or writes. These are
                // locals: they exist only as values captured by the descriptors built from them.
                Func<Image, string> nameGetter = ((WebWidgets.Image obj) => { return obj.Name; });
                // Name is written through SetName rather than a property assignment. The
                // descriptor therefore uses the same path as the rest of the class for renaming.
                Action<Image, string> nameSetter = ((WebWidgets.Image obj, string val) => { obj.SetName(val); });
                // Expression properties get only getter locals, so no property-based setter exists
                // for Label, URL, Filename, EntityIdentifier, Width or Height. Their descriptors
                // receive null in the setter slots.
                Func<WebWidgets.Image, ServiceStudio.Expressions.AbstractExpression> labelGetter = ((WebWidgets.Image obj) => { return obj.Label; });
                Func<WebWidgets.Image, AbstractImage> actualImageGetter = ((WebWidgets.Image obj) => { return obj.ActualImage; });
                Action<WebWidgets.Image, AbstractImage> actualImageSetter = ((WebWidgets.Image obj, AbstractImage val) => { obj.ActualImage = val; });
                // Each previous-value getter is passed twice: once to the ReferedByName descriptor
                // and once to the matching PreviousValue descriptor. Both therefore read the same
                // slot.
                Func<WebWidgets.Image, PreviousValue> actualImageValuePrevGetter = ((WebWidgets.Image obj) => { return obj.PreviousActualImageValue; });
                Action<WebWidgets.Image, PreviousValue> actualImageValuePrevSetter = ((WebWidgets.Image obj, PreviousValue val) => { obj.PreviousActualImageValue = val; });
                Func<WebWidgets.Image, BridaNia.Model.Implementation.Enumerations.ImageType> typeGetter = ((WebWidgets.Image obj) => { return obj.Type; });
                Action<WebWidgets.Image, BridaNia.Model.Implementation.Enumerations.ImageType> typeSetter = ((WebWidgets.Image obj, BridaNia.Model.Implementation.Enumerations.ImageType val) => { obj.Type = val; });
                Func<WebWidgets.Image, ServiceStudio.Expressions.AbstractExpression> urlGetter = ((WebWidgets.Image obj) => { return obj.URL; });
                Func<WebWidgets.Image, ServiceStudio.Expressions.AbstractExpression> filenameGetter = ((WebWidgets.Image obj) => { return obj.Filename; });
                Func<WebWidgets.Image, BridaNia.Model.Implementation.Enumerations.ImageCache> cacheGetter = ((WebWidgets.Image obj) => { return obj.Cache; });
                Action<WebWidgets.Image, BridaNia.Model.Implementation.Enumerations.ImageCache> cacheSetter = ((WebWidgets.Image obj, BridaNia.Model.Implementation.Enumerations.ImageCache val) => { obj.Cache = val; });
                Func<WebWidgets.Image, AbstractEntityAttribute> attributeGetter = ((WebWidgets.Image obj) => { return obj.Attribute; });
                Action<WebWidgets.Image, AbstractEntityAttribute> attributeSetter = ((WebWidgets.Image obj, AbstractEntityAttribute val) => { obj.Attribute = val; });
                Func<WebWidgets.Image, PreviousValue> attributeValuePrevGetter = ((WebWidgets.Image obj) => { return obj.PreviousAttributeValue; });
                Action<WebWidgets.Image, PreviousValue> attributeValuePrevSetter = ((WebWidgets.Image obj, PreviousValue val) => { obj.PreviousAttributeValue = val; });
                Func<WebWidgets.Image, ServiceStudio.Expressions.AbstractExpression> entityIdentifierGetter = ((WebWidgets.Image obj) => { return obj.EntityIdentifier; });
                Func<WebWidgets.Image, ServiceStudio.Expressions.AbstractExpression> widthGetter = ((WebWidgets.Image obj) => { return obj.Width; });
                Func<WebWidgets.Image, ServiceStudio.Expressions.AbstractExpression> heightGetter = ((WebWidgets.Image obj) => { return obj.Height; });
                Func<WebWidgets.Image, string> styleGetter = ((WebWidgets.Image obj) => { return obj.Style; });
                Action<WebWidgets.Image, string> styleSetter = ((WebWidgets.Image obj, string val) => { obj.Style = val; });
                Func<WebWidgets.Image, string> marginLeftGetter = ((WebWidgets.Image obj) => { return obj.MarginLeft; });
                Action<WebWidgets.Image, string> marginLeftSetter = ((WebWidgets.Image obj, string val) => { obj.MarginLeft = val; });
                Func<WebWidgets.Image, string> marginTopGetter = ((WebWidgets.Image obj) => { return obj.MarginTop; });
                Action<WebWidgets.Image, string> marginTopSetter = ((WebWidgets.Image obj, string val) => { obj.MarginTop = val; });
                Func<WebWidgets.Image, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> effectiveWidthGetter = ((WebWidgets.Image obj) => { return obj.EffectiveWidth; });
                Action<WebWidgets.Image, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> effectiveWidthSetter = ((WebWidgets.Image obj, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType val) => { obj.EffectiveWidth = val; });
                Func<WebWidgets.Image, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> effectiveMarginLeftGetter = ((WebWidgets.Image obj) => { return obj.EffectiveMarginLeft; });
                Action<WebWidgets.Image, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> effectiveMarginLeftSetter = ((WebWidgets.Image obj, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType val) => { obj.EffectiveMarginLeft = val; });
                // The default-value lambda returns null. The metadata lambda reads
                // NamePropertyMetadata when it is called, not when it is created, so it yields the
                // record assigned above.
                NamePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.NamePropertyDescriptor<WebWidgets.Image>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Id, "Name", "Name", null, null, false, false, false, true, true, false, false, (Interfaces.IObject obj) => {
                    return null;
                }, null), ((WebWidgets.Image o) => {
                    return NamePropertyMetadata;
                }), nameGetter, nameSetter);
                // Unlike the metadata lambda, LabelPropertyMetadata is also passed here as a plain
                // argument, and its current value is taken at this point. If this statement ran
                // before the metadata assignments, the descriptor would hold null. The two nulls
                // after the getter stand in the setter positions.
                LabelPropertyDescriptor = new ExpressionPropertyDescriptor<WebWidgets.Image>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "Label", "Label", null, null, false, false, false, true, true, true, false, (Interfaces.IObject obj) => {
                    return null;
                }, null), ((WebWidgets.Image o) => {
                    return LabelPropertyMetadata;
                }), labelGetter, null, null, BridaNia.Model.Implementation.CollectionIndex.Label, LabelPropertyMetadata, false);
                // Receives all four ActualImage delegates; its display text is "Image", as in the
                // metadata. The previous-value setter is used only here, since the PreviousValue
                // descriptor below takes just a getter.
                ActualImagePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.ReferedByNamePropertyDescriptor<WebWidgets.Image, AbstractImage>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.ReferedByName, "ActualImage", "Image", null, null, false, false, false, true, true, true, false, (Interfaces.IObject obj) => {
                    return null;
                }, null), ((WebWidgets.Image o) => {
                    return ActualImagePropertyMetadata;
                }), actualImageGetter, actualImageSetter, actualImageValuePrevGetter, actualImageValuePrevSetter);
                // Must follow the ActualImage descriptor, because ActualImagePropertyDescriptor is
                // read as an argument here. Moving this statement up would pass null. It is the
                // only descriptor-info pattern with true as the first boolean, and the same
                // pattern appears for PreviousAttributeValue.
                PreviousActualImageValuePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.PreviousValuePropertyDescriptor<WebWidgets.Image>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.PreviousValue, "PreviousActualImageValue", "PreviousActualImageValue", null, null, true, false, false, false, false, false, false, (Interfaces.IObject obj) => {
                    return null;
                }, null), ((WebWidgets.Image o) => {
                    return PreviousActualImageValuePropertyMetadata;
                }), actualImageValuePrevGetter, ActualImagePropertyDescriptor);
                // The default comes from the instance: for an Image x the lambda returns
                // x.TypeDefaultValue. The direct cast throws InvalidCastException for any other
                // IObject, and a null obj fails on the member access.
                TypePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<WebWidgets.Image, BridaNia.Model.Implementation.Enumerations.ImageType>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Enum, "Type", "Type", null, null, false, false, false, true, true, false, false, (Interfaces.IObject obj) => {
                    return ((WebWidgets.Image)obj).TypeDefaultValue;
                }, null), ((WebWidgets.Image o) => {
                    return TypePropertyMetadata;
                }), typeGetter, typeSetter);
                // Same shape as Label: getter only, CollectionIndex.URL, and URLPropertyMetadata
                // passed both by lambda and directly. The metadata must already be assigned.
                URLPropertyDescriptor = new ExpressionPropertyDescriptor<WebWidgets.Image>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "URL", "URL", null, null, false, false, false, true, true, true, false, (Interfaces.IObject obj) => {
                    return null;
                }, null), ((WebWidgets.Image o) => {
                    return URLPropertyMetadata;
                }), urlGetter, null, null, BridaNia.Model.Implementation.CollectionIndex.URL, URLPropertyMetadata, false);
                // Same shape as Label and URL. FilenamePropertyMetadata must already be assigned.
                FilenamePropertyDescriptor = new ExpressionPropertyDescriptor<WebWidgets.Image>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "Filename", "Filename", null, null, false, false, false, true, true, true, false, (Interfaces.IObject obj) => {
                    return null;
                }, null), ((WebWidgets.Image o) => {
                    return FilenamePropertyMetadata;
                }), filenameGetter, null, null, BridaNia.Model.Implementation.CollectionIndex.Filename, FilenamePropertyMetadata, false);
                // Like Type, the default is read from the instance through CacheDefaultValue, with
                // the same cast requirement on obj.
                CachePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<WebWidgets.Image, BridaNia.Model.Implementation.Enumerations.ImageCache>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Enum, "Cache", "Cache", null, null, false, false, false, true, true, false, false, (Interfaces.IObject obj) => {
                    return ((WebWidgets.Image)obj).CacheDefaultValue;
                }, null), ((WebWidgets.Image o) => {
                    return CachePropertyMetadata;
                }), cacheGetter, cacheSetter);
                // Same four-delegate form as ActualImage. Its metadata, however, has no kind
                // lambda, so nothing in this constructor ties Attribute to a specific element
                // kind.
                AttributePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.ReferedByNamePropertyDescriptor<WebWidgets.Image, AbstractEntityAttribute>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.ReferedByName, "Attribute", "Attribute", null, null, false, false, false, true, true, true, false, (Interfaces.IObject obj) => {
                    return null;
                }, null), ((WebWidgets.Image o) => {
                    return AttributePropertyMetadata;
                }), attributeGetter, attributeSetter, attributeValuePrevGetter, attributeValuePrevSetter);
                // Depends on AttributePropertyDescriptor having been assigned by the statement
                // above.
                PreviousAttributeValuePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.PreviousValuePropertyDescriptor<WebWidgets.Image>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.PreviousValue, "PreviousAttributeValue", "PreviousAttributeValue", null, null, true, false, false, false, false, false, false, (Interfaces.IObject obj) => {
                    return null;
                }, null), ((WebWidgets.Image o) => {
                    return PreviousAttributeValuePropertyMetadata;
                }), attributeValuePrevGetter, AttributePropertyDescriptor);
                // The display text "Entity Identifier" differs from the name. Code that looks up
                // this property should use the name, not the display text.
                EntityIdentifierPropertyDescriptor = new ExpressionPropertyDescriptor<WebWidgets.Image>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "EntityIdentifier", "Entity Identifier", null, null, false, false, false, true, true, true, false, (Interfaces.IObject obj) => {
                    return null;
                }, null), ((WebWidgets.Image o) => {
                    return EntityIdentifierPropertyMetadata;
                }), entityIdentifierGetter, null, null, BridaNia.Model.Implementation.CollectionIndex.EntityIdentifier, EntityIdentifierPropertyMetadata, false);
                // Width and Height, like URL, use the collection records with false in that fifth
                // boolean position.
                WidthPropertyDescriptor = new ExpressionPropertyDescriptor<WebWidgets.Image>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "Width", "Width", null, null, false, false, false, true, true, true, false, (Interfaces.IObject obj) => {
                    return null;
                }, null), ((WebWidgets.Image o) => {
                    return WidthPropertyMetadata;
                }), widthGetter, null, null, BridaNia.Model.Implementation.CollectionIndex.Width, WidthPropertyMetadata, false);
                // Height mirrors Width, with its own CollectionIndex and metadata.
                HeightPropertyDescriptor = new ExpressionPropertyDescriptor<WebWidgets.Image>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "Height", "Height", null, null, false, false, false, true, true, true, false, (Interfaces.IObject obj) => {
                    return null;
                }, null), ((WebWidgets.Image o) => {
                    return HeightPropertyMetadata;
                }), heightGetter, null, null, BridaNia.Model.Implementation.CollectionIndex.Height, HeightPropertyMetadata, false);
                // The raw string Style is exposed with PropertyType.CssClasses and the display
                // text "Style Classes".
                StylePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StylePropertyDescriptor<WebWidgets.Image>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.CssClasses, "Style", "Style Classes", null, null, false, false, false, true, true, true, false, (Interfaces.IObject obj) => {
                    return null;
                }, null), ((WebWidgets.Image o) => {
                    return StylePropertyMetadata;
                }), styleGetter, styleSetter);
                // The margin descriptors pass false in the fifth boolean position, where the other
                // editable descriptors pass true. MarginTop below shares this pattern, with
                // vertical rather than horizontal handling.
                MarginLeftPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.HorizontalMarginPropertyDescriptor<WebWidgets.Image>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.MarginLeft, "MarginLeft", "Margin Left", null, null, false, false, false, true, false, true, false, (Interfaces.IObject obj) => {
                    return null;
                }, null), ((WebWidgets.Image o) => {
                    return MarginLeftPropertyMetadata;
                }), marginLeftGetter, marginLeftSetter);
                // Same argument pattern as MarginLeft, with the VerticalMarginPropertyDescriptor
                // type.
                MarginTopPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.VerticalMarginPropertyDescriptor<WebWidgets.Image>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.MarginTop, "MarginTop", "Margin Top", null, null, false, false, false, true, false, true, false, (Interfaces.IObject obj) => {
                    return null;
                }, null), ((WebWidgets.Image o) => {
                    return MarginTopPropertyMetadata;
                }), marginTopGetter, marginTopSetter);
                // All seven booleans are false here, unlike every other descriptor. The default is
                // read from the instance through EffectiveWidthDefaultValue.
                EffectiveWidthPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<WebWidgets.Image, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Enum, "EffectiveWidth", "EffectiveWidth", null, null, false, false, false, false, false, false, false, (Interfaces.IObject obj) => {
                    return ((WebWidgets.Image)obj).EffectiveWidthDefaultValue;
                }, null), ((WebWidgets.Image o) => {
                    return EffectiveWidthPropertyMetadata;
                }), effectiveWidthGetter, effectiveWidthSetter);
                // The last assignment in the constructor. Nothing after it reads this field, so it
                // could move, provided its metadata is still assigned before it.
                EffectiveMarginLeftPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<WebWidgets.Image, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Enum, "EffectiveMarginLeft", "EffectiveMarginLeft", null, null, false, false, false, false, false, false, false, (Interfaces.IObject obj) => {
                    return ((WebWidgets.Image)obj).EffectiveMarginLeftDefaultValue;
                }, null), ((WebWidgets.Image o) => {
                    return EffectiveMarginLeftPropertyMetadata;
                }), effectiveMarginLeftGetter, effectiveMarginLeftSetter);
            }
        }
    }
}
