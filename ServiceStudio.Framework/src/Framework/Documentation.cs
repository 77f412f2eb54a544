using BridaNia.RuntimeCommon;
using System;

namespace ServiceStudio.Framework
{
    public static class Documentation
    {
        private static readonly string WebHelpAddress;

        static Documentation()
        {
            // The version goes through EscapeDataString, so characters such as spaces or '&'
            // inside it cannot break or add query parameters.
            WebHelpAddress = Labeling.HelpBaseURL + "/DocRouter/Router.aspx?PlatformToolName=ServiceStudio&PlatformVersionNumber=" + Uri.EscapeDataString(Common.SystemInformation.GetIDEVersion());
        }

        /// <summary>
        /// Returns the help URL for a specific help id.
        /// </summary>
        /// <param name="helpId">The identifier of the desired help page. If the value specified is zero then the home page is returned</param>
        /// <returns>The help URL.</returns>
        public static string GetHelpUrl(int helpId)
        {
            // Zero is the only value treated as the home page; negative ids still get "&HelpId="
            // appended.
            return helpId == 0 ? WebHelpAddress : string.Concat(WebHelpAddress, "&HelpId=", helpId);
        }
    }
}
