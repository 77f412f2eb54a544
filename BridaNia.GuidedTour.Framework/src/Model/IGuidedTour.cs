using BridaNia.GuidedTour.Framework.Validation;

namespace BridaNia.GuidedTour.Framework.Model
{
    //Contract for descriptions of the Guided Tours as a series of several steps
    public interface IGuidedTour
    {
        /// <summary>
        /// An array, so implementers fix the step order and callers index it directly.
        /// </summary>
        IGuidedTourStep[] Steps { get; }
        bool CanGoBackInSteps { get; }
        bool IsDialogAlwaysOnTop { get; }
        bool IsDialogSticky { get; }
        /// <summary>
        /// Whether closing the tour asks the user to confirm first.
        /// </summary>
        bool ShowOnCloseConfirmationDialog { get; }
    }
}
