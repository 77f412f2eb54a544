/*
 * Reports the identifying keys of the objects an Image widget references, by casting each
 * referenced implementation to its concrete type and reading its Key. It also supplies a fixed
 * default for the effective left margin. Warning 1591 (missing XML documentation on public
 * members) is silenced for the generated members and restored at the end.
 */
#pragma warning disable 1591

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class Image : WebWidgets.AbstractTopLevelWidget, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Web.Widgets.IWebWidget, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IImageWebWidget, ServiceStudio.Model.Interfaces.IImageWidget, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.IGridChildWidget, ServiceStudio.Model.Interfaces.IObjectWithSizeProperties, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IImage, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IReferer, ServiceStudio.PluginAPI.Model.UI.Legacy.IImage, ServiceStudio.PluginAPI.Model.IReferenceableObject, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.PluginAPI.Model.UI.IBuiltinWidget
        {
            // The key is not stored on the widget but read on each access from the current
            // ActualImageImplementation, so it follows any change to that reference.
            public override BridaNia.Model.Implementation.Keys.ImageKey ActualImageKey
            {
                get
                {
                    // A null implementation makes the cast yield null and reading Key throws
                    // NullReferenceException; an object of another type throws
                    // InvalidCastException.
                    return ((ImageImplementation)ActualImageImplementation).Key;
                }
            }
            // The attribute key is computed the same way, on each access, from
            // AttributeImplementation rather than kept as a field.
            public override BridaNia.Model.Implementation.Keys.EntityAttributeKey AttributeKey
            {
                get
                {
                    // A null AttributeImplementation throws on reading Key, and an object that is
                    // not an EntityAttributeImplementation fails the cast.
                    return ((EntityAttributeImplementation)AttributeImplementation).Key;
                }
            }
            // default for an enum is the value zero, so this always returns the
            // EffectiveMarginLeftType member numbered 0, or plain 0 if the enum defines no such
            // member.
            public BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType EffectiveMarginLeftDefaultValue { get { return default; } }
        }
    }
}
#pragma warning restore 1591
