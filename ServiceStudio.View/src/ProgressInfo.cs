/*
 * Describes a progress display: a main message, a status line and whether cancelling is allowed.
 */
namespace ServiceStudio.View
{
    public struct ProgressInfo
    {
        public string mainMessage { get; set; }
        public string statusMessage { get; set; }
        public bool isCancelEnabled { get; set; }
    }
}
