/*
 * Status bar callbacks: the view pulls login info, StatusBarESpaceInfo and a status message
 * string, and reports clicks on the login info.
 */
namespace ServiceStudio.View
{
    // Handlers ------------------------------------------------------------------------------------

    public delegate StatusBarLoginInfo StatusBarViewGetLoginInfoEventHandler();

    public delegate StatusBarESpaceInfo StatusBarViewGetESpaceInfoEventHandler();

    public delegate string StatusBarViewGetStatusMessageEventHandler();

    public delegate void StatusBarViewLoginInfoClickedEventHandler();
}
