using System;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;

using BridaNia.Communication.ServiceCenter;
using BridaNia.Communication.TemplateManager;

namespace BridaNia.Communication
{
	namespace RESTServices.TemplateManager
	{
		/// <summary>
		/// Protocol used to communicate with Template services rest API.
		/// </summary>
		public class TemplateManagerRESTService : RESTServiceBase
		{
			#region Constants
			/// <summary>
			/// Path is relative to the host root; the method names are appended to it.
			/// </summary>
			private const String BaseUrl = "TemplateManager/rest/TemplateServices/";
			#endregion

			/// <summary>
			/// Gets a application templates infos list from Service Center service.
			/// Blocking method.
			/// </summary>
			/// <exception cref="System.Exception" >error while invoking webService</exception>
			/// <returns>List with Application Template Infos</returns>
			public static IEnumerable<BridaNia.Communication.ServiceCenter.ApplicationTemplateInfo> ListTemplates(
				TimeSpan timeout,
				String protocol,
				String hostname,
				String username,
				String encryptedPassword)
			{
				// Only the scheme, host and path are set, so the URL has the scheme's default
				// port.
				var urlBuilder = new UriBuilder()
				{
					Scheme = protocol,
					Host = hostname,
					Path = TemplateManagerRESTService.BaseUrl + "ListTemplates"
				};

				// Blocking call; the shared REST instance applies the credentials.
				var response = Instance.Get( urlBuilder.Uri, timeout, username, encryptedPassword );

				// Select is lazy: each item is mapped to the ServiceCenter type as the result is
				// enumerated, not here, so mapping errors show up then. A JSON "null" response
				// deserializes to null and Select throws.
				return JsonConvert.DeserializeObject<IEnumerable<BridaNia.Communication.TemplateManager.ApplicationTemplateInfo>>(response).Select(bk => DataMapper.MapPublicTemplateManagerApplicationTemplateInfoToServiceCenterApplicationTemplateInfo(bk));
			}

			/// <summary>
			/// Gets a byte[] orresponding to the Application Template eSpace.
			/// Blocking method.
			/// </summary>
			/// <exception cref="System.Exception" >error while invoking webService</exception>
			/// <returns>byte[] corresponding to the Application Template eSpace</returns>
			public static byte[] GetESpaceForTemplate(
				String templateKey,
				TimeSpan timeout,
				String protocol,
				String hostname,
				String username,
				String encryptedPassword,
				out String freshESpaceName)
			{
				// The template key is put into the query unescaped, so characters such as & or #
				// in the key alter the query.
				var urlBuilder = new UriBuilder()
				{
					Scheme = protocol,
					Host = hostname,
					Path = TemplateManagerRESTService.BaseUrl + "GetApplicationTemplate",
					Query = "key=" + templateKey
				};
            
				var response = Instance.Get( urlBuilder.Uri, timeout, username, encryptedPassword );
				var appTemplateEspace = JsonConvert.DeserializeObject<AppTemplateESpace>(response);

				freshESpaceName = appTemplateEspace.Name;
				// The response carries the file as Base64; invalid Base64 throws FormatException,
				// and a null File throws ArgumentNullException.
				return Convert.FromBase64String(appTemplateEspace.File);
			}        
		}
	}
}
