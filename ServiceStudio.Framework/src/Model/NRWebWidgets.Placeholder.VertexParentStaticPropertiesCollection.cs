/*-------------------------------------------------------------------
        ///   WARNING: GENERATED FILE - DO NOT EDIT!!
        -------------------------------------------------------------------*/
using System.Linq.Expressions;
using Newtonsoft.Json;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
//======================= UserCodeBlockStart:USINGS_TOP - insert custom code here ========================
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
//======================= UserCodeBlockEnd:USINGS_TOP - insert custom code here ========================

namespace ServiceStudio.Model
{
	public static partial class NRWebWidgets
	{
		public sealed partial class Placeholder : NRWebWidgets.AbstractTopLevelWidget, global::BridaNia.Model.UI.IWidget, global::BridaNia.Model.IObject, global::BridaNia.Model.IObjectSignature, global::BridaNia.Model.UI.IWidgetSignature, global::BridaNia.Model.UI.Mobile.Widgets.IMobileWidget, global::BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature, global::BridaNia.Model.UI.Mobile.Widgets.IPlaceholderWidget, global::BridaNia.Model.UI.Mobile.Widgets.IPlaceholderWidgetSignature, global::ServiceStudio.Model.Interfaces.IClientPlaceholderWidget, global::ServiceStudio.Model.Interfaces.IPlaceholderWidget, global::ServiceStudio.Model.Interfaces.IArgumentParameter, global::ServiceStudio.Model.Interfaces.IReferedByName, global::ServiceStudio.Model.Interfaces.IObject, global::ServiceStudio.Undo.ITrackableObject, global::ServiceStudio.Serialization.ISSSerializable, global::ServiceStudio.WeakReferences.IObjectWithIdentifier, global::ServiceStudio.Serialization.IXmlSerializable, global::ServiceStudio.Commands.ICommandTarget, global::ServiceStudio.Import.IImportTarget, global::ServiceStudio.CopyPaste.IPasteTarget, global::ServiceStudio.DragDrop.IDropTarget, global::ServiceStudio.DragDrop.IDraggableObject, global::ServiceStudio.PluginAPI.DragDrop.IDraggableType, global::ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, global::ServiceStudio.Model.Interfaces.IHtmlElementWidget, global::ServiceStudio.Model.Interfaces.IWidget, global::ServiceStudio.Model.Interfaces.IContentObject, global::ServiceStudio.Model.HtmlModel.IHtmlElement, global::ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, global::ServiceStudio.Model.Interfaces.IWidgetWithFormatting, global::ServiceStudio.Model.Interfaces.IUserVisibleReferenceableElement, global::ServiceStudio.Model.Interfaces.IReferenceableElement, global::ServiceStudio.Model.Interfaces.IGridChildWidgetWithHeight, global::ServiceStudio.Model.Interfaces.IGridChildWidget, global::ServiceStudio.Model.Interfaces.IObjectWithSizeProperties, global::ServiceStudio.Model.Interfaces.IObjectWithExtendedEvents, global::ServiceStudio.Model.Interfaces.ITopLevelWidgetParent, global::ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IPlaceholder, global::ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IAbstractTopLevelWidget, global::ServiceStudio.Model.Interfaces.IAbstractNRWebWidget, global::ServiceStudio.Model.Interfaces.IAbstractWebWidget, global::ServiceStudio.Model.Interfaces.IObjectWithDescription, global::ServiceStudio.Model.Interfaces.IObjectWithWritableName, global::ServiceStudio.PluginAPI.Model.IReferenceableObject, global::ServiceStudio.PluginAPI.Model.IModelObjectWithName, global::ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets, global::ServiceStudio.PluginAPI.Model.UI.IBuiltinWidget
		{
		}
	}
}
