/*
 * Writable-name object exposing CustomName, NamePrefix and whether CustomName is a suffix.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithCalculatedName : IObjectWithWritableName
    {
        string CustomName { get; }
        bool CustomNameIsSuffix { get; }
        string NamePrefix { get; }
    }
}
