namespace ServiceStudio.Model.PropertyDescriptors
{
    /// <summary>
    /// Marks the size descriptors of widgets placed in a grid (width and horizontal margin).
    /// </summary>
    public interface ISizePropertyDescriptor
    {
    }
}
