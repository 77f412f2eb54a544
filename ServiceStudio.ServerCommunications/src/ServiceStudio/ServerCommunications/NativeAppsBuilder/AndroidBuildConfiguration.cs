/*
 * Groups Android keystore, alias, application id, build type and locked version settings as
 * strings; lacking JsonProperty attributes, Newtonsoft.Json keys them by property name by default.
 */
using Newtonsoft.Json;

namespace ServiceStudio.ServerCommunications.NativeAppsBuilder
{
	/// <summary>
	/// Serializable Android build configuration object.
	/// </summary>
	public class AndroidBuildConfiguration
	{
		public string Keystore { get; set; }
		public string KeystoreFilename { get; set; }
		public string KeystorePassword { get; set; }
		public string Alias { get; set; }
		public string AliasPassword { get; set; }
		public string ApplicationId { get; set; }
		public string BuildType { get; set; }
		public string LockedMABSVersion { get; set; }
	}
}
