using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Logic.Aggregates.Database;
using BridaNia.Model.Logic.Nodes;
using ServiceStudio.Model;
using ServiceStudio.Plugin.AI.Tests;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.AI.NaturalLanguage;

namespace ServiceStudio.Plugin.DataManipulationSmartAssistant.Tests;

/// <summary>
/// The natural-language job as the IDE's aggregate editor runs it: the provider the plugin registers is
/// looked up through PluginProvider and asked for suggestions for a sentence typed in an empty
/// aggregate; the AI services stand-in answers from the data model the plugin sends, and applying the
/// suggestion fills the aggregate.
/// </summary>
public class NL2AggregateSuggestionsTests
{
    private sealed record Request(string Id, string Sentence, IEnumerable<ISentenceObject> MentionedObjects, IObject TargetObject) : INaturalLanguageRequest;

    [Fact]
    public async Task SentenceNamingAnEntityGivesAnAggregateOverIt()
    {
        PluginHost.Start(System.Reflection.Assembly.Load("ServiceStudio.Plugin.DataManipulationSmartAssistant"), "DataManipulationSmartAssistant", "ServiceStudio.Plugin.DataManipulationSmartAssistant.config");
        var eSpace = PluginHost.ESpaces.CreateESpace(SegmentationKind.WebResponsive, "Shop", null, false, null);
        eSpace.CreateServerEntity("Order").CreateAttribute("Total");
        eSpace.CreateServerEntity("Customer");
        // The model API creates flow nodes by their node interface (IAggregateNode); IDatabaseAggregate is shared by the
        // server, screen and view aggregates, so ModelFactory holds no single class for it.
        var aggregate = (IDatabaseAggregate)eSpace.CreateServerAction("ListOrders").CreateNode<IAggregateNode>();

        var provider = PluginProvider.GetActionSuggestionsProvider<INaturalLanguageRequest, IDatabaseAggregate>();
        Assert.NotNull(provider);
        Assert.True(PluginHost.WaitUntil(() => provider.AppliesTo(aggregate)));
        var results = await provider.GetSuggestionsAsync(new Request("1", "all orders with their total", [], aggregate));

        var suggestion = Assert.Single(results);
        Assert.Contains(suggestion.Apply().Sources, s => ((AbstractObject)s.Source).Name == "Order");
    }
}
