/*
 * Decides whether a host exposes an OpenID Connect discovery document under identity/ by issuing
 * one HTTPS GET and treating a not-found failure as absence.
 */
using System;
using BridaNia.Communication.Identity;
using BridaNia.Communication.Identity.Identity;
using BridaNia.Communication.Rest;
using BridaNia.Communication.Identity.Exceptions;


namespace ServiceStudio.ServerCommunications.Phoenix {

    public static class PhoenixEnvironmentHelper {

        private const string Well_Known_Endpoint = "identity/.well-known/openid-configuration";

        public static bool HasIdentityWellKnownEndpoint(IRestService service, string sanitizedHostname) {

            try {
                string wellKnownEndpoint = $"{Uri.UriSchemeHttps}://{sanitizedHostname}/{Well_Known_Endpoint}";

                if (!Uri.TryCreate(wellKnownEndpoint, UriKind.Absolute, out Uri? tarWellKnownEndpoint)) {
                    throw new IdentityServiceException(BridaNia.Communication.Identity.Identity.IdentityService.OperationFailType.FailedToCheckIfIsPhoenixLogin, $"Phoenix Environment Exception: {wellKnownEndpoint} Uri can not be built");
                }

                // The response body is ignored. Any completed call means true and
                // NotFoundException means false. Every other exception, including the one thrown
                // above for a URI that cannot be built, reaches the caller.
                service.Get(new HttpRequestParameters(tarWellKnownEndpoint));
                return true;
            }
            catch (NotFoundException) {
                return false;
            }
        }
    }
}
