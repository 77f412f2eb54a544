/*
 * Defines the walkthrough step that points a bottom coach mark at the home module on the
 * application details page. On completion, the step asks the tour to open the application module.
 */
using BridaNia.GuidedTour.Framework.Actions;
using BridaNia.GuidedTour.Framework;
using ServiceStudio.GuidedTourFramework;
using ServiceStudio.GuidedTourFramework.Actions;
using ServiceStudio.PluginAPI;

namespace ServiceStudio.Plugin.GuidedTours.Steps
{
    public class HomeModuleStep : GuidedTourStep
    {
        public override object CreateStepView()
        {
            return new HomeModuleStepView();
        }

        public override IGuidedTourActionResult ExecuteStepCompletionAction()
        {
            return ExecuteHomeModuleStepCompletionAction();
        }

        private static GuidedTourPointer GetPointer()
        {
            // With the flag on, the pointer gets a left offset of 30 and a top offset of 10. With
            // the flag off, neither offset is set.
            if (WorkspaceProvider.Features.IsFeatureEnabled("811fed4d-1f93-5a66-87ef-53b9b9ce8b6b"))
            {
                return new GuidedTourPointer
                {
                    PointerType = BridaNia.GuidedTour.Framework.GuidedTourPointer.GuidedTourPointerType.CoachMarkDialogPointer,
                    PointerPosition = BridaNia.GuidedTour.Framework.GuidedTourPointer.GuidedTourPointerPosition.Bottom,
                    PointerPositionLeftOffset = 30,
                    PointerPositionTopOffset = 10
                };
            }
            else
            {
                return new GuidedTourPointer
                {
                    PointerType = BridaNia.GuidedTour.Framework.GuidedTourPointer.GuidedTourPointerType.CoachMarkDialogPointer,
                    PointerPosition = BridaNia.GuidedTour.Framework.GuidedTourPointer.GuidedTourPointerPosition.Bottom
                };
            }
        }

        /// <summary>
        /// The action takes no argument, unlike the tab steps, which name the tab to open.
        /// </summary>
        private static IGuidedTourActionResult ExecuteHomeModuleStepCompletionAction()
        {
            return new GuidedTourActionResult(GuidedTourAction.OpenApplicationModule);
        }

        /// <summary>
        /// Attaches the pointer directly to the shared ApplicationDetailsPageHomeModule target
        /// rather than to a newly built one. GetPointer runs once per instance.
        /// </summary>
        public override GuidedTourStepTarget GuidedTourPointer { get; } =
            GuidedTourPointerTargets.ApplicationDetailsPageHomeModule.AssignNewPointer(GetPointer());
    }
}
