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
        /// <summary>
        /// The element type the parameter's lambda argument is evaluated for; null when the parameter takes no lambda.
        /// </summary>
        AbstractType LambdaParameterType { get; }
        bool IsIndeedWatchable { get; }
    }
}
