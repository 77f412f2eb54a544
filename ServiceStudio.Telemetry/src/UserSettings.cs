/*
 * A plain holder for the theme names and the auto-update flag, with no JSON attributes.
 */
using BridaNia.Telemetry;

namespace ServiceStudio.Telemetry
{
    public class UserSettings
    {
        public string AppliedTheme;
        public string RequestedTheme;
        public bool AutoUpdateEnable;
    }
}
