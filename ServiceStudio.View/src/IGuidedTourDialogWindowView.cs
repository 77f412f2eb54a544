using BridaNia.GuidedTour.Framework;
using ServiceStudio.Presenter;

namespace ServiceStudio.View
{
    /// <summary>
    /// Guided tour dialog that points at something on screen.
    /// </summary>
    public interface IGuidedTourDialogWindowView : IDialogWindowView
    {
        // Returns the info about the pointer the view is targeting
        GuidedTourPointer ActivePointer { get; }

        // Makes the view point to the given target and move to the desired position
        void PointToTarget(PointerTarget target, GuidedTourPointer pointerInfo);

        // Moves the dialog to a desired position
        void SetDialogPosition(GuidedTourDialogPosition newDialogPosition);

        // Refreshes the dialog and pointer alignment
        void RefreshDialogAndPointerPosition();
    }
}
