/*
 * Defines the four lowercase publish status strings: success, blocked, failure and timeout.
 */
using ServiceStudio.Mcp.Host;
using ServiceStudio.Mcp.Tools.Schemas;

namespace ServiceStudio.Mcp.Tools
{
    public static class PublishStatuses
    {
        public const string Success = "success";
        public const string Blocked = "blocked";
        public const string Failure = "failure";
        public const string Timeout = "timeout";
    }
}
