/*
 * Holds the number of trial days remaining, typed as a double.
 */
namespace ServiceStudio.View
{
    public struct StandardEditionTrialPopupViewState
    {
        public double trialDaysRemaining { get; set; }
    }
}
