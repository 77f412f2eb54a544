using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.PluginAPI.Model
{
    /// <summary>
    /// A field (attribute) of a structure or entity.
    /// </summary>
    public interface IStructureField : IModelObjectWithType, IReferenceableObject, IModelObjectWithName
    {
        IStructureType ParentStructure { get; }
        int? Length { get; }
        int? Decimals { get; }
        bool IsMandatory { get; }
        bool IsAutoNumber { get; }
        string Label { get; }
        bool IsPictureField(IContentNode owner);
        bool IsAppropriateToBeDisplayed(IContentNode owner);
    }
}
