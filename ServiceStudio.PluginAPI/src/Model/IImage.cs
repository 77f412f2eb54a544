/*
 * A referenceable, draggable image model object exposing its name.
 */
using BridaNia.Model;
using ServiceStudio.PluginAPI.DragDrop;

namespace ServiceStudio.PluginAPI.Model;

public interface IImage : IReferenceableObject, IDraggableModelObject<IImage>
{
	public string Name { get; }
}
