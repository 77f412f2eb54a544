/*
 * Describes what a placeholder widget exposes to scope lookup. Its nested scope entry extends the
 * top-level widget scope entry and reports exactly one child: a runtime property called Id, of
 * text kind. An iterator produces the child list lazily, so nothing is built until a caller walks
 * Children. The property is tied back to this entry and to the context the entry carries.
 */
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.Model;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.RuntimeCommon;
using ServiceStudio.Telemetry;
using SysType = System.Type;
namespace ServiceStudio.Model;

public static partial class NRWebWidgets
{
    public sealed partial class Placeholder : AbstractTopLevelWidget, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Mobile.Widgets.IMobileWidget, BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature, BridaNia.Model.UI.Mobile.Widgets.IPlaceholderWidget, BridaNia.Model.UI.Mobile.Widgets.IPlaceholderWidgetSignature, ServiceStudio.Model.Interfaces.IClientPlaceholderWidget, ServiceStudio.Model.Interfaces.IPlaceholderWidget, IArgumentParameter, IReferedByName, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IWidgetWithFormatting, ServiceStudio.Model.Interfaces.IUserVisibleReferenceableElement, ServiceStudio.Model.Interfaces.IReferenceableElement, ServiceStudio.Model.Interfaces.IGridChildWidgetWithHeight, ServiceStudio.Model.Interfaces.IGridChildWidget, ServiceStudio.Model.Interfaces.IObjectWithSizeProperties, ServiceStudio.Model.Interfaces.IObjectWithExtendedEvents, ServiceStudio.Model.Interfaces.ITopLevelWidgetParent, ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IPlaceholder, ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractNRWebWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.PluginAPI.Model.IReferenceableObject, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets, ServiceStudio.PluginAPI.Model.UI.IBuiltinWidget
    {
        new private partial class PlaceholderScopeEntry : AbstractTopLevelWidget.AbstractTopLevelWidgetScopeEntry
        {
            /// <summary>
            /// Replaces the base entry's child list rather than adding to it, because the getter
            /// never calls the base Children. Any children the top-level widget entry would report
            /// are not part of this sequence, which always has exactly one element.
            /// </summary>
            public override System.Collections.Generic.IEnumerable<ServiceStudio.Scope.ScopeEntry> Children
            {
                // As an iterator, this body reruns on every enumeration. Two foreach passes over
                // Children therefore yield two distinct RuntimeProperty objects, so a caller that
                // compares children by reference needs to keep the one it first received.
                get
                {
                    // The entry passes itself as owner and forwards context, which is not declared
                    // in this class and comes from the base entry or another part of it. The
                    // property is named Id and typed as Text, and the true flag is passed through
                    // unchanged.
                    yield return new ServiceStudio.Scope.RuntimeProperty(this, context, "Id", true, BridaNia.RuntimeCommon.TypeKind.Text);
                }
            }
        }
    }
}
