/*
 * Carries descriptive fields for one item as plain public strings, with no behavior or checks.
 */
namespace ServiceStudio.Telemetry
{
    public class OMLInfo
    {
        public string LastUpgradeVersion;
        public string EspaceType;
        public string NeedsRecover;
        public string Key;
        /// <summary>
        /// Flag-like fields are strings, not bools, so any text is accepted.
        /// </summary>
        public string Valid;
        public string Name;
        public string Description;
        public string DefaultThemeIsMobile;
        public string LastModifiedUTC;
        public string ActivationCode;
        public string LastChangedBy;
        public string ProductId;
        public string ProductName;
        public string Signature;
    }
}
