namespace ServiceStudio.Model.PropertyDescriptors
{
    /// <summary>
    /// Marks the descriptors of the action an Execute Action node runs.
    /// </summary>
    public interface IExecuteActionTargetPropertyDescriptor
    {
    }
}
