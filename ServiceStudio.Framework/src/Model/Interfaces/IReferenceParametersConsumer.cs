namespace ServiceStudio.Model.Interfaces
{
    /// <summary>
    /// An object whose arguments fill the reference parameters of its provider (ServiceStudio.Presenter's reference parameter argument
    /// descriptors, the child-type filters of the generated widgets).
    /// </summary>
    public interface IReferenceParametersConsumer : IArgumentParametersConsumer<IReferenceParameter>
    {
    }
}
