/*
 * Ending-step validation for a context menu opened in the interface editor on an expression
 * widget. It reads the object being edited from the first aggregator window's selected presenter,
 * not from the event. It passes when the widget's displayed expression contains the validation
 * parameter.
 */
using BridaNia.GuidedTour.Framework;
using BridaNia.GuidedTour.Framework.Validation;
using ServiceStudio.GuidedTourFramework.Events;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.GuidedTour;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Presenter;
using System.Linq;
using BridaNia.GuidedTour.Framework.Model;

namespace ServiceStudio.GuidedTourFramework.Validations;

internal class ExpressionContextMenuOpened : AbstractEndingStepValidation<IGuidedTourUserEvent>
{
    /// <summary>
    /// Compared with the event's InteractionArea exactly, so the match is case-sensitive.
    /// </summary>
    private const string InterfaceEditorArea = "Interface editor";

    protected override bool InnerValidate(IGuidedTourUserEvent userEvent)
    {
        // Every link must hold, in this order: the event type, the area, an aggregator presenter,
        // a custom widget in edition, and an expression descriptor. Any miss falls through to
        // false.
        if (userEvent.UIEventType == GuidedTourUIEventType.ContextMenuOpened &&
            userEvent.InteractionArea == InterfaceEditorArea &&
            RuntimeImplementation.Instance.AggregatorWindows.First().SelectedTopLevelPresenter is IAggregatorPresenter aggregator &&
            aggregator.OwnerESpace.ObjectInEdition is ICustomWidget widget &&
            widget.CustomWidgetDescriptor is IExpressionWidgetDescriptor descriptor
        )
        {
            var displayedExpression = descriptor.GetExpression(widget).DisplayValue;
            
            // Substring match, case-sensitive: parameter "Detail" matches the displayed value
            // "GoToDetail". A null display value fails.
            return displayedExpression != null && displayedExpression.Contains(ValidationParameters.ToString());
        }

        return false;
    }
}
