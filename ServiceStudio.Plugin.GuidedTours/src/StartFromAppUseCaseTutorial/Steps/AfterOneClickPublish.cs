using BridaNia.GuidedTour.Framework;
using BridaNia.GuidedTour.Framework.Validation;
using ServiceStudio.GuidedTourFramework;

namespace ServiceStudio.Plugin.GuidedTours.StartFromAppUseCaseTutorial.Steps
{
    public class AfterOneClickPublish : GuidedTourStep
    {
        public override GuidedTourDialogPosition DialogPosition => GuidedTourDialogPosition.CenterRight;
        /// <summary>
        /// The pointer targets the server messages pane, where publish output appears.
        /// </summary>
        public override GuidedTourStepTarget GuidedTourPointer { get; } = GuidedTourPointerTargets.ServerMessagesPane.AssignNewPointer(new GuidedTourPointer
        {
            PointerType = BridaNia.GuidedTour.Framework.GuidedTourPointer.GuidedTourPointerType.ArrowFloatingPointer,
            PointerPosition = BridaNia.GuidedTour.Framework.GuidedTourPointer.GuidedTourPointerPosition.Left,
            PointerPositionLeftOffset = 0,
            // All the ServerMessagePane is visible, but since we want to position the dialog on top of the server message pane, it is good pratice to adjust the pointer position. We can quickly realize this by losing visual reference on the infobox if the pane tab is not open. 
            PointerPositionTopOffset = -16
        });
        public override object CreateStepView() => new AfterOneClickPublishView();

        /// <summary>
        /// The server decides when this step ends, as publishing finishes outside the user's
        /// control.
        /// </summary>
        public override GuidedTourFinishStepMode FinishStepMode => GuidedTourFinishStepMode.Automatic;
    }
}
