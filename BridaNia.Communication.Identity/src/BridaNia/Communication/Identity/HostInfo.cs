/*
 * Identifies a server by host name and optional port, and also carries a display name, an
 * environment type and server-supplied versions and flags. GetHostInfo parses "host:port" text
 * into an instance, and GetCompleteHostName rebuilds that text. Both ValidateSecurityConstrains
 * overloads use that text to look the host up in TrustWhitelistCertificatePolicy's bad-certificate
 * set. Equality and hashing use only the host name and the port, so instances that differ in
 * display name, environment or versions compare equal.
 */
using BridaNia.RuntimeCommon;
using System;
using System.Xml.Serialization;

namespace BridaNia.Communication.Identity
{
    public class HostInfo
    {
        /// <summary>
        /// A single shared instance whose fields remain publicly writable, so a change made through
        /// it is seen by every holder of Empty.
        /// </summary>
        public static readonly HostInfo Empty = new HostInfo();

        public string HostName;
        public int? PortNumber;
        public string DisplayName;

        /// <summary>
        /// Starts as NotDefined (0), and GetHostInfo sets the same value explicitly.
        /// </summary>
        public EnvironmentType HostEnvironmentType = EnvironmentType.NotDefined;

        private Version version;
        private Version lowestFactoryVersion;
        private bool forceSecureAlgorithmsInAuthentication;

        /// <summary>
        /// XmlIgnore keeps this and the next two properties out of XML serialization, so a
        /// deserialized instance has them at null, null and false.
        /// </summary>
        [XmlIgnore]
        public Version Version
        {
            get { return version; }
            set { version = value; }
        }

        [XmlIgnore]
        public Version LowestPlatformFactoryVersion
        {
            get { return lowestFactoryVersion; }
            set { lowestFactoryVersion = value; }
        }

        [XmlIgnore]
        public bool ForceSecureAlgorithmsInAuthentication
        {
            get { return forceSecureAlgorithmsInAuthentication; }
            set { forceSecureAlgorithmsInAuthentication = value; }
        }

        public static class PropertyNames
        {
            public const string VERSION = "HubServerVersion";
            public const string FACTORY_LOWEST_PLATFORM_VERSION = "FactoryLowestPlatformVersion";
            public const string FORCE_SECURE_ALGORITHMS_IN_AUTHENTICATION = "ForceSecureAlgorithmsInAuthentication";
            public const string INSTALLER_ID = "HubServerInstallerId";
        }

        public enum EnvironmentType
        {
            NotDefined = 0,
            Free = 1,
            PersonalEdition = 2,
            Enterprise = 3,
            FreeEdition = 4,
            PersonalDevelopment = 5,
            PersonalQuality = 6,
            Trial = 7,
            PersonalCloud = 8,
            SupportedFreeEdition = 9,
            // chosen: the tree holds no value for this
            Cef = 10,
            Community = 11,
            FullCluster = 12,
            Personal = 13,
            PersonalEnvironment = 14,
            PlatformProductionCloud = 15,
            Production = 16,
            SelfSignUp = 17,
            Unknown = 18
        }

        public override bool Equals(object obj)
        {
            var candidate = obj as HostInfo;
            if (candidate == null)
                return false;

            HostInfo hostInfo = (HostInfo)obj;
            // Port comparison uses Nullable<int>.Equals, so two missing ports are equal and a
            // missing port never equals any number.
            return StringUtils.EqualsIgnoreCase(hostInfo.HostName, this.HostName) && hostInfo.PortNumber.Equals(this.PortNumber);
        }

        public override int GetHashCode()
        {
            // Upper-casing the name before hashing keeps the hash consistent with the
            // case-insensitive name comparison in Equals.
            return ObjectUtils.SafeGetHashCode(HostName?.ToUpperInvariant()) ^ ObjectUtils.SafeGetHashCode(PortNumber);
        }

        public string GetCompleteHostName()
        {
            // Example: HostName "srv" with PortNumber 8080 gives "srv:8080", and with no port the
            // result is just "srv".
            return HostName + ((!PortNumber.HasValue) ? String.Empty : ":" + PortNumber.ToString());
        }

        public static HostInfo GetHostInfo(string server)
        {
            return GetHostInfo(server, null);
        }

        public static HostInfo GetHostInfo(string server, string displayName)
        {

            int portNumber = -1;
            // The text is split at the last colon only when what follows parses as an int:
            // "srv:443" yields host "srv" and port 443, while "srv:abc" stays whole as the host
            // with no port. A null server throws on LastIndexOf.
            int delimiterIndex = server.LastIndexOf(':');
            if (delimiterIndex != -1)
            {
                if (int.TryParse(server.Substring(delimiterIndex + 1), out int n))
                {
                    portNumber = n;
                    server = server.Substring(0, delimiterIndex);
                }
            }

            // Example: displayName "Prod" and server "srv" give "Prod - srv"; when
            // StringUtils.IsEmpty reports the display name empty, it becomes just "srv".
            if (StringUtils.IsEmpty(displayName))
            {
                displayName = server;
            }
            else
            {
                displayName = displayName + " - " + server;
            }

            return new HostInfo()
            {
                HostName = server,
                PortNumber = portNumber == -1 ? (int?)null : portNumber,
                DisplayName = displayName,
                HostEnvironmentType = EnvironmentType.NotDefined
            };
        }

        /// <summary>
        /// Checks run in order: allowing untrusted certificates or being unattended accepts at
        /// once, then an insecure connection is rejected, and only a secure one reaches the
        /// bad-certificate lookup on the host:port text.
        /// </summary>
        public bool ValidateSecurityConstrains(bool usingSecureConnection, bool allowUntrustedCertificates, bool isUnnatended)
        {
            // Allow Insecure Communications
            if (allowUntrustedCertificates || isUnnatended)
            {
                return true;
            }

            // reject non secure connections
            if (!usingSecureConnection)
            {
                return false;
            }            

            return TrustWhitelistCertificatePolicy.HostWasValid(GetCompleteHostName());
        }

        /// <summary>
        /// Unlike the three-argument overload, this accepts any connection while
        /// ForceSecureAlgorithmsInAuthentication is false; only when it is true are insecure
        /// connections rejected and the host checked against the bad-certificate set.
        /// </summary>
        public bool ValidateSecurityConstrains(bool usingSecureConnection)
        {
            if (!ForceSecureAlgorithmsInAuthentication)
            {
                return true;
            }

            // reject non secure connections attempts made when forcing the use of secure connection algorithms
            if (!usingSecureConnection)
            {
                return false;
            }

            return TrustWhitelistCertificatePolicy.HostWasValid(GetCompleteHostName());
        }
    }
}
