
/*
 * Marks an input parameter provider as a destination and adds a frequent-destination flag.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface  IDestination : IInputParametersProvider
    {
		bool IsFrequentDestination { get; }
	}
}
