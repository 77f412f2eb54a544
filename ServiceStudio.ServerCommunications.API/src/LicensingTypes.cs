/*
 * Plain data holders for license activation and usage figures returned by the server, plus a
 * lenient parser for license type text.
 */
using System;

using BridaNia.Communication;

namespace ServiceStudio.ServerCommunications.API
{
	public sealed class ActivationInfo {
		public string Term;
		public LicenseType Type;
		public string Edition;
		public string StateAnswer;
		public IMessage StateMessage;
	}

    public sealed class LicenseInfo {
        public ActivationInfo ActivationInfo { get; set; }
        public LicensingFeatureInfo SoftwareUnits { get; set; }
        public LicensingFeatureInfo NamedUsers { get; set; }
        public DateTime ServerDate { get; set; }
    }

    public sealed class LicensingFeatureInfo
    {
        public string Consumed { get; set; }
        public string Limit { get; set; }
    }

    public class LicenseTypeExtensions
    {
        /// <summary>
        /// Hyphens are removed and case is ignored, so "a-b" and "AB" parse alike; any failure,
        /// including a null value, returns Development.
        /// </summary>
        public static LicenseType TryParseLicenseType(string value) {
            try {
                return (LicenseType)Enum.Parse(typeof(LicenseType), value.Replace("-", ""), true);
            } catch {
                return LicenseType.Development;
            }
        }
    }
}
