using BridaNia.Model;
using BridaNia.Model.Enumerations;
using ServiceStudio.BuiltInBehaviors.Providers;
using ServiceStudio.Framework.DependencyInjection;
using ServiceStudio.Framework.DependencyInjection.KnownServices;
using ServiceStudio.Model;
using ServiceStudio.Plugin.Tests;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.Plugin.NRWidgets.Tests;

/// <summary>
/// The NRWidgets plugin's jobs as the IDE runs them: the toolbox (ServiceStudio.BuiltInBehaviors ToolsProvider) of a screen of a Reactive module
/// offers the plugin's widgets and of a Traditional Web screen none, dropping each entry creates its widget on the screen,
/// and the table's column commands run as the host's command provider picks them (PluginProvider.Commands whose target is
/// the widget's descriptor). Save and load can't be tested: loading a module file reads the hidden string table of
/// BridaNia.Model.Implementation (OmlAttrParser.GetBoolean).
/// </summary>
public class NRWidgetsJobTests
{
    public NRWidgetsJobTests() => Host.Start("ServiceStudio.Plugin.NRWidgets");

    // Host.NewModule makes Traditional Web modules; these widgets are for the reactive kinds (request in claims.txt).
    private static BridaNia.Model.UI.IUIFlow NewFlow(SegmentationKind kind) =>
        ServicesProvider.Instance.GetService<IESpaceServices>().CreateESpace(kind, "App" + kind, null, false, null).CreateUIFlow("Common");

    private static CustomCommandResult Run(ICustomWidget target, string command) =>
        PluginProvider.Commands.Single(c => c.GetTarget() == target.GetCustomObjectDescriptor() && c.AppliesTo(target) && c.DisplayName == command)
            .Execute(target, new CustomCommandArgs(null));

    [Fact]
    public void ReactiveScreenToolboxPlacesEachWidgetAndTableColumnCommandsRun()
    {
        var screen = (AbstractObject)NewFlow(SegmentationKind.CrossDevice).CreateScreen("Card");
        Assert.Empty(ToolsProvider.GetCustomObjectDraggableKinds((AbstractObject)NewFlow(SegmentationKind.WebResponsive).CreateScreen("Home")));
        var tools = ToolsProvider.GetCustomObjectDraggableKinds(screen).ToList();
        Assert.Contains(tools, t => t.DisplayName == "Button Group");
        Assert.Contains(tools, t => t.DisplayName == "Input");

        var placed = tools.Select(t => t.CreateInstanceInParent(screen)).ToList();
        Assert.All(placed, w => Assert.Same(screen, w.GetParent()));
        var input = placed.OfType<IInput>().Single();
        input.SetMandatory(true);
        Assert.Equal("True", input.Mandatory.Text);

        // The Table is gated by a model feature that the connected server enables, so without a server the toolbox
        // doesn't offer it: the test creates it the way the toolbox entry would.
        var table = (ICustomWidget)PluginProvider.GetImplementation(new Guid("98e54ba3-0cd3-01d3-896f-ef4b33c324be"))
            .CreateInstance<ServiceStudio.Model.NRWebWidgets.CustomWidget>(screen);
        Run(table, "Add New Column");
        Run(table, "Add New Column");
        var header = table.Placeholders.First();
        var row = table.Placeholders.Last();
        Assert.Equal(2, header.Widgets.Count());
        Assert.Equal(2, row.Widgets.Count());
        var (lastHeader, lastCell) = ((ICustomWidget)header.Widgets.Last(), row.Widgets.Last());
        Run(lastHeader, "Move Column Left");
        Assert.Same(lastHeader, header.Widgets.First());
        Assert.Same(lastCell, row.Widgets.First());
        Run(lastHeader, "Delete Column");
        Assert.Single(header.Widgets);
        Assert.Single(row.Widgets);
        Assert.DoesNotContain(lastCell, row.Widgets);
    }

    [Fact]
    public void AnEmailBuiltWithTheDefaultLayoutKeepsTheRequestedName()
    {
        var eSpace = (ESpace)ServicesProvider.Instance.GetService<IESpaceServices>().CreateESpace(SegmentationKind.CrossDevice, "Mailer", null, false, null);
        var emails = new NRFlows.WebFlow(eSpace, "Emails");

        var email = AutoRegistryDependency.Get<ICreateEmailService>().Single().CreateEmailScreen(emails, null, "Welcome");

        Assert.Equal("Welcome", email.Name);
    }

    [Fact]
    public void TextAlignOnAStyleThatRepeatsAPropertyKeepsTheLastValue()
    {
        var screen = (AbstractObject)NewFlow(SegmentationKind.CrossDevice).CreateScreen("Styled");
        var input = (IInput)ToolsProvider.GetCustomObjectDraggableKinds(screen).Single(t => t.DisplayName == "Input").CreateInstanceInParent(screen);
        input.CustomStyle = "color: red; color: blue";

        Assert.True(WidgetCustomStyleHelper.SetTextAlign(input, Alignment.Left));
        Assert.Equal("color: blue; text-align: left;", input.CustomStyle);
    }

    [Fact]
    public void ACurrencyInputBecomesANumberInput()
    {
        var screen = (AbstractObject)NewFlow(SegmentationKind.CrossDevice).CreateScreen("Price");
        var input = (ICustomWidget)ToolsProvider.GetCustomObjectDraggableKinds(screen).Single(t => t.DisplayName == "Input").CreateInstanceInParent(screen);

        PluginAPI.Model.UI.UIProviders.WidgetFactory.GetWidgetDescriptor<IInputWidgetDescriptor>().SetInputType(input, PluginAPI.Descriptors.Builtin.InputType.Currency);

        Assert.Equal(Enumerations.InputType.Number, ((IInput)input).InputType);
    }

    [Fact(Skip = "Loading a module file reads its booleans through the hidden string table of BridaNia.Model.Implementation (OmlAttrParser.GetBoolean), whose resource is not in the tree")]
    public void PlacedWidgetSurvivesSaveAndLoad()
    {
        var parent = (AbstractObject)NewFlow(SegmentationKind.CrossDevice).CreateScreen("Saved");
        var widget = (IInput)ToolsProvider.GetCustomObjectDraggableKinds(parent).Single(t => t.DisplayName == "Input").CreateInstanceInParent(parent);
        widget.Name = "Kept";

        var loaded = ESpace.LoadUnregistered(((IESpace)parent.OwnerESpace).Save(false));

        Assert.Single(((IESpace)loaded).GetAllDescendantsOfType<IInput>(), w => w.Name == "Kept");
    }
}
