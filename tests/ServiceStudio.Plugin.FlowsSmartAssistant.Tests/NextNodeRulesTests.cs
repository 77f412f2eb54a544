using System.Net;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Logic.Nodes;
using ServiceStudio.Model;
using ServiceStudio.Plugin.AI.Tests;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Common;
using ServiceStudio.PluginAPI.Suggestions;

namespace ServiceStudio.Plugin.FlowsSmartAssistant.Tests;

/// <summary>
/// The rules the next-node provider applies to the service's answer and to the service's state, asked as the
/// IDE's flow editor asks (AppliesTo on the flow, GetSuggestionsAsync on the link after Start). A provider made
/// here stands for the plugin as the IDE loads it at start (it registers itself with PluginProvider), so that
/// its engine starts from the service's state of that moment; the plugin's own provider is registered back after.
/// </summary>
public class NextNodeRulesTests : IDisposable
{
    private readonly SuggestionsProvider<Tuple<AbstractNode, AbstractLink>, ActionSuggestion<AbstractNode>> registered;

    public NextNodeRulesTests()
    {
        PluginHost.Start(typeof(NextNodeSuggestionsProvider).Assembly, "FlowsSmartAssistant", "ServiceStudio.Plugin.FlowsSmartAssistant.config");
        registered = PluginProvider.GetActionSuggestionsProvider<Tuple<AbstractNode, AbstractLink>, AbstractNode>();
    }

    public void Dispose()
    {
        PluginHost.ServiceAnswersNormally();
        PluginProvider.RegisterSuggestionsProvider(registered);
    }

    private static (AbstractFlow flow, Tuple<AbstractNode, AbstractLink> afterStart, Dictionary<string, string> keys) NewAction(string name, params string[] booleans)
    {
        var eSpace = PluginHost.ESpaces.CreateESpace(SegmentationKind.WebResponsive, "Shop", null, false, null);
        var action = eSpace.CreateServerAction(name);
        var keys = new Dictionary<string, string>();
        foreach (var variable in booleans)
        {
            var local = action.CreateLocalVariable(variable);
            local.DataType = ((ESpace)eSpace).GetBooleanType();
            keys[variable] = ((AbstractObject)local).Key.ToString();
        }
        var flow = (AbstractFlow)action;
        flow.CreateStandardNodes();
        var start = flow.Nodes.OfType<Nodes.Start>().Single();
        return (flow, Tuple.Create<AbstractNode, AbstractLink>(start, start.Links.Single()), keys);
    }

    [Fact]
    public async Task AnswerIsFilteredToKindsAllowedHereAndToVariablesInScopeAboveTheCutoffs()
    {
        var (_, afterStart, keys) = NewAction("Checkout", "IsPaid", "IsShipped");
        var (_, _, elsewhere) = NewAction("Refund", "IsRefunded");
        // Sorted by confidence as the service sends it: a kind the IDE doesn't know, End on a link that already
        // ends in End, a screen action's node in a server action, an Assign whose variables are of another action / of this one / under the variable cutoff,
        // and an If under the kinds cutoff.
        PluginHost.Service.PredictBody = $$$"""
            {"modelVersion":"m","suggestions":[
              {"nodet":{"name":"Nodes.NoSuchNode","confidence":0.95}},
              {"nodet":{"name":"Nodes.End","confidence":0.9}},
              {"nodet":{"name":"Nodes.UpdateScreen","confidence":0.85}},
              {"nodet":{"name":"Nodes.Assign","confidence":0.8},"var":[
                {"varKey":"{{{elsewhere["IsRefunded"]}}}","varConfidence":0.9},
                {"varKey":"{{{keys["IsPaid"]}}}","varConfidence":0.8},
                {"varKey":"{{{keys["IsShipped"]}}}","varConfidence":0.3}]},
              {"nodet":{"name":"Nodes.If","confidence":0.02}}]}
            """;
        var results = await registered.GetSuggestionsAsync(afterStart);

        // The Assign of IsPaid (its value a boolean of the flow) and the plain Assign.
        Assert.All(results, s => Assert.Equal("Nodes.Assign", s.Kind));
        Assert.Single(results, s => s.DisplayText.StartsWith("Set IsPaid "));
        Assert.DoesNotContain(results, s => s.DisplayText.StartsWith("Set IsRefunded ") || s.DisplayText.StartsWith("Set IsShipped "));
    }

    [Fact]
    public async Task UnreadableOrEmptyAnswersGiveNoSuggestionsAndTheServiceStaysInUse()
    {
        var provider = new NextNodeSuggestionsProvider();
        foreach (var body in new[] { "<html>proxy error</html>", "" })
        {
            var (flow, afterStart, _) = NewAction("Checkout", "IsPaid");
            Assert.True(PluginHost.WaitUntil(() => provider.AppliesTo(flow)));
            PluginHost.Service.PredictBody = body;

            Assert.True((await provider.GetSuggestionsAsync(afterStart)).Failed());

            PluginHost.ServiceAnswersNormally();
            Assert.True(PluginHost.WaitUntil(() => provider.AppliesTo(flow)));
        }
    }

    [Fact]
    public async Task AFailedAnswerIsNotServedAgainOnceTheServiceAnswers()
    {
        var provider = new NextNodeSuggestionsProvider();
        var (flow, afterStart, _) = NewAction("Checkout", "IsPaid");
        Assert.True(PluginHost.WaitUntil(() => provider.AppliesTo(flow)));
        PluginHost.Service.PredictStatus = HttpStatusCode.InternalServerError;
        Assert.True((await provider.GetSuggestionsAsync(afterStart)).Failed());

        PluginHost.ServiceAnswersNormally();
        Assert.True(PluginHost.WaitUntil(() => provider.AppliesTo(flow)));

        Assert.Contains(await provider.GetSuggestionsAsync(afterStart), s => s.DisplayText.Contains("IsPaid"));
    }

    [Fact]
    public async Task AServiceThatIsNotLiveAtStartOffersNoSuggestionsUntilItIs()
    {
        PluginHost.Service.LivenessStatus = HttpStatusCode.InternalServerError;
        var provider = new NextNodeSuggestionsProvider();
        var (flow, afterStart, _) = NewAction("Checkout", "IsPaid");

        Assert.True(PluginHost.WaitUntil(() => !provider.AppliesTo(flow)));

        PluginHost.Service.LivenessStatus = HttpStatusCode.OK;
        Assert.True(PluginHost.WaitUntil(() => provider.AppliesTo(flow)));
        Assert.Contains(await provider.GetSuggestionsAsync(afterStart), s => s.DisplayText.Contains("IsPaid"));
    }

    [Fact]
    public async Task ARetiredServiceTurnsTheAssistantOffForTheSession()
    {
        var provider = new NextNodeSuggestionsProvider();
        var (flow, afterStart, _) = NewAction("Checkout", "IsPaid");
        Assert.True(PluginHost.WaitUntil(() => provider.AppliesTo(flow)));
        PluginHost.Service.PredictStatus = HttpStatusCode.Gone;
        Assert.True((await provider.GetSuggestionsAsync(afterStart)).Failed());

        // Live and answering again, the service is no longer asked.
        PluginHost.ServiceAnswersNormally();
        var (_, next, _) = NewAction("Ship", "IsShipped");
        Assert.False(PluginHost.WaitUntil(() => provider.AppliesTo(flow)));
        Assert.True((await provider.GetSuggestionsAsync(next)).Failed());
    }

    [Fact]
    public async Task APrefetchFillsWhatThePanelShowsAndACancelledOneAsksNothing()
    {
        var (flow, afterStart, _) = NewAction("Checkout", "IsPaid");
        var (_, afterOtherStart, _) = NewAction("Ship", "IsShipped");
        Assert.True(PluginHost.WaitUntil(() => registered.AppliesTo(flow)));
        using var closed = new CancellationTokenSource();
        closed.Cancel();

        await registered.PrepareSuggestions(afterStart, CancellationToken.None);
        await registered.PrepareSuggestions(afterOtherStart, closed.Token);
        Thread.Sleep(3000); // the prefetch's answer arrives
        PluginHost.Service.PredictStatus = HttpStatusCode.InternalServerError;

        Assert.Contains(await registered.GetSuggestionsAsync(afterStart), s => s.DisplayText.Contains("IsPaid"));
        Assert.True((await registered.GetSuggestionsAsync(afterOtherStart)).Failed());
    }

    [Fact]
    public async Task ASlowAnswerMissesThePanelButIsKeptForTheNextAsk()
    {
        var provider = new NextNodeSuggestionsProvider();
        var (flow, afterStart, _) = NewAction("Checkout", "IsPaid");
        Assert.True(PluginHost.WaitUntil(() => provider.AppliesTo(flow)));
        PluginHost.Service.PredictDelay = TimeSpan.FromSeconds(4);

        var asked = System.Diagnostics.Stopwatch.StartNew();
        Assert.True((await provider.GetSuggestionsAsync(afterStart)).Failed());
        Assert.True(asked.Elapsed < TimeSpan.FromSeconds(3.5));

        Thread.Sleep(4500); // the answer arrives
        PluginHost.Service.PredictStatus = HttpStatusCode.InternalServerError;
        Assert.Contains(await provider.GetSuggestionsAsync(afterStart), s => s.DisplayText.Contains("IsPaid"));
    }

    [Fact]
    public async Task AServiceThatIsLiveButFailsEveryAnswerIsGivenUpAfterTheFifth()
    {
        var provider = new NextNodeSuggestionsProvider();
        var (flow, afterStart, _) = NewAction("Checkout", "IsPaid");
        PluginHost.Service.PredictStatus = HttpStatusCode.InternalServerError;

        // Each failure is forgiven once liveness answers, until more than three such recoveries.
        var asks = 0;
        while (asks < 10 && PluginHost.WaitUntil(() => provider.AppliesTo(flow)))
        {
            Assert.True((await provider.GetSuggestionsAsync(afterStart)).Failed());
            asks++;
        }

        // Under load one ask may come before the previous failure is recorded, so it may take a sixth.
        Assert.InRange(asks, 5, 6);
    }

    [Fact]
    public async Task AggregatesAreSuggestedOnlyOverEntitiesOfTheModuleAboveTheCutoff()
    {
        var billing = PluginHost.ESpaces.CreateESpace(SegmentationKind.WebResponsive, "Billing", null, false, null);
        var invoice = (AbstractObject)billing.CreateServerEntity("Invoice");
        var eSpace = PluginHost.ESpaces.CreateESpace(SegmentationKind.WebResponsive, "Shop", null, false, null);
        var order = (AbstractObject)eSpace.CreateServerEntity("Order");
        var customer = (AbstractObject)eSpace.CreateServerEntity("Customer");
        var flow = (AbstractFlow)eSpace.CreateServerAction("ListOrders");
        flow.CreateStandardNodes();
        var start = flow.Nodes.OfType<Nodes.Start>().Single();
        // An aggregate over an entity of a module this one doesn't reference, over Order, and over Customer under the
        // cutoff of the entities.
        PluginHost.Service.PredictBody = $$$"""
            {"modelVersion":"m","suggestions":[
              {"nodet":{"name":"{{{Nodes.DataSet.Kind.Instance.TagName}}}","confidence":0.9},"ent":[
                {"key":"{{{invoice.Key}}}","confidence":0.9},
                {"key":"{{{order.Key}}}","confidence":0.8},
                {"key":"{{{customer.Key}}}","confidence":0.01}]}]}
            """;

        var results = await registered.GetSuggestionsAsync(Tuple.Create<AbstractNode, AbstractLink>(start, start.Links.Single()));

        // The aggregate over Order, and the plain aggregate.
        var overEntities = results.Select(s => s.Key.Split('|').Skip(2).SingleOrDefault()).ToArray();
        Assert.Equal(2, overEntities.Length);
        Assert.Contains("Order", overEntities);
        Assert.Contains(null, overEntities);
    }
}
