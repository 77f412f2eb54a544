/*
 * Validation that a widget context menu was opened. The container name is optional.
 */
using BridaNia.GuidedTour.Framework.Validation;

namespace ServiceStudio.Plugin.GuidedTours.Validations
{
    public class WidgetContextMenuOpened : GuidedTourValidationResult
    {
        public WidgetContextMenuOpened(string containerName = "") : base(GuidedTourValidation.WidgetContextMenuOpened, containerName) { }
    }
}
