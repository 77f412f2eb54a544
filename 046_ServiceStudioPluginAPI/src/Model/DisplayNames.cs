using System;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.PluginAPI.Model
{
	public static class DisplayNames
	{
		/// <summary>
		/// Text shown for each script library version; a value without a case throws, so adding a
		/// member requires a case here.
		/// </summary>
		public static string DisplayName(this JQueryVersion value)
		{
			switch (value)
			{
				case JQueryVersion.JQuery183:                   return "1.8.3";
                case JQueryVersion.JQuery142:                   return "1.4.2 OS";
                case JQueryVersion.NotApplicable:               return "Not Applicable";

				default:
					throw new InvalidOperationException("There's a case missing in this switch: " + value);
			}
		}
	}
}
