namespace ServiceStudio.Model.Interfaces
{
    /// <summary>
    /// A data type of the model, as the interfaces of the type kinds (entity references, anonymous
    /// types, ...) see it; AsAbstractType reaches the model object behind it.
    /// </summary>
    public interface IType : IObject
    {
        AbstractType AsAbstractType { get; }
    }
}
