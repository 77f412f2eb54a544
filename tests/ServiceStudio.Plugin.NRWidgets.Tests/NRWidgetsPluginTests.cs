using ServiceStudio.Plugin.Tests;
using ServiceStudio.PluginAPI;

namespace ServiceStudio.Plugin.NRWidgets.Tests;

/// <summary>
/// The NRWidgets plugin as the IDE loads it: its descriptors register with the host under their GUIDs, owned by the
/// plugin's descriptor, whose creation hands the host the plugin's UI automation provider.
/// </summary>
public class NRWidgetsPluginTests
{
    public NRWidgetsPluginTests() => Host.Start("ServiceStudio.Plugin.NRWidgets");

    [Fact]
    public void LoadedPluginRegistersItsWidgetsAndItsAutomationProvider()
    {
        var input = PluginProvider.GetImplementation(new Guid("46d88716-84de-bda2-d464-d0a979548640"));
        var dropdown = PluginProvider.GetImplementation(new Guid("385b2f84-9afe-0bd9-4a2a-cef76dd19216"));

        Assert.NotNull(input);
        Assert.NotNull(dropdown);
        Assert.Equal("Input", input.GetDisplayName());
        Assert.Same(input.OwnerPlugin, dropdown.OwnerPlugin);
        Assert.Equal(typeof(NRWidgets.PluginDescriptor).Assembly, ServiceStudio.PluginAPI.Model.UI.UIProviders.UIAutomationProvider.GetType().Assembly);
    }
}
