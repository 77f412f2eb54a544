using System.Net;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Logic.Aggregates.Database;
using BridaNia.Model.Logic.Nodes;
using ServiceStudio.Model;
using ServiceStudio.Plugin.AI.Tests;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.AI.NaturalLanguage;
using ServiceStudio.PluginAPI.Suggestions;

namespace ServiceStudio.Plugin.DataManipulationSmartAssistant.Tests;

/// <summary>
/// The rules the natural-language provider applies to a sentence and to the service's answer, asked as the IDE's
/// aggregate editor asks (ServiceStudio.Presenter DataSetSmartAssistantPresenter): the sentence typed in an empty aggregate of a
/// module with the entities Order and Customer.
/// </summary>
public class NL2AggregateRulesTests : IDisposable
{
    /// <summary>
    /// Carries the sentence, the entities mentioned in it and the aggregate the suggestions are
    /// for.
    /// </summary>
    private sealed record Request(string Id, string Sentence, IEnumerable<ISentenceObject> MentionedObjects, IObject TargetObject) : INaturalLanguageRequest;

    /// <summary>An entity picked from the editor's list while typing.</summary>
    private sealed record Mention(SentenceObjectCategory Category, int TextStart, int TextLength, BridaNia.ObjectKeys.ObjectKey ObjectKey, BridaNia.Model.Types.ITypeSignature ObjectType) : ISentenceObject;

    private readonly SuggestionsProvider<INaturalLanguageRequest, ActionSuggestion<IDatabaseAggregate>> provider;

    public NL2AggregateRulesTests()
    {
        // Start returns at once when the host is already running, so only the first test's
        // constructor starts the plugin.
        PluginHost.Start(System.Reflection.Assembly.Load("ServiceStudio.Plugin.DataManipulationSmartAssistant"), "DataManipulationSmartAssistant", "ServiceStudio.Plugin.DataManipulationSmartAssistant.config");
        provider = PluginProvider.GetActionSuggestionsProvider<INaturalLanguageRequest, IDatabaseAggregate>();
    }

    public void Dispose() => PluginHost.ServiceAnswersNormally();

    private static IDatabaseAggregate NewAggregate() => NewAggregate(out _);

    /// <summary>
    /// Each call creates a new module, so aggregates from earlier tests never share entities;
    /// customer is returned so a test can mention it by key.
    /// </summary>
    private static IDatabaseAggregate NewAggregate(out AbstractObject customer)
    {
        var eSpace = PluginHost.ESpaces.CreateESpace(SegmentationKind.WebResponsive, "Shop", null, false, null);
        eSpace.CreateServerEntity("Order").CreateAttribute("Total");
        var entity = eSpace.CreateServerEntity("Customer");
        entity.CreateAttribute("Name");
        customer = (AbstractObject)entity;
        return (IDatabaseAggregate)eSpace.CreateServerAction("ListOrders").CreateNode<IAggregateNode>();
    }

    private Task<ServiceStudio.PluginAPI.Common.Results<ActionSuggestion<IDatabaseAggregate>>> Ask(IDatabaseAggregate aggregate, string sentence, params ISentenceObject[] mentioned) =>
        provider.GetSuggestionsAsync(new Request("1", sentence, mentioned, aggregate));

    /// <summary>
    /// Reads each source's name through AbstractObject, because the source interface doesn't expose
    /// it.
    /// </summary>
    private static IEnumerable<string> SourceNames(IDatabaseAggregate aggregate) => aggregate.Sources.Select(s => ((AbstractObject)s.Source).Name);

    [Fact]
    public async Task OnlyAnswersOfOneNodeOverEntitiesOfTheModuleAreSuggested()
    {
        var aggregate = NewAggregate();
        // WaitUntil polls every 100 ms for about ten seconds until the provider's engine sees the
        // service live.
        Assert.True(PluginHost.WaitUntil(() => provider.AppliesTo(aggregate)));
        // An entity the module lacks, two nodes, a node of which one source is lacking, no nodes, and a node whose
        // entity is named in another case.
        PluginHost.Service.PredictBody = """
            {"version":"v","suggestions":[
              {"confidence":0.9,"nodes":[{"sources":[{"source":"Invoice","alias":"Invoice"}]}]},
              {"confidence":0.8,"nodes":[{"sources":[{"source":"Order","alias":"Order"}]},{"sources":[{"source":"Customer","alias":"Customer"}]}]},
              {"confidence":0.7,"nodes":[{"sources":[{"source":"Order","alias":"Order"},{"source":"Invoice","alias":"Invoice"}]}]},
              {"confidence":0.6},
              {"confidence":0.5,"nodes":[{"sources":[{"source":"customer","alias":"Customer"}]}]}]}
            """;

        // Only the last answer survives, which shows that an entity name differing only in case
        // still matches Customer.
        var suggestion = Assert.Single(await Ask(aggregate, "all the customers"));

        Assert.Equal(["Customer"], SourceNames(suggestion.Apply()));
    }

    [Fact]
    public async Task AOneWordSentenceIsAnsweredInTheIDEByTheEntityItNamesOrMentions()
    {
        var aggregate = NewAggregate(out var customer);
        Assert.True(PluginHost.WaitUntil(() => provider.AppliesTo(aggregate)));
        PluginHost.Service.PredictStatus = HttpStatusCode.InternalServerError;

        var suggestion = Assert.Single(await Ask(aggregate, "orders"));
        Assert.Equal(["Order"], SourceNames(suggestion.Apply()));

        // The mention spans characters 0 to 5, all of "buyers", and points at Customer's key, so
        // the entity is found by mention rather than by name.
        suggestion = Assert.Single(await Ask(aggregate, "buyers", new Mention(SentenceObjectCategory.Entity, 0, 6, customer.Key, null)));
        Assert.Equal(["Customer"], SourceNames(suggestion.Apply()));
        // The aggregate keeps the sentence it was last made from.
        Assert.Equal("buyers", ServiceStudio.AI.Model.Metadata.DataSetMetadataManager.GetNLSentence(aggregate));

        // Neither a module entity nor a mention matches this word, so a failure with its own
        // message id comes back instead of an empty result.
        var none = await Ask(aggregate, "shipments");
        Assert.Equal("NoSuggestionsForSingleWordSentence", none.FailureMessage.Id);
    }

    [Fact]
    public async Task FailedAnswersGiveNoSuggestionsAndATooLargeDataModelSaysSo()
    {
        var aggregate = NewAggregate();
        Assert.True(PluginHost.WaitUntil(() => provider.AppliesTo(aggregate)));

        PluginHost.Service.PredictStatus = HttpStatusCode.RequestEntityTooLarge;
        // A 413 from the service is reported to the user as a data model too large to send.
        var tooLarge = await Ask(aggregate, "all the orders");
        Assert.Equal("DataModelTooLarge", tooLarge.FailureMessage.Id);

        PluginHost.Service.PredictStatus = HttpStatusCode.InternalServerError;
        // Any other failure gives a null result, and the aggregate is left with no sources.
        Assert.Null(await Ask(aggregate, "all the orders"));
        Assert.Empty(aggregate.Sources);
    }
}
