/*
 * Returns a new DiffMappingService, typed as IDiffMappingService, on each call.
 */
using ServiceStudio.Framework.Merge.LCS.Implementations;

namespace ServiceStudio.Framework.Merge.LCS
{
	public class DiffMappingServiceProvider
	{
		public static IDiffMappingService CreateDiffMappingService()
		{
			return new DiffMappingService();
		}
	}
}
