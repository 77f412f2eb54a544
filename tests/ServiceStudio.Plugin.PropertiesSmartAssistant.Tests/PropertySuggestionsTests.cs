using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Logic.Nodes;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Plugin.AI.Tests;
using ServiceStudio.PluginAPI;
using ServiceStudio.Scope;

namespace ServiceStudio.Plugin.PropertiesSmartAssistant.Tests;

/// <summary>
/// The property-value job as the IDE's property editor runs it: the provider the plugin registers is
/// looked up through PluginProvider, asked whether it applies to an Assign, and asked for suggestions
/// for the Assign's variable, answered by the AI services stand-in from the flow the plugin sends.
/// </summary>
public class PropertySuggestionsTests
{
    [Fact]
    public async Task AssignGetsTheFlowsUnassignedVariableSuggested()
    {
        PluginHost.Start(System.Reflection.Assembly.Load("ServiceStudio.Plugin.PropertiesSmartAssistant"), "PropertiesSmartAssistant", "ServiceStudio.Plugin.PropertiesSmartAssistant.config");
        var eSpace = PluginHost.ESpaces.CreateESpace(SegmentationKind.WebResponsive, "Shop", null, false, null);
        var action = eSpace.CreateServerAction("Checkout");
        var total = action.CreateLocalVariable("Total");
        total.DataType = ((ESpace)eSpace).GetIntegerType();
        var paid = action.CreateLocalVariable("IsPaid");
        paid.DataType = ((ESpace)eSpace).GetBooleanType();
        var flow = (AbstractFlow)action;
        flow.CreateStandardNodes(); // the model API hands back an empty flow; the IDE adds Start and End when it creates an action (ServiceStudio.BuiltInBehaviors ModelAPI)
        var start = (IStartNode)flow.Nodes.OfType<Nodes.Start>().Single();
        var end = start.Target;
        var assign = action.CreateNode<IAssignNode>();
        start.Target = assign;
        assign.Target = end;
        assign.CreateAssignment("Total", "1");

        var provider = PluginProvider.GetValueSuggestionsProvider<Tuple<AbstractObject, PropertyDescriptor, long>, object>();
        Assert.NotNull(provider);
        Assert.True(PluginHost.WaitUntil(() => provider.AppliesTo(assign)));
        var results = await provider.GetSuggestionsAsync(Tuple.Create<AbstractObject, PropertyDescriptor, long>((AbstractObject)assign, Assignment.VariablePropertyDescriptor, 1));

        var suggestion = Assert.Single(results);
        Assert.Same(paid, ((ScopeEntry)suggestion.Value).OwnerObject);
    }
}
