/*
 * Two tooltip contracts. The mediator raises a shown event with TooltipData and x, y coordinates
 * and a hidden event with no data, and is released through Dispose. ITooltip asks handlers for
 * content through GetTooltip and offers RefreshTooltipContent.
 */
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation.Framework
{
    public interface ITooltipMediator
    {
        event TooltipMediatorTooltipShownEventHandler TooltipShown;
        event TooltipMediatorTooltipHiddenEventHandler TooltipHidden;

        void Dispose();
    }
}

namespace ServiceStudio.WebViewImplementation.Framework.Tooltip
{
    public interface ITooltip
    {
        event TooltipViewGetTooltipEventHandler GetTooltip;

        void RefreshTooltipContent();
    }

}
