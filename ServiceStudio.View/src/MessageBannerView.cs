/*
 * Banner type enum and banner callbacks: the view pulls its initial message info, then reports
 * close icon, button and link clicks without arguments.
 */
namespace ServiceStudio.View
{
    /// <summary>
    /// Represents a messageBanner type.
    /// </summary>
    public enum MessageBannerType
    {
        /// <summary>
        /// Common is 0, the default value of the enum.
        /// </summary>
        Common,
        CallToAction,
        Info,
    }

    // Handlers ------------------------------------------------------------------------------------

    public delegate MessageBannerInfo MessageBannerViewGetInitialBannerMessageInfoEventHandler();

    public delegate void MessageBannerViewCloseIconClickedEventHandler();

    public delegate void MessageBannerViewButtonClickedEventHandler();

    public delegate void MessageBannerViewLinkClickedEventHandler();
}
