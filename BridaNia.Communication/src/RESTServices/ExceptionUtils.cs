/*
 * Turns a failed HTTP response into a typed exception whose message carries the status and any
 * error strings the body lists. The status code selects the exception type, and the message is
 * built separately by parsing the body as ErrorDetails.
 */
using System;
using System.Net.Http;
using System.Security.Authentication;
using BridaNia.Communication.Identity.DTOs;
using BridaNia.Communication.RESTServices.Databases;
using Newtonsoft.Json;
using System.Net;
using BridaNia.RuntimeCommon;

namespace BridaNia.Communication.RESTServices
{
    public static class ExceptionUtils
    {
        const string BRIDANIA_ERROR_DETAIL_SEPARATOR = ",";

        public static Exception GetResponseExceptionWithErrorDetails(HttpResponseMessage response)
        {
            switch (response.StatusCode)
            {
                // 401 maps to UnauthorizedAccessException and 403 to AuthenticationException;
                // statuses without a case get a plain Exception.
                case HttpStatusCode.Unauthorized:
                    return new UnauthorizedAccessException(GetExceptionMessage(response));
                case HttpStatusCode.Forbidden:
                    return new AuthenticationException(GetExceptionMessage(response));
                case HttpStatusCode.NotFound:
                    return new NotFoundException(GetExceptionMessage(response));
                case HttpStatusCode.BadRequest:
                    return new BadRequestException(GetExceptionMessage(response));
                default:
                    return new Exception(GetExceptionMessage(response));
            }
        }

        private static string GetExceptionMessage(HttpResponseMessage response)
        {
            var statusCode = response.StatusCode;
            ErrorDetails errorDetails;
            try
            {
                errorDetails =
                    JsonConvert.DeserializeObject<ErrorDetails>(response.Content.ReadAsStringSync());
            }
            catch (JsonException)
            {
                errorDetails = null;
            }
            var errorResponseBody = errorDetails switch
            {
                null => string.Empty,
                { } when errorDetails.Errors.IsNullOrEmpty() => string.Empty,
                _ => $"Error details: {string.Join(BRIDANIA_ERROR_DETAIL_SEPARATOR, errorDetails.Errors)}"
            };

            // For 404 with errors ["a","b"] this gives "Received unexpected response with status:
            // NotFound. Error details: a,b".
            return $"Received unexpected response with status: {statusCode}. {errorResponseBody}";
        }
    }
}
