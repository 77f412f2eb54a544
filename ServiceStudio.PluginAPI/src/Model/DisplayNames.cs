/*
 * Turns each script library version value into its display text through one extension method that
 * switches over the enum, so callers can write value.DisplayName().
 */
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
                // NotApplicable still gets readable text rather than null, so any listed member
                // yields a non-empty string.
                case JQueryVersion.NotApplicable:               return "Not Applicable";
                case JQueryVersion.Rel1_11_2:                      return "1.11.2";
                case JQueryVersion.jQuery20:                       return "2.0";
                case JQueryVersion.JQUERY_3_7_1:                   return "3.7.1";
                case JQueryVersion.V1_7_2:                         return "1.7.2";
                case JQueryVersion.V17ImagesEspace:                return "1.7 Images eSpace";
                case JQueryVersion.BridaNiaInternal:               return "BridaNia Internal";
                // Current and Latest return labels rather than version numbers, so callers must
                // not parse every result as a version.
                case JQueryVersion.Current:                        return "Current";
                case JQueryVersion.Latest:                         return "Latest";

				// A value cast from an integer outside the listed members also lands here and
				// throws.
				default:
					throw new InvalidOperationException("There's a case missing in this switch: " + value);
			}
		}
	}
}
