using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Communication.Rest;

namespace BridaNia.Communication.TemplateManager
{
    /// <summary>
    /// The Template Manager's REST calls for application templates, the REST side of the SOAP
    /// Apps_ListTemplates / Apps_GetESpaceForTemplate: records come as JSON and are mapped by DataMapper.
    /// </summary>
    public static class TemplateManagerRESTService
    {
        // chosen: the tree holds no value for this (the base path of the sibling Template Manager calls
        // in ServiceStudio.ServerCommunications.ServiceCenter's TemplatesService, with the SOAP operation names)
        private const string ServiceBaseUrl = "/TemplateManager/rest/TemplateServices/";
        private const string ListTemplatesEndpoint = ServiceBaseUrl + "Apps_ListTemplates";
        private const string GetESpaceForTemplateEndpoint = ServiceBaseUrl + "Apps_GetESpaceForTemplate";

        public static IEnumerable<ServiceCenter.ApplicationTemplateInfo> ListTemplates(IRestService restService, TimeSpan timeout, string protocol, string hostName, string username, string password)
        {
            var templates = restService.Get<List<ApplicationTemplateInfo>>(CreateParameters(protocol, hostName, ListTemplatesEndpoint, "", timeout, username, password));
            return (templates ?? new List<ApplicationTemplateInfo>())
                .Select(DataMapper.MapPublicTemplateManagerApplicationTemplateInfoToServiceCenterApplicationTemplateInfo)
                .ToList();
        }

        /// <summary>
        /// The module file of a template (sent as base64); its name comes back through eSpaceName.
        /// </summary>
        public static byte[] GetESpaceForTemplate(IRestService restService, string templateKey, TimeSpan timeout, string protocol, string hostName, string username, string password, out string eSpaceName)
        {
            var eSpace = restService.Get<AppTemplateESpace>(CreateParameters(protocol, hostName, GetESpaceForTemplateEndpoint,
                "Template_Key=" + Uri.EscapeDataString(templateKey ?? ""), timeout, username, password));
            eSpaceName = eSpace?.Name;
            return string.IsNullOrEmpty(eSpace?.File) ? null : Convert.FromBase64String(eSpace.File);
        }

        private static HttpRequestParameters CreateParameters(string protocol, string hostName, string path, string query, TimeSpan timeout, string username, string password)
        {
            var url = new UriBuilder { Scheme = protocol, Host = hostName, Path = path, Query = query };
            var parameters = new HttpRequestParameters(url.Uri, timeout: timeout);
            parameters.AddAuthenticationHeader(username, password);
            return parameters;
        }
    }
}
