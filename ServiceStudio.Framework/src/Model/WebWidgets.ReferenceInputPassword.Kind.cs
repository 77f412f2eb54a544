/*
 * Defines the kind descriptor for the reference password input widget as a nested Kind type built
 * on AbstractReferenceInputKind with itself as the type argument. ReferenceInput's Kind uses that
 * same base and declares nothing. This Kind differs in one way: it overrides the property-metadata
 * query. The override yields one pair, binding AbstractWidget's custom style property descriptor
 * to its metadata, so this kind supplies its own metadata for that property.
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
		public sealed partial class ReferenceInputPassword : AbstractReferenceInput, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.IInputPasswordWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IInputPassword, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractInput, ServiceStudio.Model.Interfaces.ISubmittableWidget, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting, ServiceStudio.Model.Interfaces.IGridChildWidget, ServiceStudio.Model.Interfaces.IObjectWithSizeProperties, ServiceStudio.Model.Interfaces.IWidgetWithMandatory, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidgetWithParentEditRecordAndValidation, ServiceStudio.Model.Interfaces.IWidgetWithParentEditRecordAndValidation, ServiceStudio.Model.Interfaces.IWidgetWithParentEditRecord, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidgetWithParentEditRecord, ServiceStudio.Model.Interfaces.IWidgetWithVisibility, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget {

			public sealed partial class Kind : AbstractReferenceInputKind<Kind> {
				/// <summary>
				/// The override does not chain to base.GetPropertyMetadataAttributes, so every
				/// enumeration produces exactly one pair and none of the inherited entries. As an
				/// iterator, the body is deferred until the sequence is enumerated, and it restarts
				/// on each new enumeration.
				/// </summary>
				protected override IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> GetPropertyMetadataAttributes() {
					// The descriptor and metadata are taken from the same AbstractWidget static
					// pair that the inline expression kind uses. Both kinds therefore report
					// identical custom style metadata.
					yield return BridaNia.RuntimeCommon.Pair.Create(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
				}
			}
		}
	}
}
#endregion
