namespace ServiceStudio.PluginAPI.Model
{
    /// <summary>
    /// A model object that other objects can refer to (by its key).
    /// </summary>
    public interface IReferenceableObject : IModelObject
    {
    }
}
