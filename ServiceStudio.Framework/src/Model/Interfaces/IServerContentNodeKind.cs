/*
 * Server content node kind that names the draggable widget kinds used for expressions, containers,
 * an alternative container, and default record and record-list composites.
 */
using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.Model.Interfaces
{
    public interface IServerContentNodeKind : ICommonContentNodeKind
    {
        IDraggableKind ExpressionWidgetKind { get;}
        IDraggableKind ContainerWidgetKind { get;}        
        IDraggableKind AlternativeContainerWidgetKind { get; }
        IDraggableKind DefaultRecordCompositeWidgetKind { get; }
        IDraggableKind DefaultRecordListCompositeWidgetKind { get; }
    }
}
