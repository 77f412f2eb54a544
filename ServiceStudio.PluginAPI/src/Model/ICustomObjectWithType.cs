using BridaNia.Model.Plugins;

namespace ServiceStudio.PluginAPI.Model
{
    /// <summary>
    /// A custom object that holds a data type (custom action inputs and outputs, structure
    /// attributes).
    /// </summary>
    public interface ICustomObjectWithType : ICustomObject, IModelObjectWithType
    {
        BridaNia.Model.IProperty TypePropertyDescriptor { get; }

        void SetType(IType type);

        /// <summary>
        /// The element kind matters only for lists and records; plugins set a basic type with the kind alone.
        /// </summary>
        void SetType(TypeKind type, TypeKind elementType = TypeKind.Undefined);

        void SetType(TypeKind type, IStructureType elementType);
    }
}
