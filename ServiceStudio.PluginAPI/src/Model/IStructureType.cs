using System.Collections.Generic;

namespace ServiceStudio.PluginAPI.Model
{
    /// <summary>
    /// A record type: a structure or an entity, with its fields.
    /// </summary>
    public interface IStructureType : IType, IReferenceableObject, IModelObjectWithName, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.DragDrop.ICustomizableDataSource
    {
        IEnumerable<IStructureField> Fields { get; }

        /// <summary>
        /// The identifier field of an entity; null for a structure.
        /// </summary>
        IStructureField Identifier { get; }

        IStructureField LabelOrFirstAttribute { get; }

        bool IsAnonymous { get; }

        bool IsStaticEntity { get; }

        bool ExposeCreateAndChangeActions { get; }

        /// <summary>
        /// The image file of the icon the IDE shows for the type.
        /// </summary>
        string Icon { get; }
    }
}
