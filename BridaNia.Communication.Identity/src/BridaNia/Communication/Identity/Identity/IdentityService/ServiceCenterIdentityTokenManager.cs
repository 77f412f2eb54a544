/*
 * Concrete token manager whose server-call scopes are the single scope "sc.acc". ForServiceStudio
 * is one shared instance created at type initialization.
 */
namespace BridaNia.Communication.Identity.Identity.IdentityService {

    public class ServiceCenterIdentityTokenManager : IdentityServiceTokenManager {

        public static ServiceCenterIdentityTokenManager ForServiceStudio { get; } = new ServiceCenterIdentityTokenManager();

        private readonly string[] ForServiceStudioScopes = new string[] { "sc.acc" };

        protected override string[] ServerCallScopes => ForServiceStudioScopes;
    }
}
