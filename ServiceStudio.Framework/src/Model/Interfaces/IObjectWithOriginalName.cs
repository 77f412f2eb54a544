/*
 * Object with a mutable, writable name that also exposes an OriginalName.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithOriginalName : IReadOnlyObjectWithMutableName, IObjectWithWritableName
    {
        string OriginalName { get; }
    }
}
