/*
 * Defines the sample plugin that the loading tests load. The assembly-level Plugin attribute names
 * its plugin descriptor, and the file adds a client descriptor with a fixed GUID and a command
 * targeting that descriptor whose execution returns null.
 */
using BridaNia.Model.Plugins;
using Sample.Library;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model.Integration;

[assembly: Plugin(typeof(ServiceStudio.Plugin.Sample.SamplePluginDescriptor))]

namespace ServiceStudio.Plugin.Sample;

public sealed class SamplePluginDescriptor : AbstractPluginDescriptor
{
    public SamplePluginDescriptor() : base("{5B1E0C62-3A4F-4C1B-9E55-0A1D2B3C4D5E}", "Sample") { }
}

[CustomServiceStudioObject(DisplayName = "Sample Client", DefaultName = "SampleClient")]
[CustomObject("{0F4D8E2A-6B7C-4D3E-8F90-1A2B3C4D5E6F}")]
public sealed class SampleClientDescriptor : CustomClientDescriptor<SampleClientDescriptor>
{
    /// <summary>
    /// Reads its value from Sample.Library, so calling this forces that assembly to be resolved
    /// from the plugin folder.
    /// </summary>
    public override string GetParentFolder() => SampleTexts.ParentFolder;
}

[CustomCommand(DisplayName = "Refresh Sample")]
public sealed class RefreshSampleCommand : CustomClientCommand<RefreshSampleCommand, SampleClientDescriptor>
{
    protected override CustomCommandResult InnerExecute(ICustomClient target, CustomCommandArgs args) => null;
}
