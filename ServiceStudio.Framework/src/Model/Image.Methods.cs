/*
 * Copy constructor used during copy-paste to build an Image from an existing one. Each field is
 * taken over only when ShouldCreateNewObject returns true for the original's field. Plain values
 * are assigned and also registered with the CopyPasteContext together with their setter. Owned
 * child objects and the extended-property list are instead cloned through CreateClone. The base
 * constructor runs first, so inherited state is copied before any Image field.
 */
using ServiceStudio.CopyPaste;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class Image : AbstractTopLevelWidget, BridaNia.Model.UI.Web.Widgets.IWebWidget, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, ServiceStudio.Model.Interfaces.IImageWebWidget, ServiceStudio.Model.Interfaces.IImageWidget, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IImage, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.PluginAPI.Model.UI.Legacy.IImage, ServiceStudio.PluginAPI.Model.IReferenceableObject, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.PluginAPI.Model.UI.IBuiltinWidget
        {
            /// <summary>
            /// The same opContext is passed to the base and used for every clone and change record
            /// below, so the whole copy of this Image goes through one context.
            /// </summary>
            internal Image(Image original, CopyPasteContext opContext) : base(original, opContext)
            {
                // The field is passed by reference, so the check receives the original's own
                // storage rather than a copy of its value.
                if (ShouldCreateNewObject(ref original._extendedProperties))
                {
                    // A new collection, with this Image as owner and the extended-properties
                    // metadata, is created before any child is added, so the clones land in
                    // storage belonging to the copy.
                    _extendedProperties = Collections.Initialize(null, this, ExtendedPropertiesCollectionMetadata);
                    // Iterates the original's ExtendedProperties and clones the children in order.
                    // With an empty source, the copy keeps an empty, newly created collection.
                    foreach (var child in original.ExtendedProperties)
                    {
                        _extendedProperties.Add(CreateClone(child, opContext));
                    }
                }
                // Simple values are assigned directly, and a change record holding the value and
                // its setter is queued on the context. For example, a name of Image1 is copied as
                // Image1, and the record carries Set_name.
                if (ShouldCreateNewObject(ref original._name))
                {
                    _name = original._name;
                    opContext.AddValueChangedInfo(new CopyPasteContext.PropertyChangedInfo3<string>(this, PropertyChangedInfo.ChangeTypes.Changed, _name, Set_name));
                }
                // The referenced image is assigned, not cloned, so the copy refers to the same
                // image object while the context still records the change.
                if (ShouldCreateNewObject(ref original._actualImage))
                {
                    _actualImage = original._actualImage;
                    opContext.AddValueChangedInfo(new CopyPasteContext.PropertyChangedInfo3<AbstractImage>(this, PropertyChangedInfo.ChangeTypes.Changed, _actualImage, Set_actualImage));
                }
                // The stored previous values for the image and the attribute are copied and
                // recorded like any other simple value.
                if (ShouldCreateNewObject(ref original._previousActualImageValue))
                {
                    _previousActualImageValue = original._previousActualImageValue;
                    opContext.AddValueChangedInfo(new CopyPasteContext.PropertyChangedInfo3<PreviousValue>(this, PropertyChangedInfo.ChangeTypes.Changed, _previousActualImageValue, Set_previousActualImageValue));
                }
                // Enumeration settings such as type, cache, effective width and effective margin
                // are recorded with their enum type as the generic argument, matching the type of
                // their setter.
                if (ShouldCreateNewObject(ref original._type))
                {
                    _type = original._type;
                    opContext.AddValueChangedInfo(new CopyPasteContext.PropertyChangedInfo3<BridaNia.Model.Implementation.Enumerations.ImageType>(this, PropertyChangedInfo.ChangeTypes.Changed, _type, Set_type));
                }
                if (ShouldCreateNewObject(ref original._cache))
                {
                    _cache = original._cache;
                    opContext.AddValueChangedInfo(new CopyPasteContext.PropertyChangedInfo3<BridaNia.Model.Implementation.Enumerations.ImageCache>(this, PropertyChangedInfo.ChangeTypes.Changed, _cache, Set_cache));
                }
                // The attribute reference is assigned rather than cloned, so the copy and the
                // original share the same attribute object.
                if (ShouldCreateNewObject(ref original._attribute))
                {
                    _attribute = original._attribute;
                    opContext.AddValueChangedInfo(new CopyPasteContext.PropertyChangedInfo3<AbstractEntityAttribute>(this, PropertyChangedInfo.ChangeTypes.Changed, _attribute, Set_attribute));
                }
                if (ShouldCreateNewObject(ref original._previousAttributeValue))
                {
                    _previousAttributeValue = original._previousAttributeValue;
                    opContext.AddValueChangedInfo(new CopyPasteContext.PropertyChangedInfo3<PreviousValue>(this, PropertyChangedInfo.ChangeTypes.Changed, _previousAttributeValue, Set_previousAttributeValue));
                }
                if (ShouldCreateNewObject(ref original._style))
                {
                    _style = original._style;
                    opContext.AddValueChangedInfo(new CopyPasteContext.PropertyChangedInfo3<string>(this, PropertyChangedInfo.ChangeTypes.Changed, _style, Set_style));
                }
                if (ShouldCreateNewObject(ref original._marginLeft))
                {
                    _marginLeft = original._marginLeft;
                    opContext.AddValueChangedInfo(new CopyPasteContext.PropertyChangedInfo3<string>(this, PropertyChangedInfo.ChangeTypes.Changed, _marginLeft, Set_marginLeft));
                }
                if (ShouldCreateNewObject(ref original._marginTop))
                {
                    _marginTop = original._marginTop;
                    opContext.AddValueChangedInfo(new CopyPasteContext.PropertyChangedInfo3<string>(this, PropertyChangedInfo.ChangeTypes.Changed, _marginTop, Set_marginTop));
                }
                if (ShouldCreateNewObject(ref original._effectiveWidth))
                {
                    _effectiveWidth = original._effectiveWidth;
                    opContext.AddValueChangedInfo(new CopyPasteContext.PropertyChangedInfo3<BridaNia.Model.Implementation.Enumerations.EffectiveWidthType>(this, PropertyChangedInfo.ChangeTypes.Changed, _effectiveWidth, Set_effectiveWidth));
                }
                if (ShouldCreateNewObject(ref original._effectiveMarginLeft))
                {
                    _effectiveMarginLeft = original._effectiveMarginLeft;
                    opContext.AddValueChangedInfo(new CopyPasteContext.PropertyChangedInfo3<BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType>(this, PropertyChangedInfo.ChangeTypes.Changed, _effectiveMarginLeft, Set_effectiveMarginLeft));
                }
                // From here on the fields are child objects. Each is replaced by a clone made with
                // the same context, and, unlike the values above, no change record is queued for
                // them.
                if (ShouldCreateNewObject(ref original._label))
                {
                    _label = CreateClone(original._label, opContext);
                }
                if (ShouldCreateNewObject(ref original._url))
                {
                    _url = CreateClone(original._url, opContext);
                }
                if (ShouldCreateNewObject(ref original._filename))
                {
                    _filename = CreateClone(original._filename, opContext);
                }
                if (ShouldCreateNewObject(ref original._entityIdentifier))
                {
                    _entityIdentifier = CreateClone(original._entityIdentifier, opContext);
                }
                if (ShouldCreateNewObject(ref original._width))
                {
                    _width = CreateClone(original._width, opContext);
                }
                // Height is the last field handled. A field added to Image needs its own check
                // here, or the copy keeps that field's default value.
                if (ShouldCreateNewObject(ref original._height))
                {
                    _height = CreateClone(original._height, opContext);
                }
            }
        }
    }
}
