/*
 * Extension helpers that convert the editor's test request and response objects to and from the
 * string-keyed dictionaries RestTestClient uses, and map request formats to MIME type strings.
 * AsContextObject builds the context that InvokeRESTService consumes. It adds URL, method and body
 * first, then URL parameters, explicit headers and authorization headers, in that order.
 * UpdateRequest and AsResponse read the dictionary InvokeRESTService returns and copy the echoed
 * request and the response fields back into model objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ServiceStudio.Plugin.REST.Enumerations;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Features;
using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.Plugin.REST.UI.Utils {

    internal static class TypeUtils {

        /// <summary>
        /// Returns the type itself when it is a structure, else its list element type when that is
        /// a structure, else null.
        /// </summary>
        public static IStructureType GetSelfOrElementStructure(this IType type) {
            return type as IStructureType ?? type.ListElementType as IStructureType;
        }

        /// <remarks>
        /// We know about the encoding problern with MIME types. The fact of the
        /// matter is that older versions of the RESTApi worked with MIME types
        /// that had <c>;charset=</c> suffixes. This was supposedly one way
        /// tools employed to work around the encoding problem.
        ///
        /// However, it turns out adding the charset allows us to register the
        /// 'correct' encoding in use by the service and is a net benefit in
        /// the long run.
        /// </remarks>
        public static string ToMIMEType(this RequestFormat self, Encoding charset) {
            string mime;
            switch(self) {
                case RequestFormat.None:
                    mime = String.Empty;
                    break;
                case RequestFormat.JSON:
                    mime = "application/json";
                    break;
                case RequestFormat.FormURLEncoded:
                    mime = "application/x-www-form-urlencoded";
                    break;
                case RequestFormat.Binary:
                    mime = "application/octet-stream";
                    break;
                case RequestFormat.MultipartFormat:
                    mime = "multipart/form-data";
                    break;
                default:
                    // The default is text.
                    mime = "text/plain";
                    break;
            }
            // With a charset, the suffix "; charset=" plus the encoding's WebName is appended, so
            // JSON with UTF-8 gives "application/json; charset=utf-8".
            if(charset != null)
                mime = String.Format("{0}; charset={1}", mime, charset.WebName);
            return mime;
        }

        /// <summary>
        /// Same mapping without a charset suffix, e.g. "application/json".
        /// </summary>
        public static string ToMIMEType(this RequestFormat self) {
            return ToMIMEType(self, null);
        }

        public static Dictionary<string, object> AsContextObject(this Request request) {
			var context = new Dictionary<string, object> {
				{ RestTestClient.Url, request.url },
				{ RestTestClient.Method, request.method },
				{ RestTestClient.Request, request.body }
			};
			// Order matters: AddInputHeaderParam keeps the first value for a name, so a header the
			// user typed, such as Authorization, wins over one derived from the authentication
			// settings.
			TypeUtils.FillContextUrlParams (context, request);
			TypeUtils.FillContextInputHeaderParams (context, request);
			TypeUtils.FillContextInputAuthorizationHeaders (context, request);

            return context;
        }

        /// <summary>
        /// Copies the echoed request message, when it is a string, and the echoed request headers
        /// from an InvokeRESTService result. When RequestHeaders is present, the request's headers
        /// are replaced entirely, and values that are not strings become null.
        /// </summary>
        public static Request UpdateRequest(this Request request, Dictionary<string, object> requestContext) {
            object requestMessage;
            if(requestContext.TryGetValue("RequestMessage", out requestMessage)) {
                var requestMessageString = requestMessage as string;
                if(requestMessageString != null)
                    request.message = requestMessageString;
            }
            var requestHeaders = new List<Header>();
            if(requestContext.ContainsKey("RequestHeaders")) {
                var requestHeadersDictionary = requestContext["RequestHeaders"] as Dictionary<string, object>;
                foreach(var kv in requestHeadersDictionary) {
                    requestHeaders.Add(new Header { name = kv.Key, value = kv.Value as string });
                }
                request.headers = requestHeaders.ToArray();
            }

            return request;
        }

		/// <summary>
		/// Adds the UrlParams entry only when the request has URL parameters; a repeated parameter
		/// name makes Dictionary.Add throw ArgumentException.
		/// </summary>
		static void FillContextUrlParams(Dictionary<string, object> context, Request request) {
			var urlParams = new Dictionary<string, object>();
			if(request.urlParams != null) {
				request.urlParams.ToList().ForEach(param => {
					urlParams.Add(param.name, param.value);
				});
				context.Add(RestTestClient.UrlParams,  urlParams);
			}
		}

		static void FillContextInputHeaderParams(Dictionary<string, object> context, Request request) {
			if(request.headers != null) {
				request.headers.ToList().ForEach(header => {
                    AddInputHeaderParam(context, header.name, header.value);
				});
			}
		}

        /// <summary>
        /// Reuses the existing InputHeaderParams dictionary or creates one; a name already present
        /// is left untouched, so the first value added for a header wins.
        /// </summary>
        static void AddInputHeaderParam(Dictionary<string, object>  context, string name, string value) {
            var inputHeaderParams = new Dictionary<string, object>();
            if(context.ContainsKey(RestTestClient.InputHeaderParams))
                inputHeaderParams = context[RestTestClient.InputHeaderParams] as Dictionary<string, object>;
            if(!inputHeaderParams.ContainsKey(name))
                inputHeaderParams.Add(name, value);
            context[RestTestClient.InputHeaderParams] = inputHeaderParams;
        }

		/// <summary>
		/// When the RestConsumeOAuth2 feature can be loaded, the authentication type's display text
		/// selects basic auth or OAuth2, and any other type adds nothing. The OAuth2 access token
		/// is used as the Authorization value exactly as stored. Without the feature, basic auth is
		/// always tried.
		/// </summary>
		static void FillContextInputAuthorizationHeaders(Dictionary<string, object> context, Request request) {
			if(ModelFeatures.RestConsumeOAuth2.CanBeLoaded()) {
				if(request.authentication.authenticationType == RestClientDescriptor.AuthenticationTypeProperty.GetDisplayValueFor(AuthenticationType.BasicAuthentication)) {
                    FillContextInputBasicAuthorizationHeaders(context, request);
				} else if(request.authentication.authenticationType == RestClientDescriptor.AuthenticationTypeProperty.GetDisplayValueFor(AuthenticationType.OAuth2)) {
					var accessToken = request.authentication.oAuth2.access_token;
					if(!String.IsNullOrEmpty(accessToken)) {
                        AddInputHeaderParam(context, "Authorization", accessToken);
					}
				}
            } else {
                FillContextInputBasicAuthorizationHeaders(context, request);
            }
        }

        /// <summary>
        /// Skips when both username and password are empty; otherwise adds "Basic " plus the Base64
        /// of the UTF-8 bytes of "username:password".
        /// </summary>
        static void FillContextInputBasicAuthorizationHeaders(Dictionary<string, object> context, Request request)
        {
            BasicAuth basicAuth = request.authentication.basicAuth;
            if (basicAuth.username.Length == 0 && basicAuth.password.Length == 0) {
                return;
            }
            string username = basicAuth.username + ":" + basicAuth.password;
            string key = "Authorization";
            string value = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(username));
            AddInputHeaderParam(context, key, value);
        }

		/// <summary>
		/// Maps the known result keys onto a Response; absent keys leave fields unset, and values
		/// that are not strings become null.
		/// </summary>
		public static Response AsResponse(this Dictionary<string, object> response) {
			Response restResponse = new Response();
			if(response.ContainsKey(RestTestClient.ResponseHeaders)) {
				var responseHeaders = response[RestTestClient.ResponseHeaders] as Dictionary<string, object>;
				var headers = new List<Header>();
				foreach(var kv in responseHeaders) {
					headers.Add(new Header { name = kv.Key, value = kv.Value as string });
				}
				restResponse.headers = headers.ToArray();
			}
			if(response.ContainsKey(RestTestClient.Response)) {
                restResponse.body = response[RestTestClient.Response] as string;
			}
			if(response.ContainsKey(RestTestClient.ResponseMessage)) {
                restResponse.message = response[RestTestClient.ResponseMessage] as string;
            }
			if(response.ContainsKey(RestTestClient.ResponseCode)) {
                restResponse.code = response[RestTestClient.ResponseCode] as string;
			}
            return restResponse;
        }
	}
}
