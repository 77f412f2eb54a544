/*
 * Login details contract: host, user name, secret and whether to skip saving the secret.
 */
namespace BridaNia.Communication.Identity.Login {
	public interface ILoginInfoBase {
		HostInfo HostInfo { get; set; }
		string UserName { get; set; }
		string Secret { get; set; }
		bool DoNotSaveSecret { get; set; }

		string GetSecretForWebServiceRequest();

		void ResetSecret();
	}
}
