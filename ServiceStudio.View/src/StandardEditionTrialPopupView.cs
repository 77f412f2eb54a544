/*
 * The trial popup reports link clicks with the clicked URL.
 */
namespace ServiceStudio.View
{
    public delegate void StandardEditionTrialPopupViewLinkClickedEventHandler(string url);
}
