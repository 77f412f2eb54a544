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
using System.Reflection;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
//======================= UserCodeBlockEnd:USINGS_TOP - insert custom code here ========================

namespace ServiceStudio.Model
{
	public static partial class NRWebWidgets
	{
		/// <summary> <c>sealed</c></summary>
		[System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
		#region UserCodeBlockStart:CUSTOM_ATTRIBUTES_CLASS - insert custom attributes here
		#endregion UserCodeBlockEnd:CUSTOM_ATTRIBUTES_CLASS
		public sealed partial class IfBranch : AbstractNRWebWidget, global::BridaNia.Model.UI.IWidget, global::BridaNia.Model.IObject, global::BridaNia.Model.IObjectSignature, global::BridaNia.Model.UI.IWidgetSignature, global::BridaNia.Model.UI.Mobile.Widgets.IMobileWidget, global::BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature, global::BridaNia.Model.UI.Mobile.Widgets.IIfBranchWidget, global::BridaNia.Model.UI.Mobile.Widgets.IIfBranchWidgetSignature, global::ServiceStudio.Model.Interfaces.ITopLevelWebWidgetParent, global::ServiceStudio.Model.Interfaces.ITopLevelWidgetParent, global::ServiceStudio.Model.Interfaces.IObject, global::ServiceStudio.Undo.ITrackableObject, global::ServiceStudio.Serialization.ISSSerializable, global::ServiceStudio.WeakReferences.IObjectWithIdentifier, global::ServiceStudio.Serialization.IXmlSerializable, global::ServiceStudio.Commands.ICommandTarget, global::ServiceStudio.Import.IImportTarget, global::ServiceStudio.CopyPaste.IPasteTarget, global::ServiceStudio.DragDrop.IDropTarget, global::ServiceStudio.DragDrop.IDraggableObject, global::ServiceStudio.PluginAPI.DragDrop.IDraggableType, global::ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, global::ServiceStudio.Model.Interfaces.IIfBranchWidget, global::ServiceStudio.Model.Interfaces.IWidget, global::ServiceStudio.Model.Interfaces.IContentObject, global::ServiceStudio.Model.Interfaces.IExpandableWidget, global::ServiceStudio.Model.Interfaces.IHtmlElementWidget, global::ServiceStudio.Model.HtmlModel.IHtmlElement, global::ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IIfBranch, global::ServiceStudio.Model.Interfaces.IAbstractNRWebWidget, global::ServiceStudio.Model.Interfaces.IAbstractWebWidget, global::ServiceStudio.PluginAPI.Model.UI.IIfBranch, global::ServiceStudio.PluginAPI.Model.UI.IBuiltinWidget, global::ServiceStudio.PluginAPI.Model.IReferenceableObject, global::ServiceStudio.PluginAPI.Model.IModelObjectWithName, global::ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets, global::ServiceStudio.Model.Interfaces.IWidgetThatCanHandleDrop
		{
		}
	}
}
