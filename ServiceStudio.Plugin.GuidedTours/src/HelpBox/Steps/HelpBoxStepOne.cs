/*
 * Defines the single step of the help box tour, which shows its view under a bottom coach-mark
 * pointer attached to the tools container. The shape of the pointer depends on a feature flag,
 * which is read when each step instance is created.
 */
using BridaNia.GuidedTour.Framework;
using ServiceStudio.GuidedTourFramework;
using ServiceStudio.PluginAPI;

namespace ServiceStudio.Plugin.GuidedTours.HelpBox.Steps
{
    internal class HelpBoxStepOne : GuidedTourStep
    {
        public override object CreateStepView()
        {
            return new HelpBoxStepOneView();
        }

        private static GuidedTourPointer GetPointer()
        {
            // With the flag on, the bottom pointer gets a left offset of 10. With it off, no
            // offset is set.
            if (WorkspaceProvider.Features.IsFeatureEnabled("811fed4d-1f93-5a66-87ef-53b9b9ce8b6b"))
            {
                return new GuidedTourPointer
                {
                    PointerType = BridaNia.GuidedTour.Framework.GuidedTourPointer.GuidedTourPointerType.CoachMarkDialogPointer,
                    PointerPosition = BridaNia.GuidedTour.Framework.GuidedTourPointer.GuidedTourPointerPosition.Bottom,
                    PointerPositionLeftOffset = +10,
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
        /// Initialized once per instance, so a later change of the flag does not affect a step that
        /// already exists.
        /// </summary>
        public override GuidedTourStepTarget GuidedTourPointer { get; } =
            GuidedTourPointerTargets.ToolsContainer.AssignNewPointer(GetPointer());
    }
}
