/*
 * Exposes a structure or entity field to plugins as a typed, named, referenceable and draggable
 * object. Its display tests take the screen or block that would show it.
 */
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.PluginAPI.Model
{
    /// <summary>
    /// A field (attribute) of a structure or entity.
    /// </summary>
    public interface IStructureField : IModelObjectWithType, IReferenceableObject, IModelObjectWithName, ServiceStudio.PluginAPI.DragDrop.IDraggableType
    {
        IStructureType ParentStructure { get; }
        int? Length { get; set; }
        int? Decimals { get; set; }
        bool IsMandatory { get; set; }
        bool IsAutoNumber { get; }
        string Label { get; }
        bool IsPictureField(IContentNode owner);
        bool IsAppropriateToBeDisplayed(IContentNode owner);
    }
}
