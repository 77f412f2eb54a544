/*
 * Runs a test call of a REST method through the connected server and returns the outcome as a
 * string-keyed dictionary. InvokeRESTService first checks the server connection and the context,
 * whose keys are the public constants, and then fills URL placeholders. It then runs CreateRequest
 * and RemotelyInvokeRESTService inside a wait dialog and an authenticated operation. CreateRequest
 * packs credentials, URL, method, headers and body into a RESTInvokeRequest and infers its content
 * type from the body. The server's RESTInvokeResponse is flattened back into the dictionary, and
 * failures come back as an empty ResponseCode with an explanatory ResponseMessage.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using BridaNia.Communication.Rest;
using BridaNia.Model;
using BridaNia.RuntimeCommon;
using ServiceStudio.Plugin.REST.Enumerations;
using ServiceStudio.Plugin.REST.Exceptions;
using ServiceStudio.Plugin.REST.Parser;
using ServiceStudio.Plugin.REST.UI.Exceptions;
using ServiceStudio.Plugin.REST.UI.Utils;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Features;
using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.Plugin.REST.UI {
    class RestTestClient {
        public class HeaderItem {
            public string Name;
            public string Value;
        }
        /// <summary>
        /// Payload posted to the server's InvokeRESTService endpoint; SCPassword carries the
        /// connection's EncryptedPassword.
        /// </summary>
        public class RESTInvokeRequest {
            public string SCLogin;
            public string SCPassword;
            public string Url;
            public string Method;
            public List<HeaderItem> Headers;
            public string Body;
            public string ContentType;
        }

        /// <summary>
        /// Shape the server's JSON reply is deserialized into; Error marks a server-side failure
        /// and adds a prefix to the message.
        /// </summary>
        public class RESTInvokeResponse {
            public string RequestMessage;
            public List<HeaderItem> RequestHeaders;
            public string RequestBody;
            public string ResponseCode;
            public string ResponseMessage;
            public List<HeaderItem> ResponseHeaders;
            public string ResponseBody;
            public bool Error;
        }

        /// <summary>
        /// TypeUtils builds contexts and reads results with these same keys, and UpdateRequest
        /// there reads "RequestMessage" and "RequestHeaders" as literals, so changing these values
        /// breaks that code.
        /// </summary>
        public const string Url = "URL";
        public const string UrlParams = "URLParams";
        public const string Method = "Method";
        public const string Request = "Request";
        public const string InputHeaderParams = "InputHeaderParams";
        public const string ResponseCode = "ResponseCode";
        public const string ResponseHeaders = "ResponseHeaders";
        public const string ResponseMessage = "ResponseMessage";
        public const string Response = "Response";
        public const string RequestMessage = "RequestMessage";
        public const string RequestHeaders = "RequestHeaders";
        /// <summary>
        /// Key for the request body echoed back by the server; unlike the other keys it is private.
        /// </summary>
        const string RequestBody = "RequestBody";

        /// <summary>
        /// Set by CreateRequest to the content type it last computed, so the value can be read
        /// after a test.
        /// </summary>
        string requestContentType;
        internal string RequestContentType {
            get { return requestContentType; }
            set { requestContentType = value; }
        }
        public IESpace eSpace { get; set; }

        /// <summary>
        /// Replaces each exact "{name}" with its value's ToString(), then drops query pairs that
        /// still hold a placeholder. Example: "/users/{id}?q={q}&amp;page=2" with id=5 becomes
        /// "/users/5?page=2".
        /// </summary>
        string FillURLParameters(string url, Dictionary<string, object> parameters) {
            var aux = url;
            foreach(var param in parameters.Keys) {
                aux = aux.Replace("{" + param + "}", parameters[param].ToString());
            }
            return RemoveEmptyParameters(aux);
        }

        /// <summary>
        /// Keeps the text before '?' and only the query pairs without '{', each followed by
        /// '&amp;'. The final character is then cut, which is either the trailing '&amp;' or the
        /// '?' when no pair survives, so "/x?{a}" becomes "/x".
        /// </summary>
        string RemoveEmptyParameters(string url) {
            var aux = url;
            if(!url.Contains('?')) {
                return aux;
            }
            var splittedURL = url.Split(new char[] { '?' });
            var queryString = splittedURL[1].Split(new char[] { '&' });
            aux = splittedURL[0] + "?";
            foreach(var param in queryString) {
                if(! param.Contains('{')) {
                    aux = aux + param + "&";
                }
            }
            return aux.Substring(0, aux.Length - 1);
        }

        /// <summary>
        /// A body counts as URL-encoded form data when a name of at least two characters is
        /// followed by '='; the match is unanchored, so one such pair anywhere in the body is
        /// enough, e.g. "name=joe&amp;age=3".
        /// </summary>
        private static Regex UrlEncodedFormat = new Regex("(?<parameterName>[a-z|A-Z|_]+[\\w]+)=[^&]*&?");

        /// <summary>
        /// Takes the boundary from the first line, which must start with "--"; the leading dashes
        /// are stripped, along with a trailing "--". Example: "--abc123" gives "abc123" and
        /// "--abc--" gives "abc". An empty first line, or one without leading dashes, throws
        /// MultipartParseException.
        /// </summary>
        internal string GetBoundary(string payload) {
            using (var reader = new StringReader(payload))
            {
                var boundaryLine = reader.ReadLine();

                if (string.IsNullOrEmpty(boundaryLine))
                {
                    throw new MultipartParseException("Unable to determine boundary: unexpected end of stream. The first line of the payload must contain a valid boundary.");
                }
                if (!boundaryLine.StartsWith("--"))
                {
                    throw new MultipartParseException("Unable to determine boundary: content does not start with a valid multipart boundary. The boundary must start with '--'.");
                }

                var boundary = boundaryLine.Substring(2);

                if (boundary.EndsWith("--"))
                {
                    boundary = boundary.Substring(0, boundary.Length - 2);
                }

                return boundary;
            }
        }

        /// <summary>
        /// Order matters: a body that parses as JSON is JSON for any method. Only bodies sent with
        /// exactly "POST" are then tested for multipart, when the MultipartFormat feature is usable
        /// for this eSpace, and then for URL-encoded pairs; anything else is plain text. Results
        /// carry "; charset=utf-8", e.g. "application/json; charset=utf-8", and multipart also adds
        /// "; boundary=" plus the boundary.
        /// </summary>
        string GetRequestContentType(string requestBody, string method) {
            var dateFormats = new HashSet<JsonParser.DateFormat>();
            // The parsed token is discarded; only whether parsing succeeded matters.
            ParserToken dummyDoNotValidateToken;
            List<Part> parts;
            if(JsonParser.TryParse(requestBody, dateFormats, out dummyDoNotValidateToken)) {
                return RequestFormat.JSON.ToMIMEType(Encoding.UTF8);
            }
            if(method.Equals("POST") && ModelFeatures.MultipartFormat.CanBeUsedInServiceStudio(PluginProvider.GetContext(eSpace)) && Part.IsMultipartPayload(requestBody, out parts)) {
                return RequestFormat.MultipartFormat.ToMIMEType(Encoding.UTF8)+"; boundary="+GetBoundary(requestBody);
            }
            // Lowercasing and removing newlines lets mixed-case names and bodies split over
            // several lines match the pattern.
            if(method.Equals("POST") && UrlEncodedFormat.Match(StringUtils.RemoveNewLines(requestBody.ToLower())).Success) {
                return RequestFormat.FormURLEncoded.ToMIMEType(Encoding.UTF8);
            }
            // Default content type
            return RequestFormat.PlainText.ToMIMEType(Encoding.UTF8);
        }

        /// <summary>
        /// Checks in order: server connection (which may prompt a login), non-null context, URL and
        /// Method keys, and a non-empty URL. Each failure returns only ResponseCode "" and a
        /// ResponseMessage; a connection failure leaves the message empty because
        /// ValidateServerConnection already showed its own error dialog.
        /// </summary>
        public Dictionary<string, object> InvokeRESTService(Dictionary<string, object> context, IWorkspace workspace) {
            Dictionary<string, object> results = new Dictionary<string, object>();
            if(!ValidateServerConnection(workspace)) {
                results.Add(ResponseCode, "");
                results.Add(ResponseMessage, "");
                return results;
            }
            if(context == null) {
                results.Add(ResponseCode, "");
                results.Add(ResponseMessage, "No context provided.");
                return results;
            }
            if(!context.ContainsKey(Url) || !context.ContainsKey(Method)) {
                results.Add(ResponseCode, "");
                results.Add(ResponseMessage, "No context provided.");
                return results;
            }

            var testingURL = context[Url].ToString();

            if(string.IsNullOrEmpty(testingURL)) {
                results.Add(ResponseCode, "");
                results.Add(ResponseMessage, "No context provided.");
                return results;
            }
            if(context.Keys.Contains(UrlParams)) {
                // UrlParams must hold a Dictionary<string, object>, and placeholders are filled in
                // the original URL value.
                var urlParameters = (Dictionary<string, object>)context[UrlParams];
                testingURL = FillURLParameters(context[Url].ToString(), urlParameters);
            }

            try {
                // Builds and sends the request inside AuthenticatedOperation, passing
                // IsInvalidTokenException500 along, all under a wait dialog whose result is
                // returned as is.
                return workspace.ShowWaitDialog("Waiting for response...", () => {
                    return workspace.ServerConnection.AuthenticatedOperation(
                        () => CreateAndInvokeRESTService(context, testingURL, workspace),
                        ServerConnection.IsInvalidTokenException500
                    );
                });
            } catch(Exception e) {
                // Any exception becomes ResponseCode "" plus "Error Executing Test. " and the
                // exception's message; this includes a missing Request key or a non-string header
                // value raised in CreateRequest.
                results = new Dictionary<string, object>();
                results.Add(ResponseCode, "");
                results.Add(ResponseMessage, "Error Executing Test. " + e.Message);
                return results;
            }
        }

        Dictionary<string, object> CreateAndInvokeRESTService(Dictionary<string, object> context, string testingURL, IWorkspace workspace) {
            var request = CreateRequest(context, testingURL, workspace.ServerConnection);
            return RemotelyInvokeRESTService(request, workspace);
        }

        /// <summary>
        /// Requires the Method and Request keys, and header values must be strings because they are
        /// cast directly. Computing the content type also stores it in RequestContentType.
        /// </summary>
        public RESTInvokeRequest CreateRequest(Dictionary<string, object> context, string testingURL, ServerConnection serverConnection) {
            var request = new RESTInvokeRequest();
            request.SCLogin = serverConnection.UserName;
            request.SCPassword = serverConnection.EncryptedPassword;
            request.Url = testingURL;
            request.Method = context[Method].ToString();
            if(context.Keys.Contains(InputHeaderParams)) {
                request.Headers = new List<HeaderItem>();
                var headers = (Dictionary<string, object>)context[InputHeaderParams];
                foreach(var headerName in headers.Keys) {
                    var headerItem = new HeaderItem();
                    headerItem.Name = headerName;
                    headerItem.Value = (string)headers[headerName];
                    request.Headers.Add(headerItem);
                }
            }
            request.Body = context[Request].ToString();
            request.ContentType = GetRequestContentType(context[Request].ToString(), request.Method);
            RequestContentType = request.ContentType;
            return request;
        }

        /// <summary>
        /// Posts the request to the server's InvokeRESTService endpoint and flattens the reply. An
        /// empty reply gives an empty dictionary. Otherwise each field is added only when
        /// non-empty, headers become name-to-value dictionaries where a repeated name keeps the
        /// later value, and the Error flag is always added under "Error".
        /// </summary>
        Dictionary<string, object> RemotelyInvokeRESTService(RESTInvokeRequest request, IWorkspace workspace) {
            var parameters = new HttpRequestParameters(
                uri: RestHelper.GetRestUrl(workspace.ServerConnection, "InvokeRESTService"),
                requestBody: request
            );
            var result = workspace.RestService.Post(parameters).GetStringResult();
            var results = new Dictionary<string, object>();
            if(!string.IsNullOrEmpty(result)) {
                var parsedResults = JsonConvert.DeserializeObject<RESTInvokeResponse>(result);
                if(!string.IsNullOrEmpty(parsedResults.RequestMessage))
                    results.Add(RequestMessage, parsedResults.RequestMessage);
                var requestHeaders = new Dictionary<string, object>();
                foreach(var header in parsedResults.RequestHeaders) {
                    requestHeaders[header.Name] = header.Value;
                }
                if(requestHeaders.Keys.Count > 0)
                    results.Add(RequestHeaders, requestHeaders);
                if(!string.IsNullOrEmpty(parsedResults.RequestBody))
                    results.Add(RequestBody, parsedResults.RequestBody);
                if(!string.IsNullOrEmpty(parsedResults.ResponseCode))
                    results.Add(ResponseCode, parsedResults.ResponseCode);
                if(!string.IsNullOrEmpty(parsedResults.ResponseMessage)) {
                    var responseMessagePrefix = parsedResults.ResponseMessage;
                    // A server-side failure is marked by putting "Internal Server Error." and a
                    // blank line before the message.
                    if(parsedResults.Error)
                        responseMessagePrefix = "Internal Server Error.\n\n" + responseMessagePrefix;
                    results.Add(ResponseMessage, responseMessagePrefix);
                }
                var responseHeaders = new Dictionary<string, object>();
                foreach(var header in parsedResults.ResponseHeaders) {
                    responseHeaders[header.Name] = header.Value;
                }
                if(responseHeaders.Keys.Count > 0)
                    results.Add(ResponseHeaders, responseHeaders);
                // The response body is re-indented when it parses as JSON.
                if(!string.IsNullOrEmpty(parsedResults.ResponseBody))
                    results.Add(Response, TryFormatJSON(parsedResults.ResponseBody));
                results.Add("Error", parsedResults.Error);
            }
            return results;
        }

        /// <summary>
        /// Round-trips the text through Json.NET to re-indent it; text that fails to parse comes
        /// back unchanged.
        /// </summary>
        string TryFormatJSON(string json) {
            try {
                // format arbitrary json string with indentation
                return JsonConvert.SerializeObject(JsonConvert.DeserializeObject(json), Formatting.Indented);
            } catch(Exception) {
                // if formatting fails or cannot parse, return as is
                return json;
            }
        }

        /// <summary>
        /// Prompts a login when there is no server connection and fails if there still is none. The
        /// ping runs inside the wait dialog's callback, so its exception is captured there; it is
        /// reported afterwards in an error dialog and the method returns false.
        /// </summary>
        static bool ValidateServerConnection(IWorkspace workspace) {
            if(workspace.ServerConnection == null)
                workspace.ShowLoginDialog();
            var serverConnection = workspace.ServerConnection;
            if(serverConnection == null)
                return false;
            Exception exception = null;
            workspace.ShowWaitDialog(
                $"Contacting '{serverConnection.HostName}'",
                () => {
                    try {
                        RestHelper.PingDevService(workspace);
                    } catch(Exception ex) {
                        exception = ex;
                    }
                }
            );
            if(exception != null) {
                workspace.ShowMessage(
                    "Communication error",
                    "Contact your environment administrator and make sure the System Components solution is correctly published.",
                    $"There was an error connecting to '{serverConnection.HostName}'.\n\n{exception.Message}",
                    DialogMessageType.Error
                );
                return false;
            }
            return true;
        }
    }
}
