/*
 * Stores the Image widget's state: which image it shows and how, its cache setting, its entity
 * binding, sizing expressions, style and margin strings, and the effective layout enums. Each
 * field has a public Set method that only assigns the field. The copy-paste constructor in the
 * Methods part reads these same fields. It copies plain values and references straight across, but
 * it deep-clones the expression fields. Two fields hold references, ActualImage and Attribute, and
 * each is paired with a PreviousValue field that is copied together with it.
 */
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
            /// Holds the reference state paired with _actualImage. The three-argument
            /// UpdateProperty overload receives it by ref together with the new image, so the two
            /// must stay together.
            /// </summary>
            private PreviousValue _previousActualImageValue;
            /// <summary>
            /// The referenced image. The clone constructor copies this reference as it is and
            /// registers it on the copy-paste context, so the image object is shared, never cloned.
            /// </summary>
            private AbstractImage _actualImage;
            /// <summary>
            /// Direct assignment that leaves _previousActualImageValue untouched, so a caller using
            /// it bypasses whatever UpdateProperty records there.
            /// </summary>
            public void SetActualImage(AbstractImage val)
            {
                _actualImage = val;
            }
            /// <summary>
            /// An enum value, copied as is by the clone constructor and registered there with its
            /// own setter delegate.
            /// </summary>
            private BridaNia.Model.Implementation.Enumerations.ImageType _type;
            public void SetType(BridaNia.Model.Implementation.Enumerations.ImageType val)
            {
                _type = val;
            }
            /// <summary>
            /// The expression object itself is stored, so SetURL shares the passed instance, while
            /// the clone constructor gives the copy its own tree through CreateClone.
            /// </summary>
            private AbstractExpression _url;
            public void SetURL(AbstractExpression val)
            {
                _url = val;
            }
            /// <summary>
            /// Deep-cloned on copy, the same way as _url.
            /// </summary>
            private AbstractExpression _filename;
            public void SetFilename(AbstractExpression val)
            {
                _filename = val;
            }
            /// <summary>
            /// Default for Cache is ImageCache.Yes.
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.ImageCache CacheDefaultValue
            {
                get
                {
                    return BridaNia.Model.Implementation.Enumerations.ImageCache.Yes;
                }
            }
            /// <summary>
            /// An enum that the clone constructor copies by value; CacheDefaultValue above is a
            /// separate getter and is not read by this declaration.
            /// </summary>
            private BridaNia.Model.Implementation.Enumerations.ImageCache _cache;
            public void SetCache(BridaNia.Model.Implementation.Enumerations.ImageCache val)
            {
                _cache = val;
            }
            /// <summary>
            /// Paired with _attribute the same way _previousActualImageValue is paired with
            /// _actualImage. The clone constructor copies the attribute first and then this value.
            /// </summary>
            private PreviousValue _previousAttributeValue;
            /// <summary>
            /// The entity attribute reference. Like _actualImage, it is shared on copy and
            /// registered on the context so the paste can redirect it.
            /// </summary>
            private AbstractEntityAttribute _attribute;
            public void SetAttribute(AbstractEntityAttribute val)
            {
                _attribute = val;
            }
            /// <summary>
            /// An expression that is deep-cloned on copy, like the other AbstractExpression fields.
            /// </summary>
            private AbstractExpression _entityIdentifier;
            public void SetEntityIdentifier(AbstractExpression val)
            {
                _entityIdentifier = val;
            }
            /// <summary>
            /// Width and Height are expressions and get cloned on copy, unlike the margin strings
            /// below.
            /// </summary>
            private AbstractExpression _width;
            public void SetWidth(AbstractExpression val)
            {
                _width = val;
            }
            private AbstractExpression _height;
            public void SetHeight(AbstractExpression val)
            {
                _height = val;
            }
            /// <summary>
            /// A plain string, copied as is by the clone constructor.
            /// </summary>
            private string _style;
            public void SetStyle(string val)
            {
                _style = val;
            }
            /// <summary>
            /// Margins are stored as raw strings, copied by value on clone, unlike Width and
            /// Height.
            /// </summary>
            private string _marginLeft;
            public void SetMarginLeft(string val)
            {
                _marginLeft = val;
            }
            private string _marginTop;
            public void SetMarginTop(string val)
            {
                _marginTop = val;
            }
            /// <summary>
            /// The effective layout enums are copied by value on clone and are listed last in
            /// Kind.Properties.
            /// </summary>
            private BridaNia.Model.Implementation.Enumerations.EffectiveWidthType _effectiveWidth;
            public void SetEffectiveWidth(BridaNia.Model.Implementation.Enumerations.EffectiveWidthType val)
            {
                _effectiveWidth = val;
            }
            /// <summary>
            /// Copied and registered in the clone constructor right after _effectiveWidth.
            /// </summary>
            private BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType _effectiveMarginLeft;
            public void SetEffectiveMarginLeft(BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType val)
            {
                _effectiveMarginLeft = val;
            }
        }
    }
}
