/*
 * Adds a last login time, company details and a custom name to the default login info; the custom
 * name starts empty, not null.
 */
using Newtonsoft.Json;

using BridaNia.Communication.Identity.Login;

using System;

namespace ServiceStudio.Common
{
	public sealed class DefaultExtendedLoginInfo : DefaultLoginInfo, IExtendedLoginInfo
	{
		public DateTime LastLogin { get; set; }
		public CompanyInfo CompanyInfo { get; set; }
		public string CustomName { get; set; } = string.Empty;
	}
}
