/*
 * A named, draggable action usable as a customizable data source; reports whether it outputs a
 * record list.
 */
using BridaNia.Model;
using ServiceStudio.PluginAPI.DragDrop;

namespace ServiceStudio.PluginAPI.Model
{
    public interface IReferenceAction : IModelObjectWithName, ICustomizableDataSource, IDraggableModelObject<IReferenceAction>
    {
        bool HasOutputOfRecordListType();
    }
}
