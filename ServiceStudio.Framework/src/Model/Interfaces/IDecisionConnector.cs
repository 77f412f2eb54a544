/*
 * Declares a single readable and writable string Name property; it extends no other interface.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IDecisionConnector
    {
        string Name { get; set; }
    }
}
