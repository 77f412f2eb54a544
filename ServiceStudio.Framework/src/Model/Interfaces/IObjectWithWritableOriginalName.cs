using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model.Interfaces
{
    /// <summary>
    /// This interface represents an Object that has a low level Name property. For instance, has other names, like screen names ("actionName"), because its identifier 
    /// doesn't match the global user friendly name. This Interface gives the user friendly name low level name capability. 
    /// </summary>
    public interface IObjectWithWritableOriginalName : IObjectWithOriginalName, IObjectWithWritableName 
    {
        // Add setter
        new string OriginalName { get; set; }
    }
}
