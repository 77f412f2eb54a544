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
	using BridaNia.Internal.Common;

	partial class WebWidgets {
		public sealed partial class ReferenceInputFilename : AbstractReferenceTopLevelWidgetWithParentEditRecord, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.IInputFilenameWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IInputFilename, ServiceStudio.Model.Interfaces.ISubmittableWidget, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting, ServiceStudio.Model.Interfaces.IGridChildWidget, ServiceStudio.Model.Interfaces.IObjectWithSizeProperties, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidgetWithParentEditRecord, ServiceStudio.Model.Interfaces.IWidgetWithVisibility, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IWidgetWithParentEditRecord, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget {

			public sealed partial class Kind : AbstractReferenceTopLevelWidgetWithParentEditRecordKind<Kind> {
				/// <summary>
				/// Carries the same extended properties collection as the input kinds. This works
				/// because this kind derives directly from
				/// AbstractReferenceTopLevelWidgetWithParentEditRecord, the type that defines the
				/// metadata.
				/// </summary>
				protected override IEnumerable<CollectionMetadata> GetCollectionMetadataAttributes() {
					// The collection metadata is the static instance owned by the base type, not a
					// copy specific to this kind.
					yield return AbstractReferenceTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
				}
				/// <summary>
				/// Exposes the same set of size and margin properties as the text input, in the
				/// same order. The difference is that the descriptors here are reached through
				/// ReferenceInputFilename instead of AbstractReferenceInput, because this type does
				/// not derive from AbstractReferenceInput.
				/// </summary>
				protected override IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> GetPropertyMetadataAttributes() {
					yield return BridaNia.RuntimeCommon.Pair.Create(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
					// Referencing the descriptors through this class resolves them through its own
					// inheritance chain. The shown code does not prove that these are the same
					// instances the text input yields.
					yield return BridaNia.RuntimeCommon.Pair.Create(ReferenceInputFilename.WidthPropertyDescriptor, ReferenceInputFilename.WidthPropertyMetadata);
					yield return BridaNia.RuntimeCommon.Pair.Create(ReferenceInputFilename.MarginLeftPropertyDescriptor, ReferenceInputFilename.MarginLeftPropertyMetadata);
					yield return BridaNia.RuntimeCommon.Pair.Create(ReferenceInputFilename.MarginTopPropertyDescriptor, ReferenceInputFilename.MarginTopPropertyMetadata);
					// As with the text input, there is an effective width and an effective left
					// margin, but no effective top margin.
					yield return BridaNia.RuntimeCommon.Pair.Create(ReferenceInputFilename.EffectiveWidthPropertyDescriptor, ReferenceInputFilename.EffectiveWidthPropertyMetadata);
					yield return BridaNia.RuntimeCommon.Pair.Create(ReferenceInputFilename.EffectiveMarginLeftPropertyDescriptor, ReferenceInputFilename.EffectiveMarginLeftPropertyMetadata);
				}
			}
		}
	}
}
#endregion
