/*
 * Kinds of checks a step can name to decide when it ends. None has the value 0, so it is what an
 * unset field holds.
 */
namespace BridaNia.GuidedTour.Framework.Validation
{
    //Contains list of validations across all step types
    public enum GuidedTourValidation
    {
        None,
        ElementClicked,
        DialogIsOpened,
        UIElementNotEmpty,
        UIElementHasExpectedValue,
        ElementDragged,
        AcceleratorInstantiated,
        ServerOperationReachedState,
        ExpressionContextMenuOpened,
        ScreenCreated,
        WidgetInstantiated,
        WidgetContextMenuOpened
    }
}
