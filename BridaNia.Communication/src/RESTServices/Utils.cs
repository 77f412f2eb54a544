/*
 * Builds request URLs for the REST clients, creates the HTTP client wrapper, and turns failed HTTP
 * responses into exceptions whose messages all start with ExceptionMessagePrefix.
 * GetResponseException chooses the exception from the status code alone.
 * GetResponseExceptionWithErrorDetails maps more codes and also reads the response body to append
 * the server's details.
 */
using System.Net;
using System.Net.Http;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using BridaNia.Communication.RESTServices.Exceptions;
using BridaNia.RuntimeCommon;
using System;
using System.Net.Security;
using Newtonsoft.Json;

namespace BridaNia.Communication.RESTServices
{
    public static class Utils
    {
        public const string ExceptionMessagePrefix = "There was an error while contacting the server: ";
        /// <summary>
        /// The same comma joins URL parameters in BuildUrl and the detail entries in
        /// GetExceptionMessageWithDetails.
        /// </summary>
        private const string urlParametersSeparator = ",";
        /// <summary>
        /// Creates the url for a REST service request.
        /// </summary>
        /// <param name="uriScheme">The protocol of the Rest API (http, https, ...)</param>
        /// <param name="hostname">The hostname of the API</param>
        /// <param name="baseUrl">The base URL of the REST API</param>
        /// <param name="resource">The resource URL with the format Controller/Action</param>
        /// <param name="parameters">List of parameters to add (params string[])</param>
        public static string BuildUrl(string uriScheme, string hostname, string baseUrl, string resource, params string[] parameters)
        {
            return $"{uriScheme}://{hostname}/{baseUrl}/{resource}/{string.Join(urlParametersSeparator, parameters)}";
        }
        internal static HttpCommunicationClient CreateHttpCommunicationClient(bool ignoreCertificateValidation)
        {
            // When the flag is set, the callback returns true for every certificate and every
            // policy error, so the handshake accepts any server certificate. Otherwise the client
            // is built without a handler.
            if (ignoreCertificateValidation)
            {
                HttpClientHandler httpClientHandler = new HttpClientHandler
                {
                    ServerCertificateCustomValidationCallback =
                        (
                            HttpRequestMessage httpRequestMessage,
                            X509Certificate2 httpsCertificate2,
                            X509Chain x509Chain,
                            SslPolicyErrors sslPolicyErrors) => true
                };
                return new HttpCommunicationClient(httpClientHandler);
            }

            return new HttpCommunicationClient();
        }

        /// <summary>
        /// Gets the exception message.
        /// </summary>
        /// <remarks>
        /// Generates an exception message for an HttpResponseCode.
        /// </remarks>
        /// <param name="statusCode">The status code.</param>
        /// <returns></returns>
        public static string GetExceptionMessage(HttpStatusCode statusCode)
        {
            return $"{ExceptionMessagePrefix}The server has returned the status code '{statusCode}'.";
        }

        /// <summary>
        /// Get the according exeption for a status message
        /// </summary>
        /// <param name="response">The Http Response</param>
        /// <returns>Corresponding Exeption</returns>
        public static Exception GetResponseException(HttpResponseMessage response)
        {
            // 401 becomes UnauthorizedAccessException, 403 becomes AuthenticationException, and
            // every other code becomes a plain Exception. For example, 404 gives "...returned the
            // status code 'NotFound'."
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
        /// Beyond 401 and 403, this also maps 404 to NotFoundException and 400 to
        /// BadRequestException. Each message carries the server's error details when the body has
        /// them.
        /// </summary>
        public static Exception GetResponseExceptionWithErrorDetails(HttpResponseMessage response)
        {
            switch (response.StatusCode)
            {
                case HttpStatusCode.Unauthorized:
                    return new UnauthorizedAccessException(GetExceptionMessageWithDetails(response));

                case HttpStatusCode.Forbidden:
                    return new AuthenticationException(GetExceptionMessageWithDetails(response));
                
                case HttpStatusCode.NotFound:
                    return new NotFoundException(GetExceptionMessageWithDetails(response));

                case HttpStatusCode.BadRequest:
                    return new BadRequestException(GetExceptionMessageWithDetails(response));

                default:
                    return new Exception(GetExceptionMessageWithDetails(response));
            }
        }

        private static string GetExceptionMessageWithDetails(HttpResponseMessage response)
        {
            HttpStatusCode statusCode = response.StatusCode;
            ErrorDetails errorDetails;
            // A body that is not valid JSON throws JsonException, which is caught so the message
            // falls back to the status code alone. An empty body deserializes to null and takes
            // the same path.
            try { errorDetails = JsonConvert.DeserializeObject<ErrorDetails>(response.Content.ReadAsStringSync()); }
            catch (JsonException) { errorDetails = null; }
            // Null details or an empty ResponseDetails add nothing. For example, 400 with details
            // ["x", "y"] ends "status code 'BadRequest'. Details: x,y", with no closing period,
            // unlike GetExceptionMessage.
            string errorDetailsString = errorDetails == null || errorDetails.ResponseDetails.IsNullOrEmpty()
                ? ""
                : ". Details: " + string.Join(urlParametersSeparator, errorDetails.ResponseDetails);
            return $"{ExceptionMessagePrefix}The server has returned the status code '{statusCode}'{errorDetailsString}";
        }

    }
}
