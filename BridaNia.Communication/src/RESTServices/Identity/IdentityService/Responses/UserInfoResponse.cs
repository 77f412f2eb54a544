/*
 * Identity service response that carries OpenID user info, next to the HTTP message and raw body
 * kept by the base class.
 */
using System.Net.Http;

using BridaNia.Communication.RESTServices.DTO;

namespace BridaNia.Communication.RESTServices.Identity.IdentityService.Responses
{
    public class UserInfoResponse : IdentityServiceResponse
    {
        public OpenIdUserInfo UserInfo { get;  }

        public UserInfoResponse(HttpResponseMessage httpMessage, OpenIdUserInfo userInfo, string rawResponse) : base(httpMessage, rawResponse)
        {
            this.UserInfo = userInfo;
        }
    }
}
