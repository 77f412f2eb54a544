using BridaNia.Model;
using BridaNia.Model.Enumerations;
using ServiceStudio.BuiltInBehaviors.Providers;
using ServiceStudio.Model;
using ServiceStudio.Plugin.Tests;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.Plugin.Widgets.Tests;

/// <summary>
/// The Widgets plugin's jobs as the IDE runs them: the toolbox (ServiceStudio.BuiltInBehaviors ToolsProvider) of a web screen of a Traditional Web
/// module offers the plugin's widgets and of a reactive block none, dropping an entry creates its widget on the screen,
/// and the editable table's column commands run as the host's command provider picks them (PluginProvider.Commands
/// whose target is the widget's descriptor). Save and load can't be tested: loading a module file reads the hidden
/// string table of BridaNia.Model.Implementation (OmlAttrParser.GetBoolean).
/// </summary>
public class WidgetsJobTests
{
    public WidgetsJobTests() => Host.Start("ServiceStudio.Plugin.Widgets");

    private static CustomCommandResult Run(ICustomWidget target, string command) =>
        PluginProvider.Commands.Single(c => c.GetTarget() == target.GetCustomObjectDescriptor() && c.AppliesTo(target) && c.DisplayName == command)
            .Execute(target, new CustomCommandArgs(null));

    [Fact]
    public void WebScreenToolboxPlacesEachWidgetAndTableColumnCommandsRun()
    {
        var screen = (AbstractObject)((BridaNia.Model.UI.Web.IWebFlow)Host.NewModule("Legacy").CreateUIFlow("MainFlow")).CreateScreen("Home");
        var reactiveBlock = (AbstractObject)ServicesProvider.Instance.GetService<IESpaceServices>()
            .CreateESpace(SegmentationKind.CrossDevice, "Reactive", null, false, null).CreateUIFlow("Common").CreateBlock("Card");
        Assert.Empty(ToolsProvider.GetCustomObjectDraggableKinds(reactiveBlock));
        var tools = ToolsProvider.GetCustomObjectDraggableKinds(screen).ToDictionary(t => t.DisplayName);
        Assert.Equal(new[] { "Editable Table", "Form", "Label" }, tools.Keys.Order());

        var form = (IForm)tools["Form"].CreateInstanceInParent(screen);
        var label = (ILabel)tools["Label"].CreateInstanceInParent(screen);
        var table = (IEditableTable)tools["Editable Table"].CreateInstanceInParent(screen);
        Assert.All(new object[] { form, label, table }, w => Assert.Same(screen, ((AbstractObject)w).GetParent()));
        label.SetValue("\"Total\"");
        table.SetLineCount(10);
        Assert.Equal("\"Total\"", label.Value.Text);
        Assert.Equal("10", table.LineCount.Text);

        var widget = (ICustomWidget)table;
        Run(widget, "Add Column Right");
        Run(widget, "Add Column Right");
        var header = widget.Placeholders.First();
        var body = widget.Placeholders.Last();
        Assert.Equal(2, header.Widgets.Count());
        Assert.Equal(2, body.Widgets.Count());
        var (lastHeader, lastBody) = ((ICustomWidget)header.Widgets.Last(), body.Widgets.Last());
        Run(lastHeader, "Move Column Left");
        Assert.Same(lastHeader, header.Widgets.First());
        Assert.Same(lastBody, body.Widgets.First());
        Run(lastHeader, "Delete Column");
        Assert.Single(header.Widgets);
        Assert.Single(body.Widgets);
        Assert.DoesNotContain(lastBody, body.Widgets);
    }

    [Fact(Skip = "Loading a module file reads its booleans through the hidden string table of BridaNia.Model.Implementation (OmlAttrParser.GetBoolean), whose resource is not in the tree")]
    public void PlacedWidgetSurvivesSaveAndLoad()
    {
        var parent = (AbstractObject)((BridaNia.Model.UI.Web.IWebFlow)Host.NewModule("Saved").CreateUIFlow("MainFlow")).CreateScreen("Home");
        var widget = (ILabel)ToolsProvider.GetCustomObjectDraggableKinds(parent).Single(t => t.DisplayName == "Label").CreateInstanceInParent(parent);
        widget.Name = "Kept";

        var loaded = ESpace.LoadUnregistered(((IESpace)parent.OwnerESpace).Save(false));

        Assert.Single(((IESpace)loaded).GetAllDescendantsOfType<ILabel>(), w => w.Name == "Kept");
    }
}
