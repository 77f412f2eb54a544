/*
 * Defines the walkthrough step that points a left-side coach mark at the right pane container. On
 * completion, the step asks the tour to open the Search dialog. Its pointer target is a new target
 * built from the right pane's element name and path, with this step's pointer attached to it.
 */
using BridaNia.GuidedTour.Framework;
using BridaNia.GuidedTour.Framework.Actions;
using ServiceStudio.GuidedTourFramework;
using ServiceStudio.GuidedTourFramework.Actions;
using ServiceStudio.PluginAPI;

namespace ServiceStudio.Plugin.GuidedTours.Steps
{
    public class LogicTabStep : GuidedTourStep
    {
        public override object CreateStepView()
        {
            return new LogicTabStepView();
        }

        public override IGuidedTourActionResult ExecuteStepCompletionAction()
        {
            return ExecuteLogicTabStepCompletionAction();
        }

        private static GuidedTourPointer GetPointer()
        {
            // The flag decides only the offset. With the flag on, the left pointer gets a left
            // offset of -21. With it off, no offset is set.
            if (WorkspaceProvider.Features.IsFeatureEnabled("811fed4d-1f93-5a66-87ef-53b9b9ce8b6b"))
            {
                return new GuidedTourPointer
                {
                    PointerType = BridaNia.GuidedTour.Framework.GuidedTourPointer.GuidedTourPointerType.CoachMarkDialogPointer,
                    PointerPosition = BridaNia.GuidedTour.Framework.GuidedTourPointer.GuidedTourPointerPosition.Left,
                    PointerPositionLeftOffset = -21,
                };
            }
            else
            {
                return new GuidedTourPointer
                {
                    PointerType = BridaNia.GuidedTour.Framework.GuidedTourPointer.GuidedTourPointerType.CoachMarkDialogPointer,
                    PointerPosition = BridaNia.GuidedTour.Framework.GuidedTourPointer.GuidedTourPointerPosition.Left
                };
            }
        }

        /// <summary>
        /// Uses OpenDialog, with the dialog named by OpenDialogAction.Dialog.Search, instead of the
        /// OpenESpaceTreeTab action used by the tab steps.
        /// </summary>
        private static IGuidedTourActionResult ExecuteLogicTabStepCompletionAction()
        {
            return new GuidedTourActionResult(GuidedTourAction.OpenDialog, OpenDialogAction.Dialog.Search);
        }

        /// <summary>
        /// Built once per instance, so the flag is read at construction. The result matches the
        /// targets of DataTabStep and InterfaceTabStep.
        /// </summary>
        public override GuidedTourStepTarget GuidedTourPointer { get; } =
            new GuidedTourStepTarget
            {
                ElementName = GuidedTourPointerTargets.RightPaneContainer.ElementName,
                ElementPath = GuidedTourPointerTargets.RightPaneContainer.ElementPath
            }.AssignNewPointer(GetPointer());
    }
}
