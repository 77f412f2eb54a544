/*
 * Static helpers for the REST plugin UI. They build URLs for the RESTDevService endpoint on the
 * server connection, ping it, and show a user message for a fetch status string. Most of the code
 * converts between single-action view data and RestActionDescriptor.UIContext. The ConvertFromView
 * overloads flatten headers, URL parameters and authentication into dictionaries and store test
 * values as JSON. ConvertHeadersToView, ConvertQueryParametersToView and DeserializeTestValues
 * turn stored data back into view arrays. SendToSauron turns an ExceptionWarning into a thrown
 * ExceptionWithAttachments. No state is kept between calls, so each result depends only on the
 * arguments.
 */
using BridaNia.Communication.Rest.Exceptions;
using BridaNia.Communication.Rest;
using ServiceStudio.Plugin.REST.Enumerations;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.PluginAPI.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Net.Http;
using Newtonsoft.Json;

namespace ServiceStudio.Plugin.REST.UI
{
    internal class RestHelper
    {
        /// <summary>
        /// Title of every dialog that CheckStatusWithErrors shows, except the "ProcessingError"
        /// case, which uses ProcessingError as its title.
        /// </summary>
        private const String ConsumeAllRestApiMethods = "Consume REST API methods";

        private const string UnableToImportSwaggerUnsupportedSpecification =
            "We weren’t able to import the Swagger file since it doesn’t follow a supported specification.";

        private const string UnableToFindSwaggerFile =
            "We couldn’t find the Swagger file in the specified location. Make sure you entered the correct path.";

        private const string UnableToImportSwaggerIncorrectVersion =
            "The Swagger file doesn’t have a version specified or the version is incorrect.";

        private const string UnableToReachSwaggerSpecification =
            "There was a connection error, and we weren’t able to reach the Swagger specification.";
        private const string ProcessingError = "Processing error";
        private const string UnableToProcessFile = "We couldn’t process the Swagger file. Please contact BridaNia support.";
        public static string GetServiceBaseUrl(ServerConnection serverConnection)
        {
            return serverConnection.Protocol + "://" + serverConnection.HostName + "/RESTDevService/rest/RESTDevService/";
        }

        public static string GetRestUrl(ServerConnection serverConnection, String method)
        {
            // Plain concatenation with no separator added, so "GetSwaggerDefinition" becomes base
            // + "GetSwaggerDefinition", and a method starting with "/" would produce a double
            // slash.
            return GetServiceBaseUrl(serverConnection) + method;
        }

        public static string PingDevService(IWorkspace workspace)
        {
            // Same base URL with "Ping" appended and a 30 second timeout. The response text is
            // returned as is, with no check of its content.
            var parameters = new HttpRequestParameters(
                uri: GetServiceBaseUrl(workspace.ServerConnection) + "Ping",
                timeout: TimeSpan.FromSeconds(30));

            var response = workspace.RestService.Get(parameters);
            return response.GetStringResult();
        }

        /// <summary>
        /// Builds the action context from the view. Header and parameter names come from the view,
        /// but test values are stored separately as serialized JSON in TestValues.
        /// </summary>
        public static RestActionDescriptor.UIContext ConvertFromView(SingleRestActionViewData viewData, ICustomClient parentClient, ICustomObject customAction)
        {
            // isTest is true here, so header and URL parameter values are kept. The definitions
            // built below convert the same arrays again with isTest false.
            var testValues = new TestValues
            {
                body = viewData.bodyTestValue,
                inputHeaders = ConvertFromView(viewData.request.headers, isRequest: true, isTest: true),
                urlParameters = ConvertFromView(viewData.request.urlParams, isTest: true)
            };

            // Headers and URL parameters are converted twice: once with their values for
            // TestValues, and once as name-only definitions whose values are false or "". Changing
            // one conversion does not change the other.
            return new RestActionDescriptor.UIContext(parentClient, customAction)
            {
                Url = viewData.request.url,
                Method = ConvertSingleRestHttpMethodFromView(viewData.request.method),
                Request = viewData.request.body,
                Response = viewData.response.body,
                InputHeaders = ConvertFromView(viewData.request.headers, isRequest: true, isTest: false),
                OutputHeaders = ConvertFromView(viewData.response.headers, isRequest: false, isTest: false),
                QueryParameters = ConvertFromView(viewData.request.urlParams, isTest: false),
                BasicAuth = ConvertFromView(viewData.request.authentication.basicAuth),
                OAuth2 = ConvertFromView(viewData.request.authentication.oAuth2),
                AuthenticationType = viewData.request.authentication.authenticationType,
                TestValues = SerializeTestValues(testValues)
            };
        }

        /// <summary>
        /// Maps a status string to a user message. An unknown status, or a null one, shows nothing.
        /// "Error" shares the unsupported-specification text.
        /// </summary>
        internal static void CheckStatusWithErrors(IWorkspace utils, string status, string errorMessage = null)
        {
            switch (status)
            {
                case "Invalid":
                case "Invalid20":
                case "Invalid30":
                    // For all statuses except "ProcessingError", errorMessage is forwarded as the
                    // third argument of ShowMessage.
                    utils.ShowMessage(ConsumeAllRestApiMethods, UnableToImportSwaggerUnsupportedSpecification, errorMessage);
                    break;
                case "InvalidLocation":
                    utils.ShowMessage(ConsumeAllRestApiMethods, UnableToFindSwaggerFile, errorMessage);
                    break;
                case "InvalidVersion":
                    utils.ShowMessage(ConsumeAllRestApiMethods, UnableToImportSwaggerIncorrectVersion, errorMessage);
                    break;
                case "Error":
                    utils.ShowMessage(ConsumeAllRestApiMethods, UnableToImportSwaggerUnsupportedSpecification, errorMessage);
                    break;
                case "RemoteError":
                    utils.ShowMessage(ConsumeAllRestApiMethods, UnableToReachSwaggerSpecification, errorMessage);
                    break;
                case "ProcessingError":
                    // This case drops errorMessage and shows only the fixed text.
                    utils.ShowMessage(ProcessingError, UnableToProcessFile);
                    break;
            }
        }

        /// <summary>
        /// Throws for the first ExceptionWarning only. Other warnings, or an empty sequence, return
        /// silently.
        /// </summary>
        internal static void SendToSauron(IEnumerable<Warning> warnings)
        {
            if (warnings.OfType<ExceptionWarning>().Any())
            {
                // The message, trace and attachments of that first ExceptionWarning are copied
                // into the thrown exception, so any later ExceptionWarning is never reported.
                var exceptionWarning = warnings.OfType<ExceptionWarning>().First();
                throw new ExceptionWithAttachments(exceptionWarning.Message, exceptionWarning.Trace, exceptionWarning.Attachments.ToArray());
            }
        }

        /// <summary>
        /// Test headers keep their values. Request definitions map each name to false and response
        /// definitions map it to "". When names repeat, the last one wins.
        /// </summary>
        private static Dictionary<string, object> ConvertFromView(Header[] headers, bool isRequest, bool isTest)
        {
            if (headers == null)
            {
                // A null array yields an empty dictionary rather than null, so the UIContext
                // fields always receive a dictionary.
                return new Dictionary<string, object>();
            }

            // The capacity is only a size hint; repeated names make the final count smaller than
            // headers.Length.
            var parameters = new Dictionary<string, object>(headers.Length);

            foreach (var header in headers)
            {
                if (isTest)
                {
                    parameters[header.name] = header.value;
                }
                else if (isRequest)
                {
                    // For example, a request header named Accept becomes {"Accept": false} in the
                    // definition, and its typed value is not kept.
                    parameters[header.name] = false;
                }
                else
                {
                    parameters[header.name] = string.Empty;
                }
            }

            return parameters;
        }

        /// <summary>
        /// Test parameters keep their values and definition parameters map to false. When names
        /// repeat, the last one wins.
        /// </summary>
        private static Dictionary<string, object> ConvertFromView(UrlParam[] parameters, bool isTest)
        {
            if (parameters == null)
            {
                // As with headers, a null array becomes an empty dictionary.
                return new Dictionary<string, object>();
            }

            var convertedParameters = new Dictionary<string, object>(parameters.Length);

            foreach (var param in parameters)
            {
                if (isTest)
                {
                    convertedParameters[param.name] = param.value;
                }
                else
                {
                    convertedParameters[param.name] = false;
                }
            }

            return convertedParameters;
        }

        private static Dictionary<string, object> ConvertFromView(BasicAuth auth)
        {
            // A null username or password is stored as "". auth itself must not be null, because
            // its fields are read directly.
            var authToDictionary = new Dictionary<string, object>()
            {
                { "Username", auth.username ?? string.Empty },
                { "Password", auth.password ?? string.Empty }
            };

            return authToDictionary;
        }

        private static Dictionary<string, object> ConvertFromView(OAuth2 auth)
        {
            // The same null-to-"" rule applies to all five OAuth2 fields, so every key is always
            // present.
            var authToDictionary = new Dictionary<string, object>()
            {
                { "ClientId", auth.clientId ?? string.Empty },
                { "ClientSecret", auth.clientSecret ?? string.Empty },
                { "TokenUrl", auth.tokenUrl ?? string.Empty },
                { "ClientAuthentication", auth.clientAuthentication ?? string.Empty },
                { "Scopes", auth.scopes ?? string.Empty }
            };

            return authToDictionary;
        }

        /// <summary>
        /// Matching is case-sensitive, and anything unrecognized, including null or "get", becomes
        /// GET.
        /// </summary>
        private static HTTPMethod ConvertSingleRestHttpMethodFromView(string method)
        {
            switch (method)
            {
                case "POST": return HTTPMethod.POST;
                case "PUT": return HTTPMethod.PUT;
                case "DELETE": return HTTPMethod.DELETE;
                case "PATCH": return HTTPMethod.PATCH;
                default: return HTTPMethod.GET;
            }
        }

        private static string SerializeTestValues(TestValues values)
        {
            // Uses Json.NET default settings. DeserializeTestValues reads this text back.
            return JsonConvert.SerializeObject(values);
        }

        public static TestValues DeserializeTestValues(string value)
        {
            // Null or empty input returns default(TestValues) without calling the JSON parser.
            if (String.IsNullOrEmpty(value))
            {
                return default(TestValues);
            }
            // Text that is not valid JSON makes Json.NET throw; this method does not catch it.
            return JsonConvert.DeserializeObject<TestValues>(value);
        }

        public static Header[] ConvertHeadersToView(IDictionary<string, object> headers)
        {
            // A null dictionary gives an empty array, never null.
            List<Header> headersArray = new List<Header>();

            if (headers != null)
            {
                // A null value in the dictionary throws here, because ToString is called on it.
                headersArray.AddRange(headers.Select(param => new Header { name = param.Key, value = param.Value.ToString() }));
            }

            return headersArray.ToArray();
        }

        /// <summary>
        /// Test values come first. A query parameter is added empty only when its name also appears
        /// as {name} in the url. Every remaining {placeholder} is then added empty, but only when
        /// paramsFromQueryParams is not null.
        /// </summary>
        public static UrlParameterVariable[] ConvertQueryParametersToView(IDictionary<string, object> paramsFromTestValues,
            Dictionary<string, object> paramsFromQueryParams, string url)
        {
            // Order of the result: test values first, then the declared query parameters, then any
            // leftover URL placeholders.
            var queryParams = new List<UrlParameterVariable>();

            if (paramsFromTestValues != null)
            {
                // As in ConvertHeadersToView, a null value throws because ToString is called on
                // it.
                queryParams.AddRange(paramsFromTestValues.Select(param => new UrlParameterVariable { name = param.Key, value = param.Value.ToString() }));
            }

            if (paramsFromQueryParams != null)
            {
                // Worked example: url "/users/{id}/posts/{postId}", test values {id:"7"}, query
                // params {id, postId, page}. id keeps "7" from the test values, postId is added
                // empty, page is skipped because it is not in the url, and the last loop adds
                // nothing new.
                IList<string> parametersInUrl = GetParametersFromUrl(url);
                
                foreach (var param in paramsFromQueryParams)
                {
                    // The name check prevents a test value from being overwritten by an empty
                    // entry.
                    if (!queryParams.Any(p => p.name == param.Key) && parametersInUrl.Contains(param.Key))
                    {
                        queryParams.Add(new UrlParameterVariable { name = param.Key, value = string.Empty });
                    }
                }

                // Placeholders with no matching query parameter are still added. A name repeated
                // in the url is added once, because of the Any check.
                foreach (string paramInUrl in parametersInUrl)
                {
                    if (!queryParams.Any(p => p.name == paramInUrl))
                    {
                        queryParams.Add(new UrlParameterVariable { name = paramInUrl, value = string.Empty });
                    }
                }
            }

            return queryParams.ToArray();
        }

        private static IList<String> GetParametersFromUrl(string url)
        {
            var list = new List<String>();
            // Captures the text between braces, including empty braces. For example, "/a/{id}/{x}"
            // gives ["id", "x"]. Duplicates are kept.
            var regex = new Regex(@"{(?<param>[^}]*)}", RegexOptions.CultureInvariant);

            // A null url makes Regex.Matches throw ArgumentNullException. This method is only
            // reached when paramsFromQueryParams is not null.
            foreach (Match match in regex.Matches(url))
            {
                // Braces do not nest: "{a{b}" captures "a{b", and "{}" captures an empty name.
                var matchGroup = match.Groups["param"].Value;
                list.Add(matchGroup);
            }

            return list;
        }
    }
}
