/*
 * Declares a single read-only string Name property and no base interface.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IRuntimePropertyBinding
    {
        string Name { get; }
    }
}
