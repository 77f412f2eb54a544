/*
 * Defines a walkthrough step that points a left-side coach mark at the right pane container. On
 * completion, the step asks the tour to open the Logic tab of the eSpace tree. Its pointer target
 * is a new target built from the right pane's element name and path, with this step's pointer
 * attached to it.
 */
using BridaNia.GuidedTour.Framework;
using BridaNia.GuidedTour.Framework.Actions;
using ServiceStudio.GuidedTourFramework;
using ServiceStudio.GuidedTourFramework.Actions;
using ServiceStudio.PluginAPI;

namespace ServiceStudio.Plugin.GuidedTours.Steps
{
    public class DataTabStep : GuidedTourStep
    {
        public override object CreateStepView()
        {
            return new DataTabStepView();
        }

        public override IGuidedTourActionResult ExecuteStepCompletionAction()
        {
            return ExecuteDataTabStepCompletionAction();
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
                    PointerPositionLeftOffset = -21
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
        /// The tab to open is passed as the second argument. Here it is the Logic tab, not the Data
        /// tab that this step describes.
        /// </summary>
        private static IGuidedTourActionResult ExecuteDataTabStepCompletionAction()
        {
            return new GuidedTourActionResult(GuidedTourAction.OpenESpaceTreeTab, 
                OpenESpaceTreeTabAction.ESpaceTreeTab.LogicTab);
        }

        /// <summary>
        /// Built once per instance, so GetPointer reads the flag at construction. InterfaceTabStep
        /// and LogicTabStep build the same target with the same pointer.
        /// </summary>
        public override GuidedTourStepTarget GuidedTourPointer { get; } =
            new GuidedTourStepTarget
            {
                ElementName = GuidedTourPointerTargets.RightPaneContainer.ElementName,
                ElementPath = GuidedTourPointerTargets.RightPaneContainer.ElementPath
            }.AssignNewPointer(GetPointer());
    }
}
