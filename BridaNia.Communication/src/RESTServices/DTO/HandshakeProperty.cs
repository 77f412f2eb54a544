/*
 * Maps a JSON object's "id" and "value" members onto a name/value pair.
 */
using Newtonsoft.Json;

namespace BridaNia.Communication.RESTServices.DTO {
	public class HandshakeProperty {
		[JsonProperty("id")]
		public string Name { get; set; }

		[JsonProperty("value")]
		public string Value { get; set; }
	}
}
