namespace ServiceStudio.PluginAPI.Model
{
    /// <summary>
    /// A model object that holds a value of a data type (a parameter, a variable, an attribute).
    /// </summary>
    public interface IModelObjectWithType : IModelObject
    {
        IType Type { get; }
    }
}
