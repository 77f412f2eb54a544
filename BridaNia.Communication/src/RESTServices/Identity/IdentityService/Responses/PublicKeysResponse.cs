/*
 * Identity service response that carries an array of JSON Web Keys, stored as given, next to the
 * HTTP message and raw body from the base.
 */
using System.Net.Http;

using Microsoft.IdentityModel.Tokens;
using BridaNia.Communication.Json.Serializers.Newtonsoft.Converters;

namespace BridaNia.Communication.RESTServices.Identity.IdentityService.Responses
{
    public class PublicKeysResponse : IdentityServiceResponse
    {
        public JsonWebKey[] PublicKeys { get; }

        public PublicKeysResponse(HttpResponseMessage httpMessage, JsonWebKey[] keys, string rawResponse) : base(httpMessage, rawResponse)
        {
            this.PublicKeys = keys;
        }
    }
}
