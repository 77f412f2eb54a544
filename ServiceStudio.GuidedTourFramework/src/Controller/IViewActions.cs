/*
 * Contract for reacting to the guided tour view. It handles clicks on links that carry a help id,
 * a URL or a link action, and on the next and previous buttons, each within the given session; the
 * button handlers also receive the view manager.
 */
using BridaNia.GuidedTour.Framework.Model;
using ServiceStudio.GuidedTourFramework.Model;
using ServiceStudio.View;

namespace ServiceStudio.GuidedTourFramework.Controller
{
    internal interface IViewActions
    {
        void OnLinkWithHelpIdClicked(IGuidedTourSession guidedTourSession, int helpId, bool openInBrowser);

        void OnLinkWithUrlClicked(IGuidedTourSession guidedTourSession, string url);

        void OnLinkWithActionClicked(IGuidedTourSession guidedTourSession, LinkActionOption action);

        void OnNextButtonClicked(IGuidedTourSession guidedTourSession, IViewManager viewManager);

        void OnPreviousButtonClicked(IGuidedTourSession guidedTourSession, IViewManager viewManager);
    }
}
