 /*
  * Holds the private state of the ReferenceImage widget: its image type, style and margin text,
  * effective width and left-margin choices, extended properties, and the expressions for its URL,
  * width and height. Because these are private fields of a partial class, every part of
  * ReferenceImage can read and write them, but nothing outside the class can.
  */
 using System.Collections.Generic;
 using ServiceStudio.Model.Interfaces;
 using ServiceStudio.Model.PropertyDescriptors;
 using ServiceStudio.Serialization;
 using ServiceStudio.WeakReferences;
 using Interfaces = ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
 using Enumerations = BridaNia.Model.Implementation.Enumerations;
 using ServiceStudio.DragDrop;
 using ServiceStudio.Undo;
 using ServiceStudio.Import;
 using UIFramework = BridaNia.Model.UI;
 using ServiceStudio.CopyPaste;
 using global::ServiceStudio.Commands;
 using ServiceStudio.Scope;
 using ServiceStudio.Expressions;

 namespace ServiceStudio.Model
 {
     public static partial class WebWidgets
     {
         public sealed partial class ReferenceImage : AbstractReferenceTopLevelWidget,
             BridaNia.Model.UI.IWidgetSignature,
             BridaNia.Model.IObjectSignature,
             BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature,
             ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IImage,
             ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties,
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
             ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting,
             ServiceStudio.Model.Interfaces.IWidget,
             ServiceStudio.Model.Interfaces.IContentObject,
             ServiceStudio.Model.Interfaces.IImageWebWidget,
             ServiceStudio.Model.Interfaces.IImageWidget,
             ServiceStudio.Model.Interfaces.IHtmlElementWidget,
             ServiceStudio.Model.HtmlModel.IHtmlElement,
             ServiceStudio.Model.Interfaces.IGridChildWidget,
             ServiceStudio.Model.Interfaces.IObjectWithSizeProperties,
             ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget,
             ServiceStudio.Model.Interfaces.IAbstractServerWebWidget,
             ServiceStudio.Model.Interfaces.IServerWidget,
             ServiceStudio.Model.Interfaces.IAbstractWebWidget,
             ServiceStudio.Model.Interfaces.IReferer
         {

             // Enumeration field, so until assigned it holds the ImageType value whose underlying
             // number is zero.
             private Enumerations.ImageType _type;

             // Kept as raw text and null until assigned.
             private string _style;

             // Margins are stored as strings rather than numbers, so their contents are not
             // range-checked here; both are null until set.
             private string _marginLeft;

             private string _marginTop;

             // The effective width and left-margin kinds sit apart from the width expression and
             // the margin text, so the kind and the value can change independently.
             private Enumerations.EffectiveWidthType _effectiveWidth;

             private Enumerations.EffectiveMarginLeftType _effectiveMarginLeft;

             // Starts as an empty sequence instead of null, so the field holds a sequence from
             // construction until something replaces it.
             private ISSSequence<ReferenceExtendedProperty> _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();

             // The URL, width and height are expressions rather than literal values; each is null
             // until assigned.
             private AbstractExpression _url;

             private AbstractExpression _width;

             private AbstractExpression _height;
         }
     }
 }
