namespace ServiceStudio.PluginAPI.Model
{
    /// <summary>
    /// A model object that other objects can refer to (by its key), and that the IDE shows with
    /// an icon.
    /// </summary>
    public interface IReferenceableObject : IModelObject
    {
        string Icon { get; }
    }
}
