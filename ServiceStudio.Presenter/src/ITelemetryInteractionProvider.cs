/*
 * Telemetry provider that also lists top menus and the interaction items for a given interaction
 * type.
 */
using ServiceStudio.Common.Observability;
using ServiceStudio.Presenter;
using ServiceStudio.View;
using System.Collections.Generic;

internal interface ITelemetryInteractionProvider : ICustomTelemetryProvider
{
    IEnumerable<TopMenu> GetTopMenus();
    IEnumerable<InteractionItem> GetInteractionItems(InteractionType interactionType);
}
