/*
 * Wraps an accelerator wrapper name and an expression substring in an ExpressionInAccelerator
 * payload and passes it to GuidedTourActionResult with the matching action.
 */
using ServiceStudio.PluginAPI.GuidedTour;
using BridaNia.GuidedTour.Framework;
using BridaNia.GuidedTour.Framework.Actions;

namespace ServiceStudio.Plugin.GuidedTours.Actions;

public class ExpressionInAcceleratorPointerSetup(
    string acceleratorWrapperName,
    string expressionSubstring) : GuidedTourActionResult(GuidedTourAction.ExpressionInAcceleratorPointerSetup,
    new ExpressionInAccelerator
    {
        AcceleratorWrapperName = acceleratorWrapperName, ExpressionSubstring = expressionSubstring
    })
{
}
