using ServiceStudio.CopyPaste;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class Image : AbstractTopLevelWidget, BridaNia.Model.UI.Web.Widgets.IWebWidget, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, ServiceStudio.Model.Interfaces.IImageWebWidget, ServiceStudio.Model.Interfaces.IImageWidget, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IImage, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.PluginAPI.Model.UI.Legacy.IImage, ServiceStudio.PluginAPI.Model.IReferenceableObject, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.PluginAPI.Model.UI.IBuiltinWidget
        {
            /// <summary>
            /// Backing field for Name. The property setter goes through UpdateProperty, while
            /// SetName writes the field directly.
            /// </summary>
            private string _name;
            /// <summary>
            /// The setter routes through UpdateProperty, unlike SetName, so the two paths must not
            /// be swapped when a change has to be seen by the rest of the model.
            /// </summary>
            public override string Name
            {
                get
                {
                    return _name;
                }
                set
                {
                    UpdateProperty(ref _name, value);
                }
            }
            /// <summary>
            /// Writes the field directly and bypasses UpdateProperty. The clone constructor passes
            /// a Set_name delegate to the copy-paste context for the same kind of late assignment.
            /// </summary>
            public override void SetName(string val)
            {
                _name = val;
            }
            /// <summary>
            /// Holds the reference state paired with _actualImage. The three-argument
            /// UpdateProperty overload receives it by ref together with the new image, so the two
            /// must stay together.
            /// </summary>
            private PreviousValue _previousActualImageValue;
            private AbstractImage _actualImage;
            /// <summary>
            /// Reference-valued property: the setter passes _previousActualImageValue alongside the
            /// new value, unlike plain value properties.
            /// </summary>
            public override AbstractImage ActualImage
            {
                get
                {
                    return _actualImage;
                }
                set
                {
                    UpdateProperty(ref _actualImage, value, ref _previousActualImageValue);
                }
            }
            /// <summary>
            /// Direct assignment that leaves _previousActualImageValue untouched, so a caller using
            /// it bypasses whatever UpdateProperty records there.
            /// </summary>
            public override void SetActualImage(AbstractImage val)
            {
                _actualImage = val;
            }
            /// <summary>
            /// Casts ActualImageImplementation to ImageImplementation with a hard cast, so any
            /// other implementation type throws InvalidCastException here rather than returning
            /// null.
            /// </summary>
            public override BridaNia.Model.Implementation.Keys.ImageKey ActualImageKey
            {
                get
                {
                    return ((ImageImplementation)ActualImageImplementation).Key;
                }
            }
            /// <summary>
            /// Exposed with a public setter so the pair (_actualImage, _previousActualImageValue)
            /// can be restored together. The clone constructor copies it as its own field.
            /// </summary>
            public override PreviousValue PreviousActualImageValue
            {
                get
                {
                    return _previousActualImageValue;
                }
                set
                {
                    _previousActualImageValue = value;
                }
            }
            /// <summary>
            /// When Type has not been set, it is compared against this default, which is
            /// ImageFromImageFile.
            /// </summary>
            public override BridaNia.Model.Implementation.Enumerations.ImageType TypeDefaultValue
            {
                get
                {
                    return BridaNia.Model.Implementation.Enumerations.ImageType.ImageFromImageFile;
                }
            }
            private BridaNia.Model.Implementation.Enumerations.ImageType _type;
            /// <summary>
            /// Chooses which of ActualImage, URL, Filename or Attribute/EntityIdentifier describe
            /// the image source. This object does not clear the unused ones when Type changes.
            /// </summary>
            public override BridaNia.Model.Implementation.Enumerations.ImageType Type
            {
                get
                {
                    return _type;
                }
                set
                {
                    UpdateProperty(ref _type, value);
                }
            }
            public override void SetType(BridaNia.Model.Implementation.Enumerations.ImageType val)
            {
                _type = val;
            }
            private AbstractExpression _url;
            public override AbstractExpression URL
            {
                get
                {
                    return _url;
                }
                set
                {
                    UpdateProperty(ref _url, value);
                }
            }
            public override void SetURL(AbstractExpression val)
            {
                _url = val;
            }
            private AbstractExpression _filename;
            public override AbstractExpression Filename
            {
                get
                {
                    return _filename;
                }
                set
                {
                    UpdateProperty(ref _filename, value);
                }
            }
            public override void SetFilename(AbstractExpression val)
            {
                _filename = val;
            }
            /// <summary>
            /// Default for Cache is ImageCache.Yes.
            /// </summary>
            public override BridaNia.Model.Implementation.Enumerations.ImageCache CacheDefaultValue
            {
                get
                {
                    return BridaNia.Model.Implementation.Enumerations.ImageCache.Yes;
                }
            }
            private BridaNia.Model.Implementation.Enumerations.ImageCache _cache;
            public override BridaNia.Model.Implementation.Enumerations.ImageCache Cache
            {
                get
                {
                    return _cache;
                }
                set
                {
                    UpdateProperty(ref _cache, value);
                }
            }
            public override void SetCache(BridaNia.Model.Implementation.Enumerations.ImageCache val)
            {
                _cache = val;
            }
            private PreviousValue _previousAttributeValue;
            private AbstractEntityAttribute _attribute;
            /// <summary>
            /// Like ActualImage, this reference property carries a paired PreviousValue through the
            /// ref overload of UpdateProperty.
            /// </summary>
            public override AbstractEntityAttribute Attribute
            {
                get
                {
                    return _attribute;
                }
                set
                {
                    UpdateProperty(ref _attribute, value, ref _previousAttributeValue);
                }
            }
            public override void SetAttribute(AbstractEntityAttribute val)
            {
                _attribute = val;
            }
            /// <summary>
            /// Hard cast of AttributeImplementation to EntityAttributeImplementation; a different
            /// implementation type throws instead of yielding a key.
            /// </summary>
            public override BridaNia.Model.Implementation.Keys.EntityAttributeKey AttributeKey
            {
                get
                {
                    return ((EntityAttributeImplementation)AttributeImplementation).Key;
                }
            }
            /// <summary>
            /// Settable so the attribute and its previous-value record can be restored as a pair.
            /// </summary>
            public override PreviousValue PreviousAttributeValue
            {
                get
                {
                    return _previousAttributeValue;
                }
                set
                {
                    _previousAttributeValue = value;
                }
            }
            private AbstractExpression _entityIdentifier;
            /// <summary>
            /// Expression used together with Attribute. It is cloned, not shared, on copy-paste,
            /// because it is an expression tree.
            /// </summary>
            public override AbstractExpression EntityIdentifier
            {
                get
                {
                    return _entityIdentifier;
                }
                set
                {
                    UpdateProperty(ref _entityIdentifier, value);
                }
            }
            public override void SetEntityIdentifier(AbstractExpression val)
            {
                _entityIdentifier = val;
            }
            private AbstractExpression _width;
            /// <summary>
            /// Width and Height are expressions, so the clone constructor deep-copies them with
            /// CreateClone rather than sharing the instance.
            /// </summary>
            public override AbstractExpression Width
            {
                get
                {
                    return _width;
                }
                set
                {
                    UpdateProperty(ref _width, value);
                }
            }
            public override void SetWidth(AbstractExpression val)
            {
                _width = val;
            }
            private AbstractExpression _height;
            public override AbstractExpression Height
            {
                get
                {
                    return _height;
                }
                set
                {
                    UpdateProperty(ref _height, value);
                }
            }
            public override void SetHeight(AbstractExpression val)
            {
                _height = val;
            }
            private string _style;
            public override string Style
            {
                get
                {
                    return _style;
                }
                set
                {
                    UpdateProperty(ref _style, value);
                }
            }
            public override void SetStyle(string val)
            {
                _style = val;
            }
            /// <summary>
            /// Margins are stored as raw strings, copied by value on clone, unlike Width and
            /// Height.
            /// </summary>
            private string _marginLeft;
            public override string MarginLeft
            {
                get
                {
                    return _marginLeft;
                }
                set
                {
                    UpdateProperty(ref _marginLeft, value);
                }
            }
            public override void SetMarginLeft(string val)
            {
                _marginLeft = val;
            }
            private string _marginTop;
            public override string MarginTop
            {
                get
                {
                    return _marginTop;
                }
                set
                {
                    UpdateProperty(ref _marginTop, value);
                }
            }
            public override void SetMarginTop(string val)
            {
                _marginTop = val;
            }
            /// <summary>
            /// Both Effective* properties default to NA.
            /// </summary>
            public override BridaNia.Model.Implementation.Enumerations.EffectiveWidthType EffectiveWidthDefaultValue
            {
                get
                {
                    return BridaNia.Model.Implementation.Enumerations.EffectiveWidthType.NA;
                }
            }
            private BridaNia.Model.Implementation.Enumerations.EffectiveWidthType _effectiveWidth;
            public override BridaNia.Model.Implementation.Enumerations.EffectiveWidthType EffectiveWidth
            {
                get
                {
                    return _effectiveWidth;
                }
                set
                {
                    UpdateProperty(ref _effectiveWidth, value);
                }
            }
            public override void SetEffectiveWidth(BridaNia.Model.Implementation.Enumerations.EffectiveWidthType val)
            {
                _effectiveWidth = val;
            }
            public override BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType EffectiveMarginLeftDefaultValue
            {
                get
                {
                    return BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType.NA;
                }
            }
            private BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType _effectiveMarginLeft;
            public override BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType EffectiveMarginLeft
            {
                get
                {
                    return _effectiveMarginLeft;
                }
                set
                {
                    UpdateProperty(ref _effectiveMarginLeft, value);
                }
            }
            public override void SetEffectiveMarginLeft(BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType val)
            {
                _effectiveMarginLeft = val;
            }
        }
    }
}
