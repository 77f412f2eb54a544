/*
 * Reports whether automatic merge and publish is allowed by reading the user setting on every
 * access.
 */
using ServiceStudio.Mcp.Common;
using ServiceStudio.UserSettings;

namespace ServiceStudio.Mcp.Host
{
    public sealed class SettingsMcpWritePermissions : IMcpWritePermissions
    {
        public bool IsAutoMergeAndPublishAllowed => Settings.Instance.McpAutoMergeAndPublishAllowed;
    }
}
