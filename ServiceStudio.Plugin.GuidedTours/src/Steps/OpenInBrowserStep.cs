/*
 * Defines the walkthrough step that points a top-right coach mark at the top pane's
 * TopPaneOneCPButton target. On completion, the step asks the tour to open the Data tab of the
 * eSpace tree.
 */
using BridaNia.GuidedTour.Framework;
using BridaNia.GuidedTour.Framework.Actions;
using ServiceStudio.GuidedTourFramework;
using ServiceStudio.GuidedTourFramework.Actions;
using ServiceStudio.PluginAPI;

namespace ServiceStudio.Plugin.GuidedTours.Steps
{
    public class OpenInBrowserStep : GuidedTourStep
    {
        public override object CreateStepView()
        {
            return new OpenInBrowserStepView();
        }

        public override IGuidedTourActionResult ExecuteStepCompletionAction()
        {
            return ExecuteOpenInBrowserStepCompletionAction();
        }

        private static GuidedTourPointer GetPointer()
        {
            // Both branches build the same pointer: top right with a top offset of 36. The flag
            // therefore does not change this step's pointer.
            if (WorkspaceProvider.Features.IsFeatureEnabled("811fed4d-1f93-5a66-87ef-53b9b9ce8b6b"))
            {
                return new GuidedTourPointer
                {
                    PointerType = BridaNia.GuidedTour.Framework.GuidedTourPointer.GuidedTourPointerType.CoachMarkDialogPointer,
                    PointerPosition = BridaNia.GuidedTour.Framework.GuidedTourPointer.GuidedTourPointerPosition.TopRight,
                    PointerPositionTopOffset = 36
                };
            }
            else
            {
                return new GuidedTourPointer
                {
                    PointerType = BridaNia.GuidedTour.Framework.GuidedTourPointer.GuidedTourPointerType.CoachMarkDialogPointer,
                    PointerPosition = BridaNia.GuidedTour.Framework.GuidedTourPointer.GuidedTourPointerPosition.TopRight,
                    PointerPositionTopOffset = 36
                };
            }
        }

        /// <summary>
        /// Passes the Data tab as the tab argument of the OpenESpaceTreeTab action.
        /// </summary>
        private static IGuidedTourActionResult ExecuteOpenInBrowserStepCompletionAction()
        {
            return new GuidedTourActionResult(GuidedTourAction.OpenESpaceTreeTab, OpenESpaceTreeTabAction.ESpaceTreeTab.DataTab);
        }

        /// <summary>
        /// Attaches the pointer directly to the shared TopPaneOneCPButton target. GetPointer runs
        /// once per instance.
        /// </summary>
        public override GuidedTourStepTarget GuidedTourPointer { get; } = GuidedTourPointerTargets.TopPaneOneCPButton.AssignNewPointer(GetPointer());
    }
}
