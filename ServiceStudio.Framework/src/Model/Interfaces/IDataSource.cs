/*
 * Describes a named data source by its element type, its previewable attributes and whether joins
 * may use it.
 */
using BridaNia.ObjectKeys;
using System.Collections.Generic;

namespace ServiceStudio.Model.Interfaces
{
	public interface IDataSource : IReferedByName
	{
		AbstractType ElementType { get; }
		IEnumerable<IDataSourceAttribute> PreviewableAttributes { get; }

		bool IsAllowedInJoins { get; }
	}
}
