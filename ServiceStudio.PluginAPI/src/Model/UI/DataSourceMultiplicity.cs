/*
 * Row count a data source is described as supplying: any, multiple, or single.
 */
namespace ServiceStudio.PluginAPI.Model.UI;

public enum DataSourceMultiplicity
{
	Any,

	MultipleRows,

	SingleRow
}
