/*
 * Points the guided tour at an expression widget inside an accelerator on the most recently
 * modified screen of the main flow. ActionParameters must be a
 * PluginAPI.GuidedTour.ExpressionInAccelerator, because the cast is direct. Its wrapper name picks
 * the first matching accelerator widget, and its expression substring picks the first expression
 * widget beneath it whose value contains that substring. That widget's key becomes the pointer
 * target's element name, and the widget is selected.
 */
using BridaNia.GuidedTour.Framework.Actions;
using ServiceStudio.CrashAPI;
using ServiceStudio.GuidedTourFramework.Model;
using ServiceStudio.GuidedTourFramework.Validations;
using ServiceStudio.Presenter;
using ServiceStudio.Model;

namespace ServiceStudio.GuidedTourFramework.Actions;

internal class ExpressionInAcceleratorPointerSetup : AbstractGuidedTourAction<ITopLevelPresenter, IGuidedTourSession>
{
    public ExpressionInAcceleratorPointerSetup(
        ITopLevelPresenter topLevelPresenter,
        IGuidedTourSession guidedTourSession) : base(topLevelPresenter, guidedTourSession)
    {
    }

    protected override bool InnerExecute()
    {
        // Any exception in the lookup is handled silently and reported under
        // ExceptionType.GuidedTour with this class's name; the action still returns true.
        Safe.Action(() =>
        {
            var lastModifiedScreen = ValidationUtils.GetLastModifiedScreenInMainFlow(TopLevelPresenter.OwnerESpace);
            var validationParameters = (PluginAPI.GuidedTour.ExpressionInAccelerator)ActionParameters;
            SetupPointer(
                (BridaNia.Model.UI.IWidget)lastModifiedScreen
                    .GetAllDescendantsOfType<PluginAPI.Model.UI.ICustomWidget>()
                    .FirstOrDefault(o => ValidationUtils.IsAccelerator(o.AsAbstractObject(), validationParameters.AcceleratorWrapperName)),
                validationParameters.ExpressionSubstring);
        }).ExecuteWithSilentErrorHandling(nameof(ExpressionInAcceleratorPointerSetup), ExceptionType.GuidedTour);

        return true;
    }

    private static void SetupPointer(BridaNia.Model.UI.IWidget widget, string? expressionSubstring)
    {
        // With a null substring, or with no matching expression widget, the pointer target keeps
        // its previous element name and nothing is selected.
        if (expressionSubstring is not null)
        {
            var expressionWidget = widget.GetAllDescendantsOfType<PluginAPI.Model.UI.ICustomWidget>()
                .Where(w => w.CustomWidgetDescriptor is PluginAPI.Descriptors.Builtin.IExpressionWidgetDescriptor descriptor && descriptor.GetExpressionValue(w).Contains(expressionSubstring))
                .FirstOrDefault();

            if (expressionWidget is not null)
            {
                // This target is a static member, so the assignment outlives the action.
                GuidedTourPointerTargets.ExpressionToLinkDetailsScreen.ElementName = expressionWidget.ObjectKey.ToString()!;
                
                ValidationUtils.SafeSelect(
                    expressionWidget,
                    nameof(ExpressionInAcceleratorPointerSetup) + "-" + "SelectExpressionInAccelerator");
            }
        }
    }
}
