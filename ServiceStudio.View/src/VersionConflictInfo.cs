/*
 * Describes a version conflict: a user label, an upload date as text, the app name and the message
 * kind.
 */
namespace ServiceStudio.View
{
    public struct VersionConflictInfo
    {
        public string userLabel { get; set; }
        public string uploadedDate { get; set; }
        public string appName { get; set; }
        public VersionConflictMessageType messageType { get; set; }
    }
}
