/*
 * Tells whether an identity-service failure was a 404 from the server API.
 */
using System.Net;

using BridaNia.Communication.Rest;
using BridaNia.Communication.Rest.Exceptions;

namespace BridaNia.Communication.Identity.Exceptions {

    public static class IdentityServiceExceptionExtensions {

        public static bool IsServerAPINotFoundError(this IdentityServiceException identityServiceException) {

            // A NotFoundException, as found by ContainsExceptionOfType, is checked first.
            if(identityServiceException.ContainsExceptionOfType<NotFoundException>(out var _)) {
                return true;
            }

            // Otherwise only the direct inner exception is examined. It must be a WebException
            // with a protocol error whose response is an HttpWebResponse with status 404.
            var webException = identityServiceException.InnerException as WebException;

            if (webException != null) {
                if (webException.Status == WebExceptionStatus.ProtocolError) {
                    var resp = webException.Response as HttpWebResponse;
                    if (resp != null)
                        return resp.StatusCode == HttpStatusCode.NotFound;
                }
            }

            return false;
        }
    }
}
