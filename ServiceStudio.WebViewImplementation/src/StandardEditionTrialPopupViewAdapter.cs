/*
 * Presents the trial popup module through IStandardEditionTrialPopupView. The event, the days
 * value and Refresh all forward to Component, and the adapter holds nothing itself.
 */
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
    internal partial class StandardEditionTrialPopupViewAdapter : ViewAdapter<IStandardEditionTrialPopupViewModuleReact>, IStandardEditionTrialPopupView
    {
        public IStandardEditionTrialPopupView View => this;

        public event StandardEditionTrialPopupViewLinkClickedEventHandler LinkClicked
        {
            add => Component.LinkClicked += value;
            remove => Component.LinkClicked -= value;
        }
        /// <summary>
        /// Reads and writes the module's own value, so every adapter over one module sees the same
        /// number.
        /// </summary>
        public double InitialTrialDaysRemaining
        {
            get => Component.InitialTrialDaysRemaining;
            set => Component.InitialTrialDaysRemaining = value;
        }

        /// <summary>
        /// Only forwards; the module sends the count as the argument of its refresh script call.
        /// </summary>
        public void Refresh(double trialDaysRemaining)
        {
            Component.Refresh(trialDaysRemaining);
        }

    }
}
