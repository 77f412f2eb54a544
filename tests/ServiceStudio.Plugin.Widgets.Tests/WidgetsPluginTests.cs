using ServiceStudio.Plugin.Tests;
using ServiceStudio.PluginAPI;

namespace ServiceStudio.Plugin.Widgets.Tests;

/// <summary>
/// The Widgets plugin as the IDE loads it: its descriptors register with the host under their GUIDs, owned by
/// the plugin's descriptor.
/// </summary>
public class WidgetsPluginTests
{
    public WidgetsPluginTests() => Host.Start("ServiceStudio.Plugin.Widgets");

    [Fact]
    public void LoadedPluginRegistersItsWidgetsWithTheHost()
    {
        var form = PluginProvider.GetImplementation(new Guid("2F4B8FF5-3FC8-4444-ABB8-BBC225CB711B"));
        var table = PluginProvider.GetImplementation(new Guid("B2C916FE-9E70-4C56-920C-6B8F38AD29AD"));

        Assert.NotNull(form);
        Assert.NotNull(table);
        Assert.Equal("Form", form.GetDisplayName());
        Assert.Equal("Widgets", form.OwnerPlugin.GetName());
        Assert.Same(form.OwnerPlugin, table.OwnerPlugin);
    }
}
