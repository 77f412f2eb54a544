/*
 * Shared static slot for the IRestService; it is null until some code assigns it.
 */
using BridaNia.Communication.Rest;

namespace BridaNia.Communication.RESTServices
{
	public static class RestServiceProvider
	{
		public static IRestService Instance;
	}
}
