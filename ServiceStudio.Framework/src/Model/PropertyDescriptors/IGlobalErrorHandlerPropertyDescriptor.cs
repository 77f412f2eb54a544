namespace ServiceStudio.Model.PropertyDescriptors
{
    /// <summary>
    /// Marks the descriptor of a module's global exception handler flow.
    /// </summary>
    public interface IGlobalErrorHandlerPropertyDescriptor
    {
    }
}
