/*
 * String constants naming four identity clients, as exact lowercase values with underscores
 * between words.
 */
namespace BridaNia.Communication.RESTServices.Identity {
	public static class IdentityClients {
		public const string ServiceStudio = "service_studio";

		public const string ServiceCenter = "service_center";

		public const string ConfigurationTool = "configuration_tool";

		public const string IntegrationStudio = "integration_studio";

	}
}
