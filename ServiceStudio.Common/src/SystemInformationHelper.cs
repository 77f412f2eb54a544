/*
 * Names the host OS family by testing Windows, then macOS, then Linux through RuntimeInformation,
 * and returns the first match, or "Unknown" if none matches. SystemInformation.GetOSName forwards
 * to this method.
 */
using System.Runtime.InteropServices;

namespace ServiceStudio.Common
{
    public static class SystemInformationHelper
    {
        /// <summary>
        /// Retuns the operating system name.
        /// </summary>
        public static string GetOSName()
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return "Windows";
            }

            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                return "Darwin (macOS)";
            }

            if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                return "Linux";
            }

            return "Unknown";
        }
    }
}
