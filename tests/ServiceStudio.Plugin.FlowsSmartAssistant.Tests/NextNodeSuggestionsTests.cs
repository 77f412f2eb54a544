using BridaNia.Model.Enumerations;
using BridaNia.Model.Logic.Nodes;
using ServiceStudio.Model;
using ServiceStudio.Plugin.AI.Tests;
using ServiceStudio.PluginAPI;

namespace ServiceStudio.Plugin.FlowsSmartAssistant.Tests;

/// <summary>
/// The next-node job as the IDE's flow editor runs it: the provider the plugin registers is looked up
/// through PluginProvider, asked whether it applies to the flow, and asked for suggestions on the link
/// after Start, answered by the AI services stand-in from the flow the plugin sends.
/// </summary>
public class NextNodeSuggestionsTests
{
    [Fact]
    public async Task LinkAfterStartGetsAnAssignOfTheUnassignedVariable()
    {
        PluginHost.Start(typeof(NextNodeSuggestionsProvider).Assembly, "FlowsSmartAssistant", "ServiceStudio.Plugin.FlowsSmartAssistant.config");
        var eSpace = PluginHost.ESpaces.CreateESpace(SegmentationKind.WebResponsive, "Shop", null, false, null);
        var action = eSpace.CreateServerAction("Checkout");
        action.CreateLocalVariable("IsPaid").DataType = ((ESpace)eSpace).GetBooleanType();
        var flow = (AbstractFlow)action;
        flow.CreateStandardNodes(); // the model API hands back an empty flow; the IDE adds Start and End when it creates an action (ServiceStudio.BuiltInBehaviors ModelAPI)
        var start = flow.Nodes.OfType<Nodes.Start>().Single();

        var provider = PluginProvider.GetActionSuggestionsProvider<Tuple<AbstractNode, AbstractLink>, AbstractNode>();
        Assert.NotNull(provider);
        Assert.True(PluginHost.WaitUntil(() => provider.AppliesTo(flow)));
        var results = await provider.GetSuggestionsAsync(Tuple.Create<AbstractNode, AbstractLink>(start, start.Links.Single()));

        Assert.Contains(results, s => s.DisplayText.Contains("IsPaid"));
    }
}
