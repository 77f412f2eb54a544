/*
 * Helpers for REST calls that build request URLs and create HttpClient instances whose certificate
 * check is either bypassed or deferred to TrustWhitelistCertificatePolicy. They also turn failed
 * responses into exceptions sharing one message prefix.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;

namespace BridaNia.Communication.Identity.RESTUtils
{
    public static class Utils
    {
        public const string ExceptionMessagePrefix = "There was an error while contacting the server: ";

        public static string BuildUrl(string uriScheme, string hostname, string baseUrl, string resource, params string[] parameters)
            => $"{uriScheme}://{hostname}/{baseUrl}/{resource}?{string.Join("&", parameters)}";


        public static HttpClient GetHttpClient(bool ignoreCertificateValidation)
            => new HttpClient(GetClientHandler(ignoreCertificateValidation));

        public static string GetExceptionMessage(HttpStatusCode statusCode)
            => $"{ExceptionMessagePrefix}Response status code does not indicate success: {statusCode} (GenericStatusCodeText).";

        public static Exception GetResponseException(HttpResponseMessage response)
        {
            // 401 maps to UnauthorizedAccessException and 403 to AuthenticationException; every
            // other status, success codes included, maps to a plain Exception.
            switch (response.StatusCode)
            {
                case HttpStatusCode.Unauthorized:
                    return new UnauthorizedAccessException(GetExceptionMessage(response.StatusCode));
                case HttpStatusCode.Forbidden:
                    return new AuthenticationException(GetExceptionMessage(response.StatusCode));
                default:
                    return new Exception(GetExceptionMessage(response.StatusCode));
            }
        }

        /// <summary>
        /// Each call builds a new handler. Its callback accepts when validation is ignored or there
        /// are no SSL errors, rejects when the request is null, and otherwise leaves the decision
        /// to TrustWhitelistCertificatePolicy.ValidateServerCertificate.
        /// </summary>
        private static HttpClientHandler GetClientHandler(bool ignoreCertificateValidation)
            => new HttpClientHandler()
            {
                ServerCertificateCustomValidationCallback = (request, certificate, chain, errors) => ignoreCertificateValidation ? true : errors == System.Net.Security.SslPolicyErrors.None ? true : request == null ? false : TrustWhitelistCertificatePolicy.ValidateServerCertificate<HttpRequestMessage>(request.RequestUri, request, errors)
            };
    }
}
