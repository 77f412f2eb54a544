/*
 * Presenter contract for a trial banner that reports its visibility and whether the logged
 * environment is trial-eligible, starts a trial, and raises an event when its close button is
 * clicked.
 */
using System;

namespace ServiceStudio.Presenter.StandardEditionTrialBanner
{
    public delegate void CloseButtonClickedHandler();
    public interface IStandardEditionTrialBannerPresenter : IDisposable
    {
        event CloseButtonClickedHandler CloseButtonClicked;
        bool IsProspectEngagementBannerVisible { get; }
        bool IsLoggedEnvironmentTrialEligible { get; }
        void StartTrial();
    }
}
