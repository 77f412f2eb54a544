/*
 * Maps a JSON object's "name" and "status" members onto Name and Value.
 */
using Newtonsoft.Json;

namespace BridaNia.Communication.RESTServices.DTO {
	public class HealthStatus {
		[JsonProperty("name")]
		public string Name { get; set; }

		[JsonProperty("status")]
		public string Value { get; set; }
	}
}
