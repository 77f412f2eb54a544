/*
 * Static holder of four string constants naming identity clients; because they are const, their
 * values are compiled into every assembly that references them.
 */
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BridaNia.Communication.Identity.DTOs;

namespace BridaNia.Communication.Identity.Identity {
	public static class IdentityClients {

		public const string ServiceStudio = "service_studio";
		public const string ServiceCenter = "service_center";
		public const string ConfigurationTool = "configuration_tool";
		public const string IntegrationStudio = "integration_studio";
	}
}
