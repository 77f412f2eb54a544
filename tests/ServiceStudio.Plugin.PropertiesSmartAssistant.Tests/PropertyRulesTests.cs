/*
 * These tests drive the plugin's property-suggestion provider with the tuple the property editor
 * sends: the Assign, a property descriptor and an editing-pass id. Each test scripts the
 * prediction service's body, status, delay or liveness. The constructor starts the host with the
 * plugin and keeps its registered provider. Dispose resets the service and registers that provider
 * again, so one test's changes don't reach the next. NewAssign builds Start → Assign → End, Ask
 * sends a fresh pass id each time, and Key gives the key strings that the scripted predictions
 * refer to.
 */
using System.Net;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Logic.Nodes;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Plugin.AI.Tests;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Common;
using ServiceStudio.PluginAPI.Suggestions;
using ServiceStudio.Scope;

namespace ServiceStudio.Plugin.PropertiesSmartAssistant.Tests;

/// <summary>
/// The rules the property provider applies to the service's answer, its caching and the service's state, asked as
/// the IDE's property editor asks (ServiceStudio.Presenter SmartPropertiesSuggestionProvider): the Assign, a descriptor of its
/// variable or of an assignment's value (a wrapper of the assignment, as the editor's row descriptors are) and
/// the editing pass's id. A provider made here stands for the plugin as the IDE loads it at start; the plugin's
/// own provider is registered back after each test.
/// </summary>
public class PropertyRulesTests : IDisposable
{
    /// <summary>
    /// Static, so it is shared by every test of the class. Ask increments it atomically, so each
    /// request has a new pass id above 1000.
    /// </summary>
    private static long pass = 1000;
    /// <summary>
    /// Captured right after start, before any test makes its own provider, so Dispose can put it
    /// back.
    /// </summary>
    private readonly SuggestionsProvider<Tuple<AbstractObject, PropertyDescriptor, long>, IValueSuggestion<object>> registered;

    public PropertyRulesTests()
    {
        PluginHost.Start(System.Reflection.Assembly.Load("ServiceStudio.Plugin.PropertiesSmartAssistant"), "PropertiesSmartAssistant", "ServiceStudio.Plugin.PropertiesSmartAssistant.config");
        registered = PluginProvider.GetValueSuggestionsProvider<Tuple<AbstractObject, PropertyDescriptor, long>, object>();
    }

    public void Dispose()
    {
        // The service is reset before the provider is registered again, so a later test doesn't
        // start with a failing, slow or dead service.
        PluginHost.ServiceAnswersNormally();
        PluginProvider.RegisterSuggestionsProvider(registered);
    }

    /// <summary>An action with Total and Count (integers) and IsPaid (boolean), and Start → Assign (Total = 0) → End.</summary>
    private static (IAssignNode assign, Dictionary<string, AbstractObject> locals) NewAssign(string action = "Checkout")
    {
        var eSpace = PluginHost.ESpaces.CreateESpace(SegmentationKind.WebResponsive, "Shop", null, false, null);
        var flow = eSpace.CreateServerAction(action);
        var locals = new Dictionary<string, AbstractObject>();
        // Two integer locals and one boolean. Only Total is assigned below, which leaves Count and
        // IsPaid unassigned.
        foreach (var (name, type) in new (string, AbstractType)[] { ("Total", ((ESpace)eSpace).GetIntegerType()), ("Count", ((ESpace)eSpace).GetIntegerType()), ("IsPaid", ((ESpace)eSpace).GetBooleanType()) })
        {
            var local = flow.CreateLocalVariable(name);
            local.DataType = type;
            locals[name] = (AbstractObject)local;
        }
        ((AbstractFlow)flow).CreateStandardNodes();
        // Single throws unless CreateStandardNodes made exactly one Start.
        var start = (IStartNode)((AbstractFlow)flow).Nodes.OfType<Nodes.Start>().Single();
        // Read before rewiring: the End node that Start points to after CreateStandardNodes.
        var end = start.Target;
        var assign = flow.CreateNode<IAssignNode>();
        // These two steps splice the Assign between Start and End, so it is reachable in the flow
        // that is sent.
        start.Target = assign;
        assign.Target = end;
        assign.CreateAssignment("Total", "0");
        return (assign, locals);
    }

    private static Task<Results<IValueSuggestion<object>>> Ask(SuggestionsProvider<Tuple<AbstractObject, PropertyDescriptor, long>, IValueSuggestion<object>> provider, IAssignNode assign, PropertyDescriptor property) =>
        provider.GetSuggestionsAsync(Tuple.Create((AbstractObject)assign, property, Interlocked.Increment(ref pass)));

    /// <summary>
    /// The model key's string form, which the prediction JSON uses as varKey and, for variables, as
    /// value.
    /// </summary>
    private static string Key(AbstractObject local) => local.Key.ToString();

    [Fact]
    public async Task VariableSuggestionsAreTheVariablesInScopeAboveTheCutoffByConfidence()
    {
        var (assign, locals) = NewAssign();
        // A second action whose IsPaid is not in the Checkout Assign's scope.
        var (_, elsewhere) = NewAssign("Refund");
        // With $$, single braces stay JSON and {{ }} interpolates.
        PluginHost.Service.PredictBody = $$"""
            {"modelVersion":"m","predictions":[
              {"varKey":"{{Key(elsewhere["IsPaid"])}}","varConfidence":0.9,"valuePredictions":[]},
              {"varKey":"{{Key(locals["Count"])}}","varConfidence":0.05,"valuePredictions":[]},
              {"varKey":"{{Key(locals["IsPaid"])}}","varConfidence":0.3,"valuePredictions":[]},
              {"varKey":"{{Key(locals["Total"])}}","varConfidence":0.6,"valuePredictions":[]}]}
            """;

        var results = await Ask(registered, assign, Assignment.VariablePropertyDescriptor);

        // Refund's IsPaid (0.9) is out of scope and Count (0.05) is below the cutoff. That leaves
        // Total (0.6) and then IsPaid (0.3), by descending confidence. The cutoff therefore lies
        // above 0.05 and at most 0.3.
        Assert.Equal([locals["Total"], locals["IsPaid"]], results.Select(s => ((ScopeEntry)s.Value).OwnerObject));
    }

    [Fact]
    public async Task ValueSuggestionsAreTheAssignedVariablesDistinctValuesOfItsTypeAboveTheCutoffByConfidence()
    {
        var (assign, locals) = NewAssign();
        var assignment = (Assignment)assign.Assignments.Single();
        // The descriptor the editor gives an assignment's value: a wrapper of the row's assignment.
        var value = Assignment.ValuePropertyDescriptor;
        // The descriptor is named "Assignment.Row0." plus the value descriptor's name, and it
        // carries the row's assignment. That is how the provider learns which variable's values to
        // take.
        var row = new WrapperPropertyDescriptor<Nodes.Assign, Assignment, ServiceStudio.Expressions.AbstractExpression>(
            new PropertyDescriptorInfo(value.PropertyType, "Assignment.Row0." + value.Name, value.GetDisplayName(assignment), value.Icon, null, false, false, false, true, true, false, false, null),
            value, assignment);
        // The row's assignment targets Total, so only Total's valuePredictions should count.
        // IsPaid's "3" must not appear.
        PluginHost.Service.PredictBody = $$"""
            {"modelVersion":"m","predictions":[
              {"varKey":"{{Key(locals["IsPaid"])}}","varConfidence":0.9,"valueIsVariableCategoryConfidence":0,"valuePredictions":[
                {"value":"3","valueConfidence":0.9,"valueCategory":"SimpleNumber"}]},
              {"varKey":"{{Key(locals["Total"])}}","varConfidence":0.8,"valueIsVariableCategoryConfidence":0,"valuePredictions":[
                {"value":"True","valueConfidence":0.95,"valueCategory":"SimpleBoolean"},
                {"value":"{{Key(locals["Count"])}}","valueConfidence":0.9,"valueCategory":"Variable"},
                {"value":"5","valueConfidence":0.8,"valueCategory":"SimpleNumber"},
                {"value":"{{Key(locals["Total"])}}","valueConfidence":0.75,"valueCategory":"SingleSelfVarIncrement"},
                {"value":"\"x\"","valueConfidence":0.7,"valueCategory":"SimpleString"},
                {"value":"5","valueConfidence":0.6,"valueCategory":"SimpleNumber"},
                {"value":"7","valueConfidence":0.01,"valueCategory":"SimpleNumber"}]}]}
            """;

        // The boolean "True" and the string "\"x\"" don't fit integer Total. The second "5" (0.6)
        // repeats a value, and "7" (0.01) is under the cutoff. The self-increment category becomes
        // the expression "Total + 1".
        var results = await Ask(registered, assign, row);

        // By confidence: the variable Count, the literal 5 and Total + 1.
        Assert.Equal(["Count", "5", "Total + 1"], results.Select(s => s.Value is ScopeEntry entry ? entry.OwnerObject.Name : s.Value));
    }

    [Fact]
    public async Task AnAnswerServesTheFlowUntilItsAssignmentsChange()
    {
        var (assign, locals) = NewAssign();
        // The first question is answered by the service's normal answer, which includes IsPaid.
        Assert.Contains(await Ask(registered, assign, Assignment.VariablePropertyDescriptor), s => ((ScopeEntry)s.Value).OwnerObject == locals["IsPaid"]);
        // From here the service fails, so any suggestion must come from the kept answer.
        PluginHost.Service.PredictStatus = HttpStatusCode.InternalServerError;

        // A renamed node asks nothing new.
        assign.Label = "Pay";
        // Relabeling leaves the assignments unchanged, so the kept answer is reused.
        Assert.Contains(await Ask(registered, assign, Assignment.VariablePropertyDescriptor), s => ((ScopeEntry)s.Value).OwnerObject == locals["IsPaid"]);

        // A new assignment does, and the failing service gives no suggestions.
        assign.CreateAssignment("IsPaid", "True");
        // A changed set of assignments makes the provider ask again, and the failure gives an
        // empty result.
        Assert.Empty(await Ask(registered, assign, Assignment.VariablePropertyDescriptor));
    }

    [Fact]
    public async Task AServiceThatIsNotLiveAtStartOffersNoSuggestionsUntilItIs()
    {
        // Liveness fails before the new provider is made, so its start sees a service that is not
        // live.
        PluginHost.Service.LivenessStatus = HttpStatusCode.InternalServerError;
        // A fresh instance of the registered provider's type, made through its non-public
        // constructor.
        var provider = (SuggestionsProvider<Tuple<AbstractObject, PropertyDescriptor, long>, IValueSuggestion<object>>)Activator.CreateInstance(registered.GetType(), nonPublic: true);
        var (assign, locals) = NewAssign();

        // WaitUntil polls, since the provider's view of liveness changes asynchronously.
        Assert.True(PluginHost.WaitUntil(() => !provider.AppliesTo(assign)));

        PluginHost.Service.LivenessStatus = HttpStatusCode.OK;
        Assert.True(PluginHost.WaitUntil(() => provider.AppliesTo(assign)));
        // Once live, this provider gets the normal answer.
        Assert.Contains(await Ask(provider, assign, Assignment.VariablePropertyDescriptor), s => ((ScopeEntry)s.Value).OwnerObject == locals["IsPaid"]);
    }

    [Fact]
    public async Task ASlowAnswerMissesTheEditorButIsKeptForTheNextPass()
    {
        var (assign, locals) = NewAssign();
        // Longer than the provider waits for the editor.
        PluginHost.Service.PredictDelay = TimeSpan.FromSeconds(4);

        var asked = System.Diagnostics.Stopwatch.StartNew();
        Assert.True((await Ask(registered, assign, Assignment.VariablePropertyDescriptor)).Failed());
        // The provider gives up well before the 4-second answer arrives.
        Assert.True(asked.Elapsed < TimeSpan.FromSeconds(3.5));

        // 4.5 s is past the 4 s delay, so the late answer has been received and kept.
        Thread.Sleep(4500); // the answer arrives
        // The service fails now, so IsPaid can only come from the answer kept from the slow call.
        PluginHost.Service.PredictStatus = HttpStatusCode.InternalServerError;
        Assert.Contains(await Ask(registered, assign, Assignment.VariablePropertyDescriptor), s => ((ScopeEntry)s.Value).OwnerObject == locals["IsPaid"]);
    }

    [Fact]
    public void TheFeatureToggleTurnsTheAssistantOffAndBackOn()
    {
        const string PropertySuggestionsFeature = "20cbe921-905c-5ee1-b4d6-5ee43a6de2d1";
        var (assign, _) = NewAssign();
        // Waiting first ensures that the toggle alone turns the provider off.
        Assert.True(PluginHost.WaitUntil(() => registered.AppliesTo(assign)));
        try
        {
            PluginHost.SetFeature(PropertySuggestionsFeature, enabled: false, firstValues: true);
            Assert.False(registered.AppliesTo(assign));
        }
        finally
        {
            // Re-enabled in finally, so a failed assertion doesn't leave the feature off for later
            // tests.
            PluginHost.SetFeature(PropertySuggestionsFeature, enabled: true, firstValues: false);
        }
        // No wait is needed: turning it back on takes effect at once.
        Assert.True(registered.AppliesTo(assign));
    }
}
