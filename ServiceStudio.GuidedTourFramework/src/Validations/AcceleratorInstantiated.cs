/*
 * Ending-step validation that passes when a model command has just created an accelerator-derived
 * widget whose name matches the validation parameter.
 */
using BridaNia.GuidedTour.Framework.Validation;
using ServiceStudio.GuidedTourFramework.Model;
using ServiceStudio.PluginAPI.Model.UI;
using System.Linq;

namespace ServiceStudio.GuidedTourFramework.Validations;

internal class AcceleratorInstantiated : AbstractEndingStepValidation<IGuidedTourModelEvent>
{
    protected override bool InnerValidate(IGuidedTourModelEvent modelEvent)
    {
        // The property pattern also guards against a null CommandResult before Objects is read;
        // the name match is case-insensitive, via ValidationUtils.IsAccelerator.
        return modelEvent.CommandResult is {ObjectIsNew: true}
            && modelEvent.PresenterContext != null
            && modelEvent.CommandResult.Objects.FirstOrDefault(o => ValidationUtils.IsAccelerator(o, ValidationParameters.ToString())) != null;
    }
}
