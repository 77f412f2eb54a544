/*
 * Lists the custom events exposed by an object that is referred to by name.
 */
using System.Collections.Generic;

namespace ServiceStudio.Model.Interfaces
{
	public interface ICustomEventsProvider : IReferedByName
	{
		IEnumerable<ICustomEvent> CustomEvents { get; }
	}
}
