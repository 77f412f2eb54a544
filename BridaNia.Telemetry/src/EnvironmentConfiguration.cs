/*
 * Groups an API environment with its general endpoint URL and its file-upload endpoint URL, stored
 * by the constructor exactly as passed, without checks.
 */
using System;

namespace BridaNia.Telemetry
{
	class EnvironmentConfiguration
	{
		public String EndpointUrl;
		public String UploadFileEndpointUrl;
		public APIEnvironment Environment;

		public EnvironmentConfiguration(APIEnvironment environment, String endpointUrl, String uploadFileEndpointUrl)
		{
			EndpointUrl = endpointUrl;
			UploadFileEndpointUrl = uploadFileEndpointUrl;
			Environment = environment;
		}
	}
}
