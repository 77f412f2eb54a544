/*
 * Delegates for ITooltipMediator: the shown delegate passes TooltipData and x, y, and the hidden
 * delegate passes nothing.
 */
namespace ServiceStudio.WebViewImplementation.Framework
{
    public delegate void TooltipMediatorTooltipShownEventHandler(TooltipData tooltipText, double x, double y);
    public delegate void TooltipMediatorTooltipHiddenEventHandler();
}
