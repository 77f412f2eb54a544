/*
 * Joins IDestination and IScreenFlowNode, and adds only a read-only IsFrequentDestination flag.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IDestinationWithUrl : IDestination, IScreenFlowNode
    {
        bool IsFrequentDestination { get; }
    }
}
