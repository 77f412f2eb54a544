/*
 * Checks whether a query can be built for a widget and types, reporting its name and icon, or
 * tries to create it.
 */
using ServiceStudio.PluginAPI.Commands;

namespace ServiceStudio.PluginAPI.Model.UI
{
	public interface IQueryOperationsProvider
	{
		bool TestCreateQuery(IWidget widget, IType masterType, IType types, out string operationName, out IIcon operationIcon, bool withFiler = false);
		bool TryCreateQuery(IWidget widget, IType masterType, IType types, IContext context, out string queryName, bool withFiler = false);
	}
}
