using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model.Interfaces
{
    /// <summary>
    /// Input parameter that may be marked optional only when CanBeOptional allows it.
    /// </summary>
    public interface IInputParameter : IInputOrReferenceParameter
    {
        string Name { get; }
        bool IsMandatory { get; set; }
        bool CanBeOptional { get; }
    }
}
