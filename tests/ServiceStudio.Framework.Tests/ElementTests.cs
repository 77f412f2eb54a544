/*
 * Builds one in-memory module per test through the model services, adds the element under test to
 * it, and checks what that element reports back. Many checks cast model interfaces to their
 * implementing classes to reach members the interfaces don't show. The constructor starts the
 * shared host before each test, and Host.Start does its work only on its first call, so all tests
 * share one runtime and one set of services. Tests that need a different segmentation kind, or a
 * node with no factory method, create the module or node directly instead of using NewModule.
 */
using BridaNia.Model;
using BridaNia.Model.Data;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Aggregates;
using BridaNia.Model.Logic.Aggregates.Database;
using BridaNia.Model.Logic.Nodes;

namespace ServiceStudio.Framework.Tests;

/// <summary>
/// Elements of a module made in memory through the model API, as a user adds them to an action flow.
/// </summary>
public class ElementTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so this runs every time, but Host.Start returns at
    /// once after its first call.
    /// </summary>
    public ElementTests() => Host.Start();

    /// <summary>
    /// Gives a WebResponsive module with entity Order holding attribute Total, and a server action
    /// Handle that the tests add nodes to.
    /// </summary>
    private static (IESpace ESpace, IServerAction Action) NewModule(string name)
    {
        var eSpace = Host.Get<IESpaceServices>().CreateESpace(SegmentationKind.WebResponsive, name, null, false, null);
        eSpace.CreateServerEntity("Order").CreateAttribute("Total");
        return (eSpace, eSpace.CreateServerAction("Handle"));
    }

    [Fact]
    public void AnAggregateFilterHoldsItsCondition()
    {
        var (eSpace, action) = NewModule("Filters");
        // CreateNode gives an IAggregateNode, and the cast to IDatabaseAggregate reaches
        // CreateSource and CreateFilter.
        var aggregate = (IDatabaseAggregate)action.CreateNode<IAggregateNode>();
        // Filtering on Parent picks the module's own Order entity and leaves out entity signatures
        // parented elsewhere.
        aggregate.CreateSource((IDataSource)eSpace.GetAllDescendantsOfType<IEntitySignature>().Single(e => ((IObjectSignature)e).Parent == eSpace));

        var filter = aggregate.CreateFilter("Order.Total > 10");

        Assert.Equal("Order.Total > 10", filter.Condition.Text);
        Assert.Same(filter, Assert.Single(aggregate.Filters));
    }

    [Fact]
    public void SwitchAndForEachNodesTakeTheirLabels()
    {
        var (_, action) = NewModule("Switches");
        var node = action.CreateNode<ISwitchNode>();
        var loop = action.CreateNode<IForEachNode>();

        node.Label = "Route";
        // CreateCondition adds one condition to the switch, so Conditions holds exactly that one
        // afterwards.
        node.CreateCondition().SetValue("True");
        loop.Label = "Each order";

        Assert.Equal("Route", node.Label);
        Assert.Equal("True", Assert.Single(node.Conditions).Value.Text);
        Assert.Equal("Each order", loop.Label);
    }

    [Fact]
    public void AnAssignmentOfOneStructureToAnotherHoldsTheTypeConversion()
    {
        var (eSpace, action) = NewModule("Conversions");
        var person = eSpace.CreateStructure("Person");
        person.CreateAttribute("Name");
        var contact = eSpace.CreateStructure("Contact");
        contact.CreateAttribute("Name");
        action.CreateLocalVariable("Source").DataType = person;
        action.CreateLocalVariable("Target").DataType = contact;
        // The assignment exists before its variable and value are set. Setting them is what fills
        // in the conversion from the types of Target and Source.
        var assignment = action.CreateNode<IAssignNode>().CreateAssignment();

        assignment.SetVariable("Target");
        assignment.SetValue("Source");

        // ValueTypeConversion is reached only through the implementing Assignment class. Person
        // and Contact are different structures even though both have Name, so a Person-to-Contact
        // conversion is recorded.
        var conversion = ((ServiceStudio.Model.Assignment)assignment).ValueTypeConversion;
        Assert.NotNull(conversion);
        Assert.Same(person, conversion.SourceElementType);
        Assert.Same(contact, conversion.TargetElementType);
    }

    [Fact]
    public void ATraditionalWebScreenTakesACheckBoxWithItsVariable()
    {
        var (eSpace, _) = NewModule("Legacy");
        // The UI flow of a WebResponsive module is cast to IWebFlow to create a web screen.
        var screen = (BridaNia.Model.UI.Web.IWebScreen)((BridaNia.Model.UI.Web.IWebFlow)eSpace.CreateUIFlow("MainFlow")).CreateScreen("Home");

        var box = screen.CreateWidget<BridaNia.Model.UI.Web.Widgets.ICheckBoxWidget>("Paid");
        box.Name = "IsPaid";
        box.SetVariable("True");

        Assert.Equal("IsPaid", box.Name);
        Assert.Equal("True", box.Variable.Text);
        // Membership is checked by reference, not by equality.
        Assert.Contains(screen.Widgets, w => ReferenceEquals(w, box));
    }

    [Fact]
    public void ANodeLeftOfTheOriginIsArrangedRightAndKeepsItsHeight()
    {
        var (_, action) = NewModule("Arrange");
        var flow = (ServiceStudio.Model.AbstractFlow)action;
        // Every existing node is moved to 20000,20000, so the new node is the only one near the
        // origin.
        foreach (var other in flow.Nodes.ToList())
        {
            other.X = 20000;
            other.Y = 20000;
        }
        var node = (ServiceStudio.Model.AbstractNode)action.CreateNode<IAssignNode>();
        node.X = -300;
        node.Y = 100;

        // Arranging moves the node with negative X to X = 0, here from -300, while Y stays at 100.
        ServiceStudio.Commands.FlowArrange.ArrangeNodesInFlow(flow, new[] { node });

        Assert.Equal(0, node.X);
        Assert.Equal(100, node.Y);
    }

    [Fact]
    public void ABlockUsedOnAScreenCanBeDisabled()
    {
        var (eSpace, _) = NewModule("Blocks");
        var flow = (BridaNia.Model.UI.Web.IWebFlow)eSpace.CreateUIFlow("MainFlow");
        var block = flow.CreateBlock("Header");
        ((BridaNia.Model.UI.Web.IWebScreen)flow.CreateScreen("Home")).CreateWidget<BridaNia.Model.UI.Web.Widgets.IWebBlockInstanceWidget>("Top").SourceBlock = block;
        // The block itself is toggled, not the block instance widget that uses it on the screen.
        var node = (ServiceStudio.Model.AbstractNode)block;

        // A new block starts enabled, so one toggle leaves it disabled.
        node.ToggleDisabled();

        Assert.True(node.IsDisabled);
    }

    [Fact]
    public void AnEmailMadeThroughTheUIFlowOfATraditionalWebFlowIsAWebEmail()
    {
        var (eSpace, _) = NewModule("Emails");

        var email = ((BridaNia.Model.UI.IUIFlow)eSpace.CreateUIFlow("MainFlow")).CreateEmail("Welcome");

        // CreateEmail on the generic IUIFlow of a web module yields the EmailScreen
        // implementation.
        Assert.IsType<ServiceStudio.Model.Nodes.EmailScreen>(email);
    }

    [Fact]
    public void AnAggregateWhoseSourcesAreClearedFallsBackToTheUnknownRecordList()
    {
        var (eSpace, action) = NewModule("Roots");
        var aggregate = (IDatabaseAggregate)action.CreateNode<IAggregateNode>();
        aggregate.CreateSource((IDataSource)eSpace.GetAllDescendantsOfType<IEntitySignature>().Single(e => ((IObjectSignature)e).Parent == eSpace));
        // Table is the aggregate's output list, and its element type follows the root operation
        // built from the source.
        var table = ((ServiceStudio.Model.Nodes.AbstractDataSet)aggregate).Table;
        var unknownRecord = ServiceStudio.Model.BasicTypes.GetUnknownRecordType((ServiceStudio.Model.ESpace)eSpace);
        Assert.NotSame(unknownRecord, ((ServiceStudio.Model.ListType)table.Type).ElementType);

        // Once the root operation is cleared, the list's element type becomes the module's unknown
        // record type.
        table.RootOperation = null;

        Assert.Same(unknownRecord, ((ServiceStudio.Model.ListType)table.Type).ElementType);
    }

    [Fact]
    public void AJavaScriptNodeNamingAnUnknownParameterTakesItsSource()
    {
        // Creates a CrossDevice module without the Order entity, because this test needs a client
        // action.
        var eSpace = Host.Get<IESpaceServices>().CreateESpace(SegmentationKind.CrossDevice, "Scripts", null, false, null);
        var js = new ServiceStudio.Model.NRNodes.JavascriptNode((ServiceStudio.Model.AbstractFlow)eSpace.CreateClientAction("Run"), "Script");

        // The source names a parameter the node doesn't have, and the source must still be stored.
        js.SetJsSource("$parameters.Missing");

        Assert.NotNull(js.JsSource);
    }

    [Fact]
    public void AnExcelToRecordListTakesBinaryDataAsItsFileContent()
    {
        var (eSpace, action) = NewModule("Imports");
        // Upload gets the module's binary data type, so that the file content expression
        // type-checks.
        action.CreateLocalVariable("Upload").DataType = ServiceStudio.Model.BasicTypes.GetBinaryDataType((ServiceStudio.Model.ESpace)eSpace);
        var node = action.CreateNode<IExcelToRecordListNode>();

        node.SetFileContent("Upload");

        // Only messages whose Id starts with "Expression" must be absent, and other validation
        // messages of the node are allowed.
        Assert.DoesNotContain(((IObjectSignature)node).GetValidationMessages(true), m => m.Id.StartsWith("Expression"));
    }

    [Fact]
    public void ARecordListToExcelColumnGivesTheDisplayNameOfItsAttribute()
    {
        var (eSpace, action) = NewModule("Exports");
        var person = eSpace.CreateStructure("Person");
        person.CreateAttribute("Name");
        var line = eSpace.CreateStructure("Line");
        ((ServiceStudio.Model.AbstractAttribute)line.CreateAttribute("Buyer")).AttributeType = (ServiceStudio.Model.AbstractType)person;
        action.CreateLocalVariable("Lines").DataType = eSpace.GetOrCreateListType(line);
        var node = action.CreateNode<IRecordListToExcelNode>();
        node.SetRecordList("Lines");

        node.AddAttributeSelection("Buyer.Name");

        // Looked up by the short attribute name Name, the display name is the full path Buyer.Name
        // given to AddAttributeSelection.
        Assert.Equal("Buyer.Name", ((ServiceStudio.Model.Nodes.RecordListToExcel)node).GetAttributeDisplayName("Name"));
    }

    [Fact]
    public void AnSmsIfBranchHoldingAWidgetIsNotEmpty()
    {
        var eSpace = Host.Get<IESpaceServices>().CreateESpace(SegmentationKind.WebResponsive, "Messages", null, false, null);
        // The node is constructed directly from the flow and a name.
        var message = new ServiceStudio.Model.Nodes.QueueBulkSMS((ServiceStudio.Model.AbstractFlow)eSpace.CreateServerAction("Send"), "Bulk");
        // Creates an If owned by the SMS node, and a branch of that If.
        var branch = new ServiceStudio.Model.SMSWidgets.IfBranch(new ServiceStudio.Model.SMSWidgets.If(message));

        // Constructing this If with the branch places it in that branch, so the result needs no
        // variable.
        new ServiceStudio.Model.SMSWidgets.If(branch);

        Assert.False(((ServiceStudio.Model.Interfaces.IIfBranchWidget)branch).IsEmpty);
    }
}
