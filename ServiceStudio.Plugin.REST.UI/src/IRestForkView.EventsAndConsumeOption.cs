/*
 * Adds events to the view that chooses how to consume a REST API: continue reports the selected
 * ConsumeOption, while cancel and help pass nothing.
 */
using ServiceStudio.PluginAPI.View;

namespace ServiceStudio.Plugin.REST.UI
{
    public partial interface IRestForkView
    {
        event RestForkViewContinueClickedEventHandler ContinueClicked;
        event RestForkViewCancelClickedEventHandler CancelClicked;
        event RestForkViewHelpClickedEventHandler HelpClicked;
    }

    public delegate void RestForkViewContinueClickedEventHandler(ConsumeOption selectedOption);
    public delegate void RestForkViewCancelClickedEventHandler();
    public delegate void RestForkViewHelpClickedEventHandler();
    /// <summary>
    /// None is the zero value, so a ConsumeOption that was never assigned reads as None rather than
    /// Simple or FromSwagger.
    /// </summary>
    public enum ConsumeOption { None, Simple, FromSwagger }
}
