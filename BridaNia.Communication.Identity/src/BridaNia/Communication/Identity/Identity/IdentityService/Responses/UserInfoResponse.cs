/*
 * Identity-service response carrying parsed OpenID user info together with the HTTP message and a
 * raw body that may be null.
 */
using BridaNia.Communication.Identity.DTOs;

namespace BridaNia.Communication.Identity.Identity.IdentityService.Responses {

    public class UserInfoResponse : IdentityServiceResponse {

        private readonly OpenIdUserInfo userInfo;

        public OpenIdUserInfo UserInfo => userInfo;

        public UserInfoResponse(HttpResponseMessage httpMessage, OpenIdUserInfo userInfo, string? rawResponse) 
            : base(httpMessage, rawResponse) {
            this.userInfo = userInfo;
        }
    }
}
