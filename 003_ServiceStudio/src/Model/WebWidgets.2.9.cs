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
		public sealed partial class ReferenceInput : AbstractReferenceInput, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.IInputWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IInput, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractInput, ServiceStudio.Model.Interfaces.ISubmittableWidget, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting, ServiceStudio.Model.Interfaces.IGridChildWidget, ServiceStudio.Model.Interfaces.IObjectWithSizeProperties, ServiceStudio.Model.Interfaces.IWidgetWithMandatory, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidgetWithParentEditRecordAndValidation, ServiceStudio.Model.Interfaces.IWidgetWithParentEditRecordAndValidation, ServiceStudio.Model.Interfaces.IWidgetWithParentEditRecord, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidgetWithParentEditRecord, ServiceStudio.Model.Interfaces.IWidgetWithVisibility, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget {

			public sealed partial class Kind : AbstractReferenceInputKind<Kind> {
				/// <summary>
				/// Declares the collections this kind carries. The only collection is the extended
				/// properties collection, taken from
				/// AbstractReferenceTopLevelWidgetWithParentEditRecord and shared with the file
				/// upload and password kinds.
				/// </summary>
				protected override IEnumerable<CollectionMetadata> GetCollectionMetadataAttributes() {
					// The metadata comes from the parent edit record base rather than from
					// AbstractReferenceInput. The yielded instance is therefore the same one the
					// other kinds yield.
					yield return AbstractReferenceTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
				}
				/// <summary>
				/// Lists style, size and margin property metadata for the text input, in a fixed
				/// sequence. Any consumer that walks the enumeration sees the properties in this
				/// order. Adding or removing a pair changes which properties the kind exposes.
				/// </summary>
				protected override IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> GetPropertyMetadataAttributes() {
					yield return BridaNia.RuntimeCommon.Pair.Create(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
					// Width, margins and their effective counterparts come from
					// AbstractReferenceInput, so they are shared with every kind derived from it
					// that chooses to yield them.
					yield return BridaNia.RuntimeCommon.Pair.Create(AbstractReferenceInput.WidthPropertyDescriptor, AbstractReferenceInput.WidthPropertyMetadata);
					yield return BridaNia.RuntimeCommon.Pair.Create(AbstractReferenceInput.MarginLeftPropertyDescriptor, AbstractReferenceInput.MarginLeftPropertyMetadata);
					yield return BridaNia.RuntimeCommon.Pair.Create(AbstractReferenceInput.MarginTopPropertyDescriptor, AbstractReferenceInput.MarginTopPropertyMetadata);
					// The effective width and effective left margin are listed next to the plain
					// width and left margin, so both forms are exposed. No effective top margin is
					// yielded, so only the plain top margin is available for it.
					yield return BridaNia.RuntimeCommon.Pair.Create(AbstractReferenceInput.EffectiveWidthPropertyDescriptor, AbstractReferenceInput.EffectiveWidthPropertyMetadata);
					yield return BridaNia.RuntimeCommon.Pair.Create(AbstractReferenceInput.EffectiveMarginLeftPropertyDescriptor, AbstractReferenceInput.EffectiveMarginLeftPropertyMetadata);
				}
			}
		}
	}
}
#endregion
