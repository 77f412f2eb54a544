/*
 * A widget exposing placeholders, each a widget with children.
 */
using System.Collections.Generic;

namespace ServiceStudio.PluginAPI.Model.UI
{
    public interface IWidgetWithPlaceholders : IWidget
    {
        IEnumerable<IWidgetWithChildren> Placeholders { get; }
    }
}
