namespace ServiceStudio.Model.Interfaces
{
    /// <summary>
    /// A data type made of attributes (a record type, or an anonymous record or list type), as opposed to a basic
    /// type; code checks for it with "is ICompoundType".
    /// </summary>
    public interface ICompoundType
    {
    }
}
