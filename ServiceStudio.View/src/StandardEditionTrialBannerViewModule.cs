/*
 * Declares parameterless callback types for the trial banner's start-trial and close buttons, and
 * a module contract exposing the banner view plus one event for each button.
 */
namespace ServiceStudio.View
{
    public delegate void StandardEditionTrialBannerViewStartTrialClickedEventHandler();

    public delegate void StandardEditionTrialBannerViewCloseButtonClickedEventHandler();

    public interface IStandardEditionTrialBannerViewModule
    {
        IStandardEditionTrialBannerView View { get; }

        event StandardEditionTrialBannerViewStartTrialClickedEventHandler StartTrialClicked;

        event StandardEditionTrialBannerViewCloseButtonClickedEventHandler CloseButtonClicked;
    }
}
