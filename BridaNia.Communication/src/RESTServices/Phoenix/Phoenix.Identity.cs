/*
 * Holds a private sixty-second request timeout and a private OpenID configuration path, relative
 * to a host, for use inside this class.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System.Security.Cryptography.X509Certificates;
using BridaNia.Communication.ServiceCenter;                                        

namespace BridaNia.Communication.RESTServices.Phoenix
{
	public class PhoenixRestService
	{
		private static readonly TimeSpan RequestTimeout = TimeSpan.FromSeconds(60);
		private const string phoenixBaseURl = "identity/.well-known/openid-configuration";
	}
}
