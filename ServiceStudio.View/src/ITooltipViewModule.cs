/*
 * Exposes the tooltip view, a GetTooltip event to get its content, and RefreshTooltip.
 */
using ServiceStudio.Model;
using ServiceStudio.View;

namespace ServiceStudio.View
{
    public interface ITooltipViewModule
    {
        ITooltipView View { get; }

        //Events
        event TooltipViewGetTooltipEventHandler GetTooltip;
        
        void RefreshTooltip();
    }
}
