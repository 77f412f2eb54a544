/*
 * Login details for a host: user name, secret, a flag against saving the secret, and operations to
 * fetch or reset it.
 */
namespace BridaNia.Communication.Login {
	public interface ILoginInfoBase {
		public HostInfo HostInfo { get; set; }
		public string UserName { get; set; }
		public string Secret { get; set; }
		public bool DoNotSaveSecret { get; set; }

		public string GetSecretForWebServiceRequest();
		public void ResetSecret();
	}
}
