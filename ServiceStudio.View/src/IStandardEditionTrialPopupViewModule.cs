/*
 * Contract for the trial popup module: its view, a link-click event, an initial remaining-days
 * value and a Refresh that takes a new days count as a double, so fractional days fit.
 */
using ServiceStudio.View;

namespace ServiceStudio.View
{
    public interface IStandardEditionTrialPopupViewModule
    {
        IStandardEditionTrialPopupView View { get; }

        //Events
        event StandardEditionTrialPopupViewLinkClickedEventHandler LinkClicked;

        //Properties
        double InitialTrialDaysRemaining { set; get; }
        void Refresh(double trialDaysRemaining);
    }
}
