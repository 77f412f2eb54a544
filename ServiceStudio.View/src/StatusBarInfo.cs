/*
 * Holds status bar content: the user, server and whether to show them, plus eSpaceInfo text with
 * its tooltip.
 */
namespace ServiceStudio.View

{
    public struct StatusBarLoginInfo
    {
        public string username { get; set; }
        public string server { get; set; }
        public bool showLoginInfo { get; set; }
    }

    public struct StatusBarESpaceInfo 
    {
        public string eSpaceInfo { get; set; }
        public string tooltipESpaceInfo { get; set; }
    }
}
