/*
 * Enums choosing which device, host OS and help topic the troubleshooting contracts use.
 */
namespace ServiceStudio.Plugin.ChromeBrowserAdapter
{
    public enum DeviceType
    {
        Android,
        IOS
    }

    public enum SystemOS
    {
        Mac,
        Windows
    }

    public enum HelpType
    {
        DeviceSettings,
        ConnectionTroubleshoot
    }
}
