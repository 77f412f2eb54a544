/*
 * Exposes three read-only members for replacing widget data: which widget types to process
 * afterwards, a context widget, and a data source.
 */
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.PluginAPI.Descriptors.Builtin;

public interface IWidgetWithReplaceableDataDescriptor
{
    AfterReplaceWidgets WidgetTypesToProcess { get; }

    IWidget ContextForAfterReplaceData { get; }

    IWidgetDataSource DataSource { get; }
}
