using System;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;

namespace BridaNia.Communication
{
    /// <summary>
    /// The platform server the tool talks to: host name, optional port and what the server's
    /// handshake properties say about it. Equal by host name (ignoring case) and port, so it can key
    /// the web-service cache.
    /// </summary>
    public class HostInfo
    {
        public string HostName { get; set; }

        public int? PortNumber { get; set; }

        public Version Version { get; set; }

        /// <summary>
        /// Set from the handshake properties: the server refuses credentials over a plain
        /// connection.
        /// </summary>
        public bool ForceSecureAlgorithmsInAuthentication { get; set; }

        /// <summary>
        /// Reads "host", "host:port" or "[ipv6]:port".
        /// </summary>
        public static HostInfo GetHostInfo(string server)
        {
            server = (server ?? String.Empty).Trim();
            int? port = null;
            int delimiterIndex = server.LastIndexOf(':');
            if (delimiterIndex != -1 && server.IndexOf(':') == delimiterIndex || server.StartsWith("[") && server.Contains("]:"))
            {
                if (Int32.TryParse(server.Substring(delimiterIndex + 1), out int n))
                {
                    port = n;
                    server = server.Substring(0, delimiterIndex);
                }
            }
            return new HostInfo { HostName = server, PortNumber = port };
        }

        public string GetCompleteHostName()
        {
            return HostName + (PortNumber.HasValue ? ":" + PortNumber.Value : String.Empty);
        }

        /// <summary>
        /// "Version" gives the server version (only its first word is parsed);
        /// "ForceSecureAlgorithmsInAuthentication" turns on the secure-connection rule.
        /// </summary>
        public void FillInfoFromProperties(IDictionary<string, string> properties)
        {
            if (properties == null)
                return;
            if (properties.TryGetValue("Version", out string version) && !String.IsNullOrEmpty(version))
            {
                Version parsed;
                Version = Version.TryParse(version.Split(' ')[0], out parsed) ? parsed : new Version();
            }
            if (properties.TryGetValue("ForceSecureAlgorithmsInAuthentication", out string force))
            {
                bool value;
                ForceSecureAlgorithmsInAuthentication = Boolean.TryParse(force, out value) && value;
            }
        }

        /// <summary>
        /// False when the server demands secure authentication and the connection is not secure.
        /// </summary>
        public bool ValidateSecurityConstraints(bool usingSecureConnection)
        {
            return usingSecureConnection || !ForceSecureAlgorithmsInAuthentication;
        }

        public override bool Equals(object obj)
        {
            var other = obj as HostInfo;
            return other != null && StringUtils.EqualsIgnoreCase(other.HostName, HostName) && other.PortNumber == PortNumber;
        }

        public override int GetHashCode()
        {
            return (HostName ?? String.Empty).ToLowerInvariant().GetHashCode() ^ PortNumber.GetHashCode();
        }

        public override string ToString()
        {
            return GetCompleteHostName();
        }
    }
}
