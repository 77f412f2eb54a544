/*
 * Defines the kind descriptor for the reference inline expression widget as a nested Kind type
 * that passes itself as the type argument of its generic base. Its only member reports the
 * property metadata specific to this kind. That metadata is a single entry pairing the custom
 * style property descriptor shared through AbstractWidget with the metadata declared beside it.
 */
#region Classes
namespace ServiceStudio.Model {
	using System.Collections.Generic;
	using ServiceStudio.Serialization;
	using BridaNia.RuntimeCommon;
	using ServiceStudio.Model.PropertyDescriptors;
	using ServiceStudio.Undo;
	using BridaNia.Internal.Db;
	using ServiceStudio.Model.Interfaces;
	using ServiceStudio.WeakReferences;

	partial class WebWidgets {
		public sealed partial class ReferenceInlineExpression : AbstractReferenceTopLevelWidget, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.IExpressionWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IInlineExpression, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting, ServiceStudio.Model.Interfaces.IInlineExpressionWidget, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget {

			public sealed partial class Kind : AbstractReferenceTopLevelWidgetKind<Kind> {
				/// <summary>
				/// This is an iterator override that never calls the base implementation, so
				/// enumerating its result gives exactly one pair and none of what the base version
				/// would yield. The body runs lazily, only when a caller enumerates the sequence,
				/// not when the method is invoked.
				/// </summary>
				protected override IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> GetPropertyMetadataAttributes() {
					// Both values are static members of AbstractWidget and are read at enumeration
					// time. The descriptor and its metadata therefore always come from the same
					// shared source and stay matched.
					yield return BridaNia.RuntimeCommon.Pair.Create(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
				}
			}
		}
	}
}
#endregion
