using BridaNia.GuidedTour.Framework.Validation;
using BridaNia.Model.UI;
using BridaNia.RuntimeCommon;
using ServiceStudio.GuidedTourFramework.Model;
using ServiceStudio.PluginAPI.Model.UI;
using System.Linq;
using BridaNia.Model;

namespace ServiceStudio.GuidedTourFramework.Validations;

/// <summary>
/// Passes when a command creates a screen; if parameters are set, that screen must also contain a
/// custom widget with that name.
/// </summary>
internal class ScreenCreated : AbstractEndingStepValidation<IGuidedTourModelEvent>
{
    protected override bool InnerValidate(IGuidedTourModelEvent modelEvent)
    {
        if (modelEvent.CommandResult==null || modelEvent.PresenterContext == null)    {
                return false;
        }

        // Only the first screen among the command's objects is inspected.
        var screens = modelEvent.CommandResult.Objects.FirstOrDefault(o => o is IScreen);

        // Null or empty parameters mean any created screen is enough.
        if (ValidationParameters == null ||
            StringUtils.IsEmpty(ValidationParameters.ToString()))
        {
            return screens != null;
        }

        // Having wrapper container name in the Guided Tour step definition part of the
        // Validation Parameters, check if the screen has created a such widget within it.
        var templateWrapperContainerName = ValidationParameters.ToString();
        // Widget names compare ignoring case; with no screen created, the result is null and the
        // step fails.
        var newInstantiatedWrapperWidget = ((IScreen)screens)?.GetAllDescendantsOfType<ICustomWidget>()
                .FirstOrDefault(w =>
                    StringUtils.EqualsIgnoreCase(w.Name,
                        templateWrapperContainerName)
                );

        return newInstantiatedWrapperWidget != null;
    }
}
