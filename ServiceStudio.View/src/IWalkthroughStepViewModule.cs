namespace ServiceStudio.View
{
    /// <summary>
    /// This interface wraps IView to make it easier to test the view module 
    /// </summary>
    public interface IWalkthroughStepViewModule
    {
        /// <summary>
        /// Exposing the wrapped view lets tests drive the module without the real control.
        /// </summary>
        IWalkthroughStepView View { get; }

        event WalkthroughStepViewNextStepButtonClickedEventHandler NextStepButtonClicked;

        event WalkthroughStepViewCloseButtonClickedEventHandler CloseButtonClicked;

        event WalkthroughStepViewUrlTextClickedEventHandler UrlTextClicked;

        string Description { get; set; }

        /// <summary>
        /// Step counts are doubles because the view contract passes numbers as double, so callers
        /// should keep them whole.
        /// </summary>
        double TotalSteps { get; set; }

        double CurrentStep { get; set; }

        DialogPointerPosition PointTo { get; set; }

        UrlInfo UrlInfo { get; set; }

        IconInfo[] IconsInfo { get; set; }
    }
}
