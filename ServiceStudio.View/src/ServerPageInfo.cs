/*
 * Page state: the current app key, whether the user is logged in and whether the menu bar shows.
 */
namespace ServiceStudio.View
{
    public struct ServerPageInfo
    {
        public string currentAppKey { get; set; }
        public bool isLoggedIn { get; set; }
        public bool isMenuBarVisible { get; set; }
    }
}
